/*
 * Reads payment gateway settings from appSettings, using built-in defaults for absent keys; each
 * property access re-reads the configuration.
 */
using System.Configuration;

namespace JalviNo.Dinner.Store.Services.ApiRelate
{
    public class ApiConfig
    {
        /// <summary>
        /// 获取当前配置文件对应的Key的值
        /// </summary>
        /// <param name="_key"></param>
        /// <returns></returns>
        public static string GetKeyValue(string _key)
        {
            return ConfigurationManager.AppSettings[_key];
        }
        /// <summary>
        /// Only a missing key (null) triggers the default; a key set to an empty string is returned
        /// as empty.
        /// </summary>
        public static string JalvinoPayApiHost { get => GetKeyValue("JalvinoPayUrl") ?? "https://pay-gateway.example/api"; }
        public static string JalvinoPayOpenId { get => GetKeyValue("JalvinoPayOpenId") ?? "catering"; }
        public static string JalvinoPayKey { get => GetKeyValue("JalvinoPayKey") ?? "YOUR_PAY_KEY"; }
    }
}
