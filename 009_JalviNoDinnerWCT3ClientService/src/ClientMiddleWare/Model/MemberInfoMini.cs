using JalviNo.Dinner.SocketMiddleware.Model;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare.Model
{
    /// <summary>
    /// The few member fields that change often (those of MemberInfo); MemberCacheMgr refreshes its cached MemberInfo from them.
    /// </summary>
    public class MemberInfoMini : MemberInfo
    {
    }
}
