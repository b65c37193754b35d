using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;

namespace JalviNo.Dinner.MobileShop.ClientService.Util
{
    public static class LocalDataUtil
    {
        /// <summary>How many pad menu pages one DownloadData("PadPages") answer holds (setting DownLoadPageSize, 20).</summary>
        public static int GetDownLoadPageSizeSetting()
        {
            int size;
            return int.TryParse(ClientContext.Setting("DownLoadPageSize"), out size) && size > 0 ? size : 20;
        }
    }
}
