using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using JalviNo.SocketBase;
using System.Collections.Generic;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    /// <summary>
    /// Most table operations come in pairs, where the Share variant adds wayNo and billNo. A change
    /// to one usually needs the matching change in its pair.
    /// </summary>
    public interface ISocketOrder : ISocketServiceBase
    {
        APIResult CachePayOrder(PayInfo request);
        APIResult Confirm(RequestBase<ScanCodeOrderMasterModel> param);
        APIResult ConfirmPreOrdering(RequestBase<ScanCodeOrderMasterModel> param);
        APIResult GetClientData(string strParam);
        /// <summary>
        /// isdiscount is the only bool in this call. The other six identifying values are strings
        /// that callers can mix up without a compile error.
        /// </summary>
        APIResult GetOrder(string evmetor_uuid, string billno, string evmetor_tno, string kind, string sxid, string phoneno, bool isdiscount);
        APIResult MemberPay(MemberPayRequest request);
        APIResult PayOrder(PayInfo payRequest);
        APIResult RequestOfflineData(RequestBase<ScanCodeOrderMasterModel> param);
        /// <summary>
        /// 退单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="operId">操作人id</param>
        /// <param name="tableNo">桌台号</param>
        /// <param name="dishNo">菜品编号</param> 
        /// <param name="orderQty">下单数量</param>
        /// <param name="returnQty">退单数量</param>
        /// <param name="reason">退单原因</param>
        /// <returns></returns>
        APIResult ReturnOrderDish(string uuid, string operId, string tableNo,string dishIntId, string dishNo, decimal orderQty, decimal returnQty, string reason);

        /// <summary>
        /// 赠菜
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo">餐台编号</param>
        /// <param name="dishIntId">点的int_id</param>
        /// <param name="dishNo">菜品编号</param>
        /// <param name="presentFlag">赠菜标志, 0=取消, 1=赠菜</param>
        /// <param name="memo">赠菜明细</param>
        /// <param name="operId">操作人</param>
        /// <returns></returns>
        APIResult PresentDish(string uuid, string tableNo,string dishIntId, string dishNo, string presentFlag, string memo, string operId);
        /// <summary>
        /// 起菜
        /// </summary>
        /// <returns></returns>
        APIResult DishMakeOut(string uuid, string tableNo, string dishNo, string dishIntId, string operId);
        /// <summary>
        /// 换菜
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="originalTableNo">原始餐台编号</param>
        /// <param name="newTableNo">换菜后新餐台编号</param>
        /// <param name="dishIntId">进销存原始cDishIntId</param>
        /// <param name="dishNo">原始菜品编号</param>
        /// <param name="num">菜品数量 新菜品id</param>
        /// <param name="operId">操作人</param>
        /// <returns></returns>
        APIResult ChangeDish(string uuid,string originalTableNo, string newTableNo, string dishIntId, string dishNo, string num, string operId);
        /// <summary>
        /// 批量换菜
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        APIResult BatchChangeDish(BatchChangeDishModel model);
        /// <summary>
        /// Keyed by billno, tableno and cardno. The _UseTicket variant takes a wrapped
        /// QueryPayInfoModel request instead.
        /// </summary>
        APIResult GetSaleInformation(string billno, string tableno, string cardno);
        APIResult GetSaleInformation_UseTicket(RequestBase<QueryPayInfoModel> param);
        APIResult PreCheckOutPrint(string billno, string tableno, string operId);
        APIResult RePrintCheckoutOrder(string payno);
        /// <summary>
        /// Takes billno, tableno and operId. RePrintCheckoutOrder above takes only payno.
        /// </summary>
        APIResult RePrintZD(string billno, string tableno, string operId);
        /// <summary>
        /// 退款 支付方式 微信支付时传2，支付宝时传3，积分卡支付时传8
        /// </summary>
        /// <param name="payno">支付凭证号</param>
        /// <param name="refundType">退款类型</param>
        /// <returns></returns>
        APIResult RefundOrder(string payno, string refundType);
        /// <summary>
        /// 部分退单
        /// </summary>
        /// <param name="dishList"></param>
        /// <returns></returns>
        APIResult PartRefundOrder(List<PartRefundDishModel> dishList);
        /// <summary>
        /// Takes only tableno, with no uuid or operator.
        /// </summary>
        APIResult CheckoutClearTable(string tableno);
        /// <summary>
        /// 服务员端主动生成扫码点菜二维码
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="tablename"></param>
        /// <returns></returns>
        APIResult GetPayQrCode(string tableno, string tablename);
        /// <summary>
        /// 菜品改价
        /// </summary>
        /// <param name="operType">类型 0-减价 1-折扣</param>
        /// <param name="operValue">操作的值</param>
        /// <param name="isSave">保存 0-保存 1-生效二次打折以保存而非生效为准 </param>
        /// <param name="tableNo">桌台</param>
        /// <param name="dishIntId">菜品流水号（保证点击的是哪一个菜）</param>
        /// <param name="DishNoAndSpec">菜品编号及规格</param>
        /// <param name="reason">改价原因</param>
        /// <param name="operId">操作人</param>
        /// <returns></returns>
        APIResult FixDishDiscount(string uuid, string operType, decimal operValue, string isSave, string tableNo, string dishIntId, string DishNoAndSpec, string reason, string operId);
        /// <summary>
        /// GetJalvinoPayHistoryOrder and GetUnionPayHistoryOrder share the same signature and
        /// differ only in payment channel.
        /// </summary>
        APIResult GetJalvinoPayHistoryOrder(string uuid);
        APIResult GetUnionPayHistoryOrder(string uuid);
        /// <summary>
        /// 离线上传订单
        /// </summary>
        /// <param name="orderList"></param>
        /// <returns></returns>
        APIResult UploadOfflineOrders(List<OfflineOrderModel> orderList);
        /// <summary>
        /// QueryTcDishTicket looks up a single barcode. TcDishTicketPay takes a list of
        /// TCTicketModel, so several tickets can be paid in one call.
        /// </summary>
        APIResult QueryTcDishTicket(string ticketBarcode);
        APIResult TcDishTicketPay(List<TCTicketModel> model);

        /// <summary>
        /// The single-ticket Tiktok and Meituan calls bind to table_no and billno. The MultDishes
        /// variants take one parameter model instead.
        /// </summary>
        APIResult TiktokGroupTicketPay(string ticket_code, string table_no, string billno);
        APIResult TiktokGroupTicketPayForMultDishes(TiktokGroupMultParamModel paramModel);
        APIResult MeituanGroupTicketPayForMultDishes(MTGroupMultParamModel paramModel);

        APIResult QueryTiktokVouchers(string ticket_code);
        APIResult TiktokVouchersVerify(TiktokVoucherParamModel paramModel);

        /// <summary>
        /// coupon_type is a string that tells the implementation which kind of Meituan coupon
        /// coupon_code is.
        /// </summary>
        APIResult QueryMeiTuanVoucherInfo(string coupon_code, string coupon_type);

        //用于美团团购券的消费
        APIResult MeituanGroupTicketPay(string ticket_code,string table_no,string billno ,string dish_no, string dish_spec);

        /// <summary>
        /// 获取验证码
        /// </summary>
        /// <param name="member_no"></param>
        /// <param name="hand_tel"></param>
        /// <param name="oper_id"></param>
        /// <returns></returns>
        APIResult GetSmsVerificationCode(string member_no, string hand_tel, string oper_id);

        /// <summary>
        /// 保存扫码点餐用户反馈信息
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        APIResult SaveFeedbackInfo(Model.Pad.DiningFeedbackInfo paramModel);

        /// <summary>
        /// 查询设备授权信息
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult CheckDeviceAuthorizationInfo(string uuid);

        /// <summary>
        /// Share form of ReturnOrderDish: the same arguments plus billNo and wayNo inserted after
        /// tableNo.
        /// </summary>
        APIResult ShareReturnOrderDish(string uuid, string operId, string tableNo, string billNo, string wayNo, string dishIntId, string dishNo, decimal orderQty, decimal returnQty, string reason);
        
        /// <summary>
        /// Share form of PresentDish with billNo and wayNo added after tableNo. presentFlag keeps
        /// the 0 and 1 meanings.
        /// </summary>
        APIResult SharePresentDish(string uuid, string tableNo,string billNo,string wayNo, string dishIntId, string dishNo, string presentFlag, string memo, string operId);

        /// <summary>
        /// The order here is tableNo, wayNo, billNo. Several other Share calls use billNo before
        /// wayNo, and both are strings, so swaps compile.
        /// </summary>
        APIResult ShareDishMakeOut(string uuid,string tableNo,string wayNo,string billNo, string dishNo, string dishIntId, string operId);
        
        /// <summary>
        /// Both the source and target side carry table, way and bill numbers. Mixing up the six
        /// strings still compiles.
        /// </summary>
        APIResult ShareChangeDish(string uuid, string originalTableNo,string originalWayNo,string originalBillNo,string newTableNo, string newWayNo, string newBillNo ,string dishIntId, string dishNo, string num, string operId);

        /// <summary>
        /// Share form of FixDishDiscount. operType and isSave keep the codes documented on
        /// FixDishDiscount.
        /// </summary>
        APIResult ShareFixDishDiscount(string uuid, string operType, decimal operValue, string isSave, string tableNo,string wayNo,string billNo,string dishIntId, string DishNoAndSpec, string reason, string operId);
    }
}
