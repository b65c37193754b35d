using System;

namespace JalviNo.Dinner.MobileShop.ClientMiddleware.Common
{
    /// <summary>The installed product and branch of this store, and the service's log.</summary>
    public class MobileCofingContext
    {
        public static MobileCofingContext Current { get; } = new MobileCofingContext();

        /// <summary>One of ProductCodes.</summary>
        public string SetupProduct { get; set; } = ClientContext.Setting("SetupProduct");
        public string BranchNo { get; set; } = ClientContext.Setting("BranchNo");

        public void WriteLog(string message) => ClientLogger.Info(message);

        public void WriteLog(string message, Exception ex) => ClientLogger.Info(message, ex);
    }
}
