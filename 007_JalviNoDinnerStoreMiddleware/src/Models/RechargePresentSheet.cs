namespace JalviNo.Dinner.Store.Middleware.Models
{
    using System.Collections.Generic;
    /// <summary>
    /// 充值赠送
    /// </summary>
    public class RechargePresentSheet
    {
        /// <summary>
        /// 操作员
        /// </summary>
        public string  Operid{ get; set; }
        /// <summary>
        /// 门店编码
        /// </summary>
        public int Branchno{ get; set; }
        /// <summary>
        /// 租户编码
        /// </summary>
        public int TenantId{ get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name{ get; set; }
        /// <summary>
        /// 会员
        /// </summary>
        public string MemberTypeNo{ get; set; }
        /// <summary>
        /// 编码
        /// </summary>
        public string PresnetNo{ get; set; }
        /// <summary>
        /// 使用状态
        /// </summary>
        public string EnableState{ get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Description{ get; set; }
        /// <summary>
        /// 所选日期
        /// </summary>
        public string Week{ get; set; }
        /// <summary>
        /// 是否多次充值
        /// </summary>
        public bool Ismultiple{ get; set; }
        /// <summary>
        /// 活动开始时间
        /// </summary>
        public string Begindate{ get; set; }
        /// <summary>
        /// 活动结束时间
        /// </summary>
        public string Enddate{ get; set; }
        /// <summary>
        /// 充值赠送条件
        /// </summary>
        public List<PresentSheetItem> Item { get; set; }
    }
    /// <summary>
    /// One tier of a recharge bonus rule: storing SavingAmount earns GiftMoney and GiftScore. All
    /// three are decimal and read 0 when unset, so a tier can give money only, score only, or both.
    /// For example, SavingAmount 500 with GiftMoney 50 and GiftScore 100 gives both kinds of bonus.
    /// </summary>
    public class PresentSheetItem
    {
        /// <summary>
        /// 储值金额
        /// </summary>
        public decimal SavingAmount{ get; set; }
        /// <summary>
        /// 赠送金额
        /// </summary>
        public decimal GiftMoney{ get; set; }
        /// <summary>
        /// 赠送积分
        /// </summary>
        public decimal GiftScore{ get; set; }

    }
}
