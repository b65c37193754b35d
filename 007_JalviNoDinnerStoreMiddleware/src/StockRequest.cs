/*
 * Stock warning query adding serachtype and categoryId filter strings to RequestBase.
 */
namespace JalviNo.Dinner.Store.Middleware
{
    /// <summary>
    /// 库存预警参数
    /// </summary>
    public class StockRequest:RequestBase
    {
        public string serachtype { get; set; }
        public string categoryId { get; set; }
    }
}
