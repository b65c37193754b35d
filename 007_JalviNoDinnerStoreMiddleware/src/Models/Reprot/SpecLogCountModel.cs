namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    /// <summary>
    /// Counts of special operations over a report period, one count per kind of operation.
    /// </summary>
    public class SpecLogCountModel
    {
        /// <summary>
        /// 退菜数量
        /// </summary>
        public int DelDishCount { get; set; }

        /// <summary>
        /// 退款数量
        /// </summary>
        public int RefundCount { get; set; }

        /// <summary>
        /// 折扣数量
        /// </summary>
        public int DiscountCount { get; set; }

        /// <summary>
        /// 打赏数量
        /// </summary>
        public int RewardCount { get; set; }

        /// <summary>
        ///  抹零数量
        /// </summary>
        public int OddCount { get; set; }

        /// <summary>
        /// 作废单数量
        /// </summary>
        public int DelOrderCount { get; set; }

        /// <summary>
        /// 改价单数量
        /// </summary>
        public int MakeOrderCount { get; set; }

        public int DelNullCount { get; set; }


        /// <summary>
        /// 赠菜
        /// </summary>
        public int FreeCount { get; set; }

        /// <summary>
        /// 付款后打赏
        /// </summary>
        public int DisRewardCount { get; set; }
    }
}
