/*
 * Appends timestamped lines to a daily file in a Log folder under the application base directory,
 * one thread at a time per process. WriteLog serializes any object to JSON and passes it to
 * LogBase. Once today's file reaches 5 MB, it is copied to a minute-stamped name and deleted, so
 * the next append starts a new file. When more .log files exist than count allows, the oldest by
 * creation time are then deleted. Errors inside LogBase are caught and discarded.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware
{
    /// <summary>
    /// 日志记录接口
    /// </summary>
    public class Logger
    {
        /// <summary>
        /// 日志写入锁
        /// </summary>
        private static object _lock_log = new object();
        /// <summary>
        /// 写日志(内部默认保存10个日志文件，一个文件最多5M，文件名规则：yyyymmdd.log,如果当前文件大小大于5M则文件改名规则 yyyymmddHHmm.log)
        /// </summary>
        public static void WriteLog(object str)
        {
            LogBase(str.ToJson());
        }
        /// <summary>
        /// 写日志
        /// </summary>
        /// <param name="str">内容</param>
        public static void LogBase(string str, int count = 15)
        {
            lock (_lock_log)
            {
                try
                {
                    // A negative count becomes 10, zero skips the cleanup step, and the default 15
                    // lets up to 15 files stay before pruning.
                    if (count < 0)
                    {
                        count = 10;
                    }
                    //当前路径
                    string currDir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                    //如果文件夹不存在则创建
                    if (!Directory.Exists(currDir))
                    {
                        Directory.CreateDirectory(currDir);
                    }
                    string path = string.Format("{0}\\{1}.log", currDir, DateTime.Now.ToString("yyyyMMdd"));
                    FileStream fs;
                    if (File.Exists(path))
                    {
                        FileInfo fil = new FileInfo(path);
                        // Converts bytes to megabytes: 5,242,880 bytes gives exactly 5.0, which
                        // triggers rotation.
                        var size = fil.Length / (1024.0f * 1024.0f);
                        if (size >= 5)
                        {
                            string newPath = string.Format("{0}\\{1}.log", currDir, DateTime.Now.ToString("yyyyMMddHHmm"));
                            // Overwrite is true, so a second rotation within the same minute
                            // replaces the earlier copy.
                            File.Copy(path, newPath, true);
                            File.Delete(path);
                        }
                    }
                    // 打开或创建日志文件
                    fs = File.Open(path, FileMode.Append, FileAccess.Write);
                    //保存日志
                    string mssqlstr = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + "  ";
                    mssqlstr += (str);
                    using (StreamWriter wr = new StreamWriter(fs))
                    {
                        wr.Write(mssqlstr + "\r\n");
                        wr.Flush();
                        wr.Close();
                    }
                    if (count > 0)
                    {
                        var di = new DirectoryInfo(currDir);
                        List<System.IO.FileInfo> sortedlist =
                                            di.GetFiles(string.Format("*.Log"))
                                            .OrderBy(p => p.CreationTime)
                                            .ToList();
                        if (sortedlist != null && sortedlist.Count > count)
                        {
                            // Removes Count minus 10 of the oldest files, not Count minus count:
                            // with count 15 and 16 files, 6 are deleted and 10 remain.
                            var needdelList = sortedlist.Take(sortedlist.Count - 10).ToList();
                            foreach (FileInfo fii in needdelList)
                            {
                                fii.Delete();
                            }
                        }
                    }
                }
                catch
                { }
            }
        }
    }
}
