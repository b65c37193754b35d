using EVMETOR.UpgradeTool.Common;

namespace EVMETOR.UpgradeTool
{
    /// <summary>
    /// The upgrade log of the protector (the upgrade steps), written through SILogger.
    /// </summary>
    public static class ProtectorUtil
    {
        public static void Log(string message)
        {
            SILogger.WriteLog(message);
        }
    }
}
