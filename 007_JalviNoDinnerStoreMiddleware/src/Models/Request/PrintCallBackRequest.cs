/*
 * Print callback payload with a signature, timestamp, status text, raw request string and a list
 * of per-printer sn/val status pairs.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.Request
{
    using System.Collections.Generic;

    public class PrintCallBackRequest
    {
        public string sign { get; set; }

        public long timestamp { get; set; }

        public string status { get; set; }

        public string request { get; set; }

        public List<status> statuslist { get; set; }
    }

    public class status
    {
        public string sn { get; set; }

        public string val { get; set; }
    }
}
