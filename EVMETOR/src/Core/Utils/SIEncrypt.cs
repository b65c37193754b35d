using System;
using System.Text;

namespace EVMETOR.Core.Utils
{
    /// <summary>
    /// The reversible cipher of the POS client's stored passwords (operators' and the system password): UTF-8 bytes
    /// mixed with a running key, as Base64.
    /// </summary>
    public static class SIEncrypt
    {
        private static readonly byte[] Key = Encoding.ASCII.GetBytes("ISSCY-EVMETOR");

        public static string IsscyEncrypt(string plain)
        {
            if (string.IsNullOrEmpty(plain))
                return "";
            return Convert.ToBase64String(Mix(Encoding.UTF8.GetBytes(plain)));
        }

        /// <summary>The plain text of a value IsscyEncrypt gave; "" for an empty or foreign value.</summary>
        public static string IsscyDecrypt(string encrypted)
        {
            if (string.IsNullOrEmpty(encrypted))
                return "";
            try
            {
                return Encoding.UTF8.GetString(Mix(Convert.FromBase64String(encrypted)));
            }
            catch (FormatException)
            {
                return "";
            }
        }

        private static byte[] Mix(byte[] data)
        {
            var result = new byte[data.Length];
            for (int i = 0; i < data.Length; i++)
                result[i] = (byte)(data[i] ^ Key[i % Key.Length] ^ (i * 31));
            return result;
        }
    }
}
