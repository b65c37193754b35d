using System;
using System.Linq;
using Dapper;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Interface;
using JalviNo.Dinner.SocketMiddleware.Model;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Model;

namespace JalviNo.Dinner.WCT3.ClientService.Services
{
    /// <summary>
    /// The member service: a member is looked up (cybr_m_member) by member number, phone, WeChat openid or sxid, and
    /// MemberCacheMgr keeps the full record that GetMember reads, refreshed from the small record of GetMemberMini.
    /// The procedures of the other member jobs were not shipped.
    /// </summary>
    public class MemberClientService : BaseService, IMemberClientService, ISocketServiceBase
    {
        public MemberInfoMini GetMemberMini(string sxid, string phone, string memberno, string openid, string branchno)
        {
            try
            {
                return Conn.Query<MemberInfoMini>("SELECT vch_memberno AS memberno, dt_update AS update_time, num_amount AS amount, "
                    + "num_point AS point, num_realamount AS realamount FROM cybr_m_member "
                    + "WHERE ch_state = '1' AND ((@memberno <> '' AND vch_memberno = @memberno) OR (@phone <> '' AND vch_tel = @phone) "
                    + "OR (@openid <> '' AND vch_openid = @openid) OR (@sxid <> '' AND vch_sxid = @sxid)) ORDER BY vch_memberno",
                    new { sxid = sxid ?? "", phone = phone ?? "", memberno = memberno ?? "", openid = openid ?? "" }).FirstOrDefault();
            }
            finally
            {
                Conn.Close();
            }
        }

        public MemberInfo GetMember(string memberno)
        {
            try
            {
                return Conn.Query<MemberInfo>("SELECT vch_memberno AS memberno, dt_update AS update_time FROM cybr_m_member "
                    + "WHERE vch_memberno = @memberno AND ch_state = '1'", new { memberno }).FirstOrDefault();
            }
            finally
            {
                Conn.Close();
            }
        }

        public APIResult GetMemberInfo(string openid, string phone, string memberno = "", string sxid = "", string branchno = "")
        {
            MemberInfo member = MemberCacheMgr.GetMemberInfo(sxid, phone, memberno, openid, branchno);
            return member == null ? new APIResult { State = false, Msg = "会员不存在" } : new APIResult { State = true, Data = member };
        }

        public APIResult PlusCheckOut(string payno, string memberno, decimal cost, decimal plusdisc, string branchno) { throw new NotSupportedException(); }
        public APIResult BuyPlusMember(string memberno, string sxid, string plus_id, string outtradeno, DateTime tradedate, string empno) { throw new NotSupportedException(); }
        public APIResult LoginRegist(LoginViewModel loginViewModel) { throw new NotSupportedException(); }
        public APIResult GetDepositPresent(string memberno, string branchNo, decimal floatRecharge_amount) { throw new NotSupportedException(); }
        public APIResult GetDepositPresentPreView(string depositno) { throw new NotSupportedException(); }
        public APIResult GetPresent(string memberno, decimal amount) { throw new NotSupportedException(); }
        public APIResult RechargeOrPay(string branchno, string sxid, string phoneno, decimal amount, decimal presentAmount, string wx_flow_no, string tableno, string MarketingPlanNo, int OtherPresentID, string pay_way, string oper_type, string memberno, string empno) { throw new NotSupportedException(); }
        public APIResult GetMemberInfoList(string openid, string phone, string sxid) { throw new NotSupportedException(); }
        public void AddMemberPointRecord(string branchno, string memberno, decimal num_point, string cardno, string payno) { throw new NotSupportedException(); }
        public APIResult GetPointFirst(string tableno, string billno, string payno, string memberJson, decimal payamount) { throw new NotSupportedException(); }
        public APIResult GetPointSeriesType(string typeno) { throw new NotSupportedException(); }
        public APIResult GetPointFirstBySeries(string payno, string memberJson, string dishTyoeCalcJson) { throw new NotSupportedException(); }
        public APIResult GetPointSecond(string memberno, decimal ldec_point_all) { throw new NotSupportedException(); }
        public APIResult CheckOutPoint(string payno, string memberno, decimal point, string branchno, decimal amount) { throw new NotSupportedException(); }
        public APIResult GetDepositlList(string memberno, int pageIndex, int pageSize) { throw new NotSupportedException(); }
        public APIResult GetDepositlPayList(string memberno, int pageIndex, int pageSize) { throw new NotSupportedException(); }
        public APIResult GetPointList(string memberno, int pageIndex, int pageSize) { throw new NotSupportedException(); }
        public APIResult GetCompanyInfo() { throw new NotSupportedException(); }
        public APIResult SendTicket(string memberno, string vch_ticketname, DateTime begin, DateTime end, decimal num, decimal ticket_amt, decimal num_amt, DateTime begin_time, DateTime end_time, string origin, decimal num_buyprice, string ls_mess, string vch_branchno, string vch_week, string ch_usemode) { throw new NotSupportedException(); }
        public APIResult SendTicketShare(string memberno, string vch_ticketname, DateTime begin, DateTime end, decimal num, decimal ticket_amt, decimal num_amt, DateTime begin_time, DateTime end_time, string origin, string ticket_type, string share_ticketno, string oldmemberno) { throw new NotSupportedException(); }
        public APIResult SendTicketPresent(string memberno_old, string memberno_new, string tickettype, string ticketno, string int_id) { throw new NotSupportedException(); }
        public APIResult GetTikets(string memberno, decimal adecamt,string branchno,string ch_usemode) { throw new NotSupportedException(); }
        public APIResult GetTicketInfo(string memberno, string ticketno) { throw new NotSupportedException(); }
        public APIResult GetTicketInfoPreView(string ch_depositno, string ch_deposittype, int int_flowid) { throw new NotSupportedException(); }
        public APIResult GetDishTicketInfo(string memberno, string ticketno, int int_id) { throw new NotSupportedException(); }
        public APIResult GetDishTicketInfoPreview(string ch_depositno, string ch_deposittype, int int_flowid) { throw new NotSupportedException(); }
        public APIResult GetAllTikets(string memberno, int pageIndex, int pageSize) { throw new NotSupportedException(); }
        public APIResult GetAllUseOrLimitTikets(string memberno, int pageIndex, int pageSize) { throw new NotSupportedException(); }
        public APIResult GetAllTiketsPreView(string ch_depositno, string ch_deposittype) { throw new NotSupportedException(); }
        public APIResult GetDishFavTikets(string memberno, string dishnos,string branchno,string ch_usemode) { throw new NotSupportedException(); }
        public APIResult GetPrivilege(string memberno) { throw new NotSupportedException(); }
        public APIResult LotterySignPoint(string memberno, decimal point, string as_type) { throw new NotSupportedException(); }
        public APIResult PointPay(string memberno, decimal point, string as_type, string payno, string as_memo_ag,string branchno) { throw new NotSupportedException(); }
        public APIResult GetMemberInfoForBind(string phoneno) { throw new NotSupportedException(); }
        public APIResult MemberChangeBind(string sxid, string phoneno, string shopId, string memberno_new, string memberno_old, string optype, string birthday, string openid, string branchno="") { throw new NotSupportedException(); }
        public APIResult GetDishFavTicketDefine(int pagesize,int pageindex) { throw new NotSupportedException(); }
        public APIResult SendDishTicket(string memberno, string dishfavno, int num, string begin, string end, string begin_time, string end_time, decimal num_buyprice, string ls_mess, string vch_branchno, string vch_ticketname) { throw new NotSupportedException(); }
        public APIResult PointDeal(string as_memberno, decimal ldec_point) { throw new NotSupportedException(); }
        public APIResult GetTicketTypeSetting() { throw new NotSupportedException(); }
        public APIResult GetMemberTypes() { throw new NotSupportedException(); }
        public APIResult GetPlusMemberTypes() { throw new NotSupportedException(); }
        public APIResult Deposituse(string vch_memberno, string vch_depositno) { throw new NotSupportedException(); }
        public APIResult EditMemberInfo(string memberNo, string name, string birthday, string sex, string address) { throw new NotSupportedException(); }
        public APIResult EditMemberInfo2(string memberNo, string name, string birthday, string sex, string address,string idNumber,string email,string flavor,int is_ws) { throw new NotSupportedException(); }
        public APIResult QueueUpdateMember(string number, string sxidoropenid, string flowid) { throw new NotSupportedException(); }
        public APIResult GetCommissionSituation(string memberno) { throw new NotSupportedException(); }
        public APIResult GetCommissionEtc(string memberno) { throw new NotSupportedException(); }
        public APIResult GetCommissionUnregistered(string memberno) { throw new NotSupportedException(); }
        public APIResult CheckTypeUse(string memberno, string branchno) { throw new NotSupportedException(); }
        public APIResult CheckOutPrint(string billno, string payno, string tableno, string memberno, decimal num_point, string type, string kind) { throw new NotSupportedException(); }
        public APIResult MHQDeposit(string branchno, string memberno, string vch_cardno, decimal adec_deposit, decimal adec_realamount, string pay_mode, string out_trade_no) { throw new NotSupportedException(); }
        public APIResult MDrinkQuery(string memberno, string phoneno) { throw new NotSupportedException(); }
        public APIResult GetPointChange(string memberno) { throw new NotSupportedException(); }
        public void SetParameter(string parm, string value, string explain) { throw new NotSupportedException(); }
        public APIResult GetCanBindSecCards(string mobile) { throw new NotSupportedException(); }
        public APIResult GetBindedSeccards(string mobile) { throw new NotSupportedException(); }
        public APIResult GetSeccards(string openid) { throw new NotSupportedException(); }
        public APIResult UnBindSecCards(string memberno, string openid) { throw new NotSupportedException(); }
        public APIResult BindSecCards(string memberno, string openid) { throw new NotSupportedException(); }
        public APIResult GetMemberGatheringPoints(string memberno) { throw new NotSupportedException(); }
        public APIResult MemberGatheringPointsSendTicket(string memberno, string ticketno, int decpoint) { throw new NotSupportedException(); }
    }
}
