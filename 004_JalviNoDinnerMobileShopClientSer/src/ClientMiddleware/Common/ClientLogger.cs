using log4net;
using System;

namespace JalviNo.Dinner.MobileShop.ClientMiddleware.Common
{
    /// <summary>The service's log (log4net, configured by the log4net section of App.config).</summary>
    public static class ClientLogger
    {
        public static readonly ILog global_logger = LogManager.GetLogger("MobileShop");

        public static void Info(string message) => global_logger.Info(message);

        public static void Info(string message, Exception ex) => global_logger.Info(message, ex);
    }
}
