using System.Collections.Generic;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Model;



namespace JalviNo.Dinner.SocketMiddleware.Interface
{
    /// <summary>
    /// Contract that reads local store, menu, promotion and table data for upload. Most members
    /// return plain lists or models, not APIResult, so failures are not reported through a result
    /// code.
    /// </summary>
    public interface IUploadDataService : ISocketServiceBase
    {
        /// <summary>
        /// 门店资料
        /// </summary>
        /// <returns></returns>
        BranchInfo GetBranchInfo();

        /// <summary>    
        /// 菜品信息
        /// </summary>
        /// <returns></returns>
        List<ItemInfo> GetItemInfo();

        /// <summary>    
        /// 菜品信息(获取全部菜品,不判断ch_flag等任何信息)
        /// </summary>
        /// <returns></returns>
        List<ItemInfo> GetItemInfo_ALl();

        /// <summary>    
        /// 菜品操作方法
        /// </summary>
        /// <returns></returns>
        List<ItemOperationMethod> GetItemOperationMethod();

        /// <summary>    
        /// 菜品促销明细
        /// </summary>
        /// <returns></returns>
        List<ItemPromotionDetail> GetItemPromotionDetail();

        /// <summary>    
        /// 菜品促销单头
        /// </summary>
        /// <returns></returns>
        List<ItemPromotionMaster> GetItemPromotionMaster();

        /// <summary>    
        /// 设置改变特价
        /// </summary>
        /// <returns></returns>
        List<ItemSpecialPrice> GetItemSpecialPrice();

        /// <summary>    
        /// 设置沽清
        /// </summary>
        /// <returns></returns>
        void SetItemWarnState(int flowId);

        /// <summary>    
        /// 套菜信息
        /// </summary>
        /// <returns></returns>
        List<ItemInfo> GetItemSuit();

        /// <summary>    
        /// 菜品类别
        /// </summary>
        /// <returns></returns>
        List<ItemType> GetItemType();

        /// <summary>    
        /// 菜品沽清信息
        /// </summary>
        /// <returns></returns>
        List<ItemWarn> GetItemWarn();

        /// <summary>    
        /// 促销基本信息
        /// </summary>
        /// <returns></returns>
        List<Promotion> GetPromotion();

        /// <summary>    
        /// 可用的促销单分类
        /// </summary>
        /// <returns></returns>
        List<PromotionOmType> GetPromotionOmType();

        /// <summary>    
        /// 促销属性说明
        /// </summary>
        /// <returns></returns>
        List<PromotionPro> GetPromotionPro();

        /// <summary>    
        /// 台号信息
        /// </summary>
        /// <returns></returns>
        List<TableInfo> GetTableInfo();

        /// <summary>    
        /// 台号类型
        /// </summary>
        /// <returns></returns>
        List<TableType> GetTableType();

        /// <summary>
        /// Applies the pending dish price flow. The two members that follow check for pending price
        /// changes and execute them.
        /// </summary>
        void DishPriceFlowEffect();
        /// <summary>
        /// 获取是否有改价数据
        /// </summary>
        /// <returns></returns>
        bool GetHavePriceEffect();
        /// <summary>
        /// 执行生效
        /// </summary>
        void ExecHavePriceEffect();

        /// <summary>
        /// 微餐厅
        /// </summary>
        /// <returns></returns>
        List<WxSimProductAttrModel> GetWxSimProductAttr();

        /// <summary>
        /// 微餐厅
        /// </summary>
        /// <returns></returns>
        List<WxSimProductCategoryModel> GetWxSimProductCategory();

        /// <summary>
        /// 微餐厅
        /// </summary>
        /// <returns></returns>
        List<WxSimProductSpuModel> GetWxSimProductSpu();

        /// <summary>
        /// Uploads data and reports the outcome as an APIResult, unlike the list getters above.
        /// </summary>
        APIResult UploadJFSCData();
        /// <summary>
        /// 远程上传门店数据，拉取小程序设置  
        /// </summary>
        /// <returns></returns>
        APIResult UploadBranchData();

        /// <summary>
        /// 门店数据
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="vch_begin"></param>
        /// <param name="vch_end"></param>
        /// <returns></returns>
        APIResult SaleDishQuery(string branchno,string vch_begin,string vch_end,string sign,string type);
    }
}
