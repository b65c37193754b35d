using System;

namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// The body of a call to the pay platform: the service called and its JSON arguments (biz_content).
    /// </summary>
    public class BaseJalvinoPayApiRequest
    {
        public string openid { get; set; }
        public string service { get; set; }
        public string biz_content { get; set; }
        public DateTime DateTime { get; set; }
    }

    public static class ReturnCodes
    {
        public const JalvinoPayReturnCode SUCCESS = JalvinoPayReturnCode.Sucsess;
    }
}
