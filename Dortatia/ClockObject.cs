using System;

namespace Dortatia
{
    /// <summary>
    /// 计时用的类
    /// </summary>
    public class ClockObject<T>
    {
        /// <summary>
        /// 计时用的类
        /// </summary>
        /// <param name="expireTimeSpan">时效</param>
        /// <param name="data">数据</param>
        public ClockObject(TimeSpan expireTimeSpan, T data)
        {
            this.ExpireTimeSpan = expireTimeSpan;
            this.Data = data;
            this.LatestClockTime = DateTime.Now;
        }

        /// <summary>
        /// 最后计数时间
        /// </summary>
        public DateTime LatestClockTime
        {
            get;
            private set;
        }
        /// <summary>
        /// 时效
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
            set;
        }
        /// <summary>
        /// 数据是否可用(有效期内)
        /// </summary>
        public bool Available { get { return this.LatestClockTime.Add(ExpireTimeSpan) > DateTime.Now; } }
        /// <summary>
        /// 更新计时
        /// </summary>
        public void Update()
        {
            this.LatestClockTime = DateTime.Now;
        }
    }
}
