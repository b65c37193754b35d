/*
 * Holds one failed order record, with payment, discount and member amounts. OperDate is derived
 * from Key. Every other member is a plain property.
 */
namespace JalviNo.Dinner.Store.Middleware.Models
{
    public class Wct3ExceptionOrderFailModel
    {
        public string Key { get; set; }

        public string billno { get; set; }

        public string payno { get; set; }

        public string tableno { get; set; }

        public string afterPay { get; set; }

        public decimal total_amount { get; set; }

        public decimal present { get; set; }

        public decimal discount { get; set; }

        public string memberNo { get; set; }

        public string out_trade_no { get; set; }

        public string vip_name { get; set; }

        public string memberCard { get; set; }

        public string pay_way { get; set; }

        public decimal amount { get; set; }

        public decimal point { get; set; }

        public int personnum { get; set; }

        public decimal mjje { get; set; }

        public string ticketno { get; set; }

        public decimal ticketamt { get; set; }

        public decimal num_payrealamount { get; set; }

        public string OperDate
        {
            get
            {
                // Key must hold at least 15 characters; otherwise Substring throws
                // ArgumentOutOfRangeException, and a null Key throws NullReferenceException. For
                // example, leading characters "12345678_123456" become "12345678 123456".
                var d = Key.Substring(0, 15);
                // Every underscore within the 15 characters is replaced, not just the first.
                d = d.Replace('_', ' ');
                return d;
            }
        }
    }
}
