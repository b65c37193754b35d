using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    /// <summary>
    /// Socket contract with the same methods as IWct3OrderService. Signature changes have to be
    /// repeated there.
    /// </summary>
    public interface IWct3Order : ISocketServiceBase
    {
        /// <summary>
        /// Takes only the device uuid. The pending orders returned supply the orderNo used by
        /// ConfirmOrderWct3 and CancelOrder.
        /// </summary>
        APIResult GetToBeConfirmedOrder(string uuid);

        /// <summary>
        /// Returns the orders that RemoveExceptionOrder acts on by orderNo.
        /// </summary>
        APIResult GetExceptionOrder(string uuid);
        /// <summary>
        /// 平板确认预订单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <param name="tableNo"></param>
        /// <param name="empNo"></param>
        /// <returns></returns>
        APIResult ConfirmOrderWct3(string uuid, string orderNo, string operId, string tableNo, string empNo);
        /// <summary>
        /// 平板取消预订单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <param name="tableNo"></param>
        /// <returns></returns>
        APIResult CancelOrder(string uuid, string orderNo, string operId, string tableNo);
        /// <summary>
        /// 平板手动移除异常订单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult RemoveExceptionOrder(string uuid, string orderNo, string operId);
        /// <summary>
        /// 外卖结算
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult InitiateCheckOut(string uuid, string orderNo, string operId);
        /// <summary>
        /// 外卖退款申请
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult InitiateReturn(string uuid, string orderNo, string operId);
        /// <summary>
        /// 获取预定单或外卖订单菜品
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <param name="tableNo"></param>
        /// <returns></returns>
        APIResult GetOrderDish(string uuid, string orderNo, string operId, string tableNo);
    }
}
