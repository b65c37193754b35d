using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Printer;

namespace JalviNo.Dinner.Store.Middleware.Business
{
    /// <summary>
    /// Order, refund and exception-order operations behind the cloud printer service.
    /// </summary>
    public interface ICloudServices
    {
        /// <summary>
        /// 云盒子打印推送
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="sourceId"></param>
        /// <param name="orderId"></param>
        /// <param name="orderNo"></param>
        /// <param name="title"></param>
        /// <param name="operId"></param>
        /// <param name="requestType">0：创建订单，1：取消订单  2：再来一单，3：退款订单  4 有人扫描了打印机二维码</param>
        /// <returns></returns>
        Task CloudPrintPush(PrintPushRequest data);



        #region 【订单管理】
        /// <summary>
        /// 订单列表查询 "1"=已完成 "6"未支付
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <param name="serachFilter"></param>
        /// <param name="orderState">0 全部订单|1,5|2,6,1|3,6|11,15</param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        List<QueryOrderListMoel> GetOrderList(string tenantId, string branchId, string serachFilter, string orderState, string SerchType, int pageIndex, int pageSize, string beginDate, string endDate);

        /// <summary>
        /// 重新打印小票处理
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="printNo"></param>
        /// <param name="printName"></param>
        /// <param name="printContent"></param>
        /// <returns></returns>
        WebResponseModel ReprintPrint(string tenantId, string orderId, string openid, string operId, string branchName, string branchid, string opt);

        /// <summary>
        /// 退款（订单）
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="orderId"></param>
        /// <param name="operId"></param>
        /// <param name="openid"></param>
        /// <param name="branchName"></param>
        /// <returns></returns>
        WebResponseModel RefundOrder(string tenantId, string branchId, string orderId, string operId, string openid, string branchName);

        /// <summary>
        /// 获取异常订单
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="serachFilter"></param>
        /// <returns></returns>
        WebResponseModel GetWct3ExceptionOrder(string tenantId, string branchId, string serachFilter);
        /// <summary>
        /// 从后台获取昨日/今日数据
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchid"></param>
        /// <returns></returns>
        WebResponseModel GetDataFromBackend(string tenantId, string branchid);


        /// <summary>
        /// 重试异常订单
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>       
        /// <param name="key"></param>       
        /// <returns></returns>
        WebResponseModel RetryWct3ExceptionOrder(string tenantId, string branchId, string billno, string key, string payNo);

        /// <summary>
        /// 删除异常订单
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="key"></param>               
        /// <returns></returns>
        WebResponseModel RemoveWct3ExceptionOrder(string tenantId, string branchId, string key);

        /// <summary>
        /// 异常订单退款
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="key"></param>  
        /// <returns></returns>
        WebResponseModel ReturnWct3ExceptionOrder(string tenantId, string branchId, string key, string billno, string payNo, string tradeNo, decimal cost);

        /// <summary>
        /// 记录摄新支付查询支付结果结果
        /// </summary>
        /// <param name="evmetorPayNo"></param>
        /// <returns></returns>
        WebResponseModel WCT3PayInfoQuery(string evmetorPayNo);

        /// <summary>
        /// No result is returned, so callers cannot tell whether it succeeded.
        /// </summary>
        void DoErrorOrder(String tid, String branchid, String deviceno);

        #endregion
    }

}
