namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// Declares the same methods as the socket contract IWct3Order but derives from IBaseBusiness.
    /// A signature change in one usually has to be repeated in the other, or callers bound to each
    /// contract stop matching.
    /// </summary>
    public interface IWct3OrderService : IBaseBusiness
    {
        /// <summary>
        /// Only the device uuid is passed. Any filtering of which orders are pending confirmation
        /// has to happen on the implementing side.
        /// </summary>
        APIResult GetToBeConfirmedOrder(string uuid);

        /// <summary>
        /// Same shape as GetToBeConfirmedOrder. Orders read here are the ones RemoveExceptionOrder
        /// later takes by orderNo.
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
        APIResult ConfirmOrderWct3(string uuid, string orderNo, string operId, string tableNo,string empNo);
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
