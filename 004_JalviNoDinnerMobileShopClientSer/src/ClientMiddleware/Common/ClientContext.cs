using System.Configuration;

namespace JalviNo.Dinner.MobileShop.ClientMiddleware.Common
{
    /// <summary>
    /// The settings of the service (appSettings of its own App.config, read from beside the assembly so that a host
    /// loading it reads the same file) and the cloud servers it calls.
    /// </summary>
    public static class ClientContext
    {
        private static readonly KeyValueConfigurationCollection settings =
            ConfigurationManager.OpenExeConfiguration(typeof(ClientContext).Assembly.Location).AppSettings.Settings;

        public static string Setting(string key, string defaultValue = "")
        {
            var setting = settings[key];
            return setting == null ? defaultValue : setting.Value;
        }

        /// <summary>True: the cloud calls go to Config.TestServer, else to Config.PublishServer.</summary>
        public static bool IsTest => bool.TryParse(Setting("IsTest"), out var isTest) && isTest;

        public static CloudConfig Config { get; } = new CloudConfig
        {
            TestServer = new CloudServer { WWW = Setting("TestServer.WWW") },
            PublishServer = new CloudServer { WWW = Setting("PublishServer.WWW") }
        };
    }

    public class CloudConfig
    {
        public CloudServer TestServer { get; set; }
        public CloudServer PublishServer { get; set; }
    }

    public class CloudServer
    {
        /// <summary>Base URL of the mobile-shop cloud web API.</summary>
        public string WWW { get; set; }
    }
}
