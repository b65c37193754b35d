namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// Has the same shape as RequestBase, minus OpenId, in the Models namespace.
    /// </summary>
    public class BaseRequest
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
        /// <summary>
        /// 动态id
        /// </summary>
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
        /// 是否提交
        /// </summary>
        public string DoType { get; set; }
        /// <summary>
        /// 时间格式字符串
        /// </summary>
        public string TimeStr { get; set; }
    }
}
