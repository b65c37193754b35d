namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// 桌台信息
    /// </summary>
    public class TableInfo
    {
        /// <summary>
        /// 桌台区域
        /// </summary>
        public string AreaId { get; set; }
        /// <summary>
        /// 桌台区域
        /// </summary>
        public string AreaName { get; set; }
        /// <summary>
        /// 桌号名称
        /// </summary>
        public string TableName { get; set; }
        /// <summary>
        /// 桌号编码
        /// </summary>
        public string TableNo { get; set; }
        /// <summary>
        /// 应收
        /// </summary>
        public decimal Receivable { get; set; }
        /// <summary>
        /// ConsumerCount is decimal, so a head count arrives as a decimal value and must be
        /// converted before it is used as an int.
        /// </summary>
        public decimal ConsumerCount { get; set; }
        /// <summary>
        /// 桌台使用状态
        /// </summary>
        public string UseState { get; set; }
    }
}
