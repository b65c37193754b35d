using System;
using System.IO;

namespace EVMETOR.Middleware
{
    /// <summary>
    /// The POS client's module logs: one file a day under &lt;application base&gt;/log/&lt;module&gt;/.
    /// </summary>
    public static class Logger
    {
        private static readonly object sync = new object();

        public static void LogPRIVATO(string message)
        {
            Write("LogPRIVATO", message);
        }

        private static void Write(string folder, string message)
        {
            try
            {
                string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "log", folder);
                lock (sync)
                {
                    Directory.CreateDirectory(path);
                    File.AppendAllText(Path.Combine(path, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        DateTime.Now.ToString("HH:mm:ss.fff ") + message + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
