/*
 * Encrypts and decrypts strings with AES in CBC mode with PKCS7 padding, using the UTF-8 bytes of
 * the key and IV. Ciphertext is carried as uppercase hex: Encrypt writes two hex digits per byte,
 * and Decrypt parses them back in pairs before decrypting. The two-argument overloads supply a
 * fixed class-level IV, so text must be decrypted with the same IV it was encrypted with.
 */
using System;
using System.Text;
using System.Security.Cryptography;

namespace JalviNo.Dinner.Store.Services.Common
{
	public class AESHelper
    {
		//偏移值
		private static string _iv = "bieZeHGXsTGedfhx";

		/// <summary>
		/// AES加密
		/// </summary>
		/// <param name="encryptStr">待加密字符串</param>
		/// <returns></returns>
		public static string Encrypt(string encryptStr, string key)
		{
			return Encrypt(encryptStr, key, _iv);
		}

		/// <summary>
		/// AES加密
		/// </summary>
		/// <param name="encryptStr">待加密字符串</param>
		/// <param name="key">密钥</param>
		/// <param name="iv">偏移值</param>
		/// <returns></returns>
		public static string Encrypt(string encryptStr, string key, string iv)
		{
			byte[] iv2 = Encoding.UTF8.GetBytes(iv);

			//密钥  要求为 32 位
			byte[] keyArray = System.Text.Encoding.UTF8.GetBytes(key);

			var aes = new RijndaelManaged();
			aes.Key = keyArray;
			aes.IV = iv2;
			aes.Padding = PaddingMode.PKCS7;
			aes.Mode = CipherMode.CBC;
			ICryptoTransform cryptoTransform = aes.CreateEncryptor(aes.Key, aes.IV);
			// Even empty input produces one full 16-byte padding block, which becomes 32 hex
			// characters.
			var result = cryptoTransform.TransformFinalBlock(System.Text.Encoding.UTF8.GetBytes(encryptStr), 0, System.Text.Encoding.UTF8.GetBytes(encryptStr).Length);
			cryptoTransform.Dispose();
			StringBuilder ret = new StringBuilder();
			foreach (byte b in result)
			{
				// Each byte becomes two hex digits, for example 10 becomes "0A", so the output is
				// twice as long as the cipher bytes.
				ret.AppendFormat("{0:X2}", b);
			}
			return ret.ToString().ToUpper();
		}

		/// <summary>
		/// AES解密
		/// </summary>
		/// <param name="decryptStr"></param>
		/// <param name="key">密钥</param>
		/// <returns></returns>
		public static string Decrypt(string decryptStr, string key)
		{
			return Decrypt(decryptStr, key, _iv);
		}

		/// <summary>
		/// AES解密
		/// </summary>
		/// <param name="decryptStr"></param>
		/// <param name="key">密钥</param>
		/// <param name="iv">偏移值</param>
		/// <returns></returns>
		public static string Decrypt(string decryptStr, string key, string iv)
		{
			byte[] iv2 = Encoding.UTF8.GetBytes(iv);

			var aes = new RijndaelManaged();
			aes.Key = System.Text.Encoding.UTF8.GetBytes(key);
			aes.IV = iv2;
			aes.Padding = PaddingMode.PKCS7;
			aes.Mode = CipherMode.CBC;
			int len;
			// Each two-character pair becomes one byte, for example "0A" gives 10. A trailing odd
			// character is ignored, and a non-hex pair makes Convert.ToInt32 throw.
			len = decryptStr.Length / 2;
			byte[] bytes = new byte[len];
			int x, i;
			for (x = 0; x < len; x++)
			{
				i = Convert.ToInt32(decryptStr.Substring(x * 2, 2), 16);
				bytes[x] = (byte)i;
			}
			ICryptoTransform cryptoTransform = aes.CreateDecryptor(aes.Key, aes.IV);
			// Input whose length is not a multiple of 16 bytes throws here. A wrong key or IV
			// usually shows up here as a padding error.
			var result = cryptoTransform.TransformFinalBlock(bytes, 0, bytes.Length);
			cryptoTransform.Dispose();
			return System.Text.Encoding.UTF8.GetString(result);
		}
	}
}
