using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace EVMETOR.Food.Middleware.Utils
{
    /// <summary>
    /// The encryption of the store's configured secrets (the User ID and Password of a connection string): DES-CBC
    /// with the key and IV "12345678", Base64.
    /// </summary>
    public static class SIEncrypt
    {
        /// <summary>
        /// Decrypts a value; "" when it is empty or not encrypted this way, so the caller keeps its plain value.
        /// </summary>
        public static string DESDecrypt(string encryptedValue)
        {
            if (string.IsNullOrEmpty(encryptedValue)) return "";
            try
            {
                using (var des = new DESCryptoServiceProvider())
                {
                    des.Key = Encoding.UTF8.GetBytes("12345678");
                    des.IV = Encoding.UTF8.GetBytes("12345678");
                    byte[] bytesMessage = Convert.FromBase64String(encryptedValue);
                    using (var msDecrypt = new MemoryStream())
                    {
                        using (var csDecrypt = new CryptoStream(msDecrypt, des.CreateDecryptor(), CryptoStreamMode.Write))
                            csDecrypt.Write(bytesMessage, 0, bytesMessage.Length);
                        return Encoding.UTF8.GetString(msDecrypt.ToArray());
                    }
                }
            }
            catch
            {
                return "";
            }
        }
    }
}
