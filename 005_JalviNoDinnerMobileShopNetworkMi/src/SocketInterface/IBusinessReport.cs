using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using JalviNo.SocketBase;
using System;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface
{
    /// <summary>
    /// 营业报表
    /// </summary>
    public interface IBusinessReport : ISocketServiceBase
    {
        /// <summary>
        /// Takes the same dataType, date range, dev_id and uuid as ReportCheckout, where dataType
        /// selects detail rows. Keep the two parameter orders aligned, since both take several
        /// strings that callers can swap without a compile error.
        /// </summary>
        APIResult ReportDishSale(string dataType, DateTime dtBegin, DateTime dtEnd, string dev_id,string uuid);
        /// <summary>
        /// 结算统计 dataType查询明细
        /// </summary>
        /// <returns></returns>
        APIResult ReportCheckout(string dataType, DateTime dtBegin, DateTime dtEnd, string dev_id, string uuid);
        /// <summary>
        /// Has no dataType, unlike the two report methods above. It only covers the dtBegin to
        /// dtEnd range for the given device.
        /// </summary>
        APIResult QuerySummaryInfo(DateTime dtBegin, DateTime dtEnd, string dev_id,string uuid);
        /// <summary>
        /// filter, dev_id, uuid and queryType are all strings. Positional callers can swap them
        /// silently, so keep this order when editing.
        /// </summary>
        APIResult GetBusinessSheetList(DateTime dtBegin, DateTime dtEnd, string filter,string dev_id, string uuid,string queryType);
        /// <summary>
        /// Needs only payno, which ties one sheet's dishes to a row from GetBusinessSheetList. No
        /// device or date is passed.
        /// </summary>
        APIResult GetBusinessSheetDishList(string payno);
        /// <summary>
        /// 获取交班数据
        /// </summary>
        /// <param name="dev_id"></param>
        /// <returns></returns>
        APIResult GetHandoverData(string dev_id, string uuid, string handoverType, string isAllowInputCash, double inputCash, string memo);
        
        /// <summary>
        /// 执行交班操作
        /// </summary>
        /// <returns></returns>
        APIResult Handover(object handoverData,string dev_id, string uuid);

        /// <summary>
        /// 获取异常订单信息
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="pageindex"></param>
        /// <returns></returns>
        APIResult GetCodePayExceptionOrder(string branchno, int pageindex);
        /// <summary>
        /// 根据商户订单查询异常订单详情
        /// </summary>
        /// <returns></returns>
        APIResult ReGetCodePayExceptionOrder(string key, string branchno, string payno, string billno, string out_trade_no);
        /// <summary>
        /// 处理异常订单为成功
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        APIResult SetCodePayExceptionOrderSuccess(string branchno, string key);
        /// <summary>
        /// 处理异常订单为退款
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="key"></param>
        /// <param name="payway"></param>
        /// <param name="out_trade_no"></param>
        /// <param name="amt"></param>
        /// <returns></returns>
        APIResult CodePayExceptionOrderRefund(string branchno,string key,string payway,string out_trade_no,decimal amt);

        /// <summary>
        /// 查询异常订单详情
        /// </summary>
        /// <param name="out_trade_no"></param>
        /// <returns></returns>
        APIResult QueryExceptionOrderIfo(string out_trade_no);

        /// <summary>
        /// 获取打印异常订单
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="pageindex"></param>
        /// <returns></returns>
        APIResult QueryCloudPrintExceptionOrder(string branchno, int pageindex);
        /// <summary>
        /// 补打异常订单
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="amt"></param>
        /// <param name="payno"></param>
        /// <param name="getfoodno"></param>
        /// <param name="payway_name"></param>
        /// <returns></returns>
        APIResult RePrintExceptionOrder(string branchno, decimal amt, string payno, string getfoodno, string payway_name);

        /// <summary>
        /// Takes only branchno, like the other cloud print and code pay calls in this contract.
        /// None of these take the device uuid.
        /// </summary>
        APIResult QueryCloudPrinterInfo(string branchno);
    }
}
