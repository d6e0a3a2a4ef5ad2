/*
 * Wraps a value together with the time it was stored and a lifetime, so callers can check whether
 * the value is still fresh before using it. The non-generic subclass fixes the value type to
 * object.
 */
using System;


namespace Dortatia
{
    public class CacheObject<T>
    {
        public CacheObject(TimeSpan expireTimeSpan, T data)
        {
            this.ExpireTimeSpan = expireTimeSpan;
            this.Data = data;
            // The lifetime counts from construction until the first UpdateData call.
            this.LatestUpdateTime = DateTime.Now;
        }
        /// <summary>
        /// 最后一次更新时间
        /// </summary>
        public DateTime LatestUpdateTime
        {
            get;
            private set;
        }
        /// <summary>
        /// 存放时间
        /// </summary>
        public TimeSpan ExpireTimeSpan
        {
            get;
            private set;
        }
        /// <summary>
        /// 数据
        /// </summary>
        public T Data
        {
            get;
            private set;
        }
        /// <summary>
        /// 数据是否可用(有效期内)
        /// </summary>
        public bool Available { get { return this.LatestUpdateTime.Add(ExpireTimeSpan) > DateTime.Now; } }
        /// <summary>
        /// 更新数据
        /// </summary>
        public void UpdateData(T newData)
        {
            // Resets the clock along with the data, e.g. a 5-minute lifetime renewed at 10:00
            // keeps Available true until just before 10:05, because Available needs the expiry to
            // be strictly later than now.
            this.LatestUpdateTime = DateTime.Now;
            this.Data = newData;
        }
    }
    /// <summary>
    /// 用于对象缓存时效处理
    /// </summary>
    public class CacheObject : CacheObject<object>
    {
        public CacheObject(TimeSpan expireTimeSpan, object data)
            : base(expireTimeSpan, data)
        {
        }
    }
}
