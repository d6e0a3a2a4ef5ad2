/*
 * Stores named values in a private dictionary in which assigning null removes the key.
 */
using System.Collections.Generic;

namespace Dortatia
{
    /// <summary>
    /// 键值数据(无线程安全处理)
    /// </summary>
    public class MapData
    {
        /// <summary>
        /// 属性集合
        /// </summary>
        private Dictionary<string, object> _propertyDic = new Dictionary<string, object>();
        /// <summary>
        /// 获取或设置本地数据对象
        /// </summary>
        public object this[string key]
        {
            get
            {
                object v;
                // A missing key reads as null, matching the rule that null is never stored.
                if (_propertyDic.TryGetValue(key, out v))
                {
                    return v;
                }
                return null;
            }
            set
            {
                // Writes take a lock on the dictionary; the read above does not.
                lock (_propertyDic)
                {
                    // For an existing key, a value replaces it and null removes it. For a new key,
                    // only non-null values are added, so setting null on an absent key does
                    // nothing.
                    if (_propertyDic.ContainsKey(key))//更新或移除包含数据
                    {
                        if (value != null)
                            _propertyDic[key] = value;
                        else
                            _propertyDic.Remove(key);
                    }
                    else//加入不包含数据
                    {
                        if (value != null)
                            _propertyDic.Add(key, value);
                    }
                }
            }
        }
        /// <summary>
        /// 清除属性数据
        /// </summary>
        public void ClearData()
        {
            // Uses the same lock as the indexer setter.
            lock (_propertyDic)
            {
                _propertyDic.Clear();
            }
        }
    }
}
