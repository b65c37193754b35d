using System;

namespace JalviNo.Kernel
{
    /// <summary>
    /// The services' log: written through Serilog, as the rest of the services log.
    /// </summary>
    public static class Logger
    {
        public static void Info(string message)
        {
            Serilog.Log.Information("{Message:l}", message);
        }

        public static void Error(Exception ex)
        {
            Serilog.Log.Error(ex, ex?.Message);
        }

        public static void Error(Exception ex, string message)
        {
            Serilog.Log.Error(ex, message);
        }

        public static void Error(string message, Exception ex)
        {
            Serilog.Log.Error(ex, message);
        }
    }
}
