/*
 * Report request that adds a channel type filter; an unset ChannelType reads as an empty string,
 * not null.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    public class BillTypeNumRequest:BaseReportRequest
    {
        string m_ChannelType = string.Empty;
        public string ChannelType
        {
            get { return m_ChannelType; }
            set { m_ChannelType = value; }
        }
    }
}
