using Dapper;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>The members of the store (cybr_m_member); only the look-up that the order controller calls.</summary>
    public class MemberService : StoreService, IMemberServices
    {
        /// <summary>The member by card number, or by phone when type is "1"; Data is the list of those found.</summary>
        public APIResult GetMember(string uuid, string memberCode, string type)
        {
            return Run("GetMember", () =>
            {
                using (var conn = Open())
                {
                    return Ok(conn.Query("SELECT vch_memberno AS MemberNo, vch_name AS MemberName, vch_tel AS Tel, int_discount AS Discount, "
                        + "num_point AS Point, ch_tempflag AS IsTempMember FROM cybr_m_member WHERE ch_state = '1' AND "
                        + (type == "1" ? "vch_tel" : "vch_memberno") + " = @memberCode", new { memberCode = memberCode ?? "" }).ToList());
                }
            });
        }

        public APIResult GetAmountList(string uuid, string memberNo, int pageIndex, int pageSize) => throw new NotSupportedException();
        public APIResult GetPointList(string uuid, string memberNo, int pageIndex, int pageSize) => throw new NotSupportedException();
        public APIResult GetTicketList(string uuid, string memberNo, int pageIndex, int pageSize) => throw new NotSupportedException();
        public APIResult GetInvalidTicketList(string uuid, string memberNo, int pageIndex, int pageSize) => throw new NotSupportedException();
        public APIResult GetOperList(string uuid, string memberNo, int pageIndex, int pageSize) => throw new NotSupportedException();
        public APIResult ChangePwd(string uuid, string memberNo, int changeType, string newpassword, string oldpassword, string authcode, string operId) => throw new NotSupportedException();
        public APIResult GetChargeList(string uuid, string memberNo) => throw new NotSupportedException();
        public APIResult MemberRecharge(string uuid, string rechargeAmount, string memberNo, string planid, string paymode, string payCode, string operId) => throw new NotSupportedException();
        public APIResult GetTikets(string memberno, decimal adecamt) => throw new NotSupportedException();
        public APIResult GetDishFavTikets(string memberno, string dishnos) => throw new NotSupportedException();
        public APIResult GetPointChange(string uuid, string memberno) => throw new NotSupportedException();
        public APIResult GetStoringWine(string uuid, string memberNo, int pageIndex, int pageSize) => throw new NotSupportedException();
        public APIResult CancelStoringWine(string uuid, string memberNo, string productNo) => throw new NotSupportedException();
        public APIResult AddStoringWine(string uuid, string name, string tel, string cardId, string orderNo, string memo, string address, string unitNo, string memberNo, string operId, List<StoringWineDetial> detial) => throw new NotSupportedException();
        public APIResult TakeOutStoringWine(string uuid, string productNo, string memberNo, string operId, List<StoringWineDetial> detial) => throw new NotSupportedException();
        public APIResult MemberRegist(MemberRegistModel request) => throw new NotSupportedException();
    }
}
