namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// 接口类型
    /// </summary>
    public enum ApiType
    {
        /// <summary>
        /// The value 1 is what gets stored or sent; keep it unchanged.
        /// </summary>
        JalvinoPay = 1//三叉戟
    }
}
