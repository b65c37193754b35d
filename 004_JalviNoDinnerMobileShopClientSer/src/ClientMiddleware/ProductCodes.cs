namespace JalviNo.Dinner.MobileShop.ClientMiddleware
{
    /// <summary>The products the service can be installed with (MobileCofingContext.SetupProduct).</summary>
    public static class ProductCodes
    {
        public const string BeepClient = "BeepClient";
        public const string BeperClient = "BeperClient";
        public const string MobileClient = "MobileClient";
        public const string MobileClientTest = "MobileClientTest";
    }
}
