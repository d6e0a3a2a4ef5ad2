/*
 * Snapshot of the current draw and the next one, filled from a JSON object through extension
 * readers or left empty by the parameterless constructor for the caller to set. GetNextPeriodTime
 * compares the next draw time with the local clock to give a countdown.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace Dortatia.Lottery.App
{
    /// <summary>
    /// 当前开奖信息
    /// </summary>
    public class LotteryRunInfo
    {
        public LotteryRunInfo()
        { }
        public LotteryRunInfo(JObject dataJson)
        {
            this.CurrentPeriod = dataJson.GetIntValue("CurrentPeriod").Value;//当前期数
            this.LotteryResult = dataJson.GetStringListValue("LotteryResult", ',');
            this.CurrentOpenTime = dataJson.GetDateTimeValue("CurrentOpenTime").Value;//当前开奖时间
            this.NextPeriod = dataJson.GetIntValue("NextPeriod").Value;//下一期期数
            this.NextPeriodTimePoint = dataJson.GetDateTimeValue("NextPeriodTimePoint").Value;//下一期开奖时间点
        }
        /// <summary>
        /// 当前期数
        /// </summary>
        public int CurrentPeriod { get; set; }
        /// <summary>
        /// 各个位置号码
        /// </summary>
        public List<string> LotteryResult { get; set; }
        /// <summary>
        /// 当前开奖时间
        /// </summary>
        public DateTime CurrentOpenTime { get; set; }
        /// <summary>
        /// 下一期期数
        /// </summary>
        public int NextPeriod { get; set; }
        /// <summary>
        /// 下一期开奖时间点
        /// </summary>
        public DateTime NextPeriodTimePoint { get; set; }
        /// <summary>
        /// 距离下一期开奖的剩余时间
        /// </summary>
        /// <returns></returns>
        public TimeSpan? GetNextPeriodTime()
        {
            // Returns null once the next draw time has passed or equals now, so callers never get
            // a zero or negative span; a point 90 seconds ahead gives 00:01:30. DateTime.Now is
            // read twice, so the span may be a few ticks shorter than at the check.
            if (this.NextPeriodTimePoint > DateTime.Now)
            {
                return this.NextPeriodTimePoint - DateTime.Now;
            }
            else
                return null;
        }
    }
}
