using System;
using System.Text;

namespace EVMETOR
{
    /// <summary>
    /// Lenient conversions of the POS client: null, DBNull and what does not parse give the default; string lengths
    /// measured in GBK bytes, as the handheld terminals' fixed-width fields count them.
    /// </summary>
    public static class SISString
    {
        public static string TryStr(this object obj, string def = "")
        {
            if (obj == null || obj == DBNull.Value)
                return def;
            return obj.ToString();
        }

        public static int TryInt(this object obj, int def = 0)
        {
            int value;
            return int.TryParse(obj.TryStr().Trim(), out value) ? value : def;
        }

        public static decimal TryDec(this object obj, decimal def = 0)
        {
            decimal value;
            return decimal.TryParse(obj.TryStr().Trim(), out value) ? value : def;
        }

        static Encoding Gbk { get { return Encoding.GetEncoding(936); } }

        /// <summary>The number of bytes of the text in GBK (a Chinese character counts 2).</summary>
        public static int GetByteCount(this string str)
        {
            return string.IsNullOrEmpty(str) ? 0 : Gbk.GetByteCount(str);
        }

        /// <summary>
        /// The longest start of the text that fits in maxBytes GBK bytes, never splitting a character; the suffix is
        /// appended only when the text was cut.
        /// </summary>
        public static string GetSubStr(this string str, int maxBytes, string suffix = "")
        {
            if (string.IsNullOrEmpty(str) || str.GetByteCount() <= maxBytes)
                return str ?? "";
            int bytes = 0, length = 0;
            while (length < str.Length)
            {
                int step = char.IsHighSurrogate(str[length]) && length + 1 < str.Length ? 2 : 1;
                int size = Gbk.GetByteCount(str.Substring(length, step));
                if (bytes + size > maxBytes)
                    break;
                bytes += size;
                length += step;
            }
            return str.Substring(0, length) + suffix;
        }

        /// <summary>Whether the text holds a Chinese (CJK unified ideograph) character.</summary>
        public static bool ContainsChinese(this string str)
        {
            if (str == null)
                return false;
            foreach (char c in str)
                if (c >= '\u4e00' && c <= '\u9fa5')
                    return true;
            return false;
        }
    }
}
