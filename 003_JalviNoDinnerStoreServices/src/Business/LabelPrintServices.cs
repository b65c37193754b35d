/*
 * Turns a label layout into PAGE/TEXT markup and posts it to a cloud label-print endpoint. Print
 * builds the markup from the page size and each label entry. It fills a PrintDataModel with fixed
 * copies and voice values and hands both to SendPrint. SendPrint copies those values into a
 * PrintSendRequest with headers from PrinterConfig, posts it as JSON and parses the reply, which
 * Print returns inside a WebResponseModel. GetError maps numeric error codes to Chinese
 * descriptions.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Services.Business.Common;
using HttpHelper = JalviNo.Dinner.Store.Services.Common.HttpHelper;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// 标签打印服务
    /// </summary>
    public class LabelPrintServices : BaseService, ILabelPrintServices
    {
        /// <summary>
        /// Captured once when the type is initialised, so later changes to
        /// ServerSetting.XinYeServer are not seen by this class.
        /// </summary>
        private static readonly string BASE_URL = ServerSetting.XinYeServer;
        private CallbackServices _iCallbackServices = null;
        private JbPrintServices _jbprintServices = null;

        private IPrintServices _IPrintServices = null;

        public LabelPrintServices()
        {
            _iCallbackServices = new CallbackServices();
            _jbprintServices = new JbPrintServices();

            _IPrintServices = new PrintServices();
        }


        /// <summary>
        /// 打印方法
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <param name="printStringModel"></param>
        /// <returns></returns>
        public object Print(string tenantId, string branchno, string printerNo, LaeblPrintModel printStringModel)
        {
            var resp = new WebResponseModel();
            PrintDataModel printingModel = new PrintDataModel();
            printingModel.PrintNo = printerNo;
            // Copies and Voice are kept as strings here and converted with Convert.ToInt32 in
            // SendPrint, so they must stay numeric text.
            printingModel.Copies = "1";
            printingModel.Voice = "2";
            //标签机使用的是mm单位  
            StringBuilder printingContent = new StringBuilder();
            // Page width and height go into SIZE unchanged, in millimetres; for example, 40 and 30
            // give <SIZE>40,30</SIZE>.
            printingContent.Append("<PAGE>").Append("<SIZE>" + printStringModel.pages_w + "," +
                                                    printStringModel.pages_h + "</SIZE>");
            // Each entry becomes one TEXT element. Its x and y are doubled and rounded, so x =
            // 10.3 gives x="21"; Math.Round rounds halves to even, so 2.25 gives 4. The entry's
            // scale is used for both w and h, and rotation is fixed at 0.
            foreach (var item in printStringModel.printLabelList)
            {
                //xy轴默认性单位是mm
                string fold = string.Format("<TEXT x=\"{0}\" y=\"{1}\" w=\"{2}\" h=\"{2}\" r=\"0\">", Math.Round(item.x * 2),
                    Math.Round(item.y * 2), item.scale);
                //设置字体和大小 正常或加宽加高<CB></CB>

                printingContent.Append(fold);
                // A non-empty demo replaces the title, and either one is followed by the
                // four-space padding from NoteFormatter.repeat before the closing TEXT tag.
                if (!string.IsNullOrEmpty(item.demo))
                    printingContent.Append(item.demo).Append(NoteFormatter.repeat(" ", 4));
                else printingContent.Append(item.title).Append(NoteFormatter.repeat(" ", 4));
                //结束,同一行的下一排文字不需要重复写text属性
                printingContent.Append("</TEXT>");
            }

            printingContent.Append("</PAGE>");
            // The parsed reply is passed back in Data as it is; Print does not inspect its code.
            var res = SendPrint(printingContent.ToString(), printingModel);
            resp.Data = res;
            return resp;
        }

        private ObjectRestResponse<string> SendPrint(string printContent, PrintDataModel printingModel)
        {
            var sendRequest = new PrintSendRequest();
            // Header fields are filled on the request object first, then the printer serial,
            // content, copies and voice are set on it.
            JalviNo.Dinner.Store.Services.Business.Common.PrinterConfig.CreateRequestHeader(sendRequest);
            sendRequest.Sn = printingModel.PrintNo;
            //只支持英文标点和特殊符号 ,!()*-.:;@[]~
            sendRequest.Content = printContent.ToString();
            sendRequest.Copies = Convert.ToInt32(printingModel.Copies);
            sendRequest.Voice = Convert.ToInt32(printingModel.Voice);

            var url = $"{BASE_URL}/api/openapi/xprinter/printLabel";

            string json = sendRequest.ToJson();
            // The reply text is deserialised straight into ObjectRestResponse<string> and returned
            // without checking its code.
            var response = Services.Common.HttpHelper.HttpPostJSON(url, json);
            ObjectRestResponse<string> res = response.ToObject<ObjectRestResponse<string>>();
            return res;
        }


        /**
     * 获取错误码描述
     * @param errorcode
     * @return
     */
        private string GetError(string errorcode)
        {
            string strError = "";
            // Codes outside 1001 to 1012 match no case and return the initial empty string;
            // several messages keep a trailing tab character.
            switch (errorcode)
            {
                case "1001":
                    strError = "打印机编号和用户不匹配";
                    break;
                case "1002":
                    strError = "打印机未注册\t";
                    break;
                case "1003":
                    strError = "打印机不在线\t";
                    break;
                case "1004":
                    strError = "添加订单失败\t";
                    break;
                case "1005":
                    strError = "未找到订单信息";
                    break;
                case "1006":
                    strError = "订单日期格式或大小不正确\t";
                    break;
                case "1007":
                    strError = "打印内容不能超过12K\t";
                    break;
                case "1008":
                    strError = "用户修改打印机记录失败\t";
                    break;
                case "1009":
                    strError = "用户添加打印机时，打印机编号或名称不能为空\t";
                    break;
                case "1010":
                    strError = "打印机设备编号无效\t";
                    break;
                case "1011":
                    strError = "打印机已存在，若当前开放平台无法查询到打印机信息，请联系售后技术支持人员核实\t";
                    break;
                case "1012":
                    strError = "添加打印设备失败，请稍后再试或联系售后技术支持人员\t";
                    break;
            }

            return strError;
        }
    }
}
