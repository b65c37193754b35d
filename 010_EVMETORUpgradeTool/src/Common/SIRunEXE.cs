/*
 * Starts external programs and queries running processes. Run launches a file without waiting, and
 * RunCmd feeds one command line to cmd.exe and waits for it to finish. The process-name helpers
 * wrap Process.GetProcessesByName, and RunWait is imported from a native library.
 */
using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace EVMETOR.UpgradeTool.Common
{
    public class SIRunEXE
    {
        #region DLL方式
        [DllImport("runwait.dll", EntryPoint = "RunWait")]
        public static extern uint RunWait(string command, uint style);
        #endregion
        /// <summary>
        /// Returns as soon as the process starts. A Win32Exception, such as one for a missing file,
        /// is rethrown as an Exception whose text includes the original exception.
        /// </summary>
        public static void Run(string filename, string args)
        {
            ProcessStartInfo psi = new ProcessStartInfo(filename);
            psi.Arguments = args;
            try
            {
                Process handle = Process.Start(psi);
            }
            catch (System.ComponentModel.Win32Exception ext)
            {
                throw new System.Exception(string.Format(("系统找不到指定的程序文件。\r{0}"), ext));
            }
        }
        /// <summary>
        /// The command is piped into cmd through standard input, followed by "exit", so WaitForExit
        /// returns once it has run. Output is redirected and read in the background and discarded,
        /// so a command that prints a lot does not block.
        /// </summary>
        public static void RunCmd(string cmdStr)
        {
            ProcessStartInfo psi = new ProcessStartInfo();
            psi.FileName = "cmd.exe";
            psi.UseShellExecute = false;
            psi.RedirectStandardInput = true;
            psi.RedirectStandardOutput = true;
            psi.RedirectStandardError = true;
            psi.CreateNoWindow = true;
            try
            {
                Process p = System.Diagnostics.Process.Start(psi);
                p.BeginOutputReadLine();
                p.BeginErrorReadLine();
                p.StandardInput.WriteLine(cmdStr);
                p.StandardInput.WriteLine("exit");
                p.WaitForExit();
                p.Close();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        public static Process[] GetProcessesByName(string processName)
        {
            Process[] objRetval = Process.GetProcessesByName(processName);
            return objRetval;
        }

        public static bool CheckExistByProcessName(string processName)
        {
            // True when at least one running process has that name, given without the .exe
            // extension.
            return GetProcessesByName(processName).Length == 0 ? false : true;
        }

    }
}
