/*
 * Holds one plan prediction row: region, predicted data, the term it ends at, the drawn result and
 * a verdict string. Setting GuessResultString also parses it into the numeric GuessResult, which
 * has no setter, so the two stay in step. ToString builds a display line that includes the term
 * index and term only when the index is not blank.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Dortatia.Lottery.App
{
    public class LotteryPlanData
    {
        /// <summary>
        /// 方案开区
        /// </summary>
        public string PlanRegion { get; set; }
        /// <summary>
        /// 预测结果
        /// </summary>
        public string GuessData { get; set; }
        /// <summary>
        /// 资讯序列号
        /// </summary>
        public string EndTermIndex { get; set; }
        /// <summary>
        /// 资讯期数
        /// </summary>
        public string EndTerm { get; set; }
        /// <summary>
        /// 资讯开出结果
        /// </summary>
        public string EndData { get; set; }

        private string _guessResultString;

        /// <summary>
        /// 预测结果字符串
        /// </summary>
        public string GuessResultString
        {
            get
            {
                return this._guessResultString;
            }
            set
            {
                // "等开" gives -1, "错" gives 0, a lone "对" gives 1, and a longer string containing
                // "对" takes the characters between the first and last, so "对3期" gives 3; any other
                // value throws.
                if (value == "等开")
                    this._guessResult = -1;
                else if (value == "错")
                    this._guessResult = 0;
                else if (value.Contains("对"))
                {
                    if (value.Length == 1)
                        this._guessResult = 1;
                    else
                        this._guessResult = Convert.ToInt32(value.Substring(1, value.Length - 2));
                }
                else
                    throw new Exception("错误的值");
                // The string is stored only after parsing succeeds, so a rejected value leaves
                // both fields as they were.
                this._guessResultString = value;
            }
        }

        /// <summary>
        /// Stays -1 until a verdict string is assigned.
        /// </summary>
        private int _guessResult = -1;
        /// <summary>
        /// -1:等开，0：不中，n:中
        /// </summary>
        public int GuessResult
        {
            get
            {
                return this._guessResult;
            }
        }

        public override string ToString()
        {

            if (!string.IsNullOrWhiteSpace(this.EndTermIndex))
                return this.PlanRegion + "  第" + this.EndTermIndex.ToString() + "期 - " + this.EndTerm + " - " + this.EndData + "  预测" + this.GuessData + "  " + this.GuessResultString;
            else
                return this.PlanRegion + " - " + this.EndData + "  预测" + this.GuessData + "  " + this.GuessResultString;
        }

    }
}
