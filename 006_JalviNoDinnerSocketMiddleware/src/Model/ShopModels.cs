namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// 外卖固定取餐点二维码 (pr_wct_add_wm_fixed_address).
    /// </summary>
    public class t_wm_fixed_address_qrcode
    {
        public string code { get; set; }
        public string address { get; set; }
        public string shortname { get; set; }
    }

    /// <summary>
    /// 排号查询 row of pr_wct_queue_query.
    /// </summary>
    public class PaiHaoQuery
    {
        public string ch_queueno { get; set; }
        public string ch_typeno { get; set; }
        public string vch_typename { get; set; }
        public int int_person { get; set; }
        public string vch_mobile { get; set; }
        public string vch_memberno { get; set; }
        public string ch_state { get; set; }
        public int int_callcount { get; set; }
        public long int_wait { get; set; }
        public System.DateTime dt_operdate { get; set; }
    }

    /// <summary>
    /// 补开发票的餐厅订单 (pr_wct_get_invoice_parameter): retcode "1" means found.
    /// </summary>
    public class SupplementRestaurantOrder
    {
        public string retcode { get; set; }
        public string message { get; set; }
        public string ch_payno { get; set; }
        public string ch_billno { get; set; }
        public string ch_tableno { get; set; }
        public decimal? num_realamt { get; set; }
        public System.DateTime? dt_operdate { get; set; }
    }

    /// <summary>
    /// 美团券菜品对应: memo holds the comma-separated deal ids.
    /// </summary>
    public class t_hq_dish_mtq_use
    {
        public string memo { get; set; }
    }
}
