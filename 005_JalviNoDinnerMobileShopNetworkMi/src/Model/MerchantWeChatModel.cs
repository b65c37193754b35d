/*
 * Two enums: how dish series are displayed (original, custom or cookbook), and a list of product
 * names.
 */
namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Model
{
    public enum DishSeriesDisplayMode
    {
        Original,
        Custom,
        Cookbook
    }

    public enum ProductNames
    {
        星食客3,
        美食家3,
        食通天8,
        星食客3总部,
        美食家云,
        美食家3独立门店,
        汇食客9,
        汇食客9总部,
        美食家烘焙,
        美食家集团版
    }
}
