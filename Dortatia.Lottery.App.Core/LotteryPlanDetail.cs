using System.Collections.Generic;

namespace Dortatia.Lottery.App
{
    //方案
    public class LotteryPlanDetail
    {
        /// <summary>
        /// 方案名称
        /// </summary>
        public string PlanName { get; set; }
        /// <summary>
        /// 五行大小单双
        /// </summary>
        public int DSType { get; set; }
        /// <summary>
        /// 方案周期
        /// </summary>
        public int PlanCycle { get; set; }
        /// <summary>
        /// 方案五码异色个数
        /// </summary>
        public int DMSMCount { get; set; }
        /// <summary>
        /// 预测顺畅百分比
        /// </summary>
        public string RightRate { get; set; }
        /// <summary>
        /// 五码异色最大顺畅期数
        /// </summary>
        public int MaxAlwaysRight { get;set; }
        /// <summary>
        /// 五码异色最大断畅期数
        /// </summary>
        public int MaxAlwaysWrong { get;set; }
        /// <summary>
        /// 近20期是否顺畅
        /// </summary>
        public int CurrentROrW { get;set; }
        /// <summary>
        /// 断畅期数
        /// </summary>
        public List<int> RightTimes { get; set; }
        /// <summary>
        /// 显示日期期数
        /// </summary>
        public int ShowResultCount { get; set; }
        /// <summary>
        /// 方案历史数据
        /// </summary>
        public List<LotteryPlanData> PlanDatas { get; set; }
    }
}
