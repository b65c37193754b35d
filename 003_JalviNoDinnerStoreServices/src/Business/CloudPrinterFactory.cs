using System;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Business;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// The print device of a cloud platform with its retry strategy.
    /// </summary>
    public static class CloudPrinterFactory
    {
        public static Tuple<IPrintDeviceFactory, IRetryStrategy> CreatePrinter(CloudPlatform platform)
        {
            if (platform == CloudPlatform.Jiabo)
                return Tuple.Create<IPrintDeviceFactory, IRetryStrategy>(new JiaBoCloudPrinter(), new JiaBoRetryStrategy());
            return Tuple.Create<IPrintDeviceFactory, IRetryStrategy>(new XinYeCloudPrinter(), new XinYeRetryStrategy());
        }
    }
}
