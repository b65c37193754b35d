using EVMETOR.Client.Common;
using EVMETOR.Middleware;
using EVMETOR.Mobile.Common.Business;
using Newtonsoft.Json.Linq;
using PRIVATO;
using PRIVATO.Serivce;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Reflection;
using System.Text;
using System.Windows.Forms;

namespace PrivatoExample
{
    /// <summary>
    /// Does the POS client's part for the PRIVATO plug-in: hands it the client's settings, registers the MobileHelper
    /// callbacks as plain stand-ins that only keep what they were asked (no bill is opened, nothing is printed), and
    /// opens FrmPRIVATOMain. It also plays the radio bridge WX.exe, which is not rebuilt: each line read from standard
    /// input, "n|line 1|line 2...", becomes the terminal request TXT\T{n}.TXT (for n = 10 or 11 the login file
    /// TXT\DL.TXT), is signalled to the window as message 0x500 with lParam n, and the answer is printed. "exit" closes
    /// the window.
    /// </summary>
    public static class Program
    {
        public const int WxMessage = 0x500;
        public static readonly List<string> Asked = new List<string>();

        [STAThread]
        public static void Main()
        {
            Console.InputEncoding = Console.OutputEncoding = new UTF8Encoding(false);
            var settings = ConfigurationManager.AppSettings;
            GlobalConfig.Current.PGSQLConnectionStrings = settings["PGSQLConnectionStrings"];
            ClientConfig.Current.BranchNo = settings["BranchNo"];
            ClientConfig.Current.OwnerBranch.VchCompany = settings["Company"];
            ClientConfig.Current.SetSetting("PosMode", settings["PosMode"]);
            RegisterCallbacks();

            // WX.exe itself is not here: an empty file stands for it, so that switching the service on finds it.
            string wx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "WX.exe");
            if (!File.Exists(wx))
                File.WriteAllBytes(wx, new byte[0]);
            var wxWindow = new NativeWindow();
            wxWindow.CreateHandle(new CreateParams { Caption = "WX" });
            var form = new FrmPRIVATOMain();
            form.Shown += (sender, e) =>
            {
                GlobalConfig.Current.CurrentMainHandle = form.Handle;
                DCBService.Instance.WXHandle = wxWindow.Handle;
                var terminal = new System.Threading.Thread(() => PlayWx(form)) { IsBackground = true };
                terminal.Start();
            };
            Application.Run(form);
        }

        public static void RegisterCallbacks()
        {
            MobileHelper.OpenTable = request => Keep("OpenTable", request.ToString());
            MobileHelper.ChangeTable = (request, operId) => { Keep("ChangeTable " + operId, request.ToString()); return ""; };
            MobileHelper.MergeTable = request => { Keep("MergeTable", request.ToString()); return ""; };
            MobileHelper.BillPrint = request => Keep("BillPrint", request.ToString());
            MobileHelper.ReservePrintBill = request => Keep("ReservePrintBill", request.ToString());
        }

        private static bool Keep(string callback, string request)
        {
            lock (Asked)
                Asked.Add(callback + " " + request);
            Console.WriteLine("[POS client] " + callback + ": " + request.Replace(Environment.NewLine, " "));
            return true;
        }

        private static void PlayWx(FrmPRIVATOMain form)
        {
            string line;
            while ((line = Console.In.ReadLine()) != null)
            {
                if (line.Trim() == "exit")
                    break;
                if (line.Trim().Length == 0)
                    continue;
                var parts = line.Split('|');
                int n = int.Parse(parts[0]);
                string answer = Send(form, n, new List<string>(parts).GetRange(1, parts.Length - 1));
                Console.WriteLine("--> " + line);
                Console.WriteLine(answer);
            }
            form.BeginInvoke(new Action(form.Close));
        }

        /// <summary>What WX.exe does for one request: the file, message 0x500 to the window, then the answer.</summary>
        public static string Send(Form form, int n, List<string> lines)
        {
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TXT");
            Directory.CreateDirectory(folder);
            string request = Path.Combine(folder, n == 10 || n == 11 ? "DL.TXT" : "T" + n + ".TXT");
            string answer = n == 10 || n == 11 ? request : Path.Combine(folder, "R" + n + ".TXT");
            File.Delete(answer);
            File.WriteAllLines(request, lines, Encoding.Default);
            var wndProc = typeof(Control).GetMethod("WndProc", BindingFlags.Instance | BindingFlags.NonPublic);
            form.Invoke(new Action(() => wndProc.Invoke(form, new object[] { Message.Create(form.Handle, WxMessage, IntPtr.Zero, new IntPtr(n)) })));
            return File.Exists(answer) ? File.ReadAllText(answer, Encoding.Default) : "(no answer)";
        }
    }
}
