using System;
using System.Collections.Generic;
using System.Text;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Entities;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Services.Business.Common;
using JalviNo.Dinner.Store.Services.Common;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// Print device of the XinYe (xpyun) cloud; CloutPrintExcute picks it when the printer number is 17 characters or
    /// longer. Printing sends the receipt in xpyun markup to /print; the rest goes through PrintServices.
    /// </summary>
    public class XinYeCloudPrinter : IPrintDeviceFactory
    {
        PrintServices _printServices = new PrintServices();

        public ObjectRestResponse<string> Print(PrintJob job)
        {
            if (job.setting == null)
                job.setting = new XinYePrintConfiguration(job);
            var setting = (XinYePrintConfiguration)job.setting;
            var request = new PrintSendRequest();
            PrinterConfig.CreateRequestHeader(request);
            request.Sn = job.p_no;
            request.Content = string.IsNullOrEmpty(setting.Content) ? GeneratePrintContent(job.data) : setting.Content;
            request.Copies = job.extendData != null ? Convert.ToInt32(job.extendData.Copies) : setting.Copies;
            request.Voice = setting.Voice;
            request.Mode = setting.Mode;
            job.print_request = request;
            var response = HttpHelper.HttpPostJSON(ServerSetting.XinYeServer + "/api/openapi/xprinter/print", request.ToJson()).ToObject<ObjectRestResponse<string>>();
            if (job.re_print == 0 || response.Code == 0)
            {
                _printServices.AddYunxStoreLog(new YunxStoreLogDto
                {
                    DeviceId = job.extendData != null ? job.extendData.DeviceId : 0,
                    Sn = job.p_no,
                    Memo = "芯烨打印任务-" + response.Msg,
                    OrderId = job.data.OrderNumber.Content,
                    Status = response.Code == 0 ? 0 : 7,
                    OptType = job.re_print == 0 ? 1 : job.re_print,
                    PrintId = response.Data
                });
            }
            return response;
        }

        public object AddPrinter(PrinterRequest paramModel)
        {
            return _printServices.AddPrinter(paramModel);
        }

        public void ConfigurePrinter(IPrinterConfiguration config)
        {
        }

        public object DeletePrinter(PrinterRequest paramModel)
        {
            return _printServices.DeletePrinter(paramModel);
        }

        public object SetPrintVoice(PrinterRequest paramModel)
        {
            return _printServices.SetPrintVoice(paramModel);
        }

        public object SetPrintName(PrinterRequest paramModel)
        {
            return _printServices.SetPrintName(paramModel);
        }

        public List<PrintDataModel> GetPrinterStatus(List<PrintDataModel> paramModel)
        {
            return _printServices.GetPrinterStatus(paramModel);
        }

        public ObjectRestResponse<bool> GetOrderState(string pirntOredrNo)
        {
            return _printServices.GetOrderState(pirntOredrNo);
        }

        /// <summary>
        /// The receipt in xpyun markup: one line a field (centred, bold or doubled as the field says), the products.
        /// </summary>
        public static string GeneratePrintContent(ReceiptEntity receipt)
        {
            var sb = new StringBuilder();
            Action<ReceiptEntity.IReceiptField> line = field =>
            {
                if (field == null) return;
                var text = field.GetFormattedTitle() + field.GetFormattedContent();
                if (field.Bold || field.Size != ReceiptEntity.FontSize.Small) text = "<B>" + text + "</B>";
                if (field.Alignment == ReceiptEntity.Alignment.Center) text = "<C>" + text + "</C>";
                else if (field.Alignment == ReceiptEntity.Alignment.Right) text = "<R>" + text + "</R>";
                sb.Append(text).Append("<BR>");
            };
            line(receipt.Title);
            line(receipt.SerialNumber);
            line(receipt.OrderNumber);
            line(receipt.OrderDate);
            line(receipt.Cashier);
            if (receipt.ProductDetails != null && receipt.ProductDetails.Count > 0)
            {
                sb.Append(NoteFormatter.repeat("-", 32)).Append("<BR>");
                foreach (var product in receipt.ProductDetails)
                    sb.Append(product.Name.GetFormattedContent()).Append(" x").Append(product.Quantity.GetFormattedContent())
                      .Append(" ").Append(product.Amount.GetFormattedContent()).Append("<BR>");
                sb.Append(NoteFormatter.repeat("-", 32)).Append("<BR>");
            }
            line(receipt.OrderAmount);
            line(receipt.DiscountAmount);
            line(receipt.ActualReceived);
            line(receipt.PaymentType);
            line(receipt.StoreName);
            return sb.ToString();
        }
    }
}
