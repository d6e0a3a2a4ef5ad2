/*
 * Returns len bytes filled by a new System.Random instance.
 */
using System;

namespace Dortatia
{
    public class NumberHelper
    {
        /// <summary>
        /// 获取随机字节
        /// </summary>
        public static byte[] GetRandomBytes(int len)
        {
            // A zero or negative len returns null, not an empty array.
            if (len <= 0)
            {
                return null;
            }
            Random rd = new Random();
            byte[] d = new byte[len];
            rd.NextBytes(d);
            return d;
        }
    }
}
