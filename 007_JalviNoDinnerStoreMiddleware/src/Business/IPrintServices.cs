using System.Collections.Generic;
using JalviNo.Dinner.Store.Middleware.Models.Printer;

namespace JalviNo.Dinner.Store.Middleware.Business
{
    /// <summary>
    /// Printer management for the XinYe platform, including label printers.
    /// </summary>
    public interface IPrintServices
    {
        /// <summary>
        /// 添加标签打印机到云平台
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <param name="printNo"></param>
        /// <returns></returns>
        object SaveLabelPrintTmp(PrinterRequest printer);
        /// <summary>
        /// 添加打印机
        /// </summary>
        /// <param name="printer"></param>
        object AddPrinter(PrinterRequest printer);
        /// <summary>
        /// 设置打印机名称
        /// </summary>
        /// <param name="printerName"></param>
        /// <returns></returns>
        object SetPrintName(PrinterRequest printer);

        /// <summary>
        /// 删除打印机
        /// </summary>
        /// <param name="printer"></param>
        object DeletePrinter(PrinterRequest printer);
        /// <summary>
        /// 清除打印机队列
        /// </summary>
        /// <param name="printer"></param>
        object ClearPrintQueue(PrinterRequest printer);

        /// <summary>
        /// 获取门店列表
        /// </summary>
        /// <returns></returns>
        object QueryBranchList();

        /// <summary>
        /// 查询打印机列表
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="tenantId"></param>
        /// <param name="printer"></param>
        /// <returns></returns>
        object QueryPrinterList(string branchno, string tenantId, string printNo, string printName);

        /// <summary>
        /// 打印小票
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <param name="printStringModel"></param>
        object Print(string tenantId, string branchno, PrintString printStringModel);

        /// <summary>
        /// 获取订单打印状态
        /// </summary>
        /// <param name="pirntOredrNo"></param>
        /// <returns></returns>
        ObjectRestResponse<bool> GetOrderState(string pirntOredrNo);

        /// <summary>
        /// 设置语音播报
        /// </summary>
        /// <param name="printer"></param>
        object SetPrintVoice(PrinterRequest printer);

        /// <summary>
        /// 获取机子列表
        /// </summary>      
        PrintReportDataModel GetPrinterList(string branchno, string tenantId, string printNo, string printName, string openId, string operid, string branchName);

        /// <summary>
        /// 获取打印机状态
        /// </summary>
        /// <param name="printList"></param>
        /// <returns></returns>
        List<PrintDataModel> GetPrinterStatus(List<PrintDataModel> printList);
        /// <summary>
        /// 设置传菜连接参数
        /// </summary>       
        object SetKitchenParam(JalviNo.Dinner.Store.Middleware.Models.Printer.PrinterRequest printer);

    }
}
