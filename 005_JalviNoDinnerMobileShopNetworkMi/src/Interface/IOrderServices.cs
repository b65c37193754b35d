using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using System.Collections.Generic;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 订单服务
    /// </summary>
    public interface IOrderServices : IBaseBusiness
    {
        /// <summary>
        /// memberno and sxid are optional and default to an empty string. Callers that leave them
        /// out send "" rather than null.
        /// </summary>
        APIResult GetMemberInfo(string openid, string phone, string memberno = "", string sxid = "");
        /// <summary>
        /// 生成账单号
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="kind"></param>
        /// <param name="original"></param>
        /// <returns></returns>
        APIResult GetBillNo(string tableno, string kind, string original);
        /// <summary>
        /// 生成账单号（拼台）
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="wayno"></param>
        /// <param name="kind"></param>
        /// <param name="original"></param>
        /// <returns></returns>
        APIResult ShareGetBillNo(string tableno, string wayno, string kind, string original);
        /// <summary>
        /// 离线数据的处理
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="midDishDetailJson"></param>
        /// <param name="midMemos"></param>
        /// <param name="memberJson"></param>
        /// <param name="empno"></param>
        /// <param name="operId"></param>
        /// <param name="tableno"></param>
        /// <returns></returns>
        APIResult RequestOfflineDataV2(string uuid, string midDishDetailJson, string midMemos, string memberJson, string empno, string operId, string tableno);
        /// <summary>
        /// 获取菜谱Id
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <returns></returns>
        APIResult GetOrderIntId(string billno, string tableno);
        /// <summary>
        /// 获取支付单号
        /// </summary>
        /// <param name="kind"></param>
        /// <returns></returns>
        APIResult GetPayNo(string kind);

        /// <summary>
        /// P2D账单结算
        /// </summary>
        /// <param name="billno">单据号</param>
        /// <param name="payno">支付单号</param>
        /// <param name="tableno">桌台号</param>
        /// <param name="kind">类型</param>
        /// <param name="cost">菜品总价</param>
        /// <param name="present">调整金额</param>
        /// <param name="discount">折扣</param> 
        /// <param name="memberno">会员卡号</param>
        /// <returns></returns>
        APIResult CheckOutSum(string billno, string payno, string tableno, string kind, decimal cost, decimal present, decimal discount, string memberno, string out_trade_no, string membername, string cardno, string paymode, decimal card_remain, decimal card_point, int personnum, decimal MJJE, string ticketno, decimal ticketamt, decimal num_payrealamount, bool isRetry, string sxid, string cancelmemdis, decimal mlje, string vch_cardnumber, string typeno, string typename, decimal num_buyprice, string vch_tel, string wx_sub_openid, decimal intducpoint, decimal intducamt, string plusid,string operId, decimal miandanAmount, string voucherTicketNo, decimal voucherTicketAmount, List<OtherPayMode> otherPayModeInfo, MemberInfo secmember, string miandanReason, decimal service_fee);
        /// <summary>
        /// Confirms an order from JSON dish details and memos. is_multi_table_oper is a string flag
        /// that defaults to "0".
        /// </summary>
        APIResult Confirm(string uuid, string midDishDetailJson, string midMemosJson, int int_people, string empno,string uid, string operId, string is_multi_table_oper = "0");
        /// <summary>
        /// 获取订单
        /// </summary>
        /// <param name="evmetor_uuid"></param>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="kind"></param>
        /// <param name="memberJson"></param>
        /// <param name="isDiscount"></param>
        /// <returns></returns>
        APIResult GetOrder(string evmetor_uuid, string billno, string tableno, string kind, string memberJson,bool isDiscount);

        /// <summary>
        /// 会员卡结算
        /// </summary>
        /// <param name="sxid"></param>
        /// <param name="amount"></param>
        /// <param name="ticketno"></param>
        /// <param name="ticketamt"></param>
        /// <param name="num_buyprice"></param>
        /// <param name="sk"></param>
        /// <param name="intducid"></param>
        /// <param name="intducamt"></param>
        /// <param name="intductype"></param>
        /// <param name="intducnum"></param>
        /// <param name="memberno"></param>
        /// <param name="operId"></param>
        /// <param name="miandanAmount"></param>
        /// <param name="voucherTicketNo"></param>
        /// <param name="voucherTicketAmount"></param>
        /// <returns></returns>
        APIResult MemberPay(string sxid, string phoneno, string afterpay, decimal amount, string ticketno, decimal ticketamt, decimal num_buyprice, string sk, string intducid, decimal intducamt, int intductype, int intducnum, string memberno, string operId, decimal miandanAmount, string voucherTicketNo, decimal voucherTicketAmount, ReturnPayOrder order, string miandanReason,bool isPrePay);
        /// <summary>
        /// 从f2d缓存实体 en_table_cache 查出菜品信息和外围传来的参数一起存到数据库
        /// </summary>
        /// <param name="sxid"></param>
        /// <param name="phoneno"></param>
        /// <param name="afterpay"></param>
        /// <param name="ticketno"></param>
        /// <param name="ticketamt"></param>
        /// <param name="num_buyprice"></param>
        /// <param name="sk"></param>
        /// <param name="intducid"></param>
        /// <param name="intducamt"></param>
        /// <param name="intductype"></param>
        /// <param name="intducnum"></param>
        /// <param name="operId"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        APIResult CachePayOrder(string sxid, string phoneno, string afterpay, string ticketno, decimal ticketamt, decimal num_buyprice, string sk, string intducid, decimal intducamt, int intductype, int intducnum, string operId, ReturnPayOrder order);

        /// <summary>
        /// 扫码点单 支付成功回调
        /// </summary>
        /// <param name="sxid"></param>
        /// <param name="phoneno"></param>
        /// <param name="payCode"></param>
        /// <param name="pay_way"></param>
        /// <param name="afterPay"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult PayCallback(string sxid, string phoneno, string payCode, decimal total_cost, decimal mlje, string pay_way, string afterPay,string operId, decimal miandanAmount, string voucherTicketNo, decimal voucherTicketAmount, List<OtherPayMode> otherPayModeInfo, ReturnPayOrder sorder,string miandanReason,bool isPrePay);
        /// <summary>
        /// 退菜
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="operId"></param>
        /// <param name="tableNo"></param>
        /// <param name="dishIntId"></param>
        /// <param name="dishNo"></param>
        /// <param name="orderQty"></param>
        /// <param name="returnQty"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        APIResult ReturnDish(string uuid, string operId, string tableNo, string dishIntId, string dishNo, decimal orderQty, decimal returnQty, string reason);
        /// <summary>
        /// 退菜 (拼台)
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="operId"></param>
        /// <param name="tableNo"></param>
        /// <param name="billNo"></param>
        /// <param name="wayNo"></param>
        /// <param name="dishIntId"></param>
        /// <param name="dishNo"></param>
        /// <param name="orderQty"></param>
        /// <param name="returnQty"></param>
        /// <param name="reason"></param>
        /// <returns></returns>
        APIResult ShareReturnOrderDish(string uuid, string operId, string tableNo, string billNo, string wayNo, string dishIntId, string dishNo, decimal orderQty, decimal returnQty, string reason);
        /// <summary>
        /// 菜品赠送
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="dishIntId"></param>
        /// <param name="dishNo"></param>
        /// <param name="presentFlag"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult PresentDish(string uuid, string tableNo, string dishIntId, string dishNo, string presentFlag,string memo, string operId);
        /// <summary>
        /// 菜品赠送 (拼台)
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="dishIntId"></param>
        /// <param name="dishNo"></param>
        /// <param name="presentFlag"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult SharePresentDish(string uuid, string tableNo, string billno, string wayNo, string dishIntId, string dishNo, string presentFlag, string memo, string operId);
        /// <summary>
        /// 菜品划菜
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="dishNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult DishMakeOut(string uuid,string tableNo, string dishNo,string dishIntId, string operId);
        /// <summary>
        /// 菜品划菜 (拼台)
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo"></param>
        /// <param name="dishNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult ShareDishMakeOut(string uuid, string tableNo,string wayNo,string billNo, string dishNo, string dishIntId, string operId);
        /// <summary>
        /// 菜品转台点菜
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="originalTableNo"></param>
        /// <param name="newTableNo"></param>
        /// <param name="dishIntId"></param>
        /// <param name="dishNo"></param>
        /// <param name="num"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult ChangeDish(string uuid, string originalTableNo, string newTableNo, string dishIntId, string dishNo,string num, string operId);

        /// <summary>
        /// Shared-table form of ChangeDish. Both the source and the target seating are named by
        /// table, way and bill number. num is passed as a string.
        /// </summary>
        APIResult ShareChangeDish(string uuid, string originalTableNo, string originalWayNo, string originalBillNo, string newTableNo, string newWayNo, string newBillNo, string dishIntId, string dishNo, string num, string operId);
        /// <summary>
        /// 转台点菜
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        APIResult BatchChangeDish(BatchChangeDishModel model);
        /// <summary>
        /// 10206获取促销信息
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="cardno"></param>
        /// <returns></returns>
        APIResult GetSaleInformation(string billno, string tableno, string cardno);

        /// <summary>
        /// Ticket-use form of GetSaleInformation. It takes one RequestBase&lt;QueryPayInfoModel&gt;
        /// instead of separate bill, table and card strings.
        /// </summary>
        APIResult GetSaleInformation_UseTicket(RequestBase<QueryPayInfoModel> param);

        /// <summary>
        /// 账单打印
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult PreCheckOutPrint(string billno, string tableno, string operId);
        /// <summary>
        /// 重打印小票
        /// </summary>
        /// <param name="payno"></param>
        /// <returns></returns>
        APIResult RePrintCheckoutOrder(string payno);

        /// <summary>
        /// 重打整单
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult RePrintZD(string billno, string tableno, string operId);
        /// <summary>
        /// 整单退款
        /// </summary>
        /// <param name="payno"></param>
        /// <param name="refundType"></param>
        /// <returns></returns>
        APIResult RefundOrder(string payno, string refundType);
        /// <summary>
        /// 部分退款
        /// </summary>
        /// <param name="dishList"></param>
        /// <returns></returns>
        APIResult PartRefundOrder(List<PartRefundDishModel> dishList);
        /// <summary>
        /// 结账清理桌台
        /// </summary>
        /// <param name="tableno"></param>
        /// <returns></returns>
        APIResult CheckoutClearTable(string tableno);
        /// <summary>
        /// Pad电子收银码支付状态
        /// </summary>
        /// <param name="tableno"></param>
        /// <returns></returns>
        APIResult GetPadQrCodePayCheck(string tableno);

        /// <summary>
        /// 修改菜品折扣率
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="operType">1：折扣，2：调价</param>
        /// <param name="operValue"></param>
        /// <param name="isSave">是否长期保存此折扣率,1：是 0：否</param>
        /// <param name="tableNo"></param>
        /// <param name="dishIntId"></param>
        /// <param name="DishNoAndSpec"></param>
        /// <param name="reason"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult FixDishDiscount(string uuid, string operType, decimal operValue, string isSave, string tableNo, string dishIntId, string DishNoAndSpec, string reason, string operId);
        /// <summary>
        /// 修改菜品折扣率
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="operType">1：折扣，2：调价</param>
        /// <param name="operValue"></param>
        /// <param name="isSave">是否长期保存此折扣率,1：是 0：否</param>
        /// <param name="tableNo"></param>
        /// <param name="wayNo"></param>
        /// <param name="billNo"></param>
        /// <param name="dishIntId"></param>
        /// <param name="DishNoAndSpec"></param>
        /// <param name="reason"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult ShareFixDishDiscount(string uuid, string operType, decimal operValue, string isSave, string tableNo, string wayNo, string billNo, string dishIntId, string DishNoAndSpec, string reason, string operId);
        /// <summary>
        /// 获取食派待支付订单
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult GetJalvinoPayHistoryOrder(string uuid);
        /// <summary>
        /// 获取银联待支付订单
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult GetUnionPayHistoryOrder(string uuid);
        /// <summary>
        /// 上传离线单
        /// 扫码点单离线支付面单使用
        /// </summary>
        /// <param name="orderList"></param>
        /// <returns></returns>
        APIResult UploadOfflineOrders(List<ConvertOfflineOrderModel> orderList);

        #region 团餐券核销
        /// <summary>
        /// 团餐券查询
        /// </summary>
        /// <param name="ticketBarcode"></param>
        /// <returns></returns>
        APIResult QueryTcDishTicket(string ticketBarcode);
        /// <summary>
        /// 团餐券核销
        /// </summary>
        /// <param name="dataList"></param>
        /// <returns></returns>
        APIResult TcDishTicketPay(List<TCTicketModel> dataList);
        /// <summary>
        /// 抖音团购券核销
        /// </summary>
        /// <param name="ticket_code">抖音券号</param>
        /// <param name="table_no">桌号</param>
        /// <param name="billno">单号</param>
        /// <returns></returns>
        APIResult TiktokGroupTicketPay(string ticket_code, string table_no, string billno);
        /// <summary>
        /// 抖音团购券多菜品核销
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        APIResult TiktokGroupTicketPayForMultDishes(TiktokGroupMultParamModel paramModel);
        /// <summary>
        /// 某个抖音券对应的门店信息
        /// </summary>
        /// <param name="ticket_code">抖音券号</param>
        /// <returns></returns>
        APIResult QueryTiktokVouchers(string ticket_code);
        /// <summary>
        /// 抖音核销
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        APIResult TiktokVouchersVerify(TiktokVoucherParamModel paramModel);
        /// <summary>
        /// 美团多菜品核销
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        APIResult MeituanGroupTicketPayForMultDishes(MTGroupMultParamModel paramModel);
        /// <summary>
        /// 美团券查询
        /// </summary>
        /// <param name="coupon_code"></param>
        /// <param name="coupon_type"></param>
        /// <returns></returns>
        APIResult QueryMeiTuanVoucherInfo(string coupon_code, string coupon_type);
        /// <summary>
        /// 美团团购券核销
        /// </summary>
        /// <param name="ticket_code"></param>
        /// <param name="table_no"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        APIResult MeituanGroupTicketPay(string ticket_code, string table_no, string billno, string dish_no, string dish_spec);

        #endregion

        /// <summary>
        /// 获取短信验证码
        /// </summary>
        /// <param name="member_no"></param>
        /// <param name="hand_tel"></param>
        /// <param name="oper_id"></param>
        /// <returns></returns>
        APIResult GetSmsVerificationCode(string member_no,string hand_tel,string oper_id);

        /// <summary>
        /// 保存用户反馈、建议信息
        /// </summary>
        /// <param name="paramModel"></param>
        /// <returns></returns>
        APIResult SaveFeedbackInfo(Model.Pad.DiningFeedbackInfo paramModel);

        /// <summary>
        /// 校验终端授权信息
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult CheckDeviceAuthorizationInfo(string uuid);
    }
}
