/*
 * Adds get, set, remove and clear helpers for Dictionary in locked and unlocked forms, plus
 * parsers that read typed values from string dictionaries. The locked forms use the dictionary
 * itself as the monitor, so they only exclude other code that locks the same instance. Getters
 * fall back to a default instead of throwing on a missing key.
 */
using System;
using System.Collections.Generic;

namespace Dortatia
{
    public static partial class IEnumeratorExtensions
    {
        public static TValue GetValueWithLock<TKey, TValue>(this Dictionary<TKey, TValue> source, TKey key, TValue defaultValue = default(TValue))
        {
            // Locking on source serializes this lookup with the other WithLock helpers working on
            // the same dictionary.
            lock (source)
            {
                TValue value;
                if (source.TryGetValue(key, out value))
                {
                    return value;
                }
                return defaultValue;
            }
        }

        public static void SetValueWithLock<TKey, TValue>(this Dictionary<TKey, TValue> source, TKey key, TValue value)
        {
            lock (source)
            {
                // Updates an existing key or adds a new one, so a repeated key never throws.
                if (source.ContainsKey(key))
                {
                    source[key] = value;
                    return;
                }
                source.Add(key, value);
            }
        }

        public static bool RemoveWithLock<TKey, TValue>(this Dictionary<TKey, TValue> source, TKey key)
        {
            lock (source)
            {
                // Returns false when the key was absent.
                return source.Remove(key);
            }
        }

        public static void ClearWithLock<TKey, TValue>(this Dictionary<TKey, TValue> source)
        {
            lock (source)
            {
                source.Clear();
            }
        }

        /// <summary>
        /// 无线程安全特性的读取字段
        /// </summary>
        public static TValue GetValue<TKey, TValue>(this Dictionary<TKey, TValue> source, TKey key, TValue defaultValue = default(TValue))
        {
            TValue value;
            // Same lookup as GetValueWithLock but without the lock, for single-threaded use or
            // when the caller already holds the lock.
            if (source.TryGetValue(key, out value))
            {
                return value;
            }
            return defaultValue;
        }
        /// <summary>
        /// 无线程安全特性的设置字段
        /// </summary>
        public static void SetValue<TKey, TValue>(this Dictionary<TKey, TValue> source, TKey key, TValue value)
        {
            if (source.ContainsKey(key))
            {
                source[key] = value;
                return;
            }
            source.Add(key, value);
        }


        #region Convert values

        public static int? GetIntValue(this Dictionary<string, string> source, string key)
        {
            string value;
            if (source.TryGetValue(key, out value))
            {
                int result;
                // Parsing uses the current culture. A missing key and unparsable text both give
                // null, e.g. "12" gives 12 and "1.5" gives null.
                if (int.TryParse(value, out result))
                {
                    return result;
                }
            }
            return null;
        }

        public static float? GetFloatValue(this Dictionary<string, string> source, string key)
        {
            string value;
            if (source.TryGetValue(key, out value))
            {
                float result;
                // The decimal separator follows the current culture, so "1.5" may fail to parse
                // where a comma is used; failure returns null.
                if (float.TryParse(value, out result))
                {
                    return result;
                }
            }
            return null;
        }

        public static DateTime? GetDateTimeValue(this Dictionary<string, string> source, string key)
        {
            string value;
            if (source.TryGetValue(key, out value))
            {
                DateTime result;
                // Accepted date formats depend on the current culture; failure returns null.
                if (DateTime.TryParse(value, out result))
                {
                    return result;
                }
            }
            return null;
        }
        #endregion
    }
}
