using System;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Model;

namespace JalviNo.Dinner.SocketMiddleware.Interface
{
    /// <summary>
    /// Member services reached through the socket layer. Most calls return APIResult.
    /// </summary>
    public interface IMemberClientService : ISocketServiceBase
    {
        #region 储值卡
        /// <summary>
        /// 普通储值卡购买储值金
        /// </summary>
        /// <param name="payno">支付单号</param>
        /// <param name="memberno">会员</param>
        /// <param name="cost">价格</param>
        /// <param name="plusdisc">折扣</param>
        /// <param name="branchno">门店</param>
        /// <returns></returns>
        APIResult PlusCheckOut(string payno, string memberno, decimal cost, decimal plusdisc, string branchno);
        /// <summary>
        /// 购买储值金
        /// </summary>
        /// <param name="memberno">会员</param>
        /// <param name="sxid">平台ID</param>
        /// <param name="plus_id">充值储值方式ID</param>
        /// <param name="outtradeno">跟踪号</param>
        /// <param name="tradedate">冲值时间</param>
        /// <param name="empno">员工ID</param>
        /// <returns></returns>
        APIResult BuyPlusMember(string memberno, string sxid, string plus_id, string outtradeno, DateTime tradedate, string empno);
        /// <summary>
        /// 微信用户的登录
        /// </summary>
        /// <param name="loginViewModel"></param>
        /// <returns></returns>
        APIResult LoginRegist(LoginViewModel loginViewModel);
        /// <summary>
        /// 储值充值赠送金额
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="branchNo"></param>
        /// <param name="floatRecharge_amount"></param>
        /// <returns></returns>
        APIResult GetDepositPresent(string memberno, string branchNo, decimal floatRecharge_amount);

        /// <summary>
        /// Preview by deposit number, with no member number needed.
        /// </summary>
        APIResult GetDepositPresentPreView(string depositno);
        /// <summary>
        /// 本单开台赠送金额 opentable 开台, dishcount 消费多少金额,并且消费金额大于0
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="amount"></param>
        /// <returns></returns>
        APIResult GetPresent(string memberno, decimal amount);

        /// <summary>
        /// 充值/储值充值赠送后再次再次储值
        /// </summary>
        /// <param name="branchno">门店编码</param>
        /// <param name="sxid">支付账号</param>
        /// <param name="phoneno">手机号码</param>
        /// <param name="amount">充值金额</param>
        /// <param name="presentAmount">赠送金额</param>
        /// <param name="wx_flow_no">微信端交易号</param>
        /// <param name="tableno">台号</param>
        /// <param name="MarketingPlanNo">储值营销赠送方案编号</param>
        /// <param name="OtherPresentID">0储值赠送原这为录入活动送，大于0为储值充值赠送   其它营销方案储值赠送ID</param>
        /// <param name="pay_way">微信支付方式：WeChatPublic ; WeChatOfficial</param>
        /// <param name="oper_type">RV充值 PK打包印单 TK开台 AK点单 JZ结账等等</param>
        /// <returns>支付单号</returns>
        APIResult RechargeOrPay(string branchno, string sxid, string phoneno, decimal amount, decimal presentAmount, string wx_flow_no, string tableno, string MarketingPlanNo, int OtherPresentID, string pay_way, string oper_type, string memberno, string empno);
        #endregion

        #region "储值卡"
        /// <summary>
        /// 获取会员信息
        /// </summary>
        /// <param name="openid">微信openid</param>
        /// <param name="phone">会员手机号</param>
        /// <param name="memberno">会员卡号号</param>
        /// <param name="sxid">平台id</param>
        /// <param name="branchno">门店编号</param>
        /// <returns></returns>
        APIResult GetMemberInfo(string openid, string phone, string memberno = "", string sxid = "", string branchno = "");

        /// <summary>
        /// Unlike GetMemberInfo, sxid is required here and has no default.
        /// </summary>
        APIResult GetMemberInfoList(string openid, string phone, string sxid);
        #endregion

        #region 积分
        /// <summary>
        /// 增加积分记录
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="memberno"></param>
        /// <param name="num_point"></param>
        /// <param name="cardno"></param>
        /// <param name="payno"></param>
        /// <returns></returns>
        void AddMemberPointRecord(string branchno, string memberno, decimal num_point, string cardno, string payno);
        /// <summary>
        /// 赚取积分---老版接口（单笔积分）
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="billno"></param>
        /// <param name="payno"></param>
        /// <param name="memberno"></param>
        /// <returns></returns>
        APIResult GetPointFirst(string tableno, string billno, string payno, string memberJson, decimal payamount);

        /// <summary>
        /// 获取积分系列类型
        /// </summary>
        /// <returns></returns>
        APIResult GetPointSeriesType(string typeno);
        

        /// <summary>
        /// 赚取积分--计算积分  
        /// </summary>
        /// <param name="payno"></param>
        /// <param name="memberno"></param>
        /// <returns></returns>
        APIResult GetPointFirstBySeries(string payno, string memberJson, string dishTyoeCalcJson);

        /// <summary>
        /// 赚取积分--赠送积分
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="billno"></param>
        /// <param name="payno"></param>
        /// <param name="memberno">会员号</param>
        /// <param name="ldec_point_all">总共需要赠送多少积分</param>
        /// <returns></returns>
        APIResult GetPointSecond(string memberno, decimal ldec_point_all);

        /// <summary>
        /// 积分抵扣
        /// </summary>
        /// <param name="payno"></param>
        /// <param name="memberno"></param>
        /// <param name="point"></param>
        /// <param name="branchno"></param>
        /// <returns></returns>
        APIResult CheckOutPoint(string payno, string memberno, decimal point, string branchno, decimal amount);

        #endregion

        /// <summary>
        /// 获取储值交易明细
        /// </summary>
        /// <returns></returns>
        APIResult GetDepositlList(string memberno, int pageIndex, int pageSize);
        /// <summary>
        /// 储值柜台记录（微信充值显示)
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="pageIndex"></param> 
        /// <param name="pageSize"></param>
        /// <returns></returns>
        APIResult GetDepositlPayList(string memberno, int pageIndex, int pageSize);
        /// <summary>
        /// 获取积分交易明细
        /// </summary>
        /// <returns></returns>
        APIResult GetPointList(string memberno, int pageIndex, int pageSize);
        /// <summary>
        /// 获取会员的总部信息
        /// </summary>
        /// <returns></returns>
        APIResult GetCompanyInfo();

        #region 会员劵
        /// <summary>
        /// 会员发卷
        /// </summary> 
        APIResult SendTicket(string memberno, string vch_ticketname, DateTime begin, DateTime end, decimal num, decimal ticket_amt, decimal num_amt, DateTime begin_time, DateTime end_time, string origin, decimal num_buyprice, string ls_mess, string vch_branchno, string vch_week, string ch_usemode);

        /// <summary>
        /// share_ticketno and oldmemberno tie the new ticket to the one it was shared from.
        /// </summary>
        APIResult SendTicketShare(string memberno, string vch_ticketname, DateTime begin, DateTime end, decimal num, decimal ticket_amt, decimal num_amt, DateTime begin_time, DateTime end_time, string origin, string ticket_type, string share_ticketno, string oldmemberno);

        /// <summary>
        /// int_id is passed as a string here, as in DisTicket.
        /// </summary>
        APIResult SendTicketPresent(string memberno_old, string memberno_new, string tickettype, string ticketno, string int_id);
        /// <summary>
        /// 获取单个会员的可用优惠劵
        /// </summary> 
        APIResult GetTikets(string memberno, decimal adecamt,string branchno,string ch_usemode);

        /// <summary>
        /// 获取单个会員的优惠劵信息
        /// </summary> 
        APIResult GetTicketInfo(string memberno, string ticketno);
        /// <summary>
        /// 优惠券使用预览（供储值卡小票数据接口）
        /// </summary>
        APIResult GetTicketInfoPreView(string ch_depositno, string ch_deposittype, int int_flowid);
        /// <summary>
        /// 单个会員的菜品優惠劵信息
        /// </summary> 
        APIResult GetDishTicketInfo(string memberno, string ticketno, int int_id);
        /// <summary>
        /// 菜品劵使用预览（供储值卡小票数据接口）
        /// </summary>
        APIResult GetDishTicketInfoPreview(string ch_depositno, string ch_deposittype, int int_flowid);

        /// <summary>
        /// 我的优惠劵
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        APIResult GetAllTikets(string memberno, int pageIndex, int pageSize);

        /// <summary>
        /// 获取全部的可用和限额优惠券
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        APIResult GetAllUseOrLimitTikets(string memberno, int pageIndex, int pageSize);
        /// <summary>
        /// 优惠券使用预览（供储值卡小票数据接口）
        /// </summary>
        APIResult GetAllTiketsPreView(string ch_depositno, string ch_deposittype);
        /// <summary>
        /// 我的菜品优惠劵
        /// </summary> 
        APIResult GetDishFavTikets(string memberno, string dishnos,string branchno,string ch_usemode);

        /// <summary>
        /// Takes only the member number.
        /// </summary>
        APIResult GetPrivilege(string memberno);
        #endregion
        /// <summary>
        /// 签到赠送积分
        /// </summary>
        /// <param name="memberno">会员号</param>
        /// <param name="point">赠送积分数</param>
        /// <param name="as_type">来源</param>
        /// <returns></returns>
        APIResult LotterySignPoint(string memberno, decimal point, string as_type);
        /// <summary>
        ///  积分核销赠送优惠卷-->菜品劵/礼品劵
        /// </summary>
        /// <param name="payno">单号</param>
        /// <param name="memberno">会员号</param>
        /// <param name="point">积分</param>
        /// <param name="as_type">来源</param>
        /// <param name="as_memo_ag">积分兑换 积分核销赠送</param>
        /// <returns></returns>
        APIResult PointPay(string memberno, decimal point, string as_type, string payno, string as_memo_ag,string branchno);





        /// <summary>
        /// 本部会员领卡
        /// </summary>
        /// <param name="phoneno"></param>
        /// <returns></returns>
        APIResult GetMemberInfoForBind(string phoneno);

        /// <summary>
        /// branchno is the only optional parameter and defaults to an empty string. All other
        /// arguments must be supplied.
        /// </summary>
        APIResult MemberChangeBind(string sxid, string phoneno, string shopId, string memberno_new, string memberno_old, string optype, string birthday, string openid, string branchno="");

        #region 菜品劵

        /// <summary>
        /// Note the order: pagesize comes before pageindex, the reverse of the paging methods
        /// above.
        /// </summary>
        APIResult GetDishFavTicketDefine(int pagesize,int pageindex);

        /// <summary>
        /// 会员发劵--菜品劵
        /// </summary> 
        APIResult SendDishTicket(string memberno, string dishfavno, int num, string begin, string end, string begin_time, string end_time, decimal num_buyprice, string ls_mess, string vch_branchno, string vch_ticketname);

        #endregion
    
        /// <summary>
        /// Point amount is a decimal, so fractional points are passable.
        /// </summary>
        APIResult PointDeal(string as_memberno, decimal ldec_point);


        #region 劵设置
        /// <summary>
        /// 获取送劵置顶
        /// </summary> 
        APIResult GetTicketTypeSetting();
        #endregion
        /// <summary>
        /// 获取会员类型
        /// </summary>
        /// <returns></returns>
        APIResult GetMemberTypes();
        /// <summary>
        /// 获取储值会员类型
        /// </summary>
        /// <returns></returns>
        APIResult GetPlusMemberTypes();

        /// <summary>
        /// Parameter names keep the vch_ prefix.
        /// </summary>
        APIResult Deposituse(string vch_memberno, string vch_depositno);

        /// <summary>
        /// 设置微信会员资料
        /// </summary>
        /// <param name="memberNo">会员卡号</param>
        /// <param name="name">会员名称</param>
        /// <param name="birthday">会员生日</param>
        /// <param name="sex"> 会员性别</param>
        /// <param name="address">会员地址</param>
        /// <returns></returns>
        APIResult EditMemberInfo(string memberNo, string name, string birthday, string sex, string address);
        /// <summary>
        /// 设置微信会员资料
        /// </summary>
        /// <param name="memberNo">会员卡号</param>
        /// <param name="name">姓名</param>
        /// <param name="birthday">生日</param>
        /// <param name="sex">性别</param>
        /// <param name="address">地址</param>
        /// <param name="idNumber">身份证号</param>
        /// <param name="email">email</param>
        /// <param name="flavor">口味偏好</param>
        /// <returns></returns>
        APIResult EditMemberInfo2(string memberNo, string name, string birthday, string sex, string address,string idNumber,string email,string flavor,int is_ws);

        /// <summary>
        /// sxidoropenid takes either an sxid or an openid in one argument.
        /// </summary>
        APIResult QueueUpdateMember(string number, string sxidoropenid, string flowid);

        #region 排队
        /// <summary>
        /// 排队信息查询
        /// </summary>
        /// <param name="memberno"></param>
        /// <returns></returns>
        APIResult GetCommissionSituation(string memberno);
        /// <summary>
        /// 排队信息查询_等待或逾期 邀请过期的，未发起支付请求的；P101902
        /// </summary>
        /// <param name="memberno"></param>
        /// <returns></returns>
        APIResult GetCommissionEtc(string memberno);
        /// <summary>
        /// 排队信息查询_待确认
        /// </summary>
        /// <param name="memberno"></param>
        /// <returns></returns>
        APIResult GetCommissionUnregistered(string memberno);

        /// <summary>
        /// Checks by member and branch.
        /// </summary>
        APIResult CheckTypeUse(string memberno, string branchno);
        /// <summary>
        /// 微信用餐后打单 打印小票
        /// </summary> 
        APIResult CheckOutPrint(string billno, string payno, string tableno, string memberno, decimal num_point, string type, string kind);

     
        #endregion
        /// <summary>
        /// 买单后存欢券
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="memberno"></param>
        /// <param name="vch_cardno"></param>
        /// <param name="adec_deposit"></param>
        /// <param name="adec_realamount"></param>
        /// <param name="pay_mode"></param>
        /// <param name="out_trade_no"></param>
        /// <returns></returns>
        APIResult MHQDeposit(string branchno, string memberno, string vch_cardno, decimal adec_deposit, decimal adec_realamount, string pay_mode, string out_trade_no);

        /// <summary>
        /// Looks up by member number or phone number.
        /// </summary>
        APIResult MDrinkQuery(string memberno, string phoneno);
        
        

        /// <summary>
        /// Point change lookup by member number.
        /// </summary>
        APIResult GetPointChange(string memberno);
        /// <summary>
        /// Returns void, so the caller gets no result back and no failure report through the return
        /// value.
        /// </summary>
        void SetParameter(string parm, string value, string explain);


        /// <summary>
        /// 全部二级会员卡
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
        APIResult GetCanBindSecCards(string mobile);
        /// <summary>
        /// 已绑定的二级会员卡
        /// </summary>
        /// <param name="mobile"></param>
        /// <returns></returns>
  
        APIResult GetBindedSeccards(string mobile);
        /// <summary>
        /// 二级会员卡
        /// </summary>
        /// <param name="openid"></param>
        /// <returns></returns>
        APIResult GetSeccards(string openid);
        /// <summary>
        /// 解绑二级会员卡
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="openid"></param>
        /// <returns></returns>
        APIResult UnBindSecCards(string memberno, string openid);
        /// <summary>
        /// 绑定二级会员卡
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="openid"></param>
        /// <returns></returns>
        APIResult BindSecCards(string memberno, string openid);

        /// <summary>
        /// 获取聚点金额
        /// </summary>
        /// <param name="memberno"></param>
        /// <returns></returns>
        APIResult GetMemberGatheringPoints(string memberno);
        /// <summary>
        /// 聚点兑换
        /// </summary>
        /// <param name="memberno"></param>
        /// ticketno一定要是分类（ch_typeno开头是TYPE17）
        /// <returns></returns>
        APIResult MemberGatheringPointsSendTicket(string memberno, string ticketno, int decpoint);

    }
}
