/*
 * Dapper.Contrib entity for the yunx_store_orders_map table. Each row ties one print job,
 * identified by device_id and printId, to an order. It keeps a state of 0, 1 or 2 and a failure
 * reason. logId points to the log record that holds the rest of the notes.
 */
namespace JalviNo.Dinner.Store.Middleware.Models
{
    using Dapper.Contrib.Extensions;
    using System;

    [Table("yunx_store_orders_map")]
    public class YunxStoreOrdersMap
    {
        [Key]
        public long Id { get; set; }
        /// <summary>
        /// Nullable, so an unset time is written as NULL rather than DateTime.MinValue.
        /// </summary>
        public DateTime? created { get; set; }
        /// <summary>
        /// 打印机设备编号
        /// </summary>							
        public long device_id { get; set; }
        /// <summary>
        /// 打印的序列号
        /// </summary>							
        public string printId { get; set; }
        /// <summary>
        /// 订单主键ID
        /// </summary>							
        public string orderId { get; set; }
        /// <summary>
        /// 日志ID记录，备注信息需从记录中查询填补
        /// </summary>							
        public long logId { get; set; }
        /// <summary>
        /// 此次打印状态(0：等待打印，1：打印成功，2：打印失败)
        /// </summary>							
        public int state { get; set; }
        /// <summary>
        /// 打印失败原因
        /// </summary>							
        public string get_reason { get; set; }
    }
}
