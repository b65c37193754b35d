namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 沽清业务
    /// </summary>
    public interface IDishWarnService : IBaseBusiness
    {
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="dishNo"></param>
        /// <param name="dishSpec"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult Cancel(string uuid, string dishNo, string dishSpec, string operId);
        /// <summary>
        /// Adds a sold-out warning for one dish and spec. The date range is passed as strings;
        /// num_warn and num_warn_inform are the warning counts.
        /// </summary>
        APIResult AddWarn(string uuid, string dishNo, string dishSpec, string beginDate, string endDate, int num_warn, int num_warn_inform, string operId);
        /// <summary>
        /// Full list of sold-out warnings.
        /// </summary>
        APIResult Query(string uuid);
        /// <summary>
        /// Paged form of Query. page_index picks the page.
        /// </summary>
        APIResult PagenationQuery(string uuid, int page_index);
    }
}
