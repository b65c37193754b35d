/*
 * Request body with a string array under JSON key "snlist", plus PrinterBase's common fields.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class DelPrinterModel : PrinterBase
    {
        private string[] snlist;

        [JsonProperty("snlist")]
        public string[] Snlist
        {
            get { return snlist; }
            set { snlist = value; }
        }
    }
}
