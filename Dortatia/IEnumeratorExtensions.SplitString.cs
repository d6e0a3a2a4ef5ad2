/*
 * Joins the non-null items of any sequence into one string, appending a separator after each item
 * and then trimming the last one off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Dortatia
{
    /// <summary>
    /// IEnumerator扩展方法
    /// </summary>
    public static partial class IEnumeratorExtensions
    {
        /// <summary>
        /// 转化为分割字符串
        /// </summary>
        /// <param name="splitString">分割字符</param>
        public static string ToSplitString(this IEnumerable value, string splitString = ",")
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in value)
            {
                if (item != null)
                {
                    sb.Append(item.ToString());
                    sb.Append(splitString);
                }
            }
            // Removes the trailing separator, e.g. items 1, null, 2 with "," build "1,2," and
            // return "1,2". An empty or all-null sequence returns an empty string.
            if (sb.Length != 0 && splitString.Length != 0)
            {
                sb.Remove(sb.Length - splitString.Length, splitString.Length);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 转为字符串,并且不足指定位数时补零
        /// </summary>
        public static string ToSplitNumberString(this IEnumerable value, int numberCount, string splitString = ",")
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in value)
            {
                if (item != null)
                {
                    // Pads on the left only, e.g. 7 with numberCount 3 gives "007". Longer text
                    // such as "1234" is kept whole, not cut.
                    sb.Append(item.ToString().PadLeft(numberCount, '0'));
                    sb.Append(splitString);
                }
            }
            if (sb.Length != 0 && splitString.Length != 0)
            {
                sb.Remove(sb.Length - splitString.Length, splitString.Length);
            }
            return sb.ToString();
        }
    }
}
