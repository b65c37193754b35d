namespace EVMETOR.Middleware.Entities.Sys
{
    /// <summary>An operator of the POS (cybr_sys_operator).</summary>
    public class SysOperator
    {
        public string VchOperID { get; set; }
        public string VchOperator { get; set; }
        public string VchPassword { get; set; }
        public string ChModifyTransprice { get; set; }
        public string ChModifyStockprice { get; set; }
        public string DispMaterialPriceFlag { get; set; }
        public string DispInpriceFlag { get; set; }
        public string DisplayTransPrice { get; set; }
    }
}
