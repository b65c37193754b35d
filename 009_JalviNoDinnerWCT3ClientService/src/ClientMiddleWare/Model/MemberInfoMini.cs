using System;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare.Model
{
    /// <summary>
    /// The few member fields that change often; MemberCacheMgr refreshes its cached MemberInfo from them.
    /// </summary>
    public class MemberInfoMini
    {
        public string memberno { get; set; }
        public DateTime update_time { get; set; }
        public decimal amount { get; set; }
        public decimal money { get; set; }
        public decimal point { get; set; }
        public decimal realamount { get; set; }
        public string vch_realamount { get; set; }
        public int ticketCount { get; set; }
        public bool DisplayUpgrade { get; set; }
        public string CurrentLevel { get; set; }
        public string NextLevel { get; set; }
        public string LevelText { get; set; }
    }
}
