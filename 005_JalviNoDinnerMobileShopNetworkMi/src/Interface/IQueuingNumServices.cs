namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 排号业务相关
    /// </summary>
    public interface IQueuingNumServices : IBaseBusiness
    {
        /// <summary>
        /// 查询排号列表
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableType"></param>
        /// <returns></returns>
        APIResult QuerQueuingList(string uuid, string tableType);
        /// <summary>
        /// 获取排号
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="phone">手机号</param>
        /// <param name="memberNo">会员卡号</param>
        /// <param name="presonNum">人数</param>
        /// <returns></returns>
        APIResult TakeQueuing(string uuid, string phone, string memberNo, string presonNum);
        /// <summary>
        /// 叫号
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="tableType"></param>
        /// <param name="cellNo"></param>
        /// <returns></returns>
        APIResult CallQueuing(string uuid, string tableType, string cellNo);
        /// <summary>
        /// 直接开台
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="cellNo"></param>
        /// <param name="tableNo"></param>
        /// <param name="presonNum"></param>
        /// <returns></returns>
        APIResult OpernTableToQueuing(string uuid, string cellNo, string tableNo, int presonNum, string operId);
        /// <summary>
        /// 开台-排号
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="billno"></param>
        /// <param name="cellNo"></param>
        /// <param name="tableNo"></param>
        /// <param name="presonNum"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        APIResult OpenTableToQueuingNew(string uuid, string billno, string cellNo, string tableNo, int presonNum, string operId);
        /// <summary>
        /// 过号
        /// </summary>
        /// <param name="uuid"></param>
        /// <param name="cellNo"></param>
        /// <returns></returns>
        APIResult PassQueuing(string uuid, string cellNo);
        /// <summary>
        /// 打印排号
        /// </summary>
        /// <param name="quequeno"></param>
        /// <returns></returns>
        APIResult PrintNo(string quequeno);

        /// <summary>
        /// 查询未取菜列表
        /// </summary>
        /// <param name="minutes"></param>
        /// <returns></returns>
        APIResult QueryNotPickUpData(int minutes);
        /// <summary>
        /// 查询已取菜列表
        /// </summary>
        /// <param name="minutes"></param>
        /// <returns></returns>
        APIResult QueryPickedUpData(int minutes);
        /// <summary>
        /// 叫号
        /// </summary>
        /// <param name="bill_no"></param>
        /// <param name="table_no"></param>
        /// <param name="getfoodno"></param>
        /// <returns></returns>
        APIResult CallToPickUp(string bill_no, string table_no, string getfoodno);
        /// <summary>
        /// 已取菜
        /// </summary>
        /// <param name="bill_no"></param>
        /// <param name="table_no"></param>
        /// <param name="getfoodno"></param>
        /// <returns></returns>
        APIResult PickedUpMeal(string bill_no, string table_no, string getfoodno);
    }
}
