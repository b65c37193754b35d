using System.Collections.Generic;
using JalviNo.Dinner.Store.Middleware.Entities;
using JalviNo.Dinner.Store.Middleware.Models.Printer;

namespace JalviNo.Dinner.Store.Middleware.Business
{
    /// <summary>
    /// A per-platform printer driver; Print returns the platform response wrapped for the caller.
    /// </summary>
    public interface IPrintDeviceFactory
    {

        /// <summary>
        /// 打印回调接口
        /// </summary>
        /// <param name="job"></param>
        ObjectRestResponse<string> Print(JalviNo.Dinner.Store.Middleware.Entities.PrintJob job);

        /// <summary>
        /// 添加打印机
        /// </summary>
        /// <param name="printer"></param>
        object AddPrinter(PrinterRequest printer);

        /// <summary>
        /// 配置打印机
        /// </summary>
        /// <param name="printer"></param>
        void ConfigurePrinter(IPrinterConfiguration config);

        /// <summary>
        /// 删除打印机
        /// </summary>
        /// <param name="printer"></param>
        object DeletePrinter(PrinterRequest printer);

        /// <summary>
        /// 设置语音播报
        /// </summary>
        /// <param name="printer"></param>
        object SetPrintVoice(PrinterRequest printer);

        /// <summary>
        /// 设置打印机名称
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        object SetPrintName(PrinterRequest printer);
      
        /// <summary>
        /// 获取打印机状态
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        List<JalviNo.Dinner.Store.Middleware.Models.Printer.PrintDataModel> GetPrinterStatus(List<JalviNo.Dinner.Store.Middleware.Models.Printer.PrintDataModel> printer);

        /// <summary>
        /// 获取订单打印状态
        /// </summary>
        /// <param name="pirntOredrNo"></param>
        /// <returns></returns>
        ObjectRestResponse<bool> GetOrderState(string pirntOredrNo);
}
}
