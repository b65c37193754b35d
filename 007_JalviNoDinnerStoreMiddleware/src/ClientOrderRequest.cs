namespace JalviNo.Dinner.Store.Middleware
{
    /// <summary>
    /// 请求订单参数
    /// </summary>
    public class ClientOrderRequest
    {
        /// <summary>
        /// Order search scope and paging; PageIndex and PageSize are 0 when omitted.
        /// </summary>
        public string TenantId { set; get; }
        public string Branchno { set; get; }
        //查询关键字
        public string SerchFilter { set; get; }
        //订单状态
        public string State { get; set; }
        /// <summary>
        /// 订单查询类型
        /// </summary>
        public string SerchType { get; set; }
        /// <summary>
        /// 操作id
        /// </summary>
        public string OperId { set; get; }
        /// <summary>
        /// 用户标识
        /// </summary>
        public string OpenId { set; get; }
        /// <summary>
        /// 页码
        /// </summary>
        public int PageIndex { get; set; }
        /// <summary>
        /// 每页数量
        /// </summary>
        public int PageSize { set; get; }
        /// <summary>
        /// 门店名称
        /// </summary>
        public string BranchName { set; get; }
        /// <summary>
        /// 下单时间开始时间
        /// </summary>
        public string BeginDate { set; get; }
        /// <summary>
        /// 下单结束时间 
        /// </summary>
        public string EndDate { set; get; }
        /// <summary>
        /// 操作返回类型
        /// </summary>
        public string opt { set; get; }
    }
    /// <summary>
    /// 未处理异常交易请求参数
    /// </summary>
    public class Wct3ExceptionOrderRequest
    {
        /// <summary>
        /// 查询关键字
        /// </summary>
        public string SerchFilter { get; set; }
        /// <summary>
        /// 租户id
        /// </summary>
        public string TenantId { get; set; }
        /// <summary>
        /// 门店id
        /// </summary>
        public string Branchno { set; get; }
        /// <summary>
        /// 订单号
        /// </summary>
        public string Billno { set; get; }
        /// <summary>
        /// 扫码标识
        /// </summary>
        public string Key { set; get; }
        /// <summary>
        /// 支付流水号
        /// </summary>
        public string PayNo { set; get; }
        /// <summary>
        /// 支付渠道交易流水号
        /// </summary>
        public string TradeNo { set; get; }
        /// <summary>
        /// 订单金额
        /// </summary>
        public decimal Cost { set; get; }
    }

}
