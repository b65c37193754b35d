/*
 * Two request bodies on RequestBase. MobileCommonRequest adds shopid, additemcode, operid, begin,
 * end, seriesno and typeno strings plus an int count, while MobileDishRequest carries one
 * Models.Dish.
 */
namespace JalviNo.Dinner.Store.Middleware
{
    public class MobileCommonRequest : RequestBase
    {
        public string shopid { get; set; }
        public string additemcode { get; set; }
        public string operid { get; set; }
        public string begin { get; set; }
        public string end { get; set; }
        public int count { get; set; }
        public string seriesno { get; set; }
        public string typeno { get; set; }
    }
    /// <summary>
    /// 菜品参数
    /// </summary>
    public class MobileDishRequest: RequestBase
    {
        public  Models.Dish Dishs { get; set; }
    }

}
