namespace JalviNo.Dinner.Store.Services.Common
{
    /// <summary>
    /// 接口
    /// </summary>
    public enum Api
    {
        /// <summary>
        /// Default value, meaning no remote interface was chosen.
        /// </summary>
        None = 0,
        /// <summary>
        /// 官网
        /// </summary>
        WebSite=1,
        /// <summary>
        /// 平台
        /// </summary>
        Platform=2,
        /// <summary>
        /// 供应商
        /// </summary>
        SupplyChain=3
    }
}
