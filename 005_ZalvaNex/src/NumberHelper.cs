namespace ZalvaNex
{
    public class NumberHelper
    {
        public static byte[] GetRandomBytes(int len)
        {
            // A zero or negative length returns null, not an empty array, so callers must check.
            if (len <= 0)
            {
                return null;
            }
            byte[] bt = new byte[len];
            using (var random = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                random.GetBytes(bt);
            }
            return bt;
        }
    }
}
