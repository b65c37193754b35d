using System;
using JalviNo.Dinner.SocketMiddleware.Interface;
using JalviNo.Dinner.WCT3.ClientService;
using JalviNo.Dinner.WCT3.ClientService.ServiceContainer;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare.Utility
{
    /// <summary>
    /// Uploads the store's data to the cloud through the upload service (branch data, then the points-mall data).
    /// </summary>
    public static class UpLoadDataMgr
    {
        public static void Upload()
        {
            IUploadDataService uploadService = ClientServiceContainer.Instance.GetService<IUploadDataService>();
            try
            {
                var branch = uploadService.UploadBranchData();
                var jfsc = uploadService.UploadJFSCData();
                ClientLogger.Info("上传门店数据：" + branch.Msg + "，上传积分商城数据：" + jfsc.Msg);
            }
            catch (Exception ex)
            {
                ClientLogger.Error("上传数据失败", ex);
            }
        }
    }
}
