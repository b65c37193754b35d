/*
 * Holds three string lists under JSON keys success, fail and failMsg.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class PrinterResult
    {
        private List<String> success;
        private List<String> fail;
        private List<String> failMsg;

        /// <summary>
        /// The constructor creates all three lists empty, so callers can Add without null checks.
        /// Newtonsoft deserialization also runs it, so a list whose key is absent stays empty.
        /// </summary>
        public PrinterResult()
        {
            Success = new List<String>();
            Fail = new List<String>();
            FailMsg = new List<String>();
        }

        [JsonProperty("success")]
        public List<String> Success { get { return success; } set { success = value; } }

        [JsonProperty("fail")]
        public List<String> Fail { get { return fail; } set { fail = value; } }

        [JsonProperty("failMsg")]
        public List<String> FailMsg { get { return failMsg; } set { failMsg = value; } }

    }
}
