using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// 云平台请求订阅类
    /// </summary>
    public class RestRequest
    {
        /// <summary>
        /// 用户名
        /// </summary>
        [JsonProperty("user")]
        public string User { get; set; }
        /// <summary>
        /// 时间
        /// </summary>
        [JsonProperty("timestamp")]
        public string Timestamp { get; set; }
        /// <summary>
        /// SHA1(user + 用户密匙 + timestamp)
        /// </summary>
        [JsonProperty("sign")]
        public string Sign { get; set; }
        /// <summary>
        /// 是否调试模式，非必须字段
        /// </summary>
        [JsonProperty("debug")]
        public string Debug { get; set; }

    }
}
