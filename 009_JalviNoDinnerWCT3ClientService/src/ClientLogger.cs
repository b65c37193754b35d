/*
 * Sends all logging from the client service through one log4net logger named "Logger.Info", so the
 * output of every level can be adjusted in one place.
 */
using System;

// =============================================
// 类描述：直接使用log4net日志类
//        可统一调整日志中记录的内容输出
// =============================================

namespace JalviNo.Dinner.WCT3.ClientService
{
    public static class ClientLogger
    {
        static log4net.ILog infolog;

        /// <summary>
        /// Must run before Info, Debug or Error; until then the shared logger field is null and
        /// each of those calls throws.
        /// </summary>
        public static void Init()
        {
            infolog =  log4net.LogManager.GetLogger("Logger.Info");
        }

        public static void Info(string message)
        {
            infolog.Info(message );
        }
       
        public static void Debug(string message, Exception ex = null)
        {
            if (ex == null)
                infolog.Debug(message);
            else
                infolog.Debug( message, ex);
           
        }

        public static void Error(string message, Exception ex = null)
        {
            if (ex == null)
                infolog.Error(message);
            else
                infolog.Error(message, ex);
        }
    }
}
