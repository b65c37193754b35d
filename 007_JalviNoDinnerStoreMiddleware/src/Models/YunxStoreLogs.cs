namespace JalviNo.Dinner.Store.Middleware.Models
{
    using Dapper.Contrib.Extensions;
    using System;

    /// <summary>
    /// 打印回调日志
    /// </summary>
    [Table("yunx_store_logs")]
    public class YunxStoreLogs
    {
        /// <summary>
        /// Id is the generated key and is left out of inserts. device_id is a long, the same type
        /// as YunxStoreDevices.Id. The int fields opt_type, status and is_read read 0 when not set.
        /// </summary>
        [Key]
        public long Id { get; set; }
        /// <summary>
        /// 添加时间
        /// </summary>							
        public DateTime? created { get; set; }
        /// <summary>
        /// 打印机设备id
        /// </summary>							
        public long device_id { get; set; }
        /// <summary>
        /// 回调日志
        /// </summary>							
        public string memo { get; set; }
        /// <summary>
        /// 日志的状态（机补单日志、回调日志等）
        /// </summary>							
        public int opt_type { get; set; }
        /// <summary>
        /// 订单id
        /// </summary>							
        public string orderId { get; set; }
        /// <summary>
        /// 打印序列号
        /// </summary>							
        public string printId { get; set; }
        /// <summary>
        /// 打印的状态
        /// </summary>							
        public int status { get; set; }
        /// <summary>
        /// 日志是否已读
        /// </summary>							
        public int is_read { get; set; }
    }
}
