using System;

namespace EVMETOR.Middleware
{
    /// <summary>
    /// The settings the POS client hands its modules: the store database and the main window that WX.exe posts to.
    /// </summary>
    public class GlobalConfig
    {
        private static readonly GlobalConfig current = new GlobalConfig();

        public static GlobalConfig Current
        {
            get { return current; }
        }

        public string PGSQLConnectionStrings { get; set; }

        public IntPtr CurrentMainHandle { get; set; }
    }
}
