/*
 * Defines the line-item side of an order. Itemlist is one sale row with prices, quantities,
 * returns, discounts and promotion data; it nests child rows through ChildItems, lists chosen
 * attributes as AttachPropertyItemList entries and carries catalogue data in ItemModel.
 * PayMentModel is a separate payment-method record whose fields are all strings.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Order
{
    /// <summary>
    /// Money and quantity fields are decimal, so fractional values like 0.35 stay exact. Several
    /// flags, such as IsWeight and IsDiscount, are strings rather than bool, so their values are
    /// whatever text the JSON carries.
    /// </summary>
    public class Itemlist
    {
        public string OrderNo { get; set; }
        public string HexId { get; set; }
        public int ActionType { get; set; }
        /// <summary>
        /// This property is typed object, as are ItemCode, UnitName, AttachPropertyJson, TempTag
        /// and IsPresented. Json.NET fills each with a primitive, a JObject or a JArray depending
        /// on the JSON, and leaves it null when the key is absent.
        /// </summary>
        public object RecNo { get; set; }
        public int RowNo { get; set; }
        public int ParentNo { get; set; }
        public int SaleItemId { get; set; }
        public int ItemId { get; set; }
        public int SpecId { get; set; }
        public string SpecName { get; set; }
        public object ItemCode { get; set; }
        public string ItemName { get; set; }
        public object UnitName { get; set; }
        public string PrinterNo { get; set; }
        public string LabelPrint { get; set; }
        public decimal OriginalPrice { get; set; }
        public decimal SalePrice { get; set; }
        public decimal OriginalAmount { get; set; }
        public decimal SaleAmount { get; set; }
        public decimal SaleQuantity { get; set; }
        public decimal ReturnSaleQty { get; set; }
        public decimal ReturnQuantity { get; set; }
        public decimal ReturnAbleQty { get; set; }
        public decimal DiscountRate { get; set; }
        public string Memo { get; set; }
        public object AttachPropertyJson { get; set; }
        /// <summary>
        /// The list stays null when the JSON has no such key, so iterate only after a null check.
        /// </summary>
        public List<AttachPropertyItemList> AttachPropertyItemList { get; set; }
        public bool IsCollapsed { get; set; }
        public int ItemDetailId { get; set; }
        public decimal PackageAddPrice { get; set; }
        public int DiscountReason { get; set; }
        public int DiscountType { get; set; }
        public decimal PromotionRewardQuantity { get; set; }
        public int PromotionID { get; set; }
        public string PromotionName { get; set; }
        public int PromotionIsUpload { get; set; }
        public string IsPrintedAccountBill { get; set; }
        public int ProgressState { get; set; }
        public string ProgressTime { get; set; }
        public int WeightState { get; set; }
        public string TPPaidMeg { get; set; }
        public int ServerRowNo { get; set; }
        public object TempTag { get; set; }
        public string TempId { get; set; }
        public decimal BoxPrice { get; set; }
        public decimal BoxNum { get; set; }
        public decimal VipPrice { get; set; }
        public string IsCurrentPrice { get; set; }
        public string IncludePremium { get; set; }
        public string IsDiscount { get; set; }
        public string IsWeight { get; set; }
        public decimal ItemVipPrice { get; set; }
        public int ItemNewCategoryId { get; set; }
        public string ItemNewCategoryName { get; set; }
        public string PictureData_FileName { get; set; }
        public int FromType { get; set; }
        public string OperCode { get; set; }
        public int IsUseCoupon { get; set; }
        public string CouponNo { get; set; }
        public string ischeck { get; set; }
        public object IsPresented { get; set; }
        public decimal WarnOne { get; set; }
        public decimal WarnTwo { get; set; }
        public bool IsFlavorAdditives { get; set; }
        public int RowIndex { get; set; }
        public string sxid { get; set; }
        /// <summary>
        /// Recursive: a child row is another Itemlist and can hold its own children, so code that
        /// walks the tree has to recurse or use a stack.
        /// </summary>
        public List<Itemlist> ChildItems { get; set; }
        /// <summary>
        /// Nested catalogue data whose ItemId is a string, unlike the int ItemId on the row itself.
        /// </summary>
        public ItemModel ItemData { get; set; }
    }
    public class ItemModel
    {
        public string ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string CategoryId { get; set; }
    }
    /// <summary>
    /// One attribute chosen for an item, with its own prices, quantity and amount. Checked, Add and
    /// Sub are strings.
    /// </summary>
    public class AttachPropertyItemList
    {
        public int ItemId { get; set; }
        public int PropertyId { get; set; }
        public string PropertyCode { get; set; }
        public int PropertyItemId { get; set; }
        public string PropertyItemCode { get; set; }
        public string PropertyItemName { get; set; }
        public decimal OriginalPrice { get; set; }
        public decimal Price { get; set; }
        public decimal VipPrice { get; set; }
        public decimal Quantity { get; set; }
        public bool IsEditPrice { get; set; }
        public decimal Amount { get; set; }
        public string Checked { get; set; }
        public string Add { get; set; }
        public string Sub { get; set; }
    }
    /// <summary>
    /// Every field, including Id and TenantId, is a string, so IDs are kept and compared as text.
    /// </summary>
    public class PayMentModel
    {
        public string Id { get; set; }
        public string TenantId { get; set; }
        public string Code { get; set; }
        public string Name { get; set; }
        public string CurrencyId { get; set; }
        public string PaymentType { get; set; }
    }

}
