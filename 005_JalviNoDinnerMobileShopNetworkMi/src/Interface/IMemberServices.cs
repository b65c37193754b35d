using System.Collections.Generic;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 会员服务
    /// </summary>
    public interface IMemberServices:IBaseBusiness
    {
        /// <summary>
        /// 获取会员信息
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="memberCode">卡号或者手机号</param>
        /// <param name="type">数据类型 0-卡号 1-手机号</param>
        /// <returns></returns>
        APIResult GetMember(string uuid, string memberCode, string type);

        /// <summary>
        /// Paged balance history of a member. pageIndex and pageSize are supplied by the caller.
        /// </summary>
        APIResult GetAmountList(string uuid, string memberNo, int pageIndex, int pageSize);
        /// <summary>
        /// Paged points history, with the same paging as GetAmountList.
        /// </summary>
        APIResult GetPointList(string uuid, string memberNo, int pageIndex, int pageSize);
        /// <summary>
        /// Paged ticket list of a member.
        /// </summary>
        APIResult GetTicketList(string uuid, string memberNo, int pageIndex, int pageSize);
        /// <summary>
        /// Paged invalid tickets of a member. These are listed apart from GetTicketList.
        /// </summary>
        APIResult GetInvalidTicketList(string uuid, string memberNo, int pageIndex, int pageSize);
        /// <summary>
        /// Paged operation history of a member.
        /// </summary>
        APIResult GetOperList(string uuid, string memberNo, int pageIndex, int pageSize);
        /// <summary>
        /// 修改会员密码
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="memberNo">会员卡号</param>
        /// <param name="changeType">2-修改密码 1-忘记密码</param>
        /// <param name="newpassword">新密码</param>
        /// <param name="oldpassword">原密码 / 验证码</param>
        /// <param name="authcode"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult ChangePwd(string uuid, string memberNo, int changeType, string newpassword, string oldpassword, string authcode, string operId);

        /// <summary>
        /// 查询充值方案列表
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="memberNo"></param>
        /// <returns></returns>
        APIResult GetChargeList(string uuid, string memberNo);
        /// <summary>
        /// 会员充值
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="rechargeAmount"></param>
        /// <param name="memberNo"></param>
        /// <param name="planid"></param>
        /// <param name="paymode"></param>
        /// <param name="payCode"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult MemberRecharge(string uuid, string rechargeAmount, string memberNo, string planid, string paymode, string payCode, string operId);
        /// <summary>
        /// 获取抵用券（辅优惠）
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="adecamt"></param>
        /// <returns></returns>
        APIResult GetTikets(string memberno, decimal adecamt);

        /// <summary>
        /// 获取会员菜品优惠券
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="dishnos"></param>
        /// <returns></returns>
        APIResult GetDishFavTikets(string memberno, string dishnos);
        /// <summary>
        /// 积分兑换
        /// </summary>
        /// <param name="memberno"></param>
        /// <returns></returns>
        APIResult GetPointChange(string uuid, string memberno);
        /// <summary>
        /// 获取存酒
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="memberNo"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        APIResult GetStoringWine(string uuid,string memberNo, int pageIndex, int pageSize);

        /// <summary>
        /// 取消存酒
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="memberNo"></param>
        /// <param name="productNo"></param>
        /// <returns></returns>
        APIResult CancelStoringWine(string uuid,string memberNo,string productNo);

        /// <summary>
        /// 添加存酒
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="name"></param>
        /// <param name="tel"></param>
        /// <param name="cardId"></param>
        /// <param name="orderNo"></param>
        /// <param name="memo"></param>
        /// <param name="address"></param>
        /// <param name="unitNo"></param>
        /// <param name="memberNo"></param>
        /// <param name="operId"></param>
        /// <param name="detial"></param>
        /// <returns></returns>
        APIResult AddStoringWine(string uuid, string name, string tel, string cardId, string orderNo, string memo, string address, string unitNo, string memberNo,string operId, List<StoringWineDetial> detial);

        /// <summary>
        /// 提取存酒
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="productNo"></param>
        /// <param name="memberNo"></param>
        /// <param name="operId"></param>
        /// <param name="detial"></param>
        /// <returns></returns>
        APIResult TakeOutStoringWine(string uuid,string productNo,string memberNo, string operId, List<StoringWineDetial> detial);

        /// <summary>
        /// 会员注册
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        APIResult MemberRegist(MemberRegistModel request);
    }
}
