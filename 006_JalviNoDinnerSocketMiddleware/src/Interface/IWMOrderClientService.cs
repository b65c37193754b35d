using System;
using System.Collections.Generic;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Model;
namespace JalviNo.Dinner.SocketMiddleware.Interface
{
    /// <summary>
    /// Contract for takeaway orders. It repeats much of the dine-in order contract, but bill and
    /// payment numbers here are requested by kind only, and CheckOutSum adds addRessType.
    /// </summary>
    public interface IWMOrderClientService : ISocketServiceBase
    {
        /// <summary>
        /// 完成订单上传
        /// </summary>
        /// <param name="billno">订单编号</param>
        /// <param name="vch_address">地址</param>
        /// <param name="vch_person">联系人</param>
        /// <param name="vch_tel">电话</param>
        /// <param name="dt_deliver">预订时间</param>
        /// <param name="payno">付款编号</param>
        /// <param name="ch_wxpayno">支付流水</param>
        /// <param name="vch_wbillno">微订编号</param>
        /// <param name="dayseq">流水号</param>
        /// <param name="vch_memo">备注</param>
        /// <returns></returns>
        APIResult Finnish(string billno, string vch_address, string vch_person, string vch_tel, System.DateTime dt_deliver, string payno, string ch_wxpayno, string vch_wbillno, string dayseq, string vch_memo);
        /// <summary>
        /// 获取编号
        /// </summary>
        /// <param name="kind">账单类型</param>
        /// <returns></returns>
        APIResult GetBillNo(string kind);
        /// <summary>
        /// 根据账单号与台号 查询订单参数
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <returns></returns>
        APIResult GetOrderIntId(string billno, string tableno);

        /// <summary>
        /// Returns the state of the takeaway order with this order number.
        /// </summary>
        APIResult GetOrderState(string orderno);

        /// <summary>
        /// 上传订单
        /// </summary>
        /// <param name="midDishDetailJson">菜品数据</param>
        /// <param name="midMemosJson">菜品明细</param>
        /// <param name="memberJson">会员编号</param>
        /// <param name="addRessType"> 加单类型 0：堂案 1：大雪堂案 2：外卖</param>
        /// <returns></returns>
        APIResult RequestOfflineDataV2(string midDishDetailJson,string midMemosJson,string memberJson,int addRessType);

        /// <summary>
        /// 获取付款编号
        /// </summary>
        /// <param name="kind">账单类型</param>
        /// <returns></returns>
        APIResult GetPayNo(string kind);

        /// <summary>
        /// 订单菜品卡券 
        /// </summary>
        /// <param name="orderDishDishFavs"></param>
        /// <returns></returns>
        APIResult OrderDishDishFav(List<OrderDishDishFav> orderDishDishFavs);

        /// <summary>
        /// 核销卡券
        /// </summary>
        /// <param name="checkOutDishFavTicket"></param>
        /// <returns></returns>
        APIResult CheckOutDishFavTicket(List<CheckOutDishFavTicket> checkOutDishFavTicket);

        /// <summary>
        /// 拉取用券
        /// </summary>
        /// <param name="payno">付款编号</param>
        /// <param name="memberno">会员编号</param>
        /// <param name="ticketno">卡券编号</param>
        /// <param name="amt">卡券金额</param>
        /// <param name="ch_branchno">门店编号</param>
        /// <returns></returns>
        APIResult CheckOutTicket(string payno, string memberno, string ticketno, decimal amt, string ch_branchno);
        /// <summary>
        /// 检查付款单
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="payno"></param>
        /// <param name="tableno"></param>
        /// <param name="kind"></param>
        /// <param name="cost"></param>
        /// <param name="present"></param>
        /// <param name="discount"></param>
        /// <param name="memberno"></param>
        /// <param name="out_trade_no"></param>
        /// <param name="membername"></param>
        /// <param name="cardno"></param>
        /// <param name="paymode"></param>
        /// <param name="card_remain"></param>
        /// <param name="card_point"></param>
        /// <param name="personnum"></param>
        /// <param name="MJJE"></param>
        /// <param name="dishticketamt"></param>
        /// <param name="ticketno"></param>
        /// <param name="ticketamt"></param>
        /// <param name="num_payrealamount"></param>
        /// <param name="isRetry"></param>
        /// <param name="addRessType"> 加单类型 0：堂案 1：大雪堂案 2：外卖</param>
        /// <param name="sxid">收银员号</param>
        /// <param name="vch_cardnumber">卡号</param>
        /// <param name="typeno">会员类型编号</param>
        /// <param name="typename">会员类型名称</param>
        /// <param name="num_buyprice">会员购买金额</param>
        /// <param name="vch_tel">会员电话</param>
        /// <param name="wx_sub_openid">微信号</param>
        /// <param name="intducpoint">使用会员积分抵扣金额</param>
        /// <param name="intducamt">积分抵扣金额</param>
        /// <returns></returns>
        APIResult CheckOutSum(string billno, string payno, string tableno, string kind, decimal cost, decimal present, decimal discount, string memberno, string out_trade_no, string membername, string cardno, string paymode, decimal card_remain, decimal card_point, int personnum, decimal MJJE, string ticketno, decimal ticketamt, decimal num_payrealamount, bool isRetry, string addRessType, string sxid, string cancelmemdis, decimal mlje, string vch_cardnumber, string typeno, string typename, decimal num_buyprice,string vch_tel,string wx_sub_openid,decimal intducpoint,decimal intducamt,string plusid

            , MemberInfo secmember, decimal memamt, decimal dishticketamt);

        /// <summary>
        /// 获取赠送分得金额
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="payno"></param>
        /// <returns></returns>
        APIResult GetGiftAmount(string billno, string tableno, string payno);
        /// <summary>
        /// 赠送消费券
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="payno"></param>
        /// <returns></returns>
        APIResult SaleSendTicket(string memberno, string billno, string tableno, string payno, string branchNo, decimal idec_gift);
        /// <summary>
        /// 检查即将发门店卡的会员是否达到条件
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="billno"></param>
        /// <returns></returns>
        APIResult SaleFirstSendTicketCheck(string memberno, string billno);

        /// <summary>
        /// 发送门店卡
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="payno"></param>
        /// <returns></returns>
        APIResult SaleFirstSendTicket(string memberno, string billno, string tableno, string payno, string branchNo);

        /// <summary>
        /// 检查付款单
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="kind"></param>
        /// <returns></returns>
        APIResult CheckPay(string billno, string tableno, string kind);

        /// <summary>
        /// 检查菜品优惠卡券
        /// </summary>
        /// <param name="dishFavTicketChecks"></param>
        /// <returns></returns>
        APIResult DishFavTicketsCheck(List<DishFavTicketCheck> dishFavTicketChecks);

        /// <summary>
        /// 检查付款单项
        /// </summary>
        /// <param name="payno"></param>
        /// <param name="amt"></param>
        /// <returns></returns>
        APIResult CheckOutPay(string payno, decimal amt, string memberJson, string branchno);
        /// <summary>
        /// 先买后送生成同一券流程编号1
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="branchNo"></param>
        /// <returns></returns>
        APIResult SaleTicketGetDepositNo(string memberno, string branchNo);

        /// <summary>
        /// 先买后送券信息1
        /// </summary>
        /// <param name="ch_depositno"></param>
        /// <returns></returns>
        APIResult GetSaleTicketUseType(string ch_depositno);

        /// <summary>
        /// 先买后送登记菜品大类发送金额信息(暂未使用)
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        APIResult SaleTicketDishTypeAmt(TicketDishTypeAmt model);

        /// <summary>
        /// 先买后送处理登记菜品金额及收集任务1,2,3
        /// </summary>
        /// <param name="models"></param>
        /// <returns></returns>
        APIResult SaleTicketTask(List<TicketDishTypeAmt> models);

        /// <summary>
        /// 异步调用先买后送发送券明细码及任务（弃用）
        /// </summary>
        /// <returns></returns>
        APIResult SaleSendTicketProd();
    }
}
