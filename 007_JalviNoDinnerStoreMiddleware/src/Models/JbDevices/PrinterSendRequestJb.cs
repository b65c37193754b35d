/*
 * Carries one print job for a device as JSON and maps the C# names to the device's wire keys: Sn
 * is sent as "deviceID", Copies as "times", plus "mode", "msgDetail" and "msgNo".
 */
using Newtonsoft.Json;
using JalviNo.Dinner.Store.Middleware.Models.Printer;

namespace JalviNo.Dinner.Store.Middleware.Models.JbDevices
{
    public class PrinterSendRequestJb : RestRequestJb
    {
        private string sn;
        private int copies;
        private string mode;
        private string msgDetail;
        private string msgNo;

        [JsonProperty("deviceID")]
        public string Sn
        {
            get { return sn; }
            set { sn = value; }
        }

        /// <summary>
        /// An int that is never set stays 0 and is still written, as "times": 0.
        /// </summary>
        [JsonProperty("times")]
        public int Copies
        {
            get { return copies; }
            set { copies = value; }
        }

        [JsonProperty("mode")]
        public string Mode
        {
            // Json.NET reads this getter when serializing, so "mode" is sent as "2" whatever value
            // was assigned.
            get { return "2"; }
            set { mode = value; }
        }
        [JsonProperty("msgDetail")]
        public string MsgDetail
        {
            get { return msgDetail; }
            set { msgDetail = value; }
        }

        [JsonProperty("msgNo")]
        public string MsgNo
        {
            get { return msgNo; }
            set { msgNo = value; }
        }
    }
}
