/*
 * Plain JSON request with three keys: securityCode, reqTime and memberCode. Unlike the printer
 * requests, it does not derive from PrinterBase, and reqTime is a long rather than a string.
 */
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class RestRequestJb
    {
        private string memberCode;

        private long reqTime;

        private string securityCode;

        [JsonProperty("securityCode")]
        public string SecurityCode { get { return securityCode; } set { securityCode = value; } }

        [JsonProperty("reqTime")]
        public long ReqTime { get { return reqTime; } set { reqTime = value; } }

        [JsonProperty("memberCode")]
        public string MemberCode { get { return memberCode; } set { memberCode = value; } }

    }
}
