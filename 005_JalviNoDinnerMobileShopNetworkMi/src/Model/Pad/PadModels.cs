using System.Collections.Generic;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.Pad
{
    /// <summary>A row of the dish download: category "1" a big category, "0" a small one, blank a dish.</summary>
    public class PageDishModel
    {
        public string ID { get; set; }
        public string Code { get; set; }
        public string Type { get; set; }
        public string TypeNo { get; set; }
        public string category { get; set; }
        public string seriesno { get; set; }
        public string seriesname { get; set; }
        public string Name { get; set; }
        public string piny { get; set; }
        public string DishSpec { get; set; }
        public decimal? Price { get; set; }
        public decimal? OldPrice { get; set; }
        public string SaleOut { get; set; }
        public decimal? WarnCount { get; set; }
        public string DiscountInfo { get; set; }
        public string Promotions { get; set; }
        public string bind_table_typenos { get; set; }
        public List<SpecModel> Spec { get; set; }
        /// <summary>When the row last changed; the handheld sends it back as the TimeStamp of its next incremental download.</summary>
        public System.DateTime? DBVersion { get; set; }
    }

    /// <summary>One spec (size) of a dish.</summary>
    public class SpecModel
    {
        public string Name { get; set; }
        public decimal? Price { get; set; }
        public decimal? OldPrice { get; set; }
        public string SaleOut { get; set; }
        public decimal? WarnCount { get; set; }
        public string DiscountInfo { get; set; }
        public string Promotions { get; set; }
        public string bind_table_typenos { get; set; }
    }

    /// <summary>One page of the pad menu: a layout (MenuType) and the dishes on it.</summary>
    public class MenuPageModel
    {
        public string MenuType { get; set; }
        public string DishSeriesNo { get; set; }
        public string DishSeriesName { get; set; }
        public string DishTypeNo { get; set; }
        public string DishTypeName { get; set; }
        public List<PageDishModel> Items { get; set; }
        public int PageNumber { get; set; }
    }

    /// <summary>The layout ("1" to "12") the cloud sets for a dish category.</summary>
    public class PadDishMenuTemplate
    {
        public string MenuType { get; set; }
        public string DishCategoryId { get; set; }
    }

    /// <summary>A guest's feedback on a meal, handed on to the order service.</summary>
    public class DiningFeedbackInfo
    {
    }
}
