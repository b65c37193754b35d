namespace JalviNo.Dinner.SocketMiddleware
{
    /// <summary>
    /// The log of the helper's socket side (log4net logger "Logger.Socket").
    /// </summary>
    public static class SocketLogger
    {
        static readonly log4net.ILog log = log4net.LogManager.GetLogger("Logger.Socket");

        public static void Info(string message)
        {
            log.Info(message);
        }
    }
}
