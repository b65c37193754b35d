namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    /// <summary>
    /// Paged order-detail report, on top of the shared report filters; MemberFilter narrows it to member orders.
    /// </summary>
    public class OrderStatisticalDetailRequest : BaseReportRequest
    {
        private int m_PageIndex = 1;
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex { get { return m_PageIndex; } set { m_PageIndex = value; } }

        private int m_PageSize = 10;
        /// <summary>
        /// 当前显示条数
        /// </summary>
        public int PageSize { get { return m_PageSize; } set { m_PageSize = value; } }

        /// <summary>
        /// 会员过滤
        /// </summary>
        public string MemberFilter { get; set; }
    }
}
