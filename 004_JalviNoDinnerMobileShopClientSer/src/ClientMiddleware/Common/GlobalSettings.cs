using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.Pad;
using System.Collections.Generic;

namespace JalviNo.Dinner.MobileShop.ClientMiddleware.Common
{
    /// <summary>Process-wide settings of the service and the state it shares between requests.</summary>
    public static class GlobalSettings
    {
        /// <summary>True while NotifyShopUploadData uploads the base data; UploadingDataProcess tells how far it is.</summary>
        public static bool IsUploadingDataFromShop { get; set; }
        public static string UploadingDataProcess { get; set; }
        /// <summary>The pad menu pages, built once by DownloadData("PadPages").</summary>
        public static List<MenuPageModel> PadOrderDishPages { get; set; }

        /// <summary>The client ID (registration code) of this store: tenant (8 characters) and branch.</summary>
        public static string GetClientID() => ClientContext.Setting("ClientID");

        /// <summary>The product code of the installed product, such as "issmsj3".</summary>
        public static string GetProductCode() => ClientContext.Setting("ProductCode");
    }
}
