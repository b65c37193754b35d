/*
 * Request body with one string under JSON key "sn", plus PrinterBase's common fields.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class ClearPrinterQueueModel : PrinterBase
    {
        private string sn;

        [JsonProperty("sn")]
        public string Sn
        {
            get { return sn; }
            set { sn = value; }
        }
    }
}
