using JalviNo.Dinner.SocketMiddleware.Model;
using JalviNo.Dinner.WCT3.Client;
using JalviNo.Dinner.WCT3.ClientMiddleWare;
using JalviNo.Dinner.WCT3.ClientMiddleWare.Config;
using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Drawing;
using System.Windows.Forms;

namespace WCT3Host
{
    /// <summary>
    /// Does the host product's part for the WCT3 store helper: saves the helper mode, the store database and the WCT3
    /// account given as arguments, starts the helper without its window, prints what the helper answers, starts the
    /// upload, shows the helper's config window over a window of its own for a few seconds, then resets or closes it.
    /// Arguments: mode server database user password phone wct3-password [reset].
    /// </summary>
    internal static class Program
    {
        [STAThread]
        private static void Main(string[] args)
        {
            string mode = args[0];
            bool reset = args.Length > 7 && args[7] == "reset";
            // The host's own window is up before it starts the helper, as the host product's is.
            Form pos = new Form { Text = "POS", ClientSize = new Size(800, 500), StartPosition = FormStartPosition.CenterScreen };
            pos.Shown += (s, e) =>
            {
                if (StartHelper(mode, args))
                {
                    Bootup.StartUploadData();
                    Timer hide = new Timer { Interval = 5000 };
                    hide.Tick += (s2, e2) => { hide.Stop(); Bootup.HideConfig(mode, pos); };
                    hide.Start();
                    Bootup.ShowConfig(mode, pos);
                    Console.WriteLine("ShowConfig returned after HideConfig");
                }
                // Not pos.Close(): under Mono a modal window ended by Hide leaves its owner disabled, and a disabled form ignores Close.
                Application.ExitThread();
            };
            Application.Run(pos);

            if (reset)
                Bootup.Reset();
            else
                Bootup.Close();
            Console.WriteLine(reset ? "Reset" : "Closed");
        }

        /// <summary>
        /// Init, the settings of the arguments, Start without the helper's window, and what the helper answers.
        /// </summary>
        static bool StartHelper(string mode, string[] args)
        {
            Bootup.Init(false);
            ClientContext.Current.APIUrl = ConfigurationManager.AppSettings["APIUrl"];
            ClientContext.Current.WebUrl = ConfigurationManager.AppSettings["WebUrl"];
            ClientContext.Current.WebSocketUrl = ConfigurationManager.AppSettings["WebSocketUrl"];

            Bootup.SaveWCT3HelpMode(mode);
            DataBaseConfig db = new DataBaseConfig { DataSource = args[1], InitialCatalog = args[2], UserID = args[3], Password = args[4], ProductCode = ClientContext.Current.ProductCode };
            Bootup.SaveDBConfig(db);
            Console.WriteLine("SaveWCT3Account: " + Bootup.SaveWCT3Account(args[5], args[6]));

            bool started = Bootup.Start(mode, false);
            Console.WriteLine("Start: {0}, IsRunning: {1}, IsDBConfigExist: {2}, IsWCT3AccountExist: {3}",
                started, Bootup.IsRunning(), Bootup.IsDBConfigExist(), Bootup.IsWCT3AccountExist());
            WctConfig account = Bootup.GetWctConfig();
            if (account != null)
            {
                // GetWctConfig gives the password in clear; DecryptPassword opens it as the store database keeps it.
                using (SqlConnection conn = new SqlConnection(db.GetConnectionString()))
                {
                    conn.Open();
                    string stored = (string)new SqlCommand("SELECT password FROM wct3.accounts", conn).ExecuteScalar();
                    Console.WriteLine("Account: {0} {1} shop {2}, password {3}, stored {4}, DecryptPassword: {5}",
                        account.PhoneNo, account.UserName, account.ShopId, account.PassWord, stored, Bootup.DecryptPassword(stored));
                }
            }
            return started;
        }
    }
}
