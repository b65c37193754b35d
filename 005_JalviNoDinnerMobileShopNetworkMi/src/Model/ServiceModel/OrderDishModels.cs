using System;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.ServiceModel
{
    /// <summary>A dish row of an open bill (table cybr_u_tmp_orderdish) as the order service takes it in JSON.</summary>
    public class cybr_u_tmp_orderdish
    {
        public int id { get; set; }
        public string billno { get; set; }
        public string tableno { get; set; }
        public string wayno { get; set; }
        public string dishno { get; set; }
        public string dishname { get; set; }
        public string spec { get; set; }
        public string ordishno { get; set; }
        public string ordishspec { get; set; }
        public decimal num { get; set; }
        public decimal price { get; set; }
        public decimal price_org { get; set; }
        public decimal amt_change { get; set; }
        public decimal amt_add { get; set; }
        public string change_dish { get; set; }
        public string suitflag { get; set; }
        public string suitno { get; set; }
        public string special { get; set; }
        public string dishflag { get; set; }
        public DateTime operdate { get; set; }
        public string hangUp { get; set; }
        public string isweighing { get; set; }
        public string weigh { get; set; }
        public string memo { get; set; }
        public decimal memo_price_add { get; set; }
        public string dish_sd_memo { get; set; }
        public decimal dish_sd_memo_price { get; set; }
        public string seriesNo { get; set; }
        public string typeNo { get; set; }
        public decimal discount { get; set; }
        public string ch_consult { get; set; }
        public string reason { get; set; }
        public string printProjectId { get; set; }
        public string isProduced { get; set; }
        public string fixedYH { get; set; }
        public string eat_way_flag { get; set; }
        public string eat_way_main_dishno { get; set; }
        public string presentFlag { get; set; }
        public string vch_print_memo { get; set; }
        public string dy_tgq_no { get; set; }
        public string mt_tgq_no { get; set; }
        public string is_need_repeat_check { get; set; }
        public string original { get; set; }
        public string confirm_order_type { get; set; }
        public string lsc_suit_spec { get; set; }
        public decimal lsc_suit_price { get; set; }
    }

    /// <summary>A memo (behaviour) row of a bill's dish (table cybr_u_orderdish_memo).</summary>
    public class cybr_u_orderdish_memo
    {
        public int id { get; set; }
        public int int_pm_id { get; set; }
        public string billno { get; set; }
        public string tableno { get; set; }
        public string type { get; set; }
        public string no { get; set; }
        public string print_memo { get; set; }
        public decimal num { get; set; }
        public decimal price { get; set; }
        public string qtyflag { get; set; }
        public string hand { get; set; }
        public string weigh { get; set; }
    }

    /// <summary>A behaviour of an ordered dish; QtyFlag "B" counts per dish, "K" per dish and behaviour count.</summary>
    public class DishBehavior
    {
        public string BehaviorNo { get; set; }
        public string BehaviorName { get; set; }
        public string QtyFlag { get; set; }
        public string ch_type { get; set; }
        public decimal? AddPrice { get; set; }
        public decimal Count { get; set; }
    }

    /// <summary>A bill line that the order service answers after an order is placed.</summary>
    public class ReturnOrderDetailInfo
    {
        public string payno { get; set; }
        public string ticket_amt { get; set; }
        public decimal num_amt { get; set; }
    }
}
