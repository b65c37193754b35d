namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// Holds the spec fields of DishSpec without Id and DishId.
    /// </summary>
    public class SpecTmp
    {
        /// <summary>
        /// 菜式规格ID
        /// </summary>
        public string SpecId { get; set; }
        /// <summary>
        /// 规格FK
        /// </summary>
        public string SpecName { get; set; }
        /// <summary>
        /// 加价
        /// </summary>
        public decimal AddPrice { get; set; }
    }
}
