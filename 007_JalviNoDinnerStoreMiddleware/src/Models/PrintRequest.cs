using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// 打印参数集合
    /// </summary>
    public class PrintRequest : RestRequest
    {
        /// <summary>
        /// 机器终端ID
        /// </summary>
        [JsonProperty("sn")]
        public string Sn { get; set; }
        /// <summary>
        /// 打印内容
        /// </summary>
        [JsonProperty("content")]
        public string Content { get; set; }
        /// <summary>
        /// 打印份数int  默认1  1~255（非必填）
        /// </summary>
        [JsonProperty("copies")]
        public int Copies { get; set; } = 1;
        /// <summary>
        /// 打印模式int 0：以最大进度的模式打印， 1：优先速度优先的方式打印（非必填）
        /// </summary>
        [JsonProperty("mode")]
        public int Mode { get; set; } = 0;
        /// <summary>
        /// 支付方式值1.现金 2.刷卡 3.扫码（非必填）
        /// </summary>
        [JsonProperty("payType")]
        public int? PayType { get; set; }
         /// <summary>
        /// 3.当payType为3是该字段表示对应的支付类型1.支付宝 2.微信（非必填）
        /// </summary>
        [JsonProperty("payMode")]
        public int? PayMode { get; set; }
        /// <summary>
        /// 打印金额（非必填）
        /// </summary>
        [JsonProperty("money")]
        public double? Money { get; set; }
        /// <summary>
        /// 0：不语音播报 1：收款语音播报云商品json特殊格式（非必填）
        /// </summary>
        [JsonProperty("voice")]
        public int? Voice { get; set; }
    }
}
