/*
 * Special offer request: name, memo, date and time bounds, week and validaty as strings, plus
 * SpecialItem rows pairing an itemcode with a decimal sprice.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware
{
    public class SpecialOfferRequest : RequestBase
    {
        /// <summary>
        /// Lowercase masterId sits beside the inherited MasterId, differing only in case.
        /// </summary>
        public string masterId { get; set; }
        public string created { get; set; }
        public string name { get; set; }
        public string memo { get; set; }
        public string begindate { get; set; }
        public string enddate { get; set; }
        public string begintime { get; set; }
        public string endtime { get; set; }
        public string week { get; set; }
        public string validaty { get; set; }

        public List<SpecialItem> item { get; set; }

    }

    public class SpecialItem
    {
        public string itemcode { get; set; }

        public decimal sprice { get; set; }

    }
}
