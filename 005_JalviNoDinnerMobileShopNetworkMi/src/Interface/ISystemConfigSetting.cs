using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using System.Collections.Generic;
using System.Data;
namespace JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface
{
    /// <summary>
    /// 系统配置
    /// </summary>
    public interface ISystemConfigSetting:IBaseBusiness
    {
        void Test(string value);

        #region 系统设置
        /// <summary>
        /// 获取P2D配置
        /// </summary>
        /// <returns></returns>
        string GetConfigInfo();

        /// <summary>
        /// 保存系统配置
        /// </summary>
        /// <param name="config"></param>
        /// <returns></returns>
        APIResult SaveConfig(string config);

        /// <summary>
        /// Enables or disables a device. enableValue is passed as a string.
        /// </summary>
        APIResult EnableDevice(string deviceId,string enableValue);

        /// <summary>
        /// 维护IPAD设备登记信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        APIResult UpdateIpadInfo(string info);

        /// <summary>
        /// 删除IPAD设备登记信息
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        APIResult DeleteIpadInfo(string info);

        #endregion

        #region 连接配置

        /// <summary>
        /// 检查注册码
        /// </summary>
        /// <param name="type"></param>
        /// <param name="strRegPad"></param>
        /// <param name="lockSerialNo"></param>
        /// <returns></returns>
        APIResult CheckRegCode(int type, string strRegPad, string lockSerialNo);

        /// <summary>
        /// 保存IPAD连接数
        /// </summary>
        /// <param name="regIPadQty"></param>
        /// <param name="strRegPad"></param>
        /// <param name="lockNo"></param>
        /// <returns></returns>
        APIResult SaveIPadConnectionCount(int regIPadQty, string strRegPad, string lockNo);

        /// <summary>
        /// 保存系统连接数
        /// </summary>
        /// <param name="regQty"></param>
        /// <param name="strRegPhone"></param>
        /// <param name="lockNo"></param>
        /// <returns></returns>
        APIResult SaveSystemConnectionCount(int regQty, string strRegPhone, string lockNo);

        /// <summary>
        /// 删除注册的Pos点菜宝数量
        /// </summary>
        APIResult DeletePosRegist(string lockNo);

        /// <summary>
        /// 删除注册的Pad数量
        /// </summary>
        APIResult DeleteIPadRegist(string lockNo);

        /// <summary>
        /// Returns lock information as a plain list of strings, not an APIResult.
        /// </summary>
        List<string> DoGetLockInfo();

        /// <summary>
        /// 生产 移动点菜宝客户端注册码
        /// </summary>
        /// <param name="lockNo"></param>
        /// <returns></returns>
        APIResult GetMobilePosRegistCode(string lockNo);

        /// <summary>
        /// 生成IPAD客户端注册码
        /// </summary>
        /// <param name="lockNo"></param>
        /// <returns></returns>
        APIResult GetIPadRegistCode(string lockNo);

        #endregion

        #region 菜谱控制
        /// <summary>
        /// Dish series for one device and display mode, returned as a plain list. It pairs with
        /// SetDeviceDownloadDishSeries, which saves that list.
        /// </summary>
        List<DishSeriesModel> GetDownloadDishSeries(DishSeriesDisplayMode displayMode, string deviceId);

        /// <summary>
        /// 保存终端下载的菜品序列
        /// </summary>
        /// <param name="list"></param>
        /// <param name="displayMode"></param>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        bool SetDeviceDownloadDishSeries(IList<DishSeriesModel> list, DishSeriesDisplayMode displayMode, string deviceId);

        /// <summary>
        /// 获取已保存的选中的菜品序列
        /// </summary>
        /// <param name="deviceId"></param>
        /// <returns></returns>
        IList<DishSeriesModel> LoadDeviceDisplayedDishSeries(string deviceId);
        #endregion

        #region 营业配置相关
        /// <summary>
        /// 查询付款方式配置
        /// </summary>
        /// <returns></returns>
        DataTable GetPayModelTable();
        #endregion
    }
}
