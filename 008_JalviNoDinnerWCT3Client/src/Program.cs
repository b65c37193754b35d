using System;
using System.Configuration;
using JalviNo.Dinner.WCT3.ClientMiddleWare;

namespace JalviNo.Dinner.WCT3.Client
{
    static class Program
    {
        /// <summary>
        /// Starts the helper: the helper mode may be given as the first argument ("1" head office, "2" chain store,
        /// "3" single store); without it the saved mode is used, or asked for at first start. The cloud addresses
        /// of App.config replace those that Init sets.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            log4net.Config.XmlConfigurator.Configure();
            Bootup.Init(ConfigurationManager.AppSettings["IsTest"] == "true");
            ClientContext.Current.APIUrl = ConfigurationManager.AppSettings["APIUrl"] ?? ClientContext.Current.APIUrl;
            ClientContext.Current.WebUrl = ConfigurationManager.AppSettings["WebUrl"] ?? ClientContext.Current.WebUrl;
            ClientContext.Current.WebSocketUrl = ConfigurationManager.AppSettings["WebSocketUrl"] ?? ClientContext.Current.WebSocketUrl;
            Bootup.Start(args.Length > 0 ? args[0] : null, true);
            Bootup.Close();
        }
    }
}
