
namespace PRIVATO.ServiceModel
{
    /// <summary>
    /// Carries the checkout state of a table, with the discount type, the amount to settle, the
    /// amount actually received, and the change given.
    /// </summary>
    public class CashCheckModel : TableManageTable
    {
        /// <summary>
        /// 折扣类型
        /// </summary>
        public string DiscountsType { get; set; }
        /// <summary>
        /// 欲结金额
        /// </summary>
        public decimal Amount { get; set; }
        /// <summary>
        /// 实收金额
        /// </summary>
        public decimal RealAmount { get; set; }
        /// <summary>
        /// 找零
        /// </summary>
        public decimal Change { get; set; }
    }
}
