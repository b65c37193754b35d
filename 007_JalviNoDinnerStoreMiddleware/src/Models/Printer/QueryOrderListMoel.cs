/*
 * Holds order-list and exception-order rows. QueryOrderListMoel pairs a bill number, a time and a
 * type with an untyped Order payload, and QueryExceptionOrder keeps every field as a string,
 * including Cost.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class QueryOrderListMoel
    {
        public string BillNo { get; set; }
        public string OrderTime { get; set; }
        public string orderType { get; set; }
        public object Order { get; set; }
    }
    public class QueryExceptionOrder 
    {
        public string Key { get; set; }
        public string OrderNo { get; set; }
        public string PayNo { get; set; }
        public string Member { get; set; }
        public string PayWay { get; set; }
        public string TableNo { get; set; }
        public string TradeNo { get; set; }
        public string Cost { get; set; }
        public string OrderTime { get; set; }
    }
}
