/*
 * Calls to add, cancel and list warnings for a dish and spec; num_warn and num_warn_inform are
 * ints, and lists come whole or by page.
 */
using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    public interface ISocketDishWarn : ISocketServiceBase
    {
        APIResult Cancel(string uuid, string dishNo, string dishSpec, string operId);
        APIResult AddWarn(string uuid, string dishNo, string dishSpec, string beginDate, string endDate, int num_warn, int num_warn_inform, string operId);
        APIResult Query(string uuid);

        APIResult PagenationQuery(string uuid, int page_index);
    }
}
