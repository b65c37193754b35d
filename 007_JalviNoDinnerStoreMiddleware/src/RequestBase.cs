namespace JalviNo.Dinner.Store.Middleware
{
    /// <summary>
    /// Common fields shared by back-office requests; subclasses add their own. Values arrive as
    /// strings and are not checked here.
    /// </summary>
    public class RequestBase
    {
        /// <summary>
        /// 操作人ID
        /// </summary>
        public string operid { get; set; }
        /// <summary>
        /// 门店编号
        /// </summary>
        public string branchno { get; set; }
        /// <summary>
        /// 用户验证token唯一登录标识
        /// </summary>
        public string token { get; set; }
        /// <summary>
        /// 租户ID
        /// </summary>
        public string tenantId { get; set; }
        public string dishId { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public string StartDate { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public string EndDate { get; set; }
        /// <summary>
        /// 主键
        /// </summary>
        public string MasterId { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string Type { get; set; }
        /// <summary>
        /// Operation selector whose accepted values are decided by the receiving service.
        /// </summary>
        public string DoType { get; set; }
        /// <summary>
        /// 时间格式字符串
        /// </summary>
        public string TimeStr { get; set; }
        /// <summary>
        /// 用户标识
        /// </summary>
        public string OpenId { get; set; }
    }
}
