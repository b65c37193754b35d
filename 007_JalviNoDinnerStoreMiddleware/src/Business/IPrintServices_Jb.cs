using JalviNo.Dinner.Store.Middleware.Models.Printer;
namespace JalviNo.Dinner.Store.Middleware.Business
{
    /// <summary>
    /// The JiaBo counterpart of IPrintServices; status is queried one printer at a time.
    /// </summary>
    public interface IPrintServices_Jb
    {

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
        /// 打印小票
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <param name="printStringModel"></param>
        object Print(string tenantId, string branchno, PrintString printStringModel);

        /// <summary>
        /// 设置语音播报
        /// </summary>
        /// <param name="printer"></param>
        object SetPrintVoice(PrinterRequest printer);

        /// <summary>
        /// 获取单个打印机状态
        /// </summary>
        /// <param name="printModel"></param>
        /// <returns></returns>
        PrintDataModel GetPrinterStatus(PrintDataModel printModel);

        /// <summary>
        /// 获取订单打印状态
        /// </summary>
        /// <param name="pirntOredrNo"></param>
        /// <returns></returns>
        ObjectRestResponse<bool> GetOrderState(string pirntOredrNo);

    }
}
