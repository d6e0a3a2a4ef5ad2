/*
 * Returns len bytes from the cryptographic random generator; a zero or negative len gives null
 * rather than an empty array.
 */
using System.Security.Cryptography;

namespace ZalvaNex
{
    public class NumberHelper
    {
        public static byte[] GetRandomBytes(int len)
        {
            if (len <= 0)
            {
                return null;
            }
            byte[] bytes = new byte[len];
            using (var random = new RNGCryptoServiceProvider())
            {
                random.GetBytes(bytes);
            }
            return bytes;
        }
    }
}
