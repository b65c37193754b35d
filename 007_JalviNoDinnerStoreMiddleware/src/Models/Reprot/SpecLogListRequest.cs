/*
 * Paging and filter request that extends BaseReportRequest. It asks for page 1 with 10 rows unless
 * set, and LogAction starts as an empty string rather than null.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    public class SpecLogListRequest: BaseReportRequest
    {
        private int m_PageIndex = 1;
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex { get { return m_PageIndex; }set { m_PageIndex = value; } }

        private int m_PageSize = 10;
        /// <summary>
        /// 当前显示条数
        /// </summary>
        public int PageSize { get { return m_PageSize; } set { m_PageSize = value; } }

        private string m_LogAction = string.Empty;
        /// <summary>
        /// 操作id
        /// </summary>
        public string LogAction { get { return m_LogAction; }set { m_LogAction = value; } }

    }
}
