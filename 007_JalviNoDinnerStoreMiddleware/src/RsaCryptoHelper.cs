/*
 * Encrypts a UTF-8 string through the native RsaEncrypt export in libcloud.dll, given the Key and
 * Modn strings, and returns the text the native code writes.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;

namespace JalviNo.Dinner.Store.Middleware
{
    public class RsaCryptoHelper
    {

        [DllImport("libcloud.dll", CharSet = CharSet.Ansi)]
        private static extern bool RsaEncrypt(string lpszKey, string lpszModN, ref byte lpbData, int dwDataLength, StringBuilder lpszCipherText, int dwCipherTextSize);

        public static string EncryptString(string Modn, string Key, string data)
        {
            byte[] bData = System.Text.Encoding.UTF8.GetBytes(data);
            // The output buffer is (length/60 + 1)*128 + 1 characters with integer division: 100
            // bytes gives (1+1)*128+1 = 257.
            int dwCipherTextSize = (bData.Length / 60 + 1) * 128 + 1;
            StringBuilder lpszCipherText = new StringBuilder(dwCipherTextSize);
            if (!RsaEncrypt(Key, Modn, ref bData[0], bData.Length, lpszCipherText, dwCipherTextSize))
            {
                throw new ApplicationException("加密数据失败!");
            }
            return lpszCipherText.ToString();
        }
    }
}
