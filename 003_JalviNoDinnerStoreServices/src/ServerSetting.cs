using JalviNo.Dinner.Store.Services.ApiRelate;

namespace JalviNo.Dinner.Store.Services
{
    /// <summary>
    /// The addresses of the servers the services call, from appSettings; a missing key keeps the address the code names.
    /// </summary>
    public static class ServerSetting
    {
        /// <summary>WeChat template-message server</summary>
        public static string MessageServer { get => ApiConfig.GetKeyValue("MessageServer") ?? ""; }
        /// <summary>XinYe (xpyun) cloud printers</summary>
        public static string XinYeServer { get => ApiConfig.GetKeyValue("XinYeServer") ?? "https://open.xpyun.net"; }
        /// <summary>JiaBo (poscom) cloud printers</summary>
        public static string JiaBoServer { get => ApiConfig.GetKeyValue("JiaBoServer") ?? "https://api.poscom.cn"; }
        public static string OrderCacheServer { get => ApiConfig.GetKeyValue("OrderCacheServer") ?? ""; }
        public static string CyProductServer { get => ApiConfig.GetKeyValue("CyProductServer") ?? ""; }
        public static string WCTProductServer { get => ApiConfig.GetKeyValue("WCTProductServer") ?? ""; }
        /// <summary>思迅pay refunds</summary>
        public static string EvmetorPayServer { get => ApiConfig.GetKeyValue("EvmetorPayServer") ?? ""; }
        /// <summary>the platform API (Api.Platform)</summary>
        public static string PlatformServer { get => ApiConfig.GetKeyValue("PlatformServer") ?? ""; }
    }
}
