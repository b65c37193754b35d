using System.Collections.Generic;
using System.Threading.Tasks;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Request;

namespace JalviNo.Dinner.Store.Middleware.Business
{
    /// <summary>
    /// Callbacks and push messages for the XinYe cloud printers and the bound operators.
    /// </summary>
    public interface ICallbackServices
    {
        /// <summary>
        /// 绑定云盒子回调
        /// </summary>
        /// <param name="sxid"></param>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="openid"></param>
        /// <returns></returns>
        APIResult BindCallBack(string sxid, string tenantId, string branchId, string openid);

        /// <summary>
        /// 云打印订单回调方法(新页打印机)
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        Task<APIResult> JalvinoCloudStoreCallBack(PrintCallBackRequest request);


        /// <summary>
        /// 新订单推送商家
        /// </summary>
        /// <param name="billno">流水号</param>
        /// <param name="operdate">交易时间</param>
        /// <param name="order_detail">订单详情</param>
        /// <param name="memo">备注</param>
        Task<APIResult> NewOrderPushShagnjia(string billno, string TableNo, string takeno, long TenantId, long BranchId, string operdate, string order_detail, string memo);

        /// <summary>
        /// 服务消息模板发送-有门店接单事件
        /// </summary>
        /// <param name="sxid">商云系统三叉戟ID</param>
        /// <param name="shopId"></param>
        /// <param name="shopName"></param>
        /// <param name="operdate"></param>
        /// <param name="Details"></param>
        /// <param name="amount"></param>
        APIResult MsgTemplate_JieDan_Success(string sxid, string shopId, string shopName, string operdate, string Details, string amount, string tableNo, string foodno);


        /// <summary>
        /// 服务消息模板发送-接单失败
        /// </summary>
        /// <param name="sxid">商云系统三叉戟ID</param>
        APIResult MsgTemplate_JieDan_Error(string sxid, string shopId, string orderno, string reason, string operdate, string title);



        /// <summary>
        /// The default select value 0 is passed when the caller gives none.
        /// </summary>
        List<YunxStoreBindOper> GetBindOperList(long TenantId, long BranchId, int select = 0);



        APIResult GetBindOperStatus(string openId, string tenantId, string branchId);

        /// <summary>
        /// APP解除绑定
        /// </summary>
        /// <param name="openId"></param>
        /// <returns></returns>
        APIResult OperUnbind(string openId, string tenantId, string branchId);

        /// <summary>
        /// 重新绑定
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="openid"></param>
        /// <param name="OperId"></param>
        /// <returns></returns>
        APIResult OperBindAgain(string tenantId, string branchId, string openid, string OperId);

        /// <summary>
        /// 获取在线的云盒子
        /// </summary>
        /// <returns></returns>
        List<YunxStoreDevices> GetCacheDeviceList();
    }
}
