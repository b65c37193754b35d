/*
 * One totals row per payment method: a payway string plus the same nine int counters that
 * JalvinoPayInfo repeats for each channel, each a plain property over a private field with no
 * validation.
 */
namespace JalviNo.Dinner.Store.Middleware.Models
{
    public class JalvinoPayStatTotal
    {
        /// <summary>
        /// payway is free text; no enum or check limits which values appear.
        /// </summary>
        private string m_payway;
        /// <summary>
        /// Amounts and counts are Int32, so each value tops out at 2,147,483,647 in whatever unit
        /// the source reports.
        /// </summary>
        private int m_pay_total_amount;
        private int m_pay_record_number;
        private int m_refund_total_amount;
        private int m_refund_record_number;
        /// <summary>
        /// Income, fees, coupon and settlement are stored as given; none is derived from the pay
        /// and refund fields above.
        /// </summary>
        private int m_income_amount;
        private int m_payfee_amount;
        private int m_rfdfee_amount;
        private int m_coupon_amount;
        private int m_settle_amount;

        /// <summary>
        /// Counters start at 0 and payway at null until set or deserialized.
        /// </summary>
        public JalvinoPayStatTotal()
        { }
        /// <summary>
        /// 收款方式
        /// </summary>
        public string payway
        {
            get { return m_payway; }
            set { m_payway = value; }
        }
        /// <summary>
        /// 支付总金额
        /// </summary>
        public int pay_total_amount
        {
            get { return m_pay_total_amount; }
            set { m_pay_total_amount = value; }
        }
        /// <summary>
        /// 支付总笔数
        /// </summary>
        public int pay_record_number
        {
            // Totals and counts are separate, so an average is pay_total_amount /
            // pay_record_number: 900 over 3 gives 300, and a zero count divides by zero in int
            // arithmetic.
            get { return m_pay_record_number; }
            set { m_pay_record_number = value; }
        }
        /// <summary>
        /// 退款总金额
        /// </summary>
        public int refund_total_amount
        {
            get { return m_refund_total_amount; }
            set { m_refund_total_amount = value; }
        }
        /// <summary>
        /// 退款日累计笔数
        /// </summary>
        public int refund_record_number
        {
            get { return m_refund_record_number; }
            set { m_refund_record_number = value; }
        }
        /// <summary>
        /// 收款日累计(扣除退费)
        /// </summary>
        public int income_amount
        {
            get { return m_income_amount; }
            set { m_income_amount = value; }
        }
        /// <summary>
        /// 交易日累计手续费
        /// </summary>
        public int payfee_amount
        {
            get { return m_payfee_amount; }
            set { m_payfee_amount = value; }
        }
        /// <summary>
        /// 退款日累计手续费
        /// </summary>
        public int rfdfee_amount
        {
            get { return m_rfdfee_amount; }
            set { m_rfdfee_amount = value; }
        }
        /// <summary>
        /// 优惠金额
        /// </summary>
        public int coupon_amount
        {
            get { return m_coupon_amount; }
            set { m_coupon_amount = value; }
        }
        /// <summary>
        /// 净收款金额
        /// </summary>
        public int settle_amount
        {
            get { return m_settle_amount; }
            set { m_settle_amount = value; }
        }
    }
}
