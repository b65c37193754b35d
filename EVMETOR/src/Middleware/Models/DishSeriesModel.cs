namespace EVMETOR.Middleware.Models.BaseData
{
    /// <summary>A dish series (cybr_bt_dish_series) as the base-data queries return it.</summary>
    public class DishSeriesModel
    {
        public string ChSeriesno { get; set; }
        public string VchSeriesname { get; set; }
        public string ParentNo { get; set; }
        public string LablePrint { get; set; }
        public string TokenFlag { get; set; }
        public string VchPicname { get; set; }
        public string DzqFlag { get; set; }
        public string MPFlag { get; set; }
    }
}
