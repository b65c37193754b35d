/*
 * One row of payment statistics for a merchant and transaction date, laid out as three parallel
 * blocks of nine int counters for WeChat, Alipay and UnionPay. Each block holds payment total and
 * count, refund total and count, income net of refunds, payment fee, refund fee, coupon amount and
 * settlement amount. Each member is a plain property over a private field with no validation or
 * derivation, so a row holds exactly what the deserializer or caller assigns. JalvinoPayStatTotal
 * carries the same nine counters for one payway at a time.
 */
namespace JalviNo.Dinner.Store.Middleware.Models
{
    public class JalvinoPayInfo
    {
        private string m_merc_id;
        /// <summary>
        /// Kept as a string, so no date parsing or format check happens when the value is set.
        /// </summary>
        private string m_trans_date;
        /// <summary>
        /// A plain int here, whereas BizContentRequest types its stat_type as the
        /// JalvinoPayStatType enum; comparing the two needs a cast.
        /// </summary>
        private int m_stat_type;
        private string m_stat_type_value;
        /// <summary>
        /// Every amount and count is Int32, so one value tops out at 2,147,483,647 in whatever unit
        /// the source reports; a larger JSON number makes Newtonsoft deserialization throw rather
        /// than wrap.
        /// </summary>
        private int m_wx_pay_total_amount;
        private int m_wx_pay_record_number;
        private int m_wx_refund_total_amount;
        private int m_wx_refund_record_number;
        private int m_wx_income_amount;
        private int m_wx_payfee_amount;
        private int m_wx_rfdfee_amount;
        private int m_wx_coupon_amount;
        private int m_wx_settle_amount;
        /// <summary>
        /// The Alipay block mirrors the WeChat block field for field, so a counter added to one
        /// channel has to be added to the others and to JalvinoPayStatTotal by hand.
        /// </summary>
        private int m_ali_pay_total_amount;
        private int m_ali_pay_record_number;
        private int m_ali_refund_total_amount;
        private int m_ali_refund_record_number;
        private int m_ali_income_amount;
        private int m_ali_payfee_amount;
        private int m_ali_rfdfee_amount;
        private int m_ali_coupon_amount;
        private int m_ali_settle_amount;

        /// <summary>
        /// The UnionPay block has the same nine counters in the same order as the two above.
        /// </summary>
        private int m_union_pay_total_amount;
        private int m_union_pay_record_number;
        private int m_union_refund_total_amount;
        private int m_union_refund_record_number;

        private int m_union_income_amount;
        private int m_union_payfee_amount;
        private int m_union_rfdfee_amount;
        private int m_union_coupon_amount;
        private int m_union_settle_amount;

        /// <summary>
        /// Leaves every counter at 0 and both strings null, so a field absent from incoming JSON
        /// reads as zero rather than missing.
        /// </summary>
        public JalvinoPayInfo()
        { }
        /// <summary>
        /// 商户编号
        /// </summary>
        public string merc_id
        {
            get { return m_merc_id; }
            set { m_merc_id = value; }
        }
        /// <summary>
        /// 交易日期
        /// </summary>
        public string trans_date
        {
            get { return m_trans_date; }
            set { m_trans_date = value; }
        }
        /// <summary>
        /// 统计类型
        /// </summary>
        public int stat_type
        {
            get { return m_stat_type; }
            set { m_stat_type = value; }
        }
        /// <summary>
        /// 统计类型值
        /// </summary>
        public string stat_type_value
        {
            get { return m_stat_type_value; }
            set { m_stat_type_value = value; }
        }
        /// <summary>
        /// 微信支付总金额
        /// </summary>
        public int wx_pay_total_amount
        {
            // Total amount and record count are separate, so an average is wx_pay_total_amount
            // divided by wx_pay_record_number: 5000 over 4 gives 1250 in integer division.
            get { return m_wx_pay_total_amount; }
            set { m_wx_pay_total_amount = value; }
        }
        /// <summary>
        /// 微信支付总笔数
        /// </summary>
        public int wx_pay_record_number
        {
            get { return m_wx_pay_record_number; }
            set { m_wx_pay_record_number = value; }
        }
        /// <summary>
        /// 微信退款总金额         
        /// </summary>
        public int wx_refund_total_amount
        {
            get { return m_wx_refund_total_amount; }
            set { m_wx_refund_total_amount = value; }
        }
        /// <summary>
        /// 微信退款日累计笔数
        /// </summary>
        public int wx_refund_record_number
        {
            get { return m_wx_refund_record_number; }
            set { m_wx_refund_record_number = value; }
        }
        /// <summary>
        /// 微信收款日累计(扣除退费)
        /// </summary>
        public int wx_income_amount
        {
            // Stored as given; the class does not compute it from wx_pay_total_amount minus
            // wx_refund_total_amount.
            get { return m_wx_income_amount; }
            set { m_wx_income_amount = value; }
        }
        /// <summary>
        /// 微信交易日累计手续费
        /// </summary>
        public int wx_payfee_amount
        {
            // Payment-side and refund-side fees are kept in separate counters, so a total fee
            // would be their sum.
            get { return m_wx_payfee_amount; }
            set { m_wx_payfee_amount = value; }
        }
        /// <summary>
        /// 微信退款日累计手续费
        /// </summary>
        public int wx_rfdfee_amount
        {
            get { return m_wx_rfdfee_amount; }
            set { m_wx_rfdfee_amount = value; }
        }
        /// <summary>
        /// 微信优惠金额
        /// </summary>
        public int wx_coupon_amount
        {
            get { return m_wx_coupon_amount; }
            set { m_wx_coupon_amount = value; }
        }
        /// <summary>
        /// 微信净收款金额
        /// </summary>
        public int wx_settle_amount
        {
            // Also stored as given, not derived from income, fees or coupon amount.
            get { return m_wx_settle_amount; }
            set { m_wx_settle_amount = value; }
        }

        /// <summary>
        /// 支付宝支付总金额
        /// </summary>
        public int ali_pay_total_amount
        {
            get { return m_ali_pay_total_amount; }
            set { m_ali_pay_total_amount = value; }
        }
        /// <summary>
        /// 支付宝支付总笔数
        /// </summary>
        public int ali_pay_record_number
        {
            get { return m_ali_pay_record_number; }
            set { m_ali_pay_record_number = value; }
        }
        /// <summary>
        /// 支付宝退款总金额
        /// </summary>
        public int ali_refund_total_amount
        {
            get { return m_ali_refund_total_amount; }
            set { m_ali_refund_total_amount = value; }
        }
        /// <summary>
        /// 支付宝退款日累计笔数
        /// </summary>
        public int ali_refund_record_number
        {
            get { return m_ali_refund_record_number; }
            set { m_ali_refund_record_number = value; }
        }
        /// <summary>
        /// 支付宝收款日累计(扣除退费)            
        /// </summary>
        public int ali_income_amount
        {
            // As with WeChat, income is not recomputed from the Alipay pay and refund totals.
            get { return m_ali_income_amount; }
            set { m_ali_income_amount = value; }
        }
        /// <summary>
        /// 支付宝交易日累计手续费
        /// </summary>
        public int ali_payfee_amount
        {
            get { return m_ali_payfee_amount; }
            set { m_ali_payfee_amount = value; }
        }
        /// <summary>
        /// 支付宝退款日累计手续费
        /// </summary>
        public int ali_rfdfee_amount
        {
            get { return m_ali_rfdfee_amount; }
            set { m_ali_rfdfee_amount = value; }
        }
        /// <summary>
        /// 支付宝优惠金额
        /// </summary>
        public int ali_coupon_amount
        {
            get { return m_ali_coupon_amount; }
            set { m_ali_coupon_amount = value; }
        }
        /// <summary>
        /// 支付宝净收款金额
        /// </summary>
        public int ali_settle_amount
        {
            // Alipay net amount, stored as given.
            get { return m_ali_settle_amount; }
            set { m_ali_settle_amount = value; }
        }


        /// <summary>
        /// 银联支付总金额
        /// </summary>
        public int union_pay_total_amount
        {
            get { return m_union_pay_total_amount; }
            set { m_union_pay_total_amount = value; }
        }
        /// <summary>
        /// 银联支付总笔数
        /// </summary>
        public int union_pay_record_number
        {
            get { return m_union_pay_record_number; }
            set { m_union_pay_record_number = value; }
        }
        /// <summary>
        /// 银联退款总金额
        /// </summary>
        public int union_refund_total_amount
        {
            get { return m_union_refund_total_amount; }
            set { m_union_refund_total_amount = value; }
        }
        /// <summary>
        /// 银联退款日累计笔数
        /// </summary>
        public int union_refund_record_number
        {
            get { return m_union_refund_record_number; }
            set { m_union_refund_record_number = value; }
        }
        /// <summary>
        /// 银联收款日累计(扣除退费)  
        /// </summary>
        public int union_income_amount
        {
            // UnionPay income, again independent of the pay and refund totals held above.
            get { return m_union_income_amount; }
            set { m_union_income_amount = value; }
        }
        /// <summary>
        /// 银联交易日累计手续费
        /// </summary>
        public int union_payfee_amount
        {
            get { return m_union_payfee_amount; }
            set { m_union_payfee_amount = value; }
        }
        /// <summary>
        /// 银联退款日累计手续费
        /// </summary>
        public int union_rfdfee_amount
        {
            get { return m_union_rfdfee_amount; }
            set { m_union_rfdfee_amount = value; }
        }
        /// <summary>
        /// 银联优惠金额
        /// </summary>
        public int union_coupon_amount
        {
            get { return m_union_coupon_amount; }
            set { m_union_coupon_amount = value; }
        }
        /// <summary>
        /// 银联净收款金额
        /// </summary>
        public int union_settle_amount
        {
            // Last counter of the UnionPay block; nothing checks it against the other eight.
            get { return m_union_settle_amount; }
            set { m_union_settle_amount = value; }
        }
    }
}
