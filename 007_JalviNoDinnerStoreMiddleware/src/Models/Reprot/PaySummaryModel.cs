namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    /// <summary>
    /// Both amounts start at 0 through their backing fields, while the id, code and name start as
    /// null.
    /// </summary>
    public class PaySummaryModel
    {
        private string m_paymentId;
        private string m_paymentCode;
        private string m_paymentName;
        private decimal m_amount = 0M;
        private decimal m_jalvinoAmount = 0M;
        /// <summary>
        /// 支付方式ID
        /// </summary>
        public string PaymentId
        {
            get { return m_paymentId; }
            set { m_paymentId = value; }
        }
        /// <summary>
        /// 支付方式编码
        /// </summary>
        public string PaymentCode
        {
            get { return m_paymentCode; }
            set { m_paymentCode = value; }
        }
        /// <summary>
        /// 支付方式名称
        /// </summary>
        public string PaymentName
        {
            get { return m_paymentName; }
            set { m_paymentName = value; }
        }
        /// <summary>
        /// 付款总额
        /// </summary>
        public decimal Amount
        {
            get { return m_amount; }
            set { m_amount = value; }
        }
        /// <summary>
        /// JalvinoAmount is kept beside Amount; nothing in this class relates the two values.
        /// </summary>
        public decimal JalvinoAmount
        {
            get { return m_jalvinoAmount; }
            set { m_jalvinoAmount = value; }
        }
    }
}
