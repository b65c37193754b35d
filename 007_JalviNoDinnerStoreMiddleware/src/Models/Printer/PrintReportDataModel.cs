/*
 * Summary that pairs a list of PrintDataModel printers with today's, exception and return order
 * counts.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class PrintReportDataModel
    {
        public List<PrintDataModel> PrinterList { get; set; }

        public int TodayOrderNum { get; set; }

        public int ExceptionOrderNum { get; set; }

        public int ReturnOrderNum { get; set; }
    }
}
