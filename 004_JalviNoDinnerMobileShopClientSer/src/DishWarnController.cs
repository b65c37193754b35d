/*
 * Serves dish stock warnings over HTTP. Each action accepts GET or POST and forwards its arguments
 * unchanged to an IDishWarnService that ServiceFactory creates in the constructor, returning that
 * service's APIResult. Adding and cancelling a warning both identify the dish by its number plus
 * its spec. Queries return either the full list or one page.
 */
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using System.Net.Http;
using System.Web.Http;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface;
using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.ClientService.ClientController
{
    public class DishWarnController : ApiController, ISocketDishWarn, ISocketServiceBase
    {
        /// <summary>
        /// Assigned in the constructor and used by all four actions.
        /// </summary>
        IDishWarnService dishWarnService = null;

        public DishWarnController()
        {
            // Web API normally builds a controller for each request, so a fresh service is
            // requested each time.
            dishWarnService = ServiceFactory.CreateService<IDishWarnService>();
        }

        /// <summary>
        ///添加预警
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="dishNo">菜号</param>
        /// <param name="dishSpec">规格</param>
        /// <param name="beginDate">开始时间，小时制(13)</param>
        /// <param name="endDate">结束时间，小时制(22)</param>
        /// <param name="num_warn">预警数量</param>
        /// <param name="num_warn_inform">通知数量</param>
        /// <param name="operId">操作员</param>
        /// <returns></returns>
        [AcceptVerbs("GET", "POST")]
        public APIResult AddWarn(string uuid, string dishNo, string dishSpec, string beginDate, string endDate, int num_warn, int num_warn_inform, string operId)
        {
            // beginDate and endDate stay strings, so hour values such as 13 and 22 reach the
            // service unparsed. The two counts are bound as ints.
            return dishWarnService.AddWarn(uuid, dishNo, dishSpec, beginDate, endDate, num_warn, num_warn_inform, operId);
        }

        /// <summary>
        /// 清除预警
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="dishNo">菜号</param>
        /// <param name="dishSpec">规格</param>
        /// <param name="operId">操作员</param>
        /// <returns></returns>
        [AcceptVerbs("GET", "POST")]
        public APIResult Cancel(string uuid, string dishNo, string dishSpec, string operId)
        {
            // Takes the same dish number and spec pair that AddWarn uses, plus the operator.
            return dishWarnService.Cancel(uuid, dishNo, dishSpec, operId);
        }

        /// <summary>
        /// 查询预警
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        [AcceptVerbs("GET", "POST")]
        public APIResult Query(string uuid)
        {
            // Takes no filter or paging value, only uuid.
            return dishWarnService.Query(uuid);
        }

        /// <summary>
        /// 分页查询预警
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="page_index">页号(0起始)</param>
        /// <returns></returns>
        [AcceptVerbs("GET", "POST")]
        public APIResult PagenationQuery(string uuid, int page_index)
        {
            // page_index counts from 0 and is forwarded unchanged, so a value of 1 asks for the
            // second page.
            return dishWarnService.PagenationQuery(uuid, page_index);
        }
    }
}
