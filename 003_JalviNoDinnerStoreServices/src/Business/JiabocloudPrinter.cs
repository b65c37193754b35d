/*
 * Implements IPrintDeviceFactory for the Jiabo platform. Print builds a template-print request,
 * signs it, posts it to the platform's templetPrint endpoint and writes a log row.
 * GeneratePrintContent turns a ReceiptEntity into the platform's tag markup, and FormatWord
 * renders a single field. Device management calls are passed straight to JbPrintServices.
 */
using JalviNo.Dinner.Store.Services.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Entities;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.JbDevices;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Services.Business;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// Chosen by CloudPrinterFactory for CloudPlatform.Jiabo. Its only state is the JbPrintServices
    /// instance.
    /// </summary>
    public class JiaBoCloudPrinter : IPrintDeviceFactory
    {
        // API 请求地址
        private static readonly string BASE_URL = ServerSetting.JiaBoServer;
        #region 服务
        //云打印服务请求实例
        JbPrintServices _jbprintServices = new JbPrintServices();
        #endregion
        /// <summary>
        /// 打印
        /// </summary>
        public ObjectRestResponse<string> Print(PrintJob job)
        {
            //佳博小票模板，内容结构体拼装
            if (job.setting == null)
            {
                // A missing setting is built from the job itself and stored back on it, so later
                // use of the same job reuses that setting.
                job.setting = new JiaBoPrinterConfiguration(job);
            }

            #region 三、终端打印-模版打印API接口业务报文结构
            TempletPrinterSendRequestJb _sendrequestmodel = new TempletPrinterSendRequestJb();
            _sendrequestmodel.Sn = job.extendData.PrintNo;
            // The message number is an 11-digit day and time stamp followed by 5 random digits, 16
            // characters in total. For example, the 5th at 14:30:12.345 with a random value of
            // 12345 gives "0514301234512345".
            string _time = DateTime.Now.ToString("ddHHmmssfff");
            Random ran = new Random();
            _time = _time + ran.Next(10000, 99999);
            _sendrequestmodel.MsgNo = _time;
            // 1、创建 API 数据安全签名
            JbPrinterConfig.CreateRequestSecurityData(_sendrequestmodel, _sendrequestmodel.Sn + _time, true);

            // 2、模板打印-生成内容格式化
            var _printcontnet = GeneratePrintContent(job.data, job.extendData.Pagesize);
            // The template markup is URL-escaped before it goes into TData.
            _sendrequestmodel.TData = Uri.EscapeDataString(_printcontnet);
            // Copies comes from the device row, and Convert.ToInt32 turns a null value into 0.
            _sendrequestmodel.Copies = Convert.ToInt32(job.extendData.Copies); //打印份数（非必选）

            // 3、请求API，发起打印
            string url = BASE_URL + "/apisc/templetPrint";//发起打印url
            string _rqjson = _sendrequestmodel.ToJson();
            string _printresultstr = HttpHelper.JbHttpPostJsonByForm(url, _rqjson);

            // The JSON reply is parsed as ObjectRestResponse<string>, where Code 0 means the
            // platform accepted the job.
            ObjectRestResponse<string> _printapiresponse = _printresultstr.ToObject<ObjectRestResponse<string>>();
            #endregion

            // The log Status is 0 on success and 7 on failure. OptType is 1 for a first print and
            // otherwise the job's re_print value. The order number serves as both OrderId and
            // PrintId.
            YunxStoreLogDto _logentity = new YunxStoreLogDto
            {
                DeviceId = job.extendData.DeviceId,
                Sn = job.p_no,
                Memo = "佳博打印任务-" + _printapiresponse.Msg,
                OrderId = job.data.OrderNumber.Content,
                Status = (_printapiresponse.Code == 0 ? 0 : 7),
                OptType = job.re_print == 0 ? 1 : job.re_print,
                PrintId = job.data.OrderNumber.Content
            };
            // A first print is always logged. A reprint is logged only when the platform accepted
            // it.
            if (job.re_print == 0 || _printapiresponse.Code == 0)
            {
                _jbprintServices.AddYunxStoreLog(_logentity);
            }
            return _printapiresponse;
        }

        /// <summary>
        /// 添加打印机
        /// </summary>
        public object AddPrinter(PrinterRequest paramModel)
        {
            return _jbprintServices.AddPrinter(paramModel);
        }
        /// <summary>
        /// 配置打印机
        /// </summary>
        public void ConfigurePrinter(IPrinterConfiguration config)
        {
        }

        /// <summary>
        /// 删除打印机
        /// </summary>
        public object DeletePrinter(PrinterRequest paramModel)
        {
            return _jbprintServices.DeletePrinter(paramModel);
        }

        /// <summary>
        /// 设置打印机音量
        /// </summary>
        public object SetPrintVoice(PrinterRequest paramModel)
        {
            return _jbprintServices.SetPrintVoice(paramModel);
        }
        /// <summary>
        /// 设置打印机名称
        /// </summary>
        public object SetPrintName(PrinterRequest paramModel)
        {
            return _jbprintServices.SetPrintName(paramModel);
        }

        /// <summary>
        /// 获取打印机状态
        /// </summary>
        public List<PrintDataModel> GetPrinterStatus(List<PrintDataModel> paramModel)
        {
            // Only the first device in the list is queried, so the result holds at most one entry.
            if (paramModel.Count() > 0)
            {
                return new List<PrintDataModel>() { _jbprintServices.GetPrinterStatus(paramModel[0])};
            }
            else
            {
                return new List<PrintDataModel>();
            }
        }

        /// <summary>
        /// 获取打印小票状态
        /// </summary>
        public ObjectRestResponse<bool> GetOrderState(string pirntOredrNo)
        {
            return _jbprintServices.GetOrderState(pirntOredrNo);
        }

        /// <summary>
        /// 生成打印模板内容
        /// </summary>
        /// <param name="receipt"></param>
        /// <returns></returns>
        public static string GeneratePrintContent(ReceiptEntity receipt,string Pagesize)
        {
            // The title line ends with a newline, while every later part is appended directly,
            // because each part is its own gpWord tag.
            StringBuilder sb = new StringBuilder();

            // 添加各个部分的内容
            sb.AppendLine(FormatWord(receipt.Title));
            sb.Append(FormatWord(receipt.SerialNumber));
            sb.Append(FormatWord(receipt.PaymentNumber));
            sb.Append(FormatWord(receipt.OrderNumber));
            sb.Append(FormatWord(receipt.OrderDate));
            sb.Append(FormatWord(receipt.Cashier));

            // 判断是否存在商品详情
            if (receipt.ProductDetails != null && receipt.ProductDetails.Count > 0)
            {
                // 添加分隔符
                sb.Append("<gpWord Align=0 Bold=0 Wsize=0 Hsize=0 Reverse=0 Underline=0>------------------------------------------------</gpWord>");
                // 添加商品表头
                sb.Append("<gpTable Type=" + ((Pagesize == "page58") ? "0" : "1") + ">");
                sb.Append("<tr><td>商品名称</td><td>数量</td><td>金额</td></tr>");
                // 添加商品详情内容
                foreach (var product in receipt.ProductDetails)
                {
                    // Each product row fills three cells, holding name, quantity and amount, to
                    // match the header row above.
                    sb.Append($"<tr><td>{product.Name.GetFormattedContent()}</td><td>{product.Quantity.GetFormattedContent()}</td><td>{product.Amount.GetFormattedContent()}</td></tr>");
                }
                // 添加表格结束标签
                sb.Append("</gpTable>");
                // 添加结尾
                sb.Append("<gpWord Align=0 Bold=0 Wsize=0 Hsize=0 Reverse=0 Underline=0>------------------------------------------------</gpWord>");
            }

            // 添加各个部分的内容
            sb.Append(FormatWord(receipt.OrderAmount));
            sb.Append(FormatWord(receipt.Receivable));
            sb.Append(FormatWord(receipt.DiscountAmount));
            sb.Append(FormatWord(receipt.ActualReceived));
            sb.Append(FormatWord(receipt.PaymentType));
            sb.Append(FormatWord(receipt.MemberLevel));
            sb.Append(FormatWord(receipt.StoreName));
            sb.Append(FormatWord(receipt.DeviceNumber));
            sb.Append(FormatWord(receipt.DeviceName));

            // 判断是否存在付款详情
            if (receipt.PaymentDetails != null && receipt.PaymentDetails.Count > 0)
            {
                // 添加付款详情内容
                // 添加分隔符
                sb.Append("------------------------------------------------");
                // Payment name and amount pairs all go into one gpTR2 block, and its type follows
                // the same page-size rule as the product table.
                sb.Append("<gpTR2 Type=" + ((Pagesize == "page58") ? "0" : "1") + ">");
                foreach (var payment in receipt.PaymentDetails)
                {
                    sb.Append($"<td>{payment.PaymentName.GetFormattedContent()}</td><td>{payment.PaymentAmount.GetFormattedContent()}</td>");
                }
                sb.Append("</gpTR2>");
            }
            // 添加付款条码
            if (!(string.IsNullOrEmpty(receipt.PaymentBarcode.Content))) sb.Append("<gpBarCode Align=1 Type=7 Position=2 Width=2 Height=80>" + receipt.PaymentBarcode.Content + "</gpBarCode>");
            // Two trailing line breaks end every receipt, whatever sections came before them.
            sb.Append("<gpBr/><gpBr/>");
            // 返回生成的打印模板内容
            return sb.ToString();
        }


        /// <summary>
        /// 行格式化
        /// 居中对齐边框字体大小，标题加粗
        /// </summary>
        /// <param name="field"></param>
        private static string FormatWord(ReceiptEntity.IReceiptField field)
        {

            // Wsize and Hsize both come from field.Size, so width and height always scale
            // together. Reverse and Underline are always 0, and the field's title is printed
            // before its content.
            string ss = $"<gpWord Align={(int)field.Alignment} Bold={(field.Bold ? 1 : 0)} Wsize={(int)field.Size} Hsize={(int)field.Size} Reverse=0 Underline=0>{field.GetFormattedTitle()}{field.GetFormattedContent()}</gpWord>";
            return ss;
        }
    }
}
