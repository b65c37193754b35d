/*
 * Contract for a cloud printing service that sends one order to one given device and returns a
 * string payload wrapped in ObjectRestResponse; the title argument defaults to empty.
 */
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Printer;

namespace JalviNo.Dinner.Store.Middleware.Business
{
    public interface ICloudServices_Jb
    {

        /// <summary>
        /// 小批量推送
        /// </summary>
        /// <param name="devices">设备实体</param>
        /// <param name="order">订单实体</param>
        /// <param name="title">为空时按订单类型获取打印标题</param>
        /// <returns></returns>
        ObjectRestResponse<string> XyCloudPrint(YunxStoreDevices devices, Models.Order.WctOrderModel order, string title = "");


    }

}
