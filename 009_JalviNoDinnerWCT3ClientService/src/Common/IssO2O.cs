using System.Runtime.InteropServices;
using System.Text;

namespace JalviNo.Dinner.WCT3.ClientService.Common
{
    /// <summary>
    /// The dongle licence library IssO2O.dll: InitPos registers the helper as a user of the store database
    /// (0 = licensed, 1 failed, 2 trial expired, 3 too many users); the dongle's lock number and the order-string
    /// signature come from it as well.
    /// </summary>
    public static class IssO2O
    {
        const string Dll = "IssO2O.dll";

        public static int spdid;
        public static string lpszServer;
        public static string dbName;
        public static bool InitSucess;

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern int InitPos(string productId, string title, string server, string db, string uid, string pwd, int spid);

        [DllImport(Dll, CharSet = CharSet.Ansi)]
        public static extern int of_cyorderstr(int type, string orderno, string time, string productId, StringBuilder buffer, int size);

        [DllImport(Dll, CharSet = CharSet.Ansi, EntryPoint = "GetDongleInfo")]
        static extern int GetDongleInfo(StringBuilder buffer, int size);

        [DllImport(Dll, CharSet = CharSet.Ansi, EntryPoint = "GetLastMessage")]
        static extern int GetLastMessage(string server, string db, StringBuilder buffer, int size);

        /// <summary>
        /// The lock number of the dongle, "" when there is none.
        /// </summary>
        public static string GetDongleInfo()
        {
            StringBuilder buffer = new StringBuilder(64);
            return GetDongleInfo(buffer, buffer.Capacity) == 0 ? buffer.ToString().Trim() : "";
        }

        /// <summary>
        /// Why the last InitPos against this database failed.
        /// </summary>
        public static string GetLastMessage(string server, string db)
        {
            StringBuilder buffer = new StringBuilder(512);
            GetLastMessage(server, db, buffer, buffer.Capacity);
            return buffer.ToString();
        }
    }
}
