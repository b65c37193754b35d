/*
 * Describes a template print job. Besides the device ("deviceID"), copy count ("times") and
 * message number, it names a template by TempletID and passes the template data as one string in
 * "tData".
 */
using Newtonsoft.Json;
using JalviNo.Dinner.Store.Middleware.Models.Printer;

namespace JalviNo.Dinner.Store.Middleware.Models.JbDevices
{
    public class TempletPrinterSendRequestJb : RestRequestJb
    {
        private string sn;
        private string templetID;
        private int copies;
        private string mode;
        private string tData;
        private string msgNo;

        [JsonProperty("deviceID")]
        public string Sn
        {
            get { return sn; }
            set { sn = value; }
        }
        [JsonProperty("templetID")]
        public string TempletID
        {
            get { return templetID; }
            set { templetID = value; }
        }

        [JsonProperty("times")]
        public int Copies
        {
            get { return copies; }
            set { copies = value; }
        }

        [JsonProperty("mode")]
        public string Mode
        {
            // Serialization reads this getter, so "mode" always goes out as "2".
            get { return "2"; }
            set { mode = value; }
        }

        /// <summary>
        /// This is a plain string, so any structured template data has to be turned into text
        /// before it is assigned.
        /// </summary>
        [JsonProperty("tData")]
        public string TData
        {
            get { return tData; }
            set { tData = value; }
        }

        [JsonProperty("msgNo")]
        public string MsgNo
        {
            get { return msgNo; }
            set { msgNo = value; }
        }
    }
}
