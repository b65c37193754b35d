namespace JalviNo.Dinner.SocketMiddleware.Model
{
    // Payloads that the service contracts name and that no shipped code reads yet.
    public class ItemInfo { }
    public class ItemOperationMethod { }
    public class ItemPromotionDetail { }
    public class ItemPromotionMaster { }
    public class ItemSpecialPrice { }
    public class ItemType { }
    public class ItemWarn { }
    public class Promotion { }
    public class PromotionOmType { }
    public class PromotionPro { }
    public class TableInfo { }
    public class TableType { }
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
