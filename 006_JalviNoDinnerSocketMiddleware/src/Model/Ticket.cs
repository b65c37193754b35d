using System;

namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// 劵信息 
    /// </summary>
    public class Ticket
    {
        /// <summary>
        /// Here the dates are DateTime, whereas DishFavTicket keeps the same fields as strings.
        /// Converting between the two types needs explicit parsing.
        /// </summary>
        public string ch_ticketno { get; set; }

        public string vch_ticketname { get; set; }

        public string vch_memberno { get; set; }

        /// <summary>
        /// num_buyprice, num_amt and num_cost are decimals and default to zero when absent.
        /// </summary>
        public decimal num_buyprice { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal num_ticket { get; set; }

        /// <summary>
        /// 限额金额
        /// </summary>
        public decimal num_amt { get; set; }

        public DateTime dt_stime { get; set; }

        public DateTime dt_etime { get; set; }

        /// <summary>
        /// 有效期限(限额
        /// </summary>
        public DateTime dt_begin { get; set; }

        public DateTime dt_end { get; set; }

        /// <summary>
        /// 发放单号
        /// </summary>
        public string ch_payno { get; set; }

        /// <summary>
        /// num_cost has no doc comment, and nothing shown fixes its meaning.
        /// </summary>
        public decimal num_cost { get; set; }

        /// <summary>
        /// 发放门店
        /// </summary>
        public string ch_branchno { get; set; }

        /// <summary>
        /// 移动客户端发劵时：不限额可用单品：D 单席对应多种消费方式:C
        /// </summary>
        public string ch_flag { get; set; }

        /// <summary>
        /// 移动客户端发劵时： 电邮->E 短信 ->S CRM->8 Egift->Q
        /// </summary>
        public string ch_type { get; set; }

        public string vch_explain { get; set; }

        /// <summary>
        /// 使用门店
        /// </summary>
        public string vch_branchs { get; set; }
        /// <summary>
        /// 单品菜码，用逗号隔开
        /// </summary>
        public string dish_list { get; set; }

        /// <summary>
        /// 验证码
        /// </summary>
        public string sk { get; set; }
    }
}
