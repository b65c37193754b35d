using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Model;

namespace JalviNo.Dinner.SocketMiddleware.Interface
{
    /// <summary>
    /// Contract for shop-side settings: queue numbers, takeaway pickup points and short codes,
    /// invoice lookup and group-buy settings. Every member returns an APIResult.
    /// </summary>
    public interface IShopConfigService : ISocketServiceBase
    {
        /// <summary>
        /// 检查今日排号数据
        /// </summary>
        APIResult ShopCheck(string billno = null, string tableno = null);
        /// <summary>
        /// 排号查询
        /// </summary>
        APIResult PaiHaoQuery(string typeno, string number);
        /// <summary>
        /// 执行排号
        /// </summary>
        /// <param name="typeno"></param>
        /// <param name="sxid"></param>
        /// <returns></returns>
        APIResult PaiHao(string typeno, string sxid, string memberno, string moblie, int persernum);


        #region 外卖配置

        /// <summary>
        /// 添加自取点、网址短码设置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        APIResult AddWMFixedAddressQrcode(t_wm_fixed_address_qrcode model);

        /// <summary> 
        /// 暂停自取点/短码功能
        /// </summary>
        /// <param name="code">短码</param>
        /// <param name="stopflag">是否停用（0否，1是）</param>
        /// <returns></returns>
        APIResult StopWMFixedAddressQrcode(string code, bool stopflag);

        /// <summary>
        /// 获取DogId
        /// </summary>
        /// <returns></returns>
        APIResult GetDogId();

        /// <summary>
        /// 获取发票填开账单
        /// </summary>
        /// <returns></returns>
        APIResult GetInvoiceSupplementRestaurantOrder(string orderno);
        #endregion

        /// <summary>
        /// 获取门店下美团设置
        /// </summary>
        /// <param name="branchno"></param>
        /// <returns></returns>
        APIResult GetMeiTuan(string branchno);

        /// <summary>
        /// 根据美团团购组带系的商品编号获取菜品关联
        /// </summary>
        /// <param name="dealId"></param>
        /// <returns></returns>
        APIResult GetMeiTuanDishes(string dealId);
    }
}
