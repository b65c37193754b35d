using System;

namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// 会员信息: balance, points, coupons and level are refreshed from the member's mini record on each lookup.
    /// </summary>
    public class MemberInfo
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
