using System.Collections.Generic;

using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Model;

namespace JalviNo.Dinner.SocketMiddleware.Interface
{
    /// <summary>
    /// Contract for dine-in order, checkout and coupon calls. Most members return an APIResult
    /// rather than throwing, so callers must check the result before moving to the next checkout
    /// step.
    /// </summary>
    public interface IOrderClientService: ISocketServiceBase
    {
        /// <summary>
        /// 推送结账失败信息
        /// </summary>
        /// <returns></returns>
        APIResult SendErrorMsg(string branchno, CheckOutSumFailMsg msg);

        /// <summary>
        /// 获取是否启用扫码功能
        /// </summary>
        /// <returns></returns>
        APIResult GetConfig();
        /// <summary>
        /// 获取关闭减账订单时需要提醒接单或是拒绝接单
        /// </summary>
        /// <returns></returns>
        APIResult GetHQConfig();
        /// <summary>
        /// 获取订单号
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="kind"></param>
        /// <param name="personnum"></param>
        /// <returns></returns>
        APIResult GetBillNo(string tableno, string kind, int personnum);

        /// <summary>
        /// 上传订点，只上传商品信息.
        /// </summary>
        /// <param name="midDishDetailJson"></param>
        /// <param name="midMemos"></param>
        /// <param name="memberJson">会员信息</param>
        /// <param name="empno">操作员</param>
        /// <param name="disfav_memo">优惠原因</param>
        /// <returns></returns>
        APIResult RequestOfflineDataV2(string midDishDetailJson, string midMemos, string memberJson, string empno, string disfav_memo);
        /// <summary>
        /// //获取会员菜品优惠
        /// </summary>
        /// <param name="memberno">会员编号</param>
        /// <param name="branchno">门店编号</param>
        /// <param name="ch_usemode">0堂吃1外卖</param>
        /// <returns></returns>
        APIResult GetDishFavDisTicket(string memberno, string branchno, string ch_usemode);
        /// <summary>
        /// /检查是否存在优惠券
        /// </summary>
        /// <param name="memberno">会员编号</param>
        /// <param name="branchno">门店编号</param>
        /// <param name="billno">账单编号</param>
        /// <param name="tableno">桌台编号</param>
        /// <returns></returns>
        APIResult CheckDisTicket(string memberno, string branchno, string billno, string tableno);

        /// <summary>
        /// 优惠券核销
        /// </summary>
        /// <returns></returns>
        APIResult HxDishDisFav(DisTicket DisTicket);
        /// <summary>
        /// 检查付款单
        /// </summary>
        /// <param name="billno">账单编号</param>
        /// <param name="tableno">桌台编号</param>
        /// <param name="kind">账单类型</param>
        /// <returns></returns>
        APIResult CheckPay(string billno, string tableno, string kind);
        /// <summary>
        /// 获取付款单编号
        /// </summary>
        /// <param name="kind">账单类型</param>
        /// <param name="kd_date">日期</param>
        /// <returns></returns>
        APIResult GetPayNo(string kind, string kd_date);
        /// <summary>
        /// 检查付款单项
        /// </summary>
        /// <param name="payno">付款编号</param>
        /// <param name="amt">付款数额</param>
        /// <returns></returns>
        APIResult CheckOutPay(string payno, decimal amt, string memberJson, string branchno);
        /// <summary>
        /// 拉取用卷
        /// </summary>
        /// <param name="payno">付款编号</param>
        /// <param name="memberno">会员卡号</param>
        /// <param name="ticketno">卡券代码</param>
        /// <param name="amt">金额</param>
        /// <param name="ch_branchno">门店编号</param>
        /// <returns></returns>
        APIResult CheckOutTicket(string payno, string memberno, string ticketno, decimal amt, string ch_branchno);
        /// <summary>
        /// 付款
        /// </summary>
        /// <param name="billno">账单编号</param>
        /// <param name="payno">付款编号</param>
        /// <param name="tableno">桌台号</param>
        /// <param name="kind">账单类型</param>
        /// <param name="cost">应付金额</param>
        /// <param name="present">优惠金额</param>
        /// <param name="discount">折扣率</param>
        /// <param name="memberno">会员编号</param>
        /// <param name="out_trade_no">订单号</param>
        /// <param name="membername">会员号</param>
        /// <param name="cardno">卡面号</param>
        /// <param name="paymode">付款方式编号</param>
        /// <param name="card_remain">会员卡余额</param>
        /// <param name="card_point">会员卡积分</param>
        /// <param name="personnum">用餐人数</param>
        /// <param name="MJJE">满减金额</param>
        /// <param name="dishticketamt">菜品卡券金额</param>
        /// <param name="ticketno">卡券编号</param>
        /// <param name="ticketamt">卡券金额</param>
        /// <param name="num_payrealamount">实付金额</param>
        /// <param name="isRetry">是否重试</param>
        /// <param name="sxid">收银员号</param>
        /// <param name="cancelmemdis">取消会员折扣（ 0：不取消，1：取消）</param>
        /// <param name="mlje">抹零金额</param>
        /// <param name="vch_cardnumber">卡号</param>
        /// <param name="typeno">会员类型编号</param>
        /// <param name="typename">会员类型名称</param>
        /// <param name="num_buyprice">会员购买金额</param>
        /// <param name="vch_tel">会员电话</param>
        /// <param name="wx_sub_openid">微信号</param>
        /// <param name="intducpoint">使用会员积分抵扣金额</param>
        /// <param name="intducamt">积分抵扣金额</param>
        /// <param name="plusid">餐厅优惠码</param>
        /// <returns></returns>
        APIResult CheckOutSum(string billno, string payno, string tableno, string kind, decimal cost, decimal present, decimal discount, string memberno, string out_trade_no, string membername, string cardno, string paymode, decimal card_remain, decimal card_point, int personnum, decimal MJJE, string ticketno, decimal ticketamt, decimal num_payrealamount, bool isRetry, string sxid, string cancelmemdis, decimal mlje, string vch_cardnumber, string typeno, string typename, decimal num_buyprice, string vch_tel, string wx_sub_openid, decimal intducpoint, decimal intducamt, string plusid, MemberInfo secmember, decimal memamt, decimal dishticketamt, ThirdPlatformCoupons thirdplatformcoupons, decimal czmdamt);
        /// <summary>
        /// 确认下单
        /// </summary>
        /// <param name="midDishDetailJson">菜品数据</param>
        /// <param name="int_people">餐厅确定用餐人数</param>
        /// <param name="empno">收银员号</param>
        /// <param name="uid">微信通知ID</param>
        /// <param name="memberno">会员编号</param>
        /// <param name="sxid">收银员唯一ID</param>
        /// <returns></returns>
        APIResult Confirm(string midDishDetailJson, string midMemosJson, int int_people, string empno, string uid, string memberno, string sxid);

        /// <summary>
        /// 获取订单
        /// </summary>
        /// <param name="tableno">桌台编号</param>
        /// <param name="kind">账单类型</param>
        /// <param name="memberJson">会员信息</param>
        /// <param name="isDiscount">是否需要服务折扣</param>
        /// <param name="disfav_memo">优惠原因</param>
        /// <returns></returns>
        APIResult GetOrder(string tableno, string kind, string memberJson, bool isDiscount, string disfav_memo);

        /// <summary>
        /// 检查订单结账状态
        /// </summary>
        /// <param name="billno">账单编号</param>
        /// <param name="tableno">桌台编号</param>
        /// <returns></returns>
        APIResult TableWaitBalacnce(string billno, string tableno);
        /// <summary>
        /// 根据账单号与台号 查询订单参数
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <returns></returns>
        APIResult GetOrderIntId(string billno, string tableno);
        /// <summary>
        /// 保存扫码点单网页端配置
        /// </summary>
        /// <param name="shopmode">点单方式 0 点菜 1 自助</param>
        /// <param name="paymode">支付方式0：先做后付 1：先付后做</param>
        /// <param name="fastmode">快速结账 0：关闭 1：开启</param>
        /// <returns></returns>
        APIResult SaveConfig(string shopmode, string paymode, string fastmode, string qucantip, bool isempcheck);

        /// <summary>
        /// 检查菜品优惠卡券
        /// </summary>
        /// <param name="dishFavTicketChecks"></param>
        /// <returns></returns>
        APIResult DishFavTicketsCheck(List<DishFavTicketCheck> dishFavTicketChecks);

        /// <summary>
        /// 更新订单菜品卡券
        /// </summary>
        /// <param name="orderDishDishFavs"></param>
        /// <returns></returns>
        APIResult OrderDishDishFav(List<OrderDishDishFav> orderDishDishFavs);

        /// <summary>
        /// 核销菜品卡券
        /// </summary>
        /// <param name="checkOutDishFavTicket"></param>
        /// <returns></returns>
        APIResult CheckOutDishFavTicket(List<CheckOutDishFavTicket> checkOutDishFavTicket);

        /// <summary>
        /// 发放第二次会员卡
        /// </summary>
        /// <param name="memberno">会员卡</param>
        /// <param name="billno">账单编号</param>
        /// <param name="tableno">台号</param>
        /// <param name="payno">付款编号</param>
        /// <returns></returns>
        APIResult SaleSendTicket(string memberno, string billno, string tableno, string payno,string branchNo, decimal idec_gift);
        /// <summary>
        /// 检查发放首次消费卡的会员卡是否符合条件
        /// </summary>
        /// <param name="memberno">会员卡</param>
        /// <param name="billno">账单编号</param>
        /// <returns></returns>
        APIResult SaleFirstSendTicketCheck(string memberno, string billno);

        /// <summary>
        /// 发放首次消费卡
        /// </summary>
        /// <param name="memberno">会员卡</param>
        /// <param name="billno">账单编号</param>
        /// <param name="tableno">台号</param>
        /// <param name="payno">付款编号</param>
        /// <returns></returns>
        APIResult SaleFirstSendTicket(string memberno, string billno, string tableno, string payno, string branchNo);

        /// <summary>
        /// 获取赠金额度
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="payno"></param>
        /// <returns></returns>
        APIResult GetGiftAmount(string billno, string tableno, string payno);

        /// <summary>
        /// 获取桌台状态
        /// </summary>
        /// <param name="tableno">桌台编号</param>
        /// <returns></returns>
        APIResult GetTableState(string tableno);

        /// <summary>
        /// 服务员操做控制 
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="sxid"></param>
        /// <returns></returns>
        APIResult WaiterConfirm(string type, string tableno, string sxid,string memo);
        /// <summary>
        ///获取账单最高结算时间
        /// </summary>
        /// <param name="tableno"></param>
        /// <returns></returns>
        APIResult GetMaxCheckDate(string tableno);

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

        /// <summary>
        /// 处理美团团购券
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        APIResult MeiTuanTicketPrepare(string code);

        /// <summary>
        /// 获取订单菜品出菜进度
        /// </summary>
        /// <param name="orderno"></param>
        /// <param name="minute"></param>
        /// <returns></returns>
        APIResult GetCookProgress(string orderno,int minute);
        /// <summary>
        /// 获取电子小票历史记录
        /// </summary>
        /// <param name="sxid"></param>
        /// <returns></returns>
        APIResult GetElectronicReceiptList(string sxid);
        /// <summary>
        /// 获取电子小票
        /// </summary>
        /// <param name="payno"></param>
        /// <returns></returns>
        APIResult GetElectronicReceiptInfo(string payno);
    }
}
