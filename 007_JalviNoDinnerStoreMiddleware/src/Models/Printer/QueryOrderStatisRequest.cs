/*
 * Extends PrinterBase with a device number sent as "sn" and a date sent as "date". The date is a
 * plain string, so its format is whatever the caller supplies.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class QueryOrderStatisRequest: PrinterBase
    {
        private string sn;
        private string date;
        [JsonProperty("sn")]
        public string Sn
        {
            get
            {
                return sn;
            }
            set
            {
                sn = value;
            }
        }
        [JsonProperty("date")]
        public string Date
        {
            get
            {
                return date;
            }
            set
            {
                date = value;
            }
        }
    }
}
