using System;
using Newtonsoft.Json.Linq;

namespace EVMETOR.Mobile.Common.Business
{
    /// <summary>
    /// What the POS client does for its handheld modules, registered by the client at start: open, change and merge a
    /// table (the bill itself), print the running order and the pre-settlement bill.
    /// </summary>
    public static class MobileHelper
    {
        /// <summary>{OrderTempTableModel, DiningTableModel} → opened.</summary>
        public static Func<JObject, bool> OpenTable { get; set; }

        /// <summary>({From, To}, operator) → "" when changed, else the reason.</summary>
        public static Func<JObject, string, string> ChangeTable { get; set; }

        /// <summary>{MainTable, SubTable} → "" when merged, else the reason.</summary>
        public static Func<JObject, string> MergeTable { get; set; }

        /// <summary>{"paramsStr": "billNo,tableNo,3"} → printed.</summary>
        public static Func<JObject, bool> BillPrint { get; set; }

        /// <summary>{"paramsStr": "billNo,tableNo,2"} → printed.</summary>
        public static Func<JObject, bool> ReservePrintBill { get; set; }
    }
}
