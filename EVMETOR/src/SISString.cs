using System;

namespace EVMETOR
{
    /// <summary>
    /// Lenient conversions of the POS client: null, DBNull and what does not parse give the default.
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
    }
}
