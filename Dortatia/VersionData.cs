/*
 * Pairs a data object with an int version and adds time-based expiry for cached copies. UpdateData
 * replaces both together and never compares versions, so any number is accepted, including a lower
 * or equal one. The cache subclass stamps the local time at construction and on every update,
 * which restarts the expiry window.
 */
using System;

namespace Dortatia
{
    /// <summary>
    /// 基础版本数据类
    /// </summary>
    public class VersionData<T>
    {
        public VersionData(int version, T data)
        {
            this.Data = data;
            this.Version = version;
        }

        /// <summary>
        /// 对象是否失效，如果有缓存机制则以此值为准
        /// </summary>
        public int Version { get; private set; }

        /// <summary>
        /// 数据对象
        /// </summary>
        public T Data { get; private set; }

        public virtual void UpdateData(int version, T data)
        {
            this.Version = version;
            this.Data = data;
        }
    }

    /// <summary>
    /// 版本缓存数据类
    /// </summary>
    public class VersionCacheData<T> : VersionData<T>
    {
        public VersionCacheData(int version, T data, TimeSpan expireTimeSpan)
            : base(version, data)
        {
            this.LatestUpdateTime = DateTime.Now;
            this.ExpireTimeSpan = expireTimeSpan;
        }

        /// <summary>
        /// 最后一次更新缓存时间
        /// </summary>
        public DateTime LatestUpdateTime { get; private set; }

        /// <summary>
        /// 超时时间
        /// </summary>
        public TimeSpan ExpireTimeSpan { get; private set; }

        /// <summary>
        /// 缓存是否可用
        /// </summary>
        public bool Available
        {
            // Strict comparison: with a 5-minute span and an update at 10:00, the data is
            // available until just before 10:05 but not at 10:05. A zero or negative span makes it
            // unavailable at once.
            get { return this.LatestUpdateTime.Add(ExpireTimeSpan) > DateTime.Now; }
        }

        public override void UpdateData(int version, T data)
        {
            base.UpdateData(version, data);
            this.LatestUpdateTime = DateTime.Now;
        }
    }
}
