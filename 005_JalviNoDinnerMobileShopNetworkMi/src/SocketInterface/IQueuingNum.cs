using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    /// <summary>
    /// 排队叫号
    /// </summary>
    public interface IQueuingNum : ISocketServiceBase
    {
        /// <summary>
        /// 查询排队列表信息
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableType">0=常见的，1=散客，2=预订单等位</param>
        /// <returns></returns>
        APIResult QuerQueuingList(string uuid, string tableType);

        /// <summary>
        /// 领取排队号数
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="phone"></param>
        /// <param name="memberNo"></param>
        /// <param name="presonNum"></param>
        /// <returns></returns>
        APIResult TakeQueuing(string uuid, string phone, string memberNo, string presonNum);
        /// <summary>
        /// 叫号
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableType">排队桌台类型</param>
        /// <param name="cellNo">排队号码</param>
        /// <returns></returns>
        APIResult CallQueuing(string uuid, string tableType, string cellNo);
        /// <summary>
        /// 排队转开台
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="cellNo">排队号码</param>
        /// <param name="tableNo">开桌台号</param>
        /// <param name="presonNum">开台人数</param>
        /// <param name="operId">操作人id</param>
        /// <returns></returns>
        APIResult OpernTableToQueuing(string uuid, string cellNo,string tableNo,int presonNum,string operId);
        /// <summary>
        /// Same as OpernTableToQueuing plus billno. Both stay in the contract because existing
        /// callers may use either.
        /// </summary>
        APIResult OpenTableToQueuingNew(string uuid, string billno, string cellNo, string tableNo, int presonNum, string operId);

        /// <summary>
        /// 排队过号
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="cellNo"></param>
        /// <returns></returns>
        APIResult PassQueuing(string uuid,string cellNo);
        /// <summary>
        /// Takes only the queue number, with no uuid, unlike the other queue calls.
        /// </summary>
        APIResult PrintNo(string quequeno);

        /// <summary>
        /// 查询群发点餐外卖订单 (先确认后安排取餐)
        /// </summary>
        /// <param name="minutes">开餐时间 -指定多少分钟之内</param>
        /// <returns></returns>
        APIResult QueryNotPickUpData(int minutes);
        /// <summary>
        /// 查询群发点餐外卖订单 (已安排取餐)
        /// </summary>
        /// <param name="minutes">开餐时间 -指定多少分钟之内</param>
        /// <returns></returns>
        APIResult QueryPickedUpData(int minutes);
        /// <summary>
        /// 叫号取餐
        /// </summary>
        /// <param name="bill_no"></param>
        /// <param name="table_no"></param>
        /// <param name="getfoodno"></param>
        /// <returns></returns>
        APIResult CallToPickUp(string bill_no, string table_no, string getfoodno);
        /// <summary>
        /// 已取餐
        /// </summary>
        /// <param name="bill_no"></param>
        /// <param name="table_no"></param>
        /// <param name="getfoodno"></param>
        /// <returns></returns>
        APIResult PickedUpMeal(string bill_no, string table_no, string getfoodno);
    }
}
