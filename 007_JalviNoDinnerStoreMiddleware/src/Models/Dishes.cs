namespace JalviNo.Dinner.Store.Middleware.Models
{
    using System.Collections.Generic;

    /// <summary>
    /// A dish with its price, flags and specs. The yes/no fields are strings here, while DishTmp
    /// holds the same fields as bool, so moving data between the two needs an explicit conversion
    /// of each flag.
    /// </summary>
    public class Dish
    {
        public string Id { get; set; }
        /// <summary>
        /// 菜式编码
        /// </summary>							
        public string Code { get; set; }
        /// <summary>
        /// 菜式名称
        /// </summary>							
        public string Name { get; set; }
        /// <summary>
        /// 菜式记忆码
        /// </summary>							
        public string Mnemonic { get; set; }
        /// <summary>
        /// 计量单位ID
        /// </summary>							
        public string UnitId { get; set; }
        /// <summary>
        /// (1菜0特殊商品4可折扣菜)
        /// </summary>							
        public string CategoryId { get; set; }
        /// <summary>
        /// 菜式类别
        /// </summary>							
        public string ItemType { get; set; }
        /// <summary>
        /// 调整后菜式价格
        /// </summary>							
        public decimal Price { get; set; }

        /// <summary>
        /// VipPrice is text even though Price is decimal, so it must be parsed before it is
        /// compared with or added to Price. An empty or null value gives no number to parse.
        /// </summary>
        public string VipPrice { get; set; }
        /// <summary>
        /// 备用字段
        /// </summary>							
        public decimal StockQty { get; set; }
        /// <summary>
        /// 备用字段
        /// </summary>							
        public string Description { get; set; }
        /// <summary>
        /// 当前菜式项目类型(1-菜式；2-特殊商品)是否在菜单中显示(0-不显示；1-显示) 备用
        /// </summary>							
        public string Status { get; set; }
        /// <summary>
        /// 标签打印是否打开
        /// </summary>							
        public string LabelPrintOpened { get; set; }
        /// <summary>
        /// 是否打折，0-不打折，1-打折
        /// </summary>							
        public string Discounted { get; set; }
        /// <summary>
        /// 是否订货沽清显示
        /// </summary>							
        public string OrderDisplay { get; set; }
        /// <summary>
        /// 是否称重
        /// </summary>							
        public string Weighted { get; set; }
        /// <summary>
        /// 分摊品项
        /// </summary>							
        public string AutoOffset { get; set; }
        /// <summary>
        /// 当前价格是否货时价
        /// </summary>							
        public string IsCurrentPrice { get; set; }
        /// <summary>
        /// 菜单图片存储地址
        /// </summary>							
        public string ImagePath { get; set; }
        /// <summary>
        /// 厨房打印机名称
        /// </summary>							
        public string KitchenName { get; set; }
        /// <summary>
        /// 厨房打印方案自动编号
        /// </summary>							
        public string KitchenNo { get; set; }

        /// <summary>
        /// 菜式规格集合
        /// </summary>
        public List<DishSpec> DishSpecs { get; set; }
    }

    /// <summary>
    /// One spec of a dish. DishId ties the row back to Dish.Id, and AddPrice is a decimal that
    /// reads 0 when it is not given.
    /// </summary>
    public class DishSpec
    {
        public string Id { get; set; }
        /// <summary>
        /// 菜式规格ID
        /// </summary>
        public string SpecId { get; set; }
        /// <summary>
        /// 规格FK
        /// </summary>
        public string SpecName { get; set; }
        /// <summary>
        /// 品项FK
        /// </summary>
        public string DishId { get; set; }
        /// <summary>
        /// 加价
        /// </summary>
        public decimal AddPrice { get; set; }
    }

    /// <summary>
    /// Has the same fields in the same order as Dish, but Status through IsCurrentPrice are bool.
    /// Keep the two property lists matched when adding a field to either class.
    /// </summary>
    public class DishTmp
    {
        public string Id { get; set; }
        /// <summary>
        /// 菜式编码
        /// </summary>							
        public string Code { get; set; }
        /// <summary>
        /// 菜式名称
        /// </summary>							
        public string Name { get; set; }
        /// <summary>
        /// 菜式记忆码
        /// </summary>							
        public string Mnemonic { get; set; }
        /// <summary>
        /// 计量单位ID
        /// </summary>							
        public string UnitId { get; set; }
        /// <summary>
        /// (1菜0特殊商品4可折扣菜)
        /// </summary>							
        public string CategoryId { get; set; }
        /// <summary>
        /// 菜式类别
        /// </summary>							
        public string ItemType { get; set; }
        /// <summary>
        /// 调整后菜式价格
        /// </summary>							
        public decimal Price { get; set; }

        /// <summary>
        /// Only the flag fields change type here; VipPrice stays a string, as it is in Dish.
        /// </summary>
        public string VipPrice { get; set; }
        /// <summary>
        /// 备用字段
        /// </summary>							
        public decimal StockQty { get; set; }
        /// <summary>
        /// 备用字段
        /// </summary>							
        public string Description { get; set; }
        /// <summary>
        /// 当前菜式项目类型(1-菜式；2-特殊商品)是否在菜单中显示(0-不显示；1-显示) 备用
        /// </summary>							
        public bool Status { get; set; }
        /// <summary>
        /// 标签打印是否打开
        /// </summary>							
        public bool LabelPrintOpened { get; set; }
        /// <summary>
        /// 是否打折，0-不打折，1-打折
        /// </summary>							
        public bool Discounted { get; set; }
        /// <summary>
        /// 是否订货沽清显示
        /// </summary>							
        public bool OrderDisplay { get; set; }
        /// <summary>
        /// 是否称重
        /// </summary>							
        public bool Weighted { get; set; }
        /// <summary>
        /// 分摊品项
        /// </summary>							
        public bool AutoOffset { get; set; }
        /// <summary>
        /// 当前价格是否货时价
        /// </summary>							
        public bool IsCurrentPrice { get; set; }
        /// <summary>
        /// 菜单图片存储地址
        /// </summary>							
        public string ImagePath { get; set; }
        /// <summary>
        /// 厨房打印机名称
        /// </summary>							
        public string KitchenName { get; set; }
        /// <summary>
        /// 厨房打印方案自动编号
        /// </summary>							
        public string KitchenNo { get; set; }

        /// <summary>
        /// 菜式规格集合
        /// </summary>
        public List<DishSpec> DishSpecs { get; set; }
    }

    /// <summary>
    /// Names a kitchen print scheme for one store. TenantId and BranchId are strings here, while
    /// the device table holds them as numbers.
    /// </summary>
    public class DishPrint
    {
        /// <summary>
        /// 方案编码
        /// </summary>
        public string KitPrintSchemeNo { get; set; }
        /// <summary>
        /// 方案名称
        /// </summary>
        public string KitPrintSchemeName { get; set; }
        /// <summary>
        /// 租户ID
        /// </summary>
        public string TenantId { get; set; }
        /// <summary>
        /// 门店ID
        /// </summary>
        public string BranchId { get; set; }
    }

}
