using EVMETOR.Middleware;

namespace EVMETOR.Client.Common.Business
{
    /// <summary>
    /// The POS client's record of what its users do; kept in the module log.
    /// </summary>
    public static class CustInfoUtil
    {
        public static void ClickUtil(string operCode, string eventKey, string title, string detail)
        {
            Logger.LogPRIVATO(string.Format("[{0}] {1} {2}: {3}", eventKey, operCode, title, detail));
        }
    }
}
