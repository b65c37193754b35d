/*
 * Request body for adding a recharge present sheet: header fields, mostly strings with a bool
 * Ismultiple, plus a list of RechargePresentSheetItem rows.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware
{
    public class AddRechargePresentSheetRequest : RequestBase
    {
        public string Name { get; set; }
        public string MemberTypeNo { get; set; }
        public string PresnetNo { get; set; }
        public string EnableState { get; set; }
        public string Description { get; set; }
        public string Week { get; set; }
        public bool Ismultiple { get; set; }
        public string Begindate { get; set; }
        public string Enddate { get; set; }
        public List<RechargePresentSheetItem> Item { get; set; }
    }

    /// <summary>
    /// One item row: SavingAmount and GiftMoney are decimal, while GiftScore is carried as a
    /// string.
    /// </summary>
    public class RechargePresentSheetItem
    {
        public decimal SavingAmount { get; set; }
        public decimal GiftMoney { get; set; }
        public string GiftScore { get; set; }
    }
}
