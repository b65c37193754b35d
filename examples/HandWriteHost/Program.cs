using handwritelib;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace HandWriteHost
{
    /// <summary>
    /// Does the POS client's part for the handwritelib plug-in: Init with the settings JSON (the first
    /// argument, or the one below), handWrite over a window of its own, and print what comes back.
    /// </summary>
    internal static class Program
    {
        private const string Settings = "{\"ProductId\":\"HSK9\",\"ProductName\":\"汇食客9\",\"StroksMode\":\"2\",\"IsShowPrice\":\"1\",\"IsShowQty\":\"1\",\"FuncTitle\":\"手写菜\",\"MaxLength\":\"10\",\"NumPriceAdd\":12.5,\"NumNum\":1}";

        [STAThread]
        private static void Main(string[] args)
        {
            MainLib lib = new MainLib();
            string init = lib.Init(args.Length > 0 ? args[0] : Settings);
            Console.WriteLine("Init: " + (init == "" ? "ok" : init));

            Form pos = new Form { Text = "POS", ClientSize = new Size(1024, 640), StartPosition = FormStartPosition.CenterScreen };
            pos.Shown += (s, e) =>
            {
                Console.WriteLine(lib.handWrite(pos));
                pos.Close();
            };
            Application.Run(pos);
        }
    }
}
