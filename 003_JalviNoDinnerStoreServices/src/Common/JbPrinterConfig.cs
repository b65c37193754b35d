using JalviNo.Dinner.Store.Middleware.Models.JbDevices;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Services.Business.Common;

namespace JalviNo.Dinner.Store.Services.Common
{
    /// <summary>
    /// The signing of JiaBo (poscom) requests, as PrinterConfig does it: memberCode, reqTime in ms and the MD5 securityCode.
    /// </summary>
    public static class JbPrinterConfig
    {
        public static void CreateRequestSecurityData(RestRequestJb request, string expend = "", bool isPrint = false)
        {
            PrinterConfig.createRequestSecurityData(request, expend, isPrint);
        }

        public static void CreateRequestSecurityDataByStatus(SetPrinterRequestJb request)
        {
            PrinterConfig.createRequestSecurityData(request);
        }

        /// <summary>
        /// Signs a query of a print order's state and returns it as the query string of the GET.
        /// </summary>
        public static string CreateRequestSecurityDataByPrintOrderStatus(RestRequestJb request, string msgNo)
        {
            PrinterConfig.createRequestSecurityData(request, msgNo);
            return "?reqTime=" + request.ReqTime + "&memberCode=" + request.MemberCode + "&securityCode=" + request.SecurityCode + "&msgNo=" + msgNo;
        }
    }
}
