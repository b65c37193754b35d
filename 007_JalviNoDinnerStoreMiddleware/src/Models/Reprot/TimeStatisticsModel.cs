/*
 * One time bucket: its label in TimeStr and an Item holding the order count and received amount,
 * with Item null unless assigned.
 */
namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    public class TimeStatisticsModel
    {
        public string TimeStr { get; set; }

        public TimeStatisticsDetialModel Item { get; set; }
    }


    public class TimeStatisticsDetialModel
    {

        /// <summary>
        /// 订单数
        /// </summary>
        public int OrderCount { get; set; }

        /// <summary>
        /// 订单实收金额
        /// </summary>
        public decimal ReciveAmt { get; set; }


    }
}
