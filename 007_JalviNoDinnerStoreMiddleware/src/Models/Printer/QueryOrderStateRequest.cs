/*
 * Extends PrinterBase with a single order ID, written to JSON as "orderId", which is null when
 * left unset.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class QueryOrderStateRequest: PrinterBase
    {
        private string orderId;
        [JsonProperty("orderId")]
        public string OrderId
        {
            get
            {
                return orderId;
            }
            set
            {
                orderId = value;
            }
        }
    }
}
