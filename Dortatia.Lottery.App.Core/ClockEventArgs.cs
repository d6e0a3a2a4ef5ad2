/*
 * Event payload pairing a LotteryRunInfo with an optional remaining time; both are set once in the
 * constructor and are read-only afterwards.
 */
using System;

namespace Dortatia.Lottery.App
{
    public class ClockEventArgs : EventArgs
    {
        public ClockEventArgs(LotteryRunInfo newLotteryRunInfo, TimeSpan? remainingTime)
        {
            this.NewLotteryRunInfo = newLotteryRunInfo;
            this.RemainingTime = remainingTime;
        }
        public LotteryRunInfo NewLotteryRunInfo
        {
            get;
            private set;
        }
        public TimeSpan? RemainingTime
        {
            get;
            private set;
        }
    }
}
