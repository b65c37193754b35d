using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    /// <summary>
    /// Most order actions take billno, orderNo and operId in this order. Both numbers are strings,
    /// so swapping them still compiles.
    /// </summary>
    public interface ITakeOut : ISocketServiceBase
    {




        /// <summary>
        /// Takes only the device uuid.
        /// </summary>
        APIResult NewTakeOutOrder(string uuid);
        /// <summary>
        /// 外卖操作
        /// </summary>
        /// <returns></returns>
        APIResult CheckTakeOurOrder(string uuid,string billno, string orderNo,string operId);
        APIResult CancelTakeOurOrder(string uuid, string billno, string orderNo, string operId);

        /// <summary>
        /// 查询待寄出订单
        /// </summary>
        /// <returns></returns>
        APIResult GetWaitSendOrderData(string uuid);
        /// <summary>
        /// 外卖寄出
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult OutsideToSend(string uuid, string billno, string orderNo, string operId);

        /// <summary>
        /// 外卖取消
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult WaitSendCancelOrder(string uuid, string billno, string orderNo, string operId);

        /// <summary>
        /// 单据打印
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult WaitSendPrint(string uuid, string billno, string orderNo, string operId);

        /// <summary>
        /// 查询待自取订单
        /// </summary>
        /// <returns></returns>
        APIResult GetTakeMealOrderData(string uuid);
        /// <summary>
        /// 新的外卖取餐
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="orderNo"></param>
        /// <param name="takeFood"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult NewSelfPickMeal(string uuid, string billno, string orderNo, string takeFood, string operId);


        /// <summary>
        /// Same arguments as NewSelfPickMeal, where takeFood is the pickup value.
        /// </summary>
        APIResult PickMealNoVerify(string uuid, string billno, string orderNo, string takeFood, string operId);


        /// <summary>
        /// Lists orders waiting on a return decision. WaitReturnAgreeOperation and
        /// WaitReturnRejectOperation then act on one billno and orderNo.
        /// </summary>
        APIResult GetWaitReturnOrderData(string uuid);


        APIResult WaitReturnAgreeOperation(string uuid, string billno, string orderNo, string operId);


        APIResult WaitReturnRejectOperation(string uuid, string billno, string orderNo, string operId);


        /// <summary>
        /// 查询已完成订单
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult GetOtherOrderData(string uuid, string states);

        /// <summary>
        /// Same parameters as CancelTakeOurOrder and WaitSendCancelOrder.
        /// </summary>
        APIResult ZqCancelOrder(string uuid, string billno, string orderNo, string operId);
    }
}
