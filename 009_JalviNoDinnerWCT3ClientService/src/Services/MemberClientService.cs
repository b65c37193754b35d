using JalviNo.Dinner.SocketMiddleware.Model;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Model;

namespace JalviNo.Dinner.WCT3.ClientService.Services
{
    /// <summary>
    /// The member service that MemberCacheMgr reads through. Its procedures were not shipped and no job of the
    /// helper reaches it, so its lookups are not supported.
    /// </summary>
    public class MemberClientService : BaseService
    {
        public MemberInfoMini GetMemberMini(string sxid, string phone, string memberno, string openid, string branchno)
        {
            throw new System.NotSupportedException();
        }

        public MemberInfo GetMember(string memberno)
        {
            throw new System.NotSupportedException();
        }
    }
}
