/*
 * Dapper.Contrib entity whose property names are used as column names exactly as written, so
 * renaming creted or order_cache changes the column used.
 */
namespace JalviNo.Dinner.Store.Middleware.Models
{
    using Dapper.Contrib.Extensions;
    using System;

    /// <summary>
    /// 订单打印标记
    /// </summary>
    [Table("yunx_store_orders_log")]
    public class YunxStoreOrdersLog
    {
        public string order_cache { get; set; }

        [Key]
        public long Id { get; set; }
        public string orderId { get; set; }
        public DateTime creted { get; set; }
        public int times { get; set; }
        public int state { get; set; }
    }
}
