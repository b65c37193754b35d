/*
 * Appends error and informational entries to daily UTF-8 text files for the library. Both writers
 * share one lock and pick a folder under appDir, or under the application's startup path when
 * appDir is empty. Each names its file by the current date as yyyyMMdd.log. Each call opens the
 * file, appends one entry ending in a dashed separator line, and closes the file again. Any
 * failure while writing is swallowed, so logging does not raise an exception to its caller.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace handwritelib
{
    /// <summary>
    /// 日志写入器
    /// </summary>
    internal static class LogWriter
    {
        //写入异常、警告信息日志时用到的控制变量
        private static readonly object lockFlag = new object();

        /// <summary>
        /// This is the root folder for both log directories, assigned by MainLib.Init from
        /// GParm.AppDir. The empty default sends logs next to the executable.
        /// </summary>
        public static string appDir = string.Empty;

        /// <summary>
        /// 写入异常错误日志
        /// </summary>
        /// <param name="ex">异常信息</param>
        internal static void WriteErrLog(Exception ex)
        {
            // A null exception writes nothing.
            if (ex != null)
            {
                // The shared lock serializes WriteErrLog and WriteLog within the process, so two
                // threads do not write to a log file at the same time.
                lock (lockFlag)
                {
                    FileStream fileStream = null;
                    try
                    {
                        //日志目录，
                        string logPath = string.Empty;
                        if (appDir.Length > 0)
                        {
                            // Errors go to the HandWriteErrLog subfolder, separate from the
                            // HandWriteLog folder that WriteLog uses.
                            logPath = Path.Combine(appDir, "HandWriteErrLog");
                        }
                        else
                        {
                            logPath = Path.Combine(Application.StartupPath, "HandWriteErrLog");
                        }

                        //日志文件名
                        string logFileName = Path.Combine(logPath, (DateTime.Now.ToString("yyyyMMdd") + ".log"));

                        // CreateDirectory also creates any missing parent folders, such as an
                        // appDir that does not exist yet.
                        if (!Directory.Exists(logPath))
                        {
                            Directory.CreateDirectory(logPath);
                        }

                        // There is one file per day: the first call on a new date creates the
                        // file, and later calls that day append to it.
                        if (!File.Exists(logFileName))
                        {
                            fileStream = File.Create(logFileName);
                        }
                        else
                        {
                            // Resets the attributes to Normal first, which clears a read-only flag
                            // that would make opening the file for writing fail.
                            File.SetAttributes(logFileName, FileAttributes.Normal); ;
                            fileStream = File.Open(logFileName, FileMode.Append);
                        }
                        if (fileStream != null)
                        {
                            // Each entry lists the time with milliseconds, the exception type, the
                            // message, the method that threw and the stack trace, each under a
                            // Chinese label. The same fields of the inner exception follow when
                            // one exists.
                            StringBuilder sb = new StringBuilder();
                            sb.Append("出现时间：\r\n");
                            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"));
                            sb.Append("\r\n异常类型：\r\n");
                            sb.Append(ex.GetType().ToString());
                            sb.Append("\r\n异常信息：\r\n");
                            if (!string.IsNullOrEmpty(ex.Message))
                            {
                                sb.Append(ex.Message);
                            }
                            sb.Append("\r\n异常方法：\r\n");
                            if (ex.TargetSite != null && !string.IsNullOrEmpty(ex.TargetSite.Name))
                            {
                                sb.Append(ex.TargetSite.Name);
                            }
                            sb.Append("\r\n异常堆栈：\r\n");
                            if (!string.IsNullOrEmpty(ex.StackTrace))
                            {
                                sb.Append(ex.StackTrace);
                            }
                            // Only one level of InnerException is written; exceptions nested
                            // deeper are not.
                            if (ex.InnerException != null)
                            {
                                sb.Append("\r\n\r\nInnerException异常信息：\r\n");
                                if (!string.IsNullOrEmpty(ex.InnerException.Message))
                                {
                                    sb.Append(ex.InnerException.Message);
                                }
                                sb.Append("\r\nInnerException异常方法：\r\n");
                                if (ex.InnerException.TargetSite != null && !string.IsNullOrEmpty(ex.InnerException.TargetSite.Name))
                                {
                                    sb.Append(ex.InnerException.TargetSite.Name);
                                }
                                sb.Append("\r\nInnerException异常堆栈：\r\n");
                                if (!string.IsNullOrEmpty(ex.InnerException.StackTrace))
                                {
                                    sb.Append(ex.InnerException.StackTrace);
                                }
                            }
                            sb.Append("\r\n--------------------------------------------------------------------\r\n\r\n");
                            // Encoding.GetBytes adds no byte-order mark, so each entry is appended
                            // as plain UTF-8 bytes.
                            byte[] param = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
                            fileStream.Write(param, 0, param.Length);
                            fileStream.Flush();
                        }
                    }
                    catch (Exception )
                    {

                    }
                    finally
                    {
                        // Closes the stream whether or not writing failed, so the file handle is
                        // not held between calls. Errors while closing are ignored as well.
                        try
                        {
                            if (fileStream != null)
                            {
                                fileStream.Close();
                                fileStream.Dispose();
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
        }

        /// <summary>
        /// 写入内部日志
        /// </summary>
        /// <param name="msg">消息</param>
        internal static void WriteLog(string msg)
        {
            // Null, empty and whitespace-only messages are ignored, and the message is trimmed
            // before it is written.
            if (msg != null && !string.IsNullOrEmpty(msg.Trim()))
            {

                // Takes the same lock as WriteErrLog, because both write under the same root
                // folder.
                lock (lockFlag)
                {
                    FileStream fileStream = null;
                    try
                    {
                        //日志目录，
                        string logPath = string.Empty;
                        if (appDir.Length > 0)
                        {
                            // Uses the same path logic as WriteErrLog, but under the HandWriteLog
                            // folder.
                            logPath = Path.Combine(appDir, "HandWriteLog");
                        }
                        else
                        {
                            logPath = Path.Combine(Application.StartupPath, "HandWriteLog");
                        }

                        //日志文件名
                        string logFileName = Path.Combine(logPath, (DateTime.Now.ToString("yyyyMMdd") + ".log"));

                        if (!Directory.Exists(logPath))
                        {
                            Directory.CreateDirectory(logPath);
                        }

                        if (!File.Exists(logFileName))
                        {
                            fileStream = File.Create(logFileName);
                        }
                        else
                        {
                            File.SetAttributes(logFileName, FileAttributes.Normal); ;
                            fileStream = File.Open(logFileName, FileMode.Append);
                        }
                        if (fileStream != null)
                        {
                            StringBuilder sb = new StringBuilder();
                            sb.Append("时间：\r\n");
                            sb.Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss fff"));
                            // The 日志信息 label follows the timestamp on the same line, with no line
                            // break between them.
                            sb.Append("日志信息：\r\n");
                            sb.Append(msg.Trim());
                            sb.Append("\r\n--------------------------------------------------------------------\r\n\r\n");
                            byte[] param = System.Text.Encoding.UTF8.GetBytes(sb.ToString());
                            fileStream.Write(param, 0, param.Length);
                            fileStream.Flush();
                        }
                    }
                    catch (Exception )
                    {

                    }
                    finally
                    {
                        try
                        {
                            if (fileStream != null)
                            {
                                fileStream.Close();
                                fileStream.Dispose();
                            }
                        }
                        catch (Exception)
                        {

                        }
                    }
                }
            }
        }
    }
}
