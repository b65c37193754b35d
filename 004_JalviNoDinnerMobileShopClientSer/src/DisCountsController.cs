/*
 * Exposes bill discount operations over HTTP. Each action accepts GET or POST and passes its
 * arguments, in the order received, to an IDisCountsService that ServiceFactory builds in the
 * constructor. The service's APIResult is returned as the response. The controller keeps no state
 * besides that service reference, so checks on the values and any required order of calls are left
 * to the service.
 */
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using System.Net.Http;
using System.Web.Http;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface;
using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.ClientService.ClientController
{
    /// <summary>
    /// Also implements IDisCounts and ISocketServiceBase, so the public action signatures must keep
    /// matching those interfaces. Renaming or reordering a parameter changes both the HTTP binding
    /// and the interface contract.
    /// </summary>
    public class DisCountsController : ApiController, IDisCounts, ISocketServiceBase
    {
        /// <summary>
        /// Assigned in the constructor and read by every action below.
        /// </summary>
        IDisCountsService _disCountsService = null;

        public DisCountsController()
        {
            // Web API normally creates a new controller for each request, so the factory is asked
            // for a service on every call.
            _disCountsService = ServiceFactory.CreateService<IDisCountsService>();
        }

        /// <summary>
        /// 单品折扣
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="projectno"></param>
        /// <param name="as_reason"></param>
        /// <param name="operId"></param>
        /// <param name="memberno"></param>
        /// <returns></returns>
        [AcceptVerbs("GET", "POST")]
        public APIResult Project(string uuid, string billno, string tableno, string projectno, string as_reason, string operId, string memberno)
        {
            // Web API binds simple-type parameters like these from the URI by default, so a POST
            // must also carry them in the query string. The service's result, or any exception it
            // throws, comes straight back, because nothing is checked or caught here.
            return _disCountsService.Project(uuid, billno, tableno, projectno, as_reason, operId, memberno);
        }
        /// <summary>
        /// 整单折扣
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="int_discount"></param>
        /// <param name="as_reason"></param>
        /// <param name="operId"></param>
        /// <param name="memberno"></param>
        /// <returns></returns>
        [AcceptVerbs("GET", "POST")]
        public APIResult Whole(string uuid, string billno, string tableno, decimal int_discount, string as_reason, string operId, string memberno)
        {
            // int_discount is bound as a decimal, so a fractional value such as 8.5 reaches the
            // service as given, not rounded.
            return _disCountsService.Whole(uuid, billno, tableno, int_discount, as_reason, operId, memberno);
        }
        /// <summary>
        /// 检查操作员折扣权限
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs("GET", "POST")]
        public APIResult CheckLimit(string uuid, decimal num_discount, string operId)
        {
            // Takes only the discount value and the operator, with no bill or table number.
            return _disCountsService.CheckLimit(uuid, num_discount, operId);
        }

        /// <summary>
        /// 验证抵扣券
        /// </summary>
        /// <param name="costAmount"></param>
        /// <param name="ticketNo"></param>
        /// <returns></returns>
        [AcceptVerbs("GET", "POST")]
        public APIResult CheckVoucher(string uuid, decimal costAmount, string ticketNo)
        {
            // costAmount is a decimal and is forwarded unchanged together with the ticket number.
            return _disCountsService.CheckVoucher(uuid, costAmount, ticketNo);
        }
        /// <summary>
        /// 清除打折及抵用
        /// </summary>
        /// <param name="tableno"></param>
        /// <param name="kind">单品或者整单</param>
        /// <param name="operId"></param>
        /// <returns></returns>
        [AcceptVerbs("GET", "POST")]
        public APIResult ClearDisCounts(string uuid, string tableno, string kind, string operId)
        {
            // kind is a string handed over as received; this action does not check that it names a
            // single-item or whole-bill discount.
            return _disCountsService.ClearDisCounts(uuid, tableno, kind, operId);
        }
    }
}
