using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;

namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// Base-data downloads. Every method is generic and constrained to
    /// Request&lt;DefaultRequest&gt;, so callers pass that request type or a subtype of it.
    /// </summary>
    public interface IDownloadBaseData : IBaseBusiness
    {
        /// <summary>
        /// 下载内容或配置信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetPrintProject<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取餐位信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetTables<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取菜品信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetDishs<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取推力菜
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetSuits<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 营业参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetPayConfig<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取茶位费
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetTeaFee<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取环境行为
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetPublicBehaviors<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取识别
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetShiBie<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取餐位信息类型
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetTableType<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取餐位信息区域
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetTableArea<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取厨打分单
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetMaterialSeries<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取牌号信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetPaihaoTypes<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取权限配置
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetPermission<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取默认仓库等信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetWarehouseInfo<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取营销机构
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetMarketers<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取菜品分类
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetDishTypes<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取就餐方式
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetEatWays<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 下载桌位拼台信息
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetShareTableWayInfo<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 下载桌位类型增量数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetTableTypeIncrement<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 下载桌位增量数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetTablesIncrement<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 下载菜品类型增量数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetDishTypeIncrement<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 下载菜品增量数据
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetDishesIncrement<T>(T param) where T : Request<DefaultRequest>;
    }
}
