namespace JalviNo.Dinner.WCT3.ClientService.Common
{
    /// <summary>
    /// Null checks and string conversion on any value; an empty string counts as no value.
    /// </summary>
    public static class ObjectExtensions
    {
        public static bool IsNull(this object obj)
        {
            return obj == null || obj == System.DBNull.Value || (obj is string && ((string)obj).Length == 0);
        }

        public static bool IsNotNull(this object obj)
        {
            return !obj.IsNull();
        }

        public static string ToStr(this object obj, string def)
        {
            return obj == null || obj == System.DBNull.Value ? def : obj.ToString();
        }
    }
}
