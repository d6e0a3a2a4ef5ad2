/*
 * Holds an inclusive float interval and tests values against it.
 */
namespace Dortatia
{
    public struct DataRange
    {
        public DataRange(float minValue, float maxValue)
        {
            this.MinValue = minValue;
            this.MaxValue = maxValue;
        }
        public float MinValue;
        public float MaxValue;
        /// <summary>
        /// 判断值是否在范围内
        /// </summary>
        /// <param name="v">判断值</param>
        /// <returns>在返回true</returns>
        public bool Test(float v)
        {
            // Both bounds are inclusive, so Test(1) on 1:2 is true. If MinValue exceeds MaxValue,
            // or v is NaN, the result is always false.
            return v >= MinValue && v <= MaxValue;
        }
        /// <summary>
        /// 字符串值
        /// </summary>
        /// <returns>字符串</returns>
        public override string ToString()
        {
            return MinValue + ":" + MaxValue;
        }
    }
}
