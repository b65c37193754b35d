namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    using System.Collections.Generic;

    /// <summary>
    /// 交班报表
    /// </summary>
    public class JiaoBanModel
    {
        /// <summary>
        /// Items starts as an empty list and is never null unless replaced. ScorePayAmountSum and
        /// SavingPayAmountSum are not set here and keep the default of 0.
        /// </summary>
        public JiaoBanModel()
        {
            this.IncomeAmountSum = 0.00M;
            this.SaleAmtSum = 0.00M;
            this.SavingAmtSum = 0.00M;
            // Under the rule stated for JiaoBanAmtSum, income of 1000 with 200 of stored-card
            // spending and 300 of top-up gives 1000 - 200 - 300 = 500.
            this.JiaoBanAmtSum = 0.00M;
            this.Items = new List<JiaoBanModelDetail>();
        }
        /// <summary>
        /// 收入合计(包含积分)
        /// </summary>
        public decimal IncomeAmountSum { get; set; }
        /// <summary>
        /// 消费合计
        /// </summary>
        public decimal SaleAmtSum { get; set; }
        /// <summary>
        /// 储值合计
        /// </summary>
        public decimal SavingAmtSum { get; set; }
        /// <summary>
        /// 交班合计，交班合计=收入-储值卡消费-储值卡充值
        /// </summary>
        public decimal JiaoBanAmtSum { get; set; }

        /// <summary>
        /// 积分总额
        /// </summary>
        public decimal ScorePayAmountSum { get; set; }

        /// <summary>
        /// 储值卡总额
        /// </summary>
        public decimal SavingPayAmountSum { get; set; }

        public List<JiaoBanModelDetail> Items { get; set; }

    }

    /// <summary>
    /// One handover row. Each amount mirrors a Sum field on JiaoBanModel by name; nothing here
    /// keeps the sums equal to the total of the rows.
    /// </summary>
    public class JiaoBanModelDetail
    {
        /// <summary>
        /// 主表ID
        /// </summary>
        public string MasterId { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public string BranchId { get; set; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string BranchName { get; set; }
        /// <summary>
        /// 交班员
        /// </summary>
        public string OperName { get; set; }
        /// <summary>
        /// 交班时间
        /// </summary>
        public string JiaoBanDate { get; set; }
        /// <summary>
        /// 收入合计(包含积分)
        /// </summary>
        public decimal IncomeAmount { get; set; }
        /// <summary>
        /// 消费合计
        /// </summary>
        public decimal SaleAmt { get; set; }
        /// <summary>
        /// 储值合计
        /// </summary>
        public decimal SavingAmt { get; set; }
        /// <summary>
        /// 交班合计，交班合计=收入-储值卡消费-储值卡充值
        /// </summary>
        public decimal JiaoBanAmt { get; set; }
        
        /// <summary>
        /// 积分总额
        /// </summary>
        public decimal ScorePayAmount { get; set; }

        /// <summary>
        /// 储值卡总额
        /// </summary>
        public decimal SavingPayAmount { get; set; }
    }
}
