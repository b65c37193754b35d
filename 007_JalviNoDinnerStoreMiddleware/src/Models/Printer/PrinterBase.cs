/*
 * Common JSON fields sign, debug, timestamp and user, all strings, inherited by each request class
 * that derives from this one, such as PrintSendRequest and DelPrinterModel. Nothing is computed
 * here; callers fill them.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class PrinterBase
    {
        private string user;

        private string timestamp;

        private string sign;

        private string debug;

        [JsonProperty("sign")]
        public string Sign { get { return sign; } set { sign = value; } }

        [JsonProperty("debug")]
        public string Debug { get { return debug; } set { debug = value; } }

        [JsonProperty("timestamp")]
        public string Timestamp { get { return timestamp; } set { timestamp = value; } }

        [JsonProperty("user")]
        public string User { get { return user; } set { user = value; } }

    }
}
