using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.ServiceModel;
using System.Collections.Generic;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Model
{
    /// <summary>A member as the member services return it (JSON). IsTempMember "1" is a temporary member.</summary>
    public class MemberInfo
    {
        public string IsTempMember { get; set; }
    }

    /// <summary>A scan-code order: its master fields and its dishes.</summary>
    public class ScanCodeOrderMasterModel
    {
        public string UID { get; set; }
        public string empno { get; set; }
        public string is_multi_table_oper { get; set; }
        public string memo { get; set; }
        public string operId { get; set; }
        public string original { get; set; }
        public string wayno { get; set; }
        public int? personnum { get; set; }
        public string is_need_repeat_check { get; set; }
        public string confirm_order_type { get; set; }
        public string lsc_suit_spec { get; set; }
        public decimal lsc_suit_price { get; set; }
        public List<ScanCodeOrderDetailModel> Details { get; set; }
    }

    /// <summary>One dish of a scan-code order.</summary>
    public class ScanCodeOrderDetailModel
    {
        public string itemno { get; set; }
        public string item_name { get; set; }
        public string item_spec { get; set; }
        public string ordishno { get; set; }
        public string ordishspec { get; set; }
        public decimal? ordernum { get; set; }
        public decimal? saleprice { get; set; }
        public decimal? saleprice_org { get; set; }
        public decimal? add_suit { get; set; }
        public string special { get; set; }
        public string suitflag { get; set; }
        public string suitno { get; set; }
        public string hangUp { get; set; }
        public string isweighing { get; set; }
        public string weigh { get; set; }
        public string memo { get; set; }
        public decimal memo_price_add { get; set; }
        public string dish_sd_memo { get; set; }
        public decimal dish_sd_memo_price { get; set; }
        public string seriesNo { get; set; }
        public string typeNo { get; set; }
        public decimal int_discount { get; set; }
        public string ch_consult { get; set; }
        public string reason { get; set; }
        public string printProjectId { get; set; }
        public string isProduced { get; set; }
        public string fixedYH { get; set; }
        public string eat_way_flag { get; set; }
        public string eat_way_main_dishno { get; set; }
        public string presentFlag { get; set; }
        public string behaviors { get; set; }
        public string dy_tgq_no { get; set; }
        public string mt_tgq_no { get; set; }
    }

    /// <summary>The bill a payment settles.</summary>
    public class ReturnPayOrder
    {
        public string tableno { get; set; }
        public string tablewayno { get; set; }
        public string payno { get; set; }
    }

    /// <summary>A member payment of a bill.</summary>
    public class MemberPayRequest
    {
        public ReturnPayOrder Data { get; set; }
        public string sxid { get; set; }
        public string phoneno { get; set; }
        public string afterpay { get; set; }
        public decimal amount { get; set; }
        public string ticketno { get; set; }
        public decimal ticketamt { get; set; }
        public decimal num_buyprice { get; set; }
        public string sk { get; set; }
        public string intducid { get; set; }
        public decimal intducamt { get; set; }
        public int intductype { get; set; }
        public int intducnum { get; set; }
        public string memberno { get; set; }
        public string operId { get; set; }
        public decimal miandanAmount { get; set; }
        public string voucherTicketNo { get; set; }
        public decimal voucherTicketAmount { get; set; }
        public string miandanReason { get; set; }
        public bool isPrePay { get; set; }
    }

    /// <summary>A settlement (cached or paid) of a bill.</summary>
    public class PayInfo
    {
        public ReturnPayOrder Data { get; set; }
        public string tno { get; set; }
        public string tablewayno { get; set; }
        public string sxid { get; set; }
        public string phoneno { get; set; }
        public string afterpay { get; set; }
        public string ticketno { get; set; }
        public decimal ticketamt { get; set; }
        public decimal num_buyprice { get; set; }
        public string sk { get; set; }
        public string intducid { get; set; }
        public decimal intducamt { get; set; }
        public int intductype { get; set; }
        public int intducnum { get; set; }
        public string operId { get; set; }
        public string payCode { get; set; }
        public decimal total_cost { get; set; }
        public decimal mlje { get; set; }
        public string pay_way { get; set; }
        public decimal miandanAmount { get; set; }
        public string voucherTicketNo { get; set; }
        public decimal voucherTicketAmount { get; set; }
        public List<OtherPayMode> otherPayInfo { get; set; }
        public string miandanReason { get; set; }
        public bool isPrePay { get; set; }
    }

    /// <summary>An order taken while the shop was offline, as the handheld uploads it.</summary>
    public class OfflineOrderModel
    {
        public string branch_no { get; set; }
        public string branch_name { get; set; }
        public string pay_time { get; set; }
        public string pay_info { get; set; }
        public RequestBase<ScanCodeOrderMasterModel> order_info { get; set; }
    }

    /// <summary>An offline order converted into bill rows for the order service.</summary>
    public class ConvertOfflineOrderModel
    {
        public string branch_no { get; set; }
        public string branch_name { get; set; }
        public string pay_time { get; set; }
        public string pay_info { get; set; }
        public List<cybr_u_tmp_orderdish> dish_list { get; set; }
        public List<cybr_u_orderdish_memo> dishmemo_list { get; set; }
    }

    /// <summary>A Tiktok group ticket paid for several dishes.</summary>
    public class TiktokGroupMultParamModel
    {
        public string billno { get; set; }
        public string table_no { get; set; }
        public string dishes_json { get; set; }
        public string dishes_memo_json { get; set; }
    }

    /// <summary>A Meituan group ticket paid for several dishes.</summary>
    public class MTGroupMultParamModel
    {
        public string billno { get; set; }
        public string table_no { get; set; }
        public string dishes_json { get; set; }
        public string dishes_memo_json { get; set; }
    }

    /// <summary>The models below are handed on to the services unchanged.</summary>
    public class OtherPayMode { }
    public class BatchChangeDishModel { }
    public class PartRefundDishModel { }
    public class TCTicketModel { }
    public class TiktokVoucherParamModel { }
    public class QueryPayInfoModel { }
    public class MemberRecharge { }
    public class MemberRegistModel { }
    public class StoringWineDetial { }
    public class PosDishModel { }
    public class DishSeriesModel { }
    public class ThMaster { }
    public class YhMaster { }
    public class PdMaster { }
    public class CkMaster { }
    public class RkMaster { }
    public class ShMaster { }
    public class DirectMaster { }
    public class PurchaseMaster { }
}
