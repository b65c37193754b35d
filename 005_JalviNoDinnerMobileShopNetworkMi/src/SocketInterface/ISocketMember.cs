/*
 * Member account calls over the socket service: looking a member up by code and type, and paged
 * lists of amount, point, ticket, operation and invalid-ticket records. It also covers recharge
 * and registration through request models, password changes, ticket lookups for an amount or for
 * dishes, point change data, and a stored-wine ledger with add, take-out and cancel.
 */
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    public interface ISocketMember : ISocketServiceBase
    {
        APIResult ChangePwd(string uuid, string memberNo, int changeType, string newpassword, string oldpassword, string authcode, string operid);
        /// <summary>
        /// The paged lists all take pageIndex and pageSize; GetChargeList and GetPointChange take
        /// no paging arguments.
        /// </summary>
        APIResult GetAmountList(string uuid, string memberNo, int pageIndex, int pageSize);
        APIResult GetChargeList(string uuid, string memberNo);
        APIResult GetClientData(string strParam);
        APIResult GetInvalidTicketList(string uuid, string memberNo, int pageIndex, int pageSize);
        APIResult GetMember(string uuid, string code, string type);
        APIResult GetOperList(string uuid, string memberNo, int pageIndex, int pageSize);
        APIResult GetPointList(string uuid, string memberNo, int pageIndex, int pageSize);
        APIResult GetTicketList(string uuid, string memberNo, int pageIndex, int pageSize);
        /// <summary>
        /// 会员充值
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        APIResult MemberRecharge(MemberRecharge request);

        /// <summary>
        /// Takes a decimal amount alongside the member number, unlike GetDishFavTikets, which takes
        /// dish numbers.
        /// </summary>
        APIResult GetTikets(string memberno,decimal adecamt);
        /// <summary>
        /// 获取会员卡适用的菜品券
        /// </summary>
        /// <param name="memberno"></param>
        /// <param name="dishnos">菜品编号 多个英文逗号隔开</param>
        /// <returns></returns>
        APIResult GetDishFavTikets(string memberno,string dishnos);

        APIResult GetPointChange(string memberno);
        APIResult GetStoringWine(string uuid, string memberNo, int pageIndex, int pageSize);
        APIResult CancelStoringWine(string uuid, string memberNo, string productNo);
        /// <summary>
        /// The wine detail travels as one string in detial, as it does for TakeOutStoringWine.
        /// </summary>
        APIResult AddStoringWine(string uuid, string name, string tel, string cardId, string orderNo, string memo, string address, string unitNo, string memberNo, string operId,string detial);
        APIResult TakeOutStoringWine(string uuid, string productNo, string memberNo, string operId, string detial);
        //检测连锁会员是否存在，存在会员修改其卡号及信息，不存在则创建新会员
        APIResult MemberRegist(MemberRegistModel request);
    }
}
