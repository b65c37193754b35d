/*
 * Request body carrying a PrinterItemModel array under JSON key "items", plus PrinterBase's common
 * fields.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class PrinterModel : PrinterBase
    {
        private PrinterItemModel[] items;

        [JsonProperty("items")]
        public PrinterItemModel[] Items { get { return items; } set { items = value; } }
    }
}
