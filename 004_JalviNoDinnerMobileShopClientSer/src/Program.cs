using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using System;
using System.Threading;

namespace JalviNo.Dinner.MobileShop.ClientService
{
    /// <summary>The mobile-shop service: hosts the controllers for the handhelds and pads until it is stopped.</summary>
    public static class Program
    {
        public static void Main()
        {
            log4net.Config.XmlConfigurator.Configure();
            var host = Start();
            Console.WriteLine("Mobile-shop service listening on " + host.Address);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>Registers the services of this assembly and starts listening on the port of setting Port.</summary>
        public static WebApiHost Start()
        {
            ServiceFactory.Register(typeof(Program).Assembly);
            var host = new WebApiHost(int.Parse(ClientContext.Setting("Port", "8710")));
            host.Start();
            return host;
        }
    }
}
