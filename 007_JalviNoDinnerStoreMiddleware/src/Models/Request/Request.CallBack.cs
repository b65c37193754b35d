/*
 * Print callback payload with command, device ID, request time, security code, status and order
 * ID, plus a nested object of device settings. Every value, reqTime included, is kept as a string.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.Request
{
    public class JbPrintCallBackRequest
    {
        public string cmd { get; set; }

        public string deviceID { get; set; }

        public string reqTime { get; set; }

        public string securityCode { get; set; }

        public string status { get; set; }

        public JbPrintCallBackRequestExtend info { get; set; }

        public string orderID { get; set; }
    }

    public class JbPrintCallBackRequestExtend
    {
        public string volumn { get; set; }

        public string softWare { get; set; }

        public string printType { get; set; }

        public string voiceType { get; set; }

    }
}
