/*
 * Appends timestamped text lines to LogFile.txt or ErrorFile.txt in the static LogPath folder.
 * Each call opens and closes the file, writing in the system's default encoding.
 */
using System;
using System.Text;
using System.IO;

namespace EVMETOR.UpgradeTool.Common
{
    public class SILogger
    {
        static string _LogPath;
        public static string LogPath
        {
            get
            {
                return _LogPath;
            }
            set
            {
                _LogPath = value;
            }
        }
        public static void WriteErrorFile(Exception ex)
        {
            // Unlike WriteLog, this applies no default folder and catches nothing, so a null
            // LogPath or a write failure throws to the caller.
            string logFilePath = Path.Combine(LogPath, "ErrorFile.txt");
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(logFilePath, true, System.Text.Encoding.Default);
                sw.WriteLine("error:" + DateTime.Now.ToString() + ":" + ex.ToString());
            }
            finally
            {
                if (sw != null)
                {
                    sw.Close();
                    sw = null;
                }
            }
        }
        //记录日志文件
        public static void WriteLog(string strinput)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(LogPath))
                {
                    LogPath = "C://";
                }
                string logFilePath = Path.Combine(LogPath, "LogFile.txt");
                StreamWriter sw = null;
                try
                {
                    sw = new StreamWriter(logFilePath, true, System.Text.Encoding.Default);
                    sw.WriteLine(DateTime.Now.ToString("yy-MM-dd hh:mm:ss") + ":" + strinput);
                }
                finally
                {
                    if (sw != null)
                    {
                        sw.Close();
                        sw = null;
                    }
                }
            }
            catch
            {
            }
        }
    }

}
