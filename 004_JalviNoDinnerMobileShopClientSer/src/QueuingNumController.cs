using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using System.Net.Http;
using System.Web.Http;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface;
using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.ClientService.ClientController
{
    /// <summary>
    /// Waiting-queue and meal-pickup endpoints; every action forwards its arguments to the queue
    /// service.
    /// </summary>
    public class QueuingNumController: ApiController, IQueuingNum, ISocketServiceBase
    {
        /// <summary>
        /// The field name suggests reservations but it holds the queue service.
        /// </summary>
        IQueuingNumServices reservationServices = null;

        public QueuingNumController()
        {
            reservationServices = ServiceFactory.CreateService<IQueuingNumServices>();
        }

        /// <summary>
        /// 获取排队列表数据
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableType"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult QuerQueuingList(string uuid, string tableType)
        {
            return reservationServices.QuerQueuingList(uuid, tableType);
        }

        /// <summary>
        /// 取号
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="phone"></param>
        /// <param name="memberNo"></param>
        /// <param name="presonNum"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult TakeQueuing(string uuid, string phone, string memberNo, string presonNum)
        {
            // The party size is a string here, while the table-opening actions take an int, so the
            // service parses it itself.
            return reservationServices.TakeQueuing(uuid, phone, memberNo, presonNum);
        }

        /// <summary>
        /// 呼叫就餐
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableType">取号类型</param>
        /// <param name="cellNo">呼叫号码</param>
        /// <returns></returns>
        [HttpGet]
        public APIResult CallQueuing(string uuid, string tableType, string cellNo)
        {
            return reservationServices.CallQueuing(uuid, tableType, cellNo);
        }

        /// <summary>
        /// 排队开单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableNo">台号</param>
        /// <param name="presonNum">就餐人数</param>
        /// <param name="operId">操作员ID</param>
        /// <returns></returns>
        [HttpGet]
        public APIResult OpernTableToQueuing(string uuid, string cellNo, string tableNo, int presonNum, string operId)
        {
            // Binds the queue number to a table; an int party size that cannot be parsed fails
            // binding before the service runs.
            return reservationServices.OpernTableToQueuing(uuid, cellNo, tableNo, presonNum, operId);
        }

        /// <summary>
        ///排队开新单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="cellNo"></param>
        /// <param name="tableNo"></param>
        /// <param name="presonNum"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult OpenTableToQueuingNew(string uuid, string billno, string cellNo, string tableNo, int presonNum, string operId)
        {
            // Takes an extra bill number in addition to the fields above, for opening a new bill
            // against the queue number.
            return reservationServices.OpenTableToQueuingNew(uuid, billno, cellNo, tableNo, presonNum, operId);
        }

        /// <summary>
        /// 过号操作
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="cellNo"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult PassQueuing(string uuid, string cellNo)
        {
            return reservationServices.PassQueuing(uuid, cellNo);
        }

        /// <summary>
        /// 排队号打印
        /// </summary>
        /// <param name="quequeno"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult PrintNo(string quequeno)
        {
            // Unlike the other queue actions, no uuid is sent; only the queue number is used.
            return reservationServices. PrintNo(quequeno);
        }

        /// <summary>
        /// 叫号
        /// </summary>
        /// <param name="minutes"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult QueryNotPickUpData(int minutes)
        {
            // minutes limits the look-back window for orders not yet picked up; the pickup calls
            // below take no uuid.
            return reservationServices.QueryNotPickUpData(minutes);
        }

        /// <summary>
        /// 查询取餐信息
        /// </summary>
        /// <param name="minutes"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult QueryPickedUpData(int minutes)
        {
            return reservationServices.QueryPickedUpData(minutes);
        }

        /// <summary>
        /// 叫号操作
        /// </summary>
        /// <param name="bill_no">小票Uuid</param>
        /// <param name="table_no">桌台号</param>
        /// <param name="getfoodno">取餐号</param>
        /// <returns></returns>
        [HttpPost]
        public APIResult CallToPickUp(string bill_no, string table_no, string getfoodno)
        {
            // POST only, because calling a pickup number changes state; bill_no carries the
            // receipt uuid, per the parameter doc.
            return reservationServices.CallToPickUp(bill_no, table_no, getfoodno);
        }

        /// <summary>
        /// 取餐操作
        /// </summary>
        /// <param name="bill_no">小票Uuid</param>
        /// <param name="table_no">桌台号</param>
        /// <param name="getfoodno">取餐号</param>
        /// <returns></returns>
        [HttpPost]
        public APIResult PickedUpMeal(string bill_no, string table_no, string getfoodno)
        {
            return reservationServices.PickedUpMeal(bill_no, table_no, getfoodno);
        }

    }
}
