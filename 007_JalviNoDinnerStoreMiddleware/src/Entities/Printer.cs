/*
 * Builds the per-platform request settings for a cloud receipt print. A PrintJob carries the
 * printer number, rendered content and order amount. JiaBoPrinterConfiguration and
 * XinYePrintConfiguration each copy those fields from a job and add their own fixed defaults.
 * Either one can be held in PrintJob.setting through the shared empty base class
 * IPrinterConfiguration. The Jiabo class also spells the amount out for voice playback and has a
 * static MD5 helper that signs member code, device, message number, request time and key.
 */
using Dapper.Contrib.Extensions;
using Newtonsoft.Json;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using System;
using System.Security.Cryptography;
using System.Text;

namespace JalviNo.Dinner.Store.Middleware.Entities
{
    public class Printer
    {
        public Printer() { }

    }
    /// <summary>
    /// Despite its name this is a concrete empty class, not an interface; it only gives the two
    /// platform configurations a common type for PrintJob.setting and for
    /// IPrintDeviceFactory.ConfigurePrinter.
    /// </summary>
    public class IPrinterConfiguration
    {
        public IPrinterConfiguration() { }

    }

    #region 【佳博打印机消息结构体】
    public class JiaBoPrinterConfiguration : IPrinterConfiguration
    {
        public string ReqTime { get; set; }
        public string SecurityCode { get; set; }
        public string MemberCode { get; set; }
        public string DeviceID { get; set; }
        public string Mode { get; set; }
        public string MsgDetail { get; set; }
        public string MsgNo { get; set; }
        public int Reprint { get; set; }
        public int Multi { get; set; }
        public int Times { get; set; }
        public string Voice { get; set; }
        public string Token { get; set; }

        /// <summary>
        /// Only the device, content, voice and fixed flags are filled here; ReqTime, SecurityCode,
        /// MemberCode and Mode stay null after construction.
        /// </summary>
        public JiaBoPrinterConfiguration(PrintJob job)
        {

            this.DeviceID = job.p_no;
            this.MsgDetail = job.print_content;
            var moneyStr = FormatFloat(job.order_money);
            // Example: an order_money of 12.5 gives "2005|收|到|1|2|.|5|元", so each character of the
            // amount is spoken as its own segment.
            this.Voice = $"2005|收|到|{moneyStr}|元";//动态播报线上支付金额
            this.MsgNo = string.Empty;
            this.Reprint = 0;
            this.Multi = 0;
            this.Times = 1;
            this.Token = string.Empty;

        }






        /// <summary>
        /// 将浮点数转化为播报|收|到1|0|0|0|0元格式的字符串
        /// </summary>
        /// <param name="amount"></param>
        /// <returns></returns>
        public static string FormatFloat(float amount)
        {
            // float.ToString uses the current culture, so the decimal separator in the spoken text
            // follows the server locale; a whole amount such as 30 gives "30" with no decimal
            // part.
            string str = amount.ToString();

            string f = "";
            // The separator goes between characters but not after the last, so "8.5" becomes
            // "8|.|5"; a minus sign or decimal point becomes a segment like any digit.
            for (int i = 0; i < str.Length; i++)
            {
                f += str[i].ToString();
                if (i != str.Length - 1)
                    f += "|";
            }
            return f;
        }




        /// <summary>
        /// 佳博打印秘钥
        /// </summary>
        /// <param name="apiKey"></param>
        /// <returns></returns>
        public static string GenerateSecurityCode(string memberCode, string deviceID, string msgNo, string reqTime, string apiKey)
        {
            // The message number joins the string only when it is non-empty: memberCode M,
            // deviceID D, empty msgNo, reqTime T and key K sign "MDTK", while msgNo N gives
            // "MDNTK".
            var signStr = string.IsNullOrEmpty(msgNo) ? (memberCode + deviceID + reqTime + apiKey) : (memberCode + deviceID + msgNo + reqTime + apiKey);

            using (var md5 = MD5.Create())
            {
                // ASCII encoding turns any non-ASCII character in the inputs into '?' before
                // hashing.
                var buffer = Encoding.ASCII.GetBytes(signStr);
                var hash = md5.ComputeHash(buffer);
                var sb = new StringBuilder();
                for (var i = 0; i < hash.Length; i++)
                {
                    // Each of the 16 hash bytes becomes two lowercase hex digits, giving a
                    // 32-character code.
                    sb.Append(hash[i].ToString("x2"));
                }
                return sb.ToString();
            }


        }
    }

    #endregion



    #region 【新页打印机】

    public class XinYePrintConfiguration : IPrinterConfiguration
    {
        /// <summary>
        /// 机器码
        /// </summary>
        public string Sn { get; set; }

        /// <summary>
        /// 打印格式 具体格式及说明详见 http://doc2.xpyun.net/29326218
        /// </summary>
        public string Content { get; set; }

        /// <summary>
        /// 打印联数
        /// </summary>
        public Int32 Copies { get; set; }

        /// <summary>
        /// 打印后是否切刀（：0关闭切刀1开启切刀）
        /// </summary>
        public Int32 Cutter { get; set; }

        /// <summary>
        /// 打印标签语音播报内容（0关闭语音，1开启语音，2退款语音播报，3退款和关闭语音播报，4退款和开启语音播报）
        /// </summary>
        public Int32 Voice { get; set; }

        /// <summary>
        /// 打印模式（0：覆盖模式，1：排队模式）
        /// </summary>
        public Int32 Mode { get; set; }

        /// <summary>
        /// 指定打印内容在优云服务器缓存有效秒数 默认为0
        /// </summary>
        public Int32 ExpiresIn { get; set; }

        /// <summary>
        /// 支付状态回调标识（0：不回调，1：回调）
        /// </summary>
        public Int32 BackurlFlag { get; set; }

        /// <summary>
        /// 识别码，在返回值fail的情况下更加该标识重试。
        /// </summary>
        public string Idempotent { get; set; }
        /// <summary>
        /// 金额打印语音播报方式（0：全部播报，1：播报现金支付，2：播报第三方支付）
        /// </summary>
        public Int32 PayType { get; set; }
        /// <summary>
        /// 金额打印语音播报方式（ 0：不区分支付方式，1：播报微信支付，2：播报支付宝支付 10:微信刷卡支付播报，20：支付宝刷卡支付播报，30：银联卡、IC卡支付播报，40：会员卡支付播报  50：储值卡支付播报 60：无来源场景  70:QQ支付播报   80:京东支付播报）
        /// </summary>
        public Int32 PayMode { get; set; }

        /// <summary>
        /// Copied from the job's float order_money.
        /// </summary>
        public float Money { get; set; }


        /// <summary>
        /// Fixes one copy, cutter off, voice mode 2, overwrite mode, no cache expiry, status
        /// callback on, pay type 0 and pay mode 60; only the printer number, content and amount
        /// vary per job.
        /// </summary>
        public XinYePrintConfiguration(PrintJob job)
        {
            this.Sn = job.p_no; ;          
            this.Content = job.print_content;
            this.Money = job.order_money;
            this.Copies = 1;
            this.Cutter = 0;
            this.Voice = 2;
            this.Mode = 0;
            this.ExpiresIn = 0;
            this.BackurlFlag = 1;
            this.Idempotent = String.Empty;
            this.PayType = 0;
            this.PayMode = 60;
        }


    }


    #endregion







    #region 【打印实例】
    /// <summary>
    /// Carries one print request: the platform settings, the target printer and its content, the
    /// amount, the outgoing request and the raw response string, kept alongside the platform's job
    /// id.
    /// </summary>
    public class PrintJob
    {


        /// <summary>
        /// Holds either platform configuration through the empty base type, so code reading it has
        /// to cast to the concrete class to reach any field.
        /// </summary>
        public IPrinterConfiguration setting { get; set; }


        /// <summary>
        /// 预留数据模型
        /// </summary>
        public PrintDataModel extendData { get; set; }


        public ReceiptEntity data { get; set; }

        /// <summary>
        /// 打印机区域代码
        /// </summary>
        public string area_no { get; set; }


        /// <summary>
        /// 打印机编码
        /// </summary>
        public string p_no { get; set; }


        /// <summary>
        /// 打印内容
        /// </summary>
        public string print_content { get; set; }


        /// <summary>
        /// 订单金额
        /// </summary>
        public float order_money { get; set; }


        /// <summary>
        /// 关联打印任务流水
        /// </summary>
        public string print_flwoId { get; set; }

        /// <summary>
        /// 是否重新打印 0否 1是
        /// </summary>
        public int re_print { get; set; } = 0;


        /// <summary>
        /// 打印平台订单id
        /// </summary>
        public string scheduler_id { get; set; }


        /// <summary>
        /// 打印请求
        /// </summary>
        public PrintSendRequest print_request { get; set; }




        /// <summary>
        /// 打印响应
        /// </summary>
        public string print_response { get; set; }


    }
    #endregion







}
