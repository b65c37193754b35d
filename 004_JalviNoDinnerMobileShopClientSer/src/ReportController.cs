/*
 * Serves sales reports, shift handover and exception-order handling over HTTP, passing each
 * request to an IBusinessReportService from ServiceFactory. Report and handover actions identify
 * the caller by uuid. Exception-order and cloud-print actions are keyed by branchno or order
 * numbers instead. Queries use GET, while handover, marking an order paid, refunds and reprints
 * use POST.
 */
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface;
using JalviNo.SocketBase;
using System;
using System.Net.Http;
using System.Web.Http;

namespace JalviNo.Dinner.MobileShop.ClientService.ClientController
{
    /// <summary>
    /// Also implements IBusinessReport and ISocketServiceBase, so action signatures must stay in
    /// line with those interfaces.
    /// </summary>
    public class ReportController : ApiController, IBusinessReport, ISocketServiceBase
    {
        /// <summary>
        /// Assigned in the constructor and shared by every action.
        /// </summary>
        IBusinessReportService _businessReportService = null;
        public ReportController()
        {
            // With Web API creating a controller for each request, the factory is called once per
            // request.
            _businessReportService = ServiceFactory.CreateService<IBusinessReportService>();
        }

        /// <summary>
        /// 菜品销售统计
        /// </summary>
        /// <param name="dataType"></param>
        /// <param name="dtBegin"></param>
        /// <param name="dtEnd"></param>
        /// <param name="dev_id"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult ReportDishSale(string dataType, DateTime dtBegin, DateTime dtEnd, string dev_id,string uuid)
        {
            // dtBegin and dtEnd are bound as DateTime, so their query values must parse as dates
            // before the service is reached.
            return _businessReportService.ReportDishSale(dataType, dtBegin, dtEnd,uuid);
        }

        [HttpGet]
        public APIResult ReportCheckout(string dataType, DateTime dtBegin, DateTime dtEnd, string dev_id, string uuid)
        {
            // Takes the same arguments as ReportDishSale and forwards them in the same order.
            return _businessReportService.ReportCheckout(dataType, dtBegin, dtEnd, uuid);
        }

        [HttpGet]
        public APIResult QuerySummaryInfo(DateTime dtBegin, DateTime dtEnd, string dev_id,string uuid)
        {
            // Takes only the date range and uuid, without the dataType that the two reports above
            // use.
            return _businessReportService.QuerySummaryInfo(dtBegin, dtEnd, uuid);
        }

        /// <summary>
        /// 营业流水
        /// </summary>
        /// <param name="dtBegin"></param>
        /// <param name="dtEnd"></param>
        /// <param name="dev_id"></param>
        /// <param name="uuid"></param>
        /// <param name="queryType"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult GetBusinessSheetList(DateTime dtBegin, DateTime dtEnd, string filter, string dev_id, string uuid, string queryType)
        {
            // filter and queryType pass through as plain strings, so their meaning is decided by
            // the service.
            return _businessReportService.GetBusinessSheetList(dtBegin, dtEnd, filter, uuid,queryType);
        }

        /// <summary>
        /// 营业流水明细
        /// </summary>
        /// <param name="payno"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult GetBusinessSheetDishList(string payno)
        {
            // Looks up by payno alone, with no uuid or date range.
            return _businessReportService.GetBusinessSheetDishList(payno);
        }

        /// <summary>
        /// 交班
        /// </summary>
        /// <param name="dev_id"></param>
        /// <param name="uuid"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult GetHandoverData(string dev_id, string uuid,string handoverType,string isAllowInputCash,double inputCash,string memo)
        {
            // inputCash is a double, while isAllowInputCash and handoverType stay strings; all of
            // them go to the service as received.
            return _businessReportService.GetHandoverData(uuid,handoverType, isAllowInputCash, inputCash, memo);
        }

        /// <summary>
        /// handoverData is typed as object, so Web API reads it from the request body, as it does
        /// for complex types by default. Its shape is left to the service.
        /// </summary>
        [HttpPost]
        public APIResult Handover(object handoverData, string dev_id, string uuid)
        {
            return _businessReportService.Handover(handoverData,uuid);
        }

        /// <summary>
        /// 获取扫码异常订单
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="pageindex"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult GetCodePayExceptionOrder(string branchno,int pageindex)
        {
            // pageindex goes through unchanged, so page size and the starting index are set by the
            // service.
            return _businessReportService.GetCodePayExceptionOrder(branchno,pageindex);
        }

        /// <summary>
        /// 重新向扫码台查询异常订单,当老板和老板娘不通的时候采用，可以到老板娘那边查询。
        /// </summary>
        /// <param name="key">扫码的唯一关键字</param>
        /// <param name="branchno">门店编号</param>
        /// <param name="payno">扫码的唯一单号</param>
        /// <param name="billno">销售流水号</param>
        /// <param name="out_trade_no">第3方流水号</param>
        /// <returns></returns>
        [HttpGet]
        public APIResult ReGetCodePayExceptionOrder(string key, string branchno, string payno, string billno, string out_trade_no)
        {
            // All five identifiers are forwarded in the order they arrive.
            return _businessReportService.ReGetCodePayExceptionOrder(key, branchno, payno, billno, out_trade_no);
        }

        /// <summary>
        /// 设置订单付款成功
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        [HttpPost]
        public APIResult SetCodePayExceptionOrderSuccess(string branchno, string key)
        {
            // Only branchno and key identify which order the service marks as paid.
            return _businessReportService.SetCodePayExceptionOrderSuccess(branchno, key);
        }

        /// <summary>
        /// 异常订单退款
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="key"></param>
        /// <param name="payway"></param>
        /// <param name="out_trade_no"></param>
        /// <param name="amt"></param>
        /// <returns></returns>
        [HttpPost]
        public APIResult CodePayExceptionOrderRefund(string branchno, string key, string payway, string out_trade_no, decimal amt)
        {
            // amt is a decimal, so a refund such as 12.50 keeps its exact cents when it reaches
            // the service.
            return _businessReportService.CodePayExceptionOrderRefund(branchno, key, payway, out_trade_no, amt);
        }


        /// <summary>
        /// 获取异常订单信息
        /// </summary>
        /// <param name="out_trade_no"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult QueryExceptionOrderIfo(string out_trade_no)
        {
            // Looks up by the third-party trade number alone.
            return _businessReportService.QueryExceptionOrderIfo(out_trade_no);
        }

        /// <summary>
        /// 查询云打印异常订单
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="pageindex"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult QueryCloudPrintExceptionOrder(string branchno, int pageindex)
        {
            // Pages through the branch's failed cloud-print orders with the same
            // branchno-and-pageindex pattern as GetCodePayExceptionOrder.
            return _businessReportService.QueryCloudPrintExceptionOrder(branchno, pageindex);
        }

        /// <summary>
        /// 异常订单重新打印
        /// </summary>
        /// <param name="branchno">门店编号</param>
        /// <param name="amt">金额</param>
        /// <param name="payno">支付单号</param>
        /// <param name="getfoodno">取餐号</param>
        /// <param name="payway_name">支付方式名称</param>
        /// <returns></returns>
        [HttpPost]
        public APIResult RePrintExceptionOrder(string branchno, decimal amt, string payno, string getfoodno, string payway_name)
        {
            // The amount, pay number, pickup number and payment-method name are all supplied by
            // the caller and forwarded as they are.
            return _businessReportService.RePrintExceptionOrder(branchno, amt, payno, getfoodno, payway_name);
        }

        /// <summary>
        /// 查询云打印机信息
        /// </summary>
        /// <param name="branchno"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult QueryCloudPrinterInfo(string branchno)
        {
            // Takes only the branch number.
            return _businessReportService.QueryCloudPrinterInfo(branchno);
        }
    }
}
