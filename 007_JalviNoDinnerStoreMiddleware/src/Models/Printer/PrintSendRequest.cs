/*
 * JSON request body for sending content to a printer, built on PrinterBase's common fields, plus
 * two plain classes that describe a receipt. PrintSendRequest maps each private field to a
 * lowercase JSON key through JsonProperty.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    /// <summary>
    /// 打印粗文本请求对象
    /// </summary>
    public class PrintSendRequest : PrinterBase
    {
        private string sn;
        private string content;

        /// <summary>
        /// Unless the caller sets them, a request asks for one copy and mode 0.
        /// </summary>
        private int copies = 1;
        private int mode = 0;
        /// <summary>
        /// These four fields are nullable, so an unset value stays null instead of 0.
        /// </summary>
        private int? payType;
        private int? payMode;
        private double? money;
        private int? voice;
        private string idempotent;

        [JsonProperty("sn")]
        public string Sn { get { return sn; } set { sn = value; } }

        [JsonProperty("content")]
        public string Content { get { return content; } set { content = value; } }

        [JsonProperty("copies")]
        public int Copies { get { return copies; } set { copies = value; } }

        [JsonProperty("mode")]
        public int Mode { get { return mode; } set { mode = value; } }

        [JsonProperty("payType")]
        public int? PayType { get { return payType; } set { payType = value; } }

        [JsonProperty("payMode")]
        public int? PayMode { get { return payMode; } set { payMode = value; } }

        [JsonProperty("money")]
        public double? Money { get { return money; } set { money = value; } }

        [JsonProperty("voice")]
        public int? Voice { get { return voice; } set { voice = value; } }

        /// <summary>
        /// The JSON key for this property is "idempotent".
        /// </summary>
        [JsonProperty("idempotent")]
        public string Idempotent { get { return idempotent; } set { idempotent = value; } }
    }

    /// <summary>
    /// Structured receipt text; PrintItem is null until assigned, as no constructor creates it.
    /// </summary>
    public class PrintString
    {
        public string Title { get; set; }

        public List<PrintStringItem> PrintItem { get; set; }

        public string SumContent { get; set; }

        public string Address { get; set; }

        public string Mobile { get; set; }

        public string CreateOrderTime { get; set; }

        public string Remark { get; set; }

        public string FootContent { get; set; }
    }

    public class PrintStringItem
    {
        public string Name { get; set; }

        /// <summary>
        /// quantity is an int here, while NoteFormatter's item methods take decimal, to which int
        /// converts implicitly.
        /// </summary>
        public int quantity { get; set; }

        public decimal price { get; set; }
    }
}
