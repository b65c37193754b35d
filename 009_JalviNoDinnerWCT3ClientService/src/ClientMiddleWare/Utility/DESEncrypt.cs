using System;
using System.Configuration;
using System.Security.Cryptography;
using System.Text;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare.Utility
{
    /// <summary>
    /// DES (CBC, key = IV, Base64) of the stored account password; the key is the appSetting "DESKey".
    /// </summary>
    public static class DESEncrypt
    {
        static byte[] Key
        {
            get
            {
                byte[] key = new byte[8];
                Array.Copy(Encoding.UTF8.GetBytes((ConfigurationManager.AppSettings["DESKey"] ?? "wct3help") + "12345678"), key, 8);
                return key;
            }
        }

        public static string Encrypt(string text)
        {
            using (var des = new DESCryptoServiceProvider { Key = Key, IV = Key })
            {
                byte[] input = Encoding.UTF8.GetBytes(text);
                return Convert.ToBase64String(des.CreateEncryptor().TransformFinalBlock(input, 0, input.Length));
            }
        }

        public static string Decrypt(string text)
        {
            using (var des = new DESCryptoServiceProvider { Key = Key, IV = Key })
            {
                byte[] input = Convert.FromBase64String(text);
                return Encoding.UTF8.GetString(des.CreateDecryptor().TransformFinalBlock(input, 0, input.Length));
            }
        }
    }
}
