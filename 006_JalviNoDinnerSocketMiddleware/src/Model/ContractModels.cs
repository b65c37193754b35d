namespace JalviNo.Dinner.SocketMiddleware.Model
{
    // Payloads that the service contracts name and that no shipped code reads yet.
    /// <summary>A dish (cybr_bt_dish) as the helper uploads it; ch_suitflag 'Y' for a set meal.</summary>
    public class ItemInfo
    {
        public string ch_dishno { get; set; }
        public string vch_dishname { get; set; }
        public string ch_typeno { get; set; }
        public string vch_spec { get; set; }
        public decimal num_price1 { get; set; }
        public string ch_suitflag { get; set; }
        public string ch_stopflag { get; set; }
    }
    public class ItemOperationMethod { }
    public class ItemPromotionDetail { }
    public class ItemPromotionMaster { }
    public class ItemSpecialPrice { }
    /// <summary>A dish type (cybr_bt_dish_type).</summary>
    public class ItemType
    {
        public string ch_typeno { get; set; }
        public string vch_typename { get; set; }
    }
    public class ItemWarn { }
    public class Promotion { }
    public class PromotionOmType { }
    public class PromotionPro { }
    /// <summary>A table (cybr_bt_table).</summary>
    public class TableInfo
    {
        public string ch_tableno { get; set; }
        public string vch_tablename { get; set; }
        public string ch_typeno { get; set; }
        public string ch_areano { get; set; }
        public int int_person { get; set; }
    }

    /// <summary>A table type (cybr_bt_table_type).</summary>
    public class TableType
    {
        public string ch_typeno { get; set; }
        public string vch_typename { get; set; }
    }
    public class WxSimProductAttrModel { }
    public class WxSimProductCategoryModel { }
    public class WxSimProductSpuModel { }
    public class SendCashRecord { }
    public class EmpBindInfo { }
    public class EmployeeRedPackage { }
    public class WXRedPackage { }
    public class ReserveTableInfo { }
    public class cybr_u_tmp_orderdish { }
    public class cybr_u_orderdish_memo { }
    public class WxSimMiddleOrder { }
    public class JFSCNewMiddleOrder { }
    public class CheckOutSumFailMsg { }
    public class ThirdPlatformCoupons { }
    public class TicketDishTypeAmt { }
    public class LoginViewModel { }
}
