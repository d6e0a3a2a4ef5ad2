/*
 * Reads typed values from a JToken by property key, returning a default when the key is missing or
 * its text is blank. The scalar getters rely on Json.NET's explicit casts, and the list getters
 * split a delimited string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Dortatia
{
    /// <summary>
    /// JSON扩展方法
    /// </summary>
    public static class JsonExtensions
    {
        public static string GetValue(this JToken target, string key, string defaultValue = null)
        {
            // target[key] gives null for a missing property. The token's text is returned, so an
            // object value comes back as its JSON text.
            if (target[key] != null)
            {
                return target[key].ToString();
            }
            return defaultValue;
        }

        public static bool? GetBoolValue(this JToken target, string key, bool? defaultValue = null)
        {
            // A JSON null value is present but renders as empty text, so it also falls back to
            // defaultValue. A value the cast cannot convert throws.
            if (target[key] != null && !string.IsNullOrWhiteSpace(target[key].ToString()))
            {
                return (bool)target[key];
            }
            return defaultValue;
        }

        public static int? GetIntValue(this JToken target, string key, int? defaultValue = null)
        {
            if (target[key] != null && !string.IsNullOrWhiteSpace(target[key].ToString()))
            {
                // Same guard as GetBoolValue; the explicit cast does the conversion and may throw.
                return (int)target[key];
            }
            return defaultValue;
        }

        public static float? GetFloatValue(this JToken target, string key, float? defaultValue = null)
        {
            if (target[key] != null && !string.IsNullOrWhiteSpace(target[key].ToString()))
            {
                return (float)target[key];
            }
            return defaultValue;
        }

        public static double? GetDoubleValue(this JToken target, string key, double? defaultValue = null)
        {
            if (target[key] != null && !string.IsNullOrWhiteSpace(target[key].ToString()))
            {
                return (double)target[key];
            }
            return defaultValue;
        }

        public static DateTime? GetDateTimeValue(this JToken target, string key, DateTime? defaultValue = null)
        {
            if (target[key] != null && !string.IsNullOrWhiteSpace(target[key].ToString()))
            {
                // Reduces the token to text and parses it with Convert.ToDateTime under the
                // current culture.
                return Convert.ToDateTime(target[key].ToString());
            }
            return defaultValue;
        }

        #region Convert values
        public static List<int> GetIntListValue(this JToken target, string key, char splitChar = ',')
        {
            if (target[key] != null)
            {
                // Empty pieces are dropped, e.g. "1,,2" gives [1, 2], and a piece that is not an
                // integer throws FormatException. A missing key gives null, while a JSON null
                // value gives an empty list.
                return target[key].ToString()
                    .Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => Convert.ToInt32(x))
                    .ToList();
            }
            return null;
        }

        public static List<float> GetFloatListValue(this JToken target, string key, char splitChar = ',')
        {
            if (target[key] != null)
            {
                // Uses Convert.ToSingle on each piece, so parsing follows the current culture.
                return target[key].ToString()
                    .Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries)
                    .Select(x => Convert.ToSingle(x))
                    .ToList();
            }
            return null;
        }

        public static List<string> GetStringListValue(this JToken target, string key, char splitChar = ',')
        {
            if (target[key] != null)
            {
                // Returns the pieces as text, without trimming the spaces around them.
                return target[key].ToString()
                    .Split(new char[] { splitChar }, StringSplitOptions.RemoveEmptyEntries)
                    .ToList();
            }
            return null;
        }
        #endregion
    }
}
