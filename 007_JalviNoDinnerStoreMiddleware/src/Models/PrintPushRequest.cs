namespace JalviNo.Dinner.Store.Middleware.Models
{
    public class PrintPushRequest
    {
        public string tenantId { get; set; }//租户信息

        public string branchId { get; set; }//门店信息

        /// <summary>
        /// An unset source reads 0, which matches none of the listed sources.
        /// </summary>
        public int source { get; set; }// 订单来源  1 外卖来源   2 堂食来源 3服务器来源

        public string orderId { get; set; }
    }
}
