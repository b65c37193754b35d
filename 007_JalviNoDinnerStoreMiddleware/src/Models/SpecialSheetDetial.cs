/*
 * Pairs a dish ID with the special price set for it.
 */
namespace JalviNo.Dinner.Store.Middleware.Models
{
    public class SpecialSheetDetial
    {
        public string DishId { get; set; }
        public decimal SpecialPrice { get; set; }
    }
}
