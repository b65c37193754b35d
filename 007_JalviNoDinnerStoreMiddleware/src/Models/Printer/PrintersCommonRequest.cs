/*
 * Request body with a list of strings under JSON key "snlist", plus PrinterBase's common fields;
 * the list is null unless assigned.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class PrintersCommonRequest : PrinterBase
    {
        private List<String> snlist;

        [JsonProperty("snlist")]
        public List<String> Snlist
        {
            get { return snlist; }
            set { snlist = value; }
        }
    }
}
