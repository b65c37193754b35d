/*
 * Configuration calls a device makes over the socket service: registering and logging in by uuid,
 * checking the download list with its cache version, pulling data by type in full, paged or
 * incremental form, and asking the cashier side to upload. It also reads the app config,
 * announcements and the order notice server address.
 */
using JalviNo.SocketBase;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    /// <summary>
    /// 基础配置
    /// </summary>
    public interface IConfig : ISocketServiceBase
    {
        APIResult GetAppEposConfig();
        APIResult CheckDownloadList(string uuid, string clientCacheVersion);
        /// <summary>
        /// pageCnt is optional and defaults to 0 when a caller leaves it out.
        /// </summary>
        APIResult DownloadData(string uuid, string dataType,int pageCnt = 0);
        APIResult Login(string uuid, string id, string pwd, string appversion);
        APIResult Regist(string uuid, string name, string deviceType);
        /// <summary>
        /// 通知收银端上传数据
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="deviceType">目标设备类型</param>
        /// <param name="requestMode"></param>
        /// <returns></returns>
        APIResult NotifyShopUploadData(string uuid, string deviceType, string requestMode);
        /// <summary>
        /// 根据查询条件获取公告信息
        /// </summary>
        /// <param name="deviceType">设备类型：1=手机端，2=pad手机端，3=顾客自助点餐，4=服务员pad，5=平板叫号机，</param>
        /// <param name="productId"></param>
        /// <param name="productVersion"></param>
        /// <returns></returns>
        APIResult GetAnnouncementInfoByCondition(string deviceType, string productId, string productVersion);
        /// <summary>
        /// Takes a time_stamp string where DownloadData takes a page count.
        /// </summary>
        APIResult IncrementDownloadData(string uuid,string dataType,string time_stamp);
        APIResult QueryOrderNoticeServerAddress(string uuid, string operId);
    }
}
