namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// Adds nothing to BaseRequest; report requests derive from it so that they share one base
    /// type.
    /// </summary>
    public class BaseReportRequest : BaseRequest
    {
    }

    public class PaySummaryRequest : BaseReportRequest
    {
        /// <summary>
        /// Both fields start as string.Empty, so an unset EvmetorPayCode or employeeId reads as empty,
        /// and reads null only if a caller assigns null.
        /// </summary>
        string m_evmetorPayCode = string.Empty;
        string m_employeeId = string.Empty;

        /// <summary>
        /// 支付方式
        /// </summary>
        public string EvmetorPayCode
        {
            get { return m_evmetorPayCode; }
            set { m_evmetorPayCode = value; }
        }

        /// <summary>
        /// 员工编码
        /// </summary>
        public string employeeId
        {
            get { return m_employeeId; }
            set { m_employeeId = value; }
        }
    }
}
