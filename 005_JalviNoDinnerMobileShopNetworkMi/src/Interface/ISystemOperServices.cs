using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 系统服务
    /// </summary>
    public interface ISystemOperServices:IBaseBusiness
    {
        /// <summary>
        /// 终端注册
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult Regist<T>(T param) where T : Request<DefaultRequest>;
        /// <summary>
        /// 获取门店列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult GetBranchList<T>(T param) where T : Request<DefaultRequest>;
        
        /// <summary>
        /// 绑定门店
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult BindBranch<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 用户登录
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult Login<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 获取下载列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="param"></param>
        /// <returns></returns>
        APIResult CheckDownloadList<T>(T param) where T : Request<DefaultRequest>;

        /// <summary>
        /// 下单机查询IP
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        APIResult QueryOrderNoticeServerAddress(string uuid, string operId);

    }
}
