/*
 * Gathers static helpers for random codes, hex digests, RSA and password-based AES. Random codes
 * map each byte from RNGCryptoServiceProvider to one character. Each hash family has a UTF-8
 * default overload, a string overload that hex-encodes the digest, and a byte overload that does
 * the work; the SHA1 and MD5 paths turn failures into null bytes or an empty string, while SHA256
 * lets exceptions escape. RSA helpers return null on any failure. The AES and Rijndael pairs share
 * DeriveKey and Join, so each decrypt method reads back the salt and IV that its encrypt method
 * put in front of the ciphertext.
 */
using System;
using System.Text;
using System.Security.Cryptography;



namespace Dortatia
{
	/// <summary>
	/// 加密方法集合
	/// </summary>
	public static class Cryptography
	{
		#region 取得加密验证码
		/// <summary>
		/// 取得一个16进制数的随机验证码
		/// </summary>
		/// <param name="len">验证码长度</param>
		/// <returns>验证码</returns>
		public static string GetRandomCode(int len)
		{
            // A zero or negative length returns an empty string before any random bytes are drawn.
            if (len <= 0)
            {
                return "";
            }
            // One random byte is drawn per output character, so the result has exactly len
            // characters.
            byte[] array = new byte[len];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                rng.GetBytes(array);
            StringBuilder sb = new StringBuilder();
            foreach (byte num in array)
            {
                // Each byte keeps only its low four bits and prints as one lowercase hex digit,
                // e.g. byte 171 gives 171 % 16 = 11, written as "b".
                sb.Append((num % 16).ToString("x"));
            }
            return sb.ToString();
		}

        /// <summary>
        /// 取得一个纯数字的随机验证码
        /// </summary>
        /// <param name="len">验证码长度</param>
        /// <returns>验证码</returns>
        public static string GetRandomNumCode(int len)
        {
            // Same early exit as GetRandomCode: a zero or negative length returns an empty string.
            if (len <= 0)
            {
                return "";
            }
            byte[] array = new byte[len];
            using (RNGCryptoServiceProvider rng = new RNGCryptoServiceProvider())
                rng.GetBytes(array);
            StringBuilder sb = new StringBuilder();
            foreach (byte num in array)
            {
                // Each byte becomes one decimal digit through num % 10, e.g. byte 254 gives 4;
                // leading zeros are possible, which is why the result stays text.
                sb.Append((num % 10).ToString());
            }
            return sb.ToString();
        }
		#endregion

		#region SHA1算法

		/// <summary>
		/// SHA1加密
		/// </summary>
		/// <param name="instr">被加密字符</param>
		/// <returns>加密后数据</returns>
		public static string EncryptSHA(string instr)
		{
			// Fixes the encoding to UTF-8, so the digest of a given string does not depend on a
			// default encoding.
			return EncryptSHA(instr, Encoding.UTF8);
		}

		/// <summary>
		/// SHA1加密
		/// </summary>
		/// <param name="instr">被加密字符</param>
		/// <param name="bytesEncoding">字符串转成byte数组时使用的编码类型</param>
		/// <returns>加密后数据</returns>
        public static string EncryptSHA(string instr, Encoding bytesEncoding)
        {
            try
            {
                // BitConverter writes pairs like "0A-1B"; the dashes are stripped and the text is
                // uppercased, so a 20-byte SHA1 digest becomes 40 hex characters. A null digest
                // from EncryptSHAToBytes makes BitConverter throw, which the catch turns into an
                // empty string.
                return BitConverter.ToString(EncryptSHAToBytes(instr, bytesEncoding)).Replace("-", "").ToUpper();
            }
            catch
            {
                // Any failure, including a null input string, yields an empty string instead of an
                // exception.
                return "";
            }
        }
		/// <summary>
		/// SHA1加密
		/// </summary>
		/// <param name="instr">被加密字符</param>
		/// <param name="bytesEncoding">字符串转成byte数组时使用的编码类型</param>
		/// <returns>加密后数据</returns>
        public static byte[] EncryptSHAToBytes(string instr, Encoding bytesEncoding)
        {
            // Declared outside the try so the finally block can clear the hasher whether hashing
            // succeeded or not.
            SHA1Managed shaManager = null;
            try
            {
                byte[] input;
                input = bytesEncoding.GetBytes(instr);
                shaManager = new SHA1Managed();
                input = shaManager.ComputeHash(input);
                return input;
            }
            catch
            {
                // Failures such as a null string or a null encoding are reported as null rather
                // than thrown.
                return null;
            }
            finally
            {
                if (shaManager != null)
                    shaManager.Clear();
            }
        }
		#endregion

		#region SHA256算法
		/// <summary>
		/// SHA256加密
		/// </summary>
		/// <param name="instr">被加密字符</param>
		/// <returns>加密后数据</returns>
		public static string EncryptSHA256(string instr)
		{
			// UTF-8 default, matching the SHA1 and MD5 overloads.
			return EncryptSHA256(instr, Encoding.UTF8);
		}

		/// <summary>
		/// SHA256加密
		/// </summary>
		/// <param name="instr">被加密字符</param>
		/// <param name="bytesEncoding">字符串转成byte数组时使用的编码类型</param>
		/// <returns>加密后数据</returns>
        public static string EncryptSHA256(string instr, Encoding bytesEncoding)
		{
			// Unlike EncryptSHA and EncryptMD5 there is no catch here, so a null input or encoding
			// throws to the caller. The 32-byte digest gives 64 uppercase hex characters.
			return BitConverter.ToString(EncryptSHA256ToBytes(instr, bytesEncoding)).Replace("-", "").ToUpper();
		}
		/// <summary>
		/// SHA256加密
		/// </summary>
		/// <param name="instr">被加密字符</param>
		/// <param name="bytesEncoding">字符串转成byte数组时使用的编码类型</param>
		/// <returns>加密后数据</returns>
        public static byte[] EncryptSHA256ToBytes(string instr, Encoding bytesEncoding)
        {
            byte[] input;
            input = bytesEncoding.GetBytes(instr);
            // The using block disposes the hasher even though the return happens inside it.
            using (var sha = new SHA256Managed())
            {
                input = sha.ComputeHash(input);
                return input;
            }
        }
		#endregion

		#region MD5算法
		/// <summary>
		/// MD5加密
		/// </summary>
		/// <param name="instr">被加密字符</param>
		/// <returns>加密后数据</returns>
		public static string EncryptMD5(string instr)
		{
			// UTF-8 default, as for the other hash overloads.
			return EncryptMD5(instr, Encoding.UTF8);
		}

		/// <summary>
		/// MD5加密
		/// </summary>
		/// <param name="instr">被加密字符</param>
		/// <param name="bytesEncoding">字符串转成byte数组时使用的编码类型</param>
		/// <returns>加密后数据</returns>
        public static string EncryptMD5(string instr, Encoding bytesEncoding)
        {
            try
            {
                // Same hex conversion as EncryptSHA: a 16-byte MD5 digest becomes 32 uppercase
                // characters, and a null digest ends in the catch below.
                return BitConverter.ToString(EncryptMD5ToBytes(instr, bytesEncoding)).Replace("-", "").ToUpper();
            }
            catch
            {
                return "";
            }
        }
		/// <summary>
		/// MD5加密
		/// </summary>
		/// <param name="instr">被加密字符</param>
		/// <param name="bytesEncoding">字符串转成byte数组时使用的编码类型</param>
		/// <returns>加密后数据</returns>
        public static byte[] EncryptMD5ToBytes(string instr, Encoding bytesEncoding)
        {
            // Kept outside the try so that finally can clear the provider on both the success path
            // and the failure path.
            MD5CryptoServiceProvider md5 = null;
            try
            {
                byte[] input;
                input = bytesEncoding.GetBytes(instr);
                md5 = new MD5CryptoServiceProvider();
                input = md5.ComputeHash(input);
                return input;
            }
            catch
            {
                // Any failure returns null, which EncryptMD5 turns into an empty string.
                return null;
            }
            finally
            {
                if (md5 != null)
                    md5.Clear();
            }
        }
        #endregion

        #region RSA算法
        /// <summary>  
        /// RSA加密  
        /// </summary>  
        public static byte[] RSAEncrypt(byte[] dataToEncrypt, RSAParameters rsaKeyInfo, bool doOAEPPadding = true)
        {
            // Every failure ends in the catch and returns null, so callers must check the result.
            // Failures include a bad key, data too long for the key with the chosen padding, or a
            // null array.
            try
            {
                byte[] encryptedData;
                //Create a new instance of RSACryptoServiceProvider.  
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    //Import the RSA Key information. This only needs  
                    //toinclude the public key information.  
                    RSA.ImportParameters(rsaKeyInfo);

                    //Encrypt the passed byte array and specify OAEP padding.    
                    //OAEP padding is only available on Microsoft Windows XP or  
                    //later.    
                    encryptedData = RSA.Encrypt(dataToEncrypt, doOAEPPadding);
                }
                return encryptedData;
            }
            catch
            {
                // Null is the only failure signal, and the exception detail is dropped.
                return null;
            }
        }
        /// <summary>  
        /// RSA解密  
        /// </summary>  
        public static byte[] RSADecrypt(byte[] dataToDecrypt, RSAParameters rsaKeyInfo, bool doOAEPPadding = true)
        {
            // The key must carry the private part. A wrong key or a padding mismatch makes Decrypt
            // throw, which is turned into null below.
            try
            {
                byte[] decryptedData;
                //Create a new instance of RSACryptoServiceProvider.  
                using (RSACryptoServiceProvider RSA = new RSACryptoServiceProvider())
                {
                    //Import the RSA Key information. This needs  
                    //to include the private key information.  
                    RSA.ImportParameters(rsaKeyInfo);

                    //Decrypt the passed byte array and specify OAEP padding.    
                    //OAEP padding is only available on Microsoft Windows XP or  
                    //later.    
                    decryptedData = RSA.Decrypt(dataToDecrypt, doOAEPPadding);
                }
                return decryptedData;
            }
            catch
            {
                return null;
            }
        }
        #endregion

        #region AES加密算法
        //密钥由密码和随机盐经PBKDF2派生，每次加密另取随机IV；结果为 盐(16字节)+IV(16字节)+密文

        private static byte[] DeriveKey(string key, byte[] salt)
        {
            // PBKDF2 with SHA-256 and 100000 iterations turns the password into a 32-byte AES-256
            // key. Only the first 16 bytes of salt are read, which lets the decrypt methods pass
            // the whole packed message and reuse its leading salt. A salt array shorter than 16
            // bytes throws.
            return Rfc2898DeriveBytes.Pbkdf2(Encoding.UTF8.GetBytes(key), new ReadOnlySpan<byte>(salt, 0, 16), 100000, HashAlgorithmName.SHA256, 32);
        }

        /// <summary>
        /// Packs the output layout: salt at offset 0, IV at offset 16 and ciphertext from offset
        /// 32. The salt and IV are expected to be 16 bytes each for these offsets to hold.
        /// </summary>
        private static byte[] Join(byte[] salt, byte[] initVector, byte[] encrypted)
        {
            // The first 32 bytes hold the salt and IV, e.g. 48 bytes of ciphertext give an 80-byte
            // result.
            byte[] result = new byte[32 + encrypted.Length];
            salt.CopyTo(result, 0);
            initVector.CopyTo(result, 16);
            encrypted.CopyTo(result, 32);
            return result;
        }

        //AES数据加密函数
        public static byte[] AesEncrypt(byte[] data, string key)
        {
            // A fresh random salt and IV on each call mean that encrypting the same data with the
            // same password twice gives different output.
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            byte[] initVector = RandomNumberGenerator.GetBytes(16);
            // The key comes from the password and this call's salt, so the salt must travel with
            // the ciphertext for decryption to work.
            byte[] aesKey = DeriveKey(key, salt);

            // The key and IV are passed straight to CreateEncryptor, so the instance's own
            // generated key is not used. With padding, the ciphertext length is the data length
            // rounded up to the next 16-byte block, with a full extra block on exact multiples: 20
            // bytes become 32, and 16 bytes also become 32.
            using (AesManaged aes = new AesManaged())
            {
                //CBC模式,PKCS7填充
                return Join(salt, initVector, aes.CreateEncryptor(aesKey, initVector).TransformFinalBlock(data, 0, data.Length));
            }
        }

        //AES数据解密
        public static byte[] AesDecrypt(byte[] data, string key)
        {
            // Passing the whole message works because DeriveKey reads only bytes 0 to 15, which
            // hold the salt written by Join.
            byte[] aesKey = DeriveKey(key, data);
            byte[] initVector = new byte[16];//128位

            // Bytes 16 to 31 hold the IV written at encryption.
            Array.Copy(data, 16, initVector, 0, initVector.Length);

            using (AesManaged aes = new AesManaged())
            {
                // Decrypts everything after the 32-byte header. A wrong password or corrupted data
                // normally fails the padding check and throws, and input shorter than 32 bytes
                // also throws.
                return aes.CreateDecryptor(aesKey, initVector).TransformFinalBlock(data, 32, data.Length - 32);
            }
        }

        //AES数据加密函数
        public static byte[] RijndaelEncrypt(byte[] data, string key)
        {
            // Uses the same salt, IV and key steps as AesEncrypt, so the output has the same salt,
            // IV, ciphertext layout.
            byte[] salt = RandomNumberGenerator.GetBytes(16);
            byte[] initVector = RandomNumberGenerator.GetBytes(16);
            byte[] aesKey = DeriveKey(key, salt);

            // RijndaelManaged defaults to a 16-byte block, CBC mode and PKCS7 padding, which
            // matches the 16-byte IV passed here.
            using (RijndaelManaged aes = new RijndaelManaged())
            {
                //CBC模式,PKCS7填充
                return Join(salt, initVector, aes.CreateEncryptor(aesKey, initVector).TransformFinalBlock(data, 0, data.Length));
            }
        }

        //AES数据解密
        public static byte[] RijndaelDecrypt(byte[] data, string key)
        {
            // Derives the key from the leading salt, as in AesDecrypt.
            byte[] aesKey = DeriveKey(key, data);
            byte[] initVector = new byte[16];//128位

            // Reads the IV back from bytes 16 to 31.
            Array.Copy(data, 16, initVector, 0, initVector.Length);

            using (RijndaelManaged aes = new RijndaelManaged())
            {
                // Skips the 32-byte header; errors propagate as in AesDecrypt.
                return aes.CreateDecryptor(aesKey, initVector).TransformFinalBlock(data, 32, data.Length - 32);
            }
        }
        #endregion


    }
}
