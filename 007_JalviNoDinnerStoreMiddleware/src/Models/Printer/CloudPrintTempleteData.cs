/*
 * Flat record that mixes order-level values (sheet, amount, customer, branches, delivery) with
 * item-level values (name, spec, quantity, picture) in snake_case properties. It has no JSON
 * attributes, so under Newtonsoft defaults these names are also the serialized keys.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class CloudPrintTempleteData
    {
        public string sheet_no { get; set; }
        /// <summary>
        /// order_amt and sale_qnty are nullable, so a missing value stays null instead of becoming
        /// 0.
        /// </summary>
        public decimal? order_amt { get; set; }
        public string d_branch_name { get; set; }
        public string cust_name { get; set; }
        public string cust_tel { get; set; }
        public string cust_addr { get; set; }
        public string deal_type { get; set; }
        public string g_branch_name { get; set; }
        public string delevery_name { get; set; }

        public string out_date { get; set; }
        public string item_name { get; set; }
        public string maf_price_memo { get; set; }

        public decimal? sale_qnty { get; set; }
        public string memo { get; set; }
        public string item_spec { get; set; }

        public string img_picture { get; set; }

        public string branch_name { get; set; }
        /// <summary>
        /// flow_id and cloudprint_num are not nullable, so both read 0 when never set.
        /// </summary>
        public decimal flow_id { get; set; }
        public int cloudprint_num { get; set; }

    }   
}
