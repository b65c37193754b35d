/*
 * Signs strings as a lowercase hex SHA-1 digest of their UTF-8 bytes; PrinterConfig uses it for
 * request signatures.
 */
using System;

namespace JalviNo.Dinner.Store.Services.Business.Common
{
	public class HashSignUtil
	{
		public static string sign(string signSource)
		{
			string result = "";
			// Any failure is swallowed and yields an empty string.
			try
			{
				System.Security.Cryptography.SHA1 sHA = System.Security.Cryptography.SHA1.Create();
				System.Text.UTF8Encoding uTF8Encoding = new System.Text.UTF8Encoding();
				byte[] bytes = uTF8Encoding.GetBytes(signSource);
				sHA.ComputeHash(bytes);
				result = HashSignUtil.byteToHexStr(sHA.Hash, sHA.Hash.Length);
			}
			catch (Exception)
			{
			}
			return result;
		}
		private static string byteToHexStr(byte[] bytes, int length)
		{
			string text = "";
			if (bytes != null)
			{
				for (int i = 0; i < length; i++)
				{
					// Each byte becomes two hex digits, so a SHA-1 hash gives 40 characters.
					text += bytes[i].ToString("X2");
				}
			}
			return text.ToLower();
		}
	}
}
