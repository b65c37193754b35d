namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 折扣业务
    /// </summary>
    public interface IDisCountsService : IBaseBusiness
    {
        /// <summary>
        /// 获取计划折扣列表
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult GetPlanDiscountList(string uuid);
        /// <summary>
        /// 整单折扣
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="int_discount"></param>
        /// <param name="as_reason"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult Whole(string uuid, string billno, string tableno, decimal int_discount, string as_reason, string operId, string memberno);
        /// <summary>
        /// 项目折扣
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="projectno"></param>
        /// <param name="tableno"></param>
        /// <param name="as_reason"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult Project(string uuid, string billno, string tableno, string projectno, string as_reason, string operId, string memberno);
        /// <summary>
        /// 检查折扣限额
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult CheckLimit(string uuid, decimal num_discount, string operId);
        /// <summary>
        /// 验证抵用券
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="costAmount"></param>
        /// <param name="ticketNo"></param>
        /// <returns></returns>
        APIResult CheckVoucher(string uuid, decimal costAmount, string ticketNo);

        /// <summary>
        /// Clears discounts from a table. kind selects which discounts are cleared.
        /// </summary>
        APIResult ClearDisCounts(string uuid, string tableno, string kind, string operId);
    }
}
