/*
 * Contract for running a print job again through a supplied printer factory.
 */
using JalviNo.Dinner.Store.Middleware.Entities;

namespace JalviNo.Dinner.Store.Middleware.Business
{
    public interface IRetryStrategy
    {
        void Retry(PrintJob job, IPrintDeviceFactory printer);

    }
}
