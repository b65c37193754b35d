using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 外卖业务服务
    /// </summary>
    public interface ITakeOutService:IBaseBusiness
    {
        /// <summary>
        /// 获取新订单
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult NewTakeOutOrder(string uuid);
        /// <summary>
        /// 确定（确认）订单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult CheckTakeOurOrder(string uuid, string billno,string orderNo, string operId);
        /// <summary>
        /// 新订单取消
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="orderNo"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult CancelTakeOurOrder(string uuid, string billno,string orderNo, string operId);
        /// <summary>
        /// 获取待发送订单数据
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult GetWaitSendOrderData(string uuid);
        /// <summary>
        /// 外卖派送
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// /// <param name="orderNo"></param>
        /// <returns></returns>
        APIResult OutsideToSend(string uuid, string billno,string orderNo,string operId);
        /// <summary>
        /// 待发送订单取消
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// /// <param name="orderNo"></param>
        /// <returns></returns>
        APIResult WaitSendCancelOrder(string uuid, string billno,string orderNo,string operId);
        /// <summary>
        /// 外卖打印
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// /// <param name="orderNo"></param>
        /// <returns></returns>
        APIResult WaitSendPrint(string uuid, string billno,string orderNo,string operId);
        /// <summary>
        /// 获取待取菜订单数据
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult GetTakeMealOrderData(string uuid);
        /// <summary>
        /// 新自取订单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="orderNo"></param>
        /// <param name="takeFood"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult NewSelfPickMeal(string uuid, string billno, string orderNo, string takeFood, string operId);
        /// <summary>
        /// 已取餐
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="orderNo"></param>
        /// <param name="takeFood"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult PickMealNoVerify(string uuid,string billno,string orderNo,string takeFood, string operId);

        /// <summary>
        /// 退单前台审核
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult GetWaitReturnOrderData(string uuid);
        /// <summary>
        /// 同意退单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        APIResult WaitReturnAgreeOperation(string uuid, string billno, string orderNo, string operId);
        /// <summary>
        /// 拒绝退单
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        APIResult WaitReturnRejectOperation(string uuid, string billno, string orderNo, string operId);

        /// <summary>
        /// 获取其他订单数据
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult GetOtherOrderData(string uuid, string states);

        /// <summary>
        /// 自取订单取消
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// /// <param name="orderNo"></param>
        /// <returns></returns>
        APIResult ZqCancelOrder(string uuid, string billno, string orderNo, string operId);
    }
}
