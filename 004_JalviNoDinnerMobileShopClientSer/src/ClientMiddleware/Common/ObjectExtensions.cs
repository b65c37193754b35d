using Newtonsoft.Json;

namespace JalviNo.Dinner.MobileShop.ClientMiddleware.Common
{
    public static class ObjectExtensions
    {
        /// <summary>A string as it is, any other object as JSON, null as "".</summary>
        public static string ToStr(this object obj) => obj == null ? "" : obj as string ?? JsonConvert.SerializeObject(obj);
    }
}
