namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// CurrentQty is int, so stock is held in whole units. Zero and negative values are kept as
    /// given.
    /// </summary>
    public class WarnModel
    {
        /// <summary>
        /// 估清ID
        /// </summary>
        public string ItemId { get; set; }
        /// <summary>
        /// 当前库存
        /// </summary>
        public int CurrentQty { get; set; }
    }
}
