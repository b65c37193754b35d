/*
 * Data shapes for dish coupons and other tickets that a member holds, checks, attaches to an
 * ordered dish and redeems at checkout. DishFavTicket describes one issued dish coupon, with its
 * validity kept as strings and, optionally, the dish and spec pairs listed in DishSpecs.
 * DishFavTicketCheck, OrderDishDishFav and CheckOutDishFavTicket carry the keys for checking,
 * attaching and settling a coupon. TicketAll merges dish coupons and other tickets into one list
 * row with real DateTime fields. The types only hold values; nothing here validates or converts
 * them.
 */
using System;
using System.Collections.Generic;

namespace JalviNo.Dinner.SocketMiddleware.Model
{
    /// <summary>
    /// Dates and times are strings here, matching the string begin, end, begin_time and end_time
    /// arguments of SendDishTicket, while TicketAll uses DateTime for the same fields, so values
    /// must be parsed before they are compared or moved between the two types.
    /// </summary>
    public class DishFavTicket
    {
        public string vch_memberno { get; set; }

        /// <summary>
        /// 单品优惠码
        /// </summary>
        public string ch_dishfavno { get; set; }

        public string vch_ticketname { get; set; }

        /// <summary>
        /// The tickey_type spelling is repeated in TicketAll, so a rename has to cover both types
        /// or the two shapes stop lining up by name.
        /// </summary>
        public string tickey_type { get; set; }

        /// <summary>
        /// 默认1
        /// </summary>
        public string ch_dishno { get; set; }

        /// <summary>
        /// 默认规格
        /// </summary>
        public string vch_spec { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal num_ticket { get; set; }

        /// <summary>
        /// 限额金额
        ///发放时底部劵面价值（因为菜品劵能代替任意商品且可以在总单优惠，此字段无用，该字段对应卖送劵的面额字段bas_members_kept_active）
        /// </summary>
        public decimal num_amt { get; set; }

        /// <summary>
        /// 有效期限
        /// </summary>
        public string dt_begin { get; set; }

        /// <summary>
        /// Pairs with dt_begin; nothing in this type checks that the end is not before the begin or
        /// that either string is a valid date.
        /// </summary>
        public string dt_end { get; set; }

        /// <summary>
        /// 发放单号
        /// </summary>
        public string ch_payno { get; set; }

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

        /// <summary>
        /// 有效时间(启)
        /// </summary>
        public string dt_stime { get; set; }

        /// <summary>
        /// 有效时间(迄)
        /// </summary>
        public string dt_etime { get; set; }

        /// <summary>
        /// 键值
        /// </summary>
        public int int_id { get; set; }

        /// <summary>
        /// 购买金额(没用
        /// </summary>
        public decimal num_buyprice { get; set; }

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
        /// Sk验证
        /// </summary>
        public string sk { get; set; }

        /// <summary>
        /// 二维码返回的菜品列表
        /// </summary>
        public List<DishSpec> DishSpecs { get; set; }
    }

    /// <summary>
    /// One dish and spec pair from the QR code result; sk is carried on each pair as well as on the
    /// whole ticket.
    /// </summary>
    public class DishSpec
    {
        public string ch_dishno { get; set; }

        public string vch_spec { get; set; }

        public string sk { get; set; }
    }
    /// <summary>
    /// Input for checking a member's dish coupon against one dish and spec at a branch;
    /// al_dishfavid is an int, like DishFavTicket.int_id, whereas DisTicket carries its int_id as a
    /// string.
    /// </summary>
    public class DishFavTicketCheck
    {
        public string memberno { get; set; }
        public string ch_dishfavno { get; set; }
        public string dishno { get; set; }
        public string vch_spec { get; set; }
        public int al_dishfavid { get; set; }
        public string vch_branchno { get; set; }
        /// <summary>
        /// 菜品功能
        /// </summary>
        public string ch_usemode { get; set; }
    }

    /// <summary>
    /// Links one ordered dish line to the coupon applied to it: int_id identifies the ordered dish
    /// and int_id_fav the coupon detail row, so the two int keys must not be swapped.
    /// </summary>
    public class OrderDishDishFav
    {
        public string memberno { get; set; }
        public string billno { get; set; }
        public string tableno { get; set; }
        ///<summary>
        /// 点菜编號
        /// </summary>        
        public int int_id { get; set; }

        /// <summary>
        /// DishFav  菜品劵
        /// Tck  送劵
        /// </summary>
        public string fav_type { get; set; }

        /// <summary>
        /// 优惠劵一样的意思，会显示送劵的使用情况
        /// </summary>
        public decimal ticket_amt { get; set; }

        /// <summary>
        /// 优惠码
        /// </summary>
        public string ch_dishfavno { get; set; }

        /// <summary>
        /// 优惠码编碼（明细
        /// </summary>
        public int int_id_fav { get; set; }

        /// <summary>
        /// 购买价格：1
        /// </summary>
        public decimal num_buyprice { get; set; }

        public string membername { get; set; }
        /// <summary>
        /// 会员類型
        /// </summary>
        public string vch_typeno { get; set; }
        public string vch_typename { get; set; }
        public string vch_tel { get; set; }

        ///<summary>
        ///门店
        ///</summary>   
        public string branchno { get; set; }
    }

    /// <summary>
    /// Settlement input that ties a dish coupon, found by ch_dishfavno and the int keys al_flowid
    /// and al_dishfavid, to the payment payno at a branch.
    /// </summary>
    public class CheckOutDishFavTicket
    {
        public string payno { get; set; }
        public string memberno { get; set; }
        public string ch_dishfavno { get; set; }
        public string ch_branchno { get; set; }
        public int al_flowid { get; set; }
        public int al_dishfavid { get; set; }
    }

    /// <summary>
    /// Unified list row for all ticket kinds; unlike DishFavTicket its dates are DateTime, so
    /// unparseable text cannot be held and an unset date reads as DateTime.MinValue.
    /// </summary>
    public class TicketAll
    {
        public string vch_memberno { get; set; }

        public string ch_dishfavno { get; set; }

        public string vch_ticketname { get; set; }

        public string tickey_type { get; set; }

        public string ch_dishno { get; set; }

        public string vch_spec { get; set; }

        public decimal num_amt { get; set; }

        public DateTime dt_begin { get; set; }

        public DateTime dt_end { get; set; }

        public string ch_payno { get; set; }

        public string ch_branchno { get; set; }

        public string ch_flag { get; set; }

        public string ch_type { get; set; }

        public DateTime dt_stime { get; set; }

        public DateTime dt_etime { get; set; }

        public string vch_describe { get; set; }

        public string ch_origin { get; set; }

        public int int_id { get; set; }

        public decimal num_buyprice { get; set; }

        public string vch_explain { get; set; }

        public string vch_branchs { get; set; }

        public string dish_list { get; set; }

        /// <summary>
        /// 该劵能否使用（为有效
        /// </summary>
        public string ch_state { get; set; }
        
        /// <summary>
        /// Kept as a string beside the DateTime date fields, so it is not checked as a date.
        /// </summary>
        public string useorlimitdate { get; set; }
    }
}
