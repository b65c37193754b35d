using JalviNo.Dinner.Store.Middleware.Models.Printer;

namespace JalviNo.Dinner.Store.Middleware.Business
{
    /// <summary>
    /// Sends one label print to the given printer.
    /// </summary>
    public interface ILabelPrintServices
    {
        /// <summary>
        /// 标签打印机打印标签
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <param name="printNo"></param>
        /// <param name="printStringModel"></param>
        object Print(string tenantId, string branchno, string printNo, LaeblPrintModel printStringModel);
    }
}
