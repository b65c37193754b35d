/*
 * Defines the order shapes exchanged as JSON. WctOrderModel is the top-level order, and its
 * "SaleOrder" object holds the sale header, PayModel payments each naming a PayMentMode, an
 * OrderMemberInfo and "ItemList" rows. WctOrdertResponse<T> wraps a payload with a code and a
 * message. ClientOrderModel presents an order mostly as ready-made strings. Properties without
 * JsonProperty are matched by their C# names, so renaming one changes its JSON key.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Order
{
    public class QueryYunXOrderModel
    {
        public string order_cache { get; set; }
        public long Id { get; set; }
        public string orderId { get; set; }
        public DateTime creted { get; set; }
        public int times { get; set; }
        public string isPrint { get; set; }
        public string state { get; set; }
    }

    /// <summary>
    /// Generic reply envelope around a payload of type T, with a status code and a message.
    /// </summary>
    public class WctOrdertResponse<T>
    {
        public static readonly string REST_RESPONSE_OK = "ok";
        private int code;
        private string msg;
        private T data;
        private Int64 serverExecutedTime;

        /// <summary>
        /// Json.NET calls this constructor before filling properties, so a reply that lacks "Code"
        /// or "Msg" keeps 0 and "ok".
        /// </summary>
        public WctOrdertResponse()
        {
            code = 0;
            msg = REST_RESPONSE_OK;
        }
        [JsonProperty("Code")]
        public int Code
        {
            get { return code; }
            set { code = value; }
        }
        [JsonProperty("Msg")]
        public string Msg
        {
            get { return msg; }
            set { msg = value; }
        }
        /// <summary>
        /// Data is default(T) until it is set, which is null for reference types, so check it even
        /// when Code is 0.
        /// </summary>
        [JsonProperty("Data")]
        public T Data
        {
            get { return data; }
            set { data = value; }
        }
    }
    public class WctOrderModel
    {
        public string billno { get; set; }
        public string payno { get; set; }
        public string tableno { get; set; }
        public string kind { get; set; }
        public decimal cost { get; set; }
        public decimal present { get; set; }
        public decimal discount { get; set; }
        public string memberno { get; set; }
        public string out_trade_no { get; set; }
        public string membername { get; set; }
        public string cardno { get; set; }
        public string paymode { get; set; }
        public decimal card_remain { get; set; }
        public long card_point { get; set; }
        public int personnum { get; set; }
        public decimal MJJE { get; set; }
        public string dish_ticketno { get; set; }
        public decimal ticketamt { get; set; }
        public string ticketno { get; set; }
        public decimal num_payrealamount { get; set; }
        public Boolean isRetry { get; set; }
        public string sxid { get; set; }
        public string cancelmemdis { get; set; }
        public string ProId { get; set; }
        public string TakeNo { get; set; }
        public string PushTime { get; set; }
        public string evmetor_uuid { get; set; }
        public long tenantid { get; set; }
        public long branchid { get; set; }
        /// <summary>
        /// The attribute ties the JSON key "SaleOrder" to the C# property OrderDetailed; without it
        /// the nested sale would not be read.
        /// </summary>
        [JsonProperty("SaleOrder")]
        public SaleOrder OrderDetailed { get; set; }
        public string isPrint { get; set; }
        public string state { get; set; }
    }
    /// <summary>
    /// Sale header with member data, item rows and payment rows. Amounts are decimal, while
    /// CreateTime and UpdateTime stay strings and are not parsed here.
    /// </summary>
    public class SaleOrder
    {
        public int SaleType { get; set; }
        public int FromType { get; set; }
        public string SourceBillNo { get; set; }
        public string SourceBillId { get; set; }
        public decimal SaleAmount { get; set; }
        public decimal DiscountRate { get; set; }
        public int DiscountType { get; set; }
        public decimal RemainAmount { get; set; }
        public decimal RemainScore { get; set; }
        public string ThirdFlowNo { get; set; }
        public string FlowNo { get; set; }
        public string ReturnReason { get; set; }
        /// <summary>
        /// Elements are typed object, so Json.NET stores JSON objects as JObject instances and
        /// scalars as primitive values rather than as a fixed class.
        /// </summary>
        public List<object> ReturnInfoList { get; set; }
        public string PayState { get; set; }
        public string SaleStatus { get; set; }
        public string sxid { get; set; }
        public string OrderDeliverType { get; set; }
        public string Memberstatus { get; set; }
        public string MemberId { get; set; }
        public OrderMemberInfo memberInfo { get; set; }
        public int ConsumerCount { get; set; }
        public string AreaName { get; set; }
        public decimal ItemSaleQty { get; set; }
        public string CreateTime { get; set; }
        public string UpdateTime { get; set; }
        public string Memo { get; set; }
        public Boolean IsPackage { get; set; }
        /// <summary>
        /// Binds the JSON key "ItemList" to the lower-case itemlist property. Each row may nest
        /// further rows through Itemlist.ChildItems.
        /// </summary>
        [JsonProperty("ItemList")]
        public List<Itemlist> itemlist { get; set; }
        public List<PayModel> PayList { get; set; }
    }

    public class PayModel
    {
        public string OrderNo { get; set; }
        public decimal PayAmount { get; set; }
        public string Memo { get; set; }
        public PayMentMode PayMode { get; set; }
        public string PayCardNo { get; set; }
    }
    public class PayMentMode
    {
        public string Group { get; set; }
        public int PayModeId { get; set; }
        public string PayModeCode { get; set; }
        public string PayModeName { get; set; }
        public int CurrencyId { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencyName { get; set; }
        public decimal CurrencyRate { get; set; }
    }

    /// <summary>
    /// Display-ready order. The totals are decimal, but GoodsNum, TicketAmt, DishTicketAmt,
    /// OrderTime and the other text fields are strings, so formatting has to be done before they
    /// are set.
    /// </summary>
    public class ClientOrderModel
    {
        public string OrderNo { get; set; }
        public string State { get; set; }
        public string PrintState { get; set; }
        public List<ClientGoodsItem> GoodsItem { get; set; }

        public decimal TotalGoodsNum { get; set; }
        public decimal TotalGoodsAmount { get; set; }
        public decimal RealPayAmount { get; set; }
        public string UsePreson { get; set; }
        public string ItemContent { get; set; }
        public string OrderMemo { get; set; }
        public string GoodsNum { get; set; }
        public string TableNo { get; set; }
        public string PayMent { get; set; }
        public string Member { get; set; }
        public string TicketNo { get; set; }
        public string TicketAmt { get; set; }
        public string DishTicketNo { get; set; }
        public string DishTicketAmt { get; set; }
        public string OrderTime { get; set; }

    }
    /// <summary>
    /// A goods line that can nest sub-lines of the same type through SubGoodsItem. GoodsAmount is
    /// text, while GoodsNum is a decimal quantity.
    /// </summary>
    public class ClientGoodsItem
    {
        public string GoodsName { get; set; }
        public string GoodsAttr { get; set; }
        public string GoodsAmount { get; set; }
        public decimal GoodsNum { get; set; }

        public List<ClientGoodsItem> SubGoodsItem { get; set; }
    }
}
