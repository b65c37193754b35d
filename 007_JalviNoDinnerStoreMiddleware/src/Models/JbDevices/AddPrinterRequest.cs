/*
 * Wraps an array of AddPrinterRequestItem entries for JSON under the key "items". An unset array
 * is written as null under Json.NET's default settings.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.JbDevices
{
    public class AddPrinterRequest: RestRequest
    {
        private AddPrinterRequestItem[] items;
        
        [JsonProperty("items")]
        public AddPrinterRequestItem[] Items
        {
            get { return items; }
            set { items = value; }
        }
    }
}
