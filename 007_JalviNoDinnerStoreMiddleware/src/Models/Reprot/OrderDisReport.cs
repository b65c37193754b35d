namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    using System.Collections.Generic;

    /// <summary>
    /// 收款分布表
    /// </summary>
    public class InComeModel
    {
        /// <summary>
        /// The sums start at 0.00 and InComeAmountList starts empty, so an empty report reads as
        /// zero with no rows.
        /// </summary>
        public InComeModel()
        {
            this.InComeAmountSum = 0.00M;
            this.SavingAmountSum = 0.00M;
            this.ScoreAmountSum = 0.00M;
            this.InComeAmountList = new List<InComeAmountItem>();
        }
        /// <summary>
        /// 实收合计
        /// </summary>
        public decimal InComeAmountSum { get; set; }

        /// <summary>
        /// 储值支付合计
        /// </summary>
        public decimal SavingAmountSum { get; set; }

        /// <summary>
        /// 积分支付合计
        /// </summary>
        public decimal ScoreAmountSum { get; set; }

        /// <summary>
        /// Never null unless replaced, so callers can iterate it without a null check.
        /// </summary>
        public List<InComeAmountItem> InComeAmountList { get; set; }


    }

    /// <summary>
    /// One payment method's share. InComeAmount, SavingAmount and ScoreAmount mirror the Sum fields
    /// on InComeModel; the sums are not computed from these rows here.
    /// </summary>
    public class InComeAmountItem
    {

        /// <summary>
        /// 支付方式Id
        /// </summary>
        public string PaymentId { get; set; }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string PaymentName { get; set; }
        /// <summary>
        /// 支付方式编码
        /// </summary>
        public string PaymentCode { get; set; }
        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal InComeAmount { get; set; }

        /// <summary>
        /// 储值金额
        /// </summary>
        public decimal SavingAmount { get; set; }

        /// <summary>
        /// 积分金额
        /// </summary>
        public decimal ScoreAmount { get; set; }
    }
}
