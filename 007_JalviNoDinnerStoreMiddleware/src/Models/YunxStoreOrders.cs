namespace JalviNo.Dinner.Store.Middleware.Models
{
    using Dapper.Contrib.Extensions;
    using System;

    /// <summary>
    /// 订单打印记录主表
    /// </summary>
    [Table("yunx_store_orders")]
    public class YunxStoreOrders
    {

        /// <summary>
        /// 添加时间
        /// </summary>							
        public DateTime? created { get; set; }
        /// <summary>
        /// Id is the generated key. orderId is the source order's id held as text, and it is
        /// separate from Id. print_times starts at 0 for a new row unless set.
        /// </summary>
        [Key]
        public long Id { get; set; }
        /// <summary>
        /// 商户id
        /// </summary>							
        public string shopId { get; set; }
        /// <summary>
        /// 门店id
        /// </summary>							
        public string branchId { get; set; }
        /// <summary>
        /// 订单来源
        /// </summary>							
        public int source { get; set; }
        /// <summary>
        /// 订单来源id
        /// </summary>							
        public string orderId { get; set; }
        /// <summary>
        /// 打印次数
        /// </summary>							
        public int print_times { get; set; }
    }
}
