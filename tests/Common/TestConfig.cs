using System;
using System.Configuration;
using System.Reflection;

namespace Enterprise.Tests.Common
{
    public static class TestConfig
    {
        /// <summary>
        /// Mono's System.Web (loaded by the Web API and the web session of the parts under test) takes over the
        /// process' configuration; the parts that read theirs from the App.config get it put back.
        /// </summary>
        public static void KeepAppConfig()
        {
            var field = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            var client = typeof(ConfigurationManager).Assembly.GetType("System.Configuration.ClientConfigurationSystem");
            if (field.GetValue(null)?.GetType() != client)
                field.SetValue(null, Activator.CreateInstance(client, true));
        }
    }
}
