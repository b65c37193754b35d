namespace EVMETOR.Core
{
    /// <summary>
    /// The conversions and GBK measures of <see cref="EVMETOR.SISString"/> as extension methods for code that imports
    /// EVMETOR.Core; each hands on to SISString.
    /// </summary>
    public static class StringExtensions
    {
        public static string TryStr(this object obj, string def = "") { return SISString.TryStr(obj, def); }

        public static int TryInt(this object obj, int def = 0) { return SISString.TryInt(obj, def); }

        public static decimal TryDec(this object obj, decimal def = 0) { return SISString.TryDec(obj, def); }

        public static int GetByteCount(this string str) { return SISString.GetByteCount(str); }

        public static string GetSubStr(this string str, int maxBytes, string suffix = "") { return SISString.GetSubStr(str, maxBytes, suffix); }

        public static bool ContainsChinese(this string str) { return SISString.ContainsChinese(str); }
    }
}
