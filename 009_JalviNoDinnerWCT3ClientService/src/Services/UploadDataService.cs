using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Dapper;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Interface;
using JalviNo.Dinner.SocketMiddleware.Model;

namespace JalviNo.Dinner.WCT3.ClientService.Services
{
    /// <summary>
    /// The store data that the helper publishes: at start the branch (t_hq_branch_info) and the dish price
    /// changes that have come due (pr_wct_dish_price_flow_effect). The uploads of the rest were not shipped.
    /// </summary>
    public class UploadDataService : BaseService, IUploadDataService, ISocketServiceBase
    {
        public BranchInfo GetBranchInfo()
        {
            try
            {
                return Conn.Query<BranchInfo>("SELECT ch_branchno AS branch_no, vch_company AS branch_name FROM t_hq_branch_info ORDER BY ch_branchno").FirstOrDefault();
            }
            finally
            {
                Conn.Close();
            }
        }

        public void DishPriceFlowEffect()
        {
            try
            {
                Conn.Execute("pr_wct_dish_price_flow_effect", commandType: CommandType.StoredProcedure);
            }
            finally
            {
                Conn.Close();
            }
        }

        public List<ItemInfo> GetItemInfo() { throw new NotSupportedException(); }
        public List<ItemInfo> GetItemInfo_ALl() { throw new NotSupportedException(); }
        public List<ItemOperationMethod> GetItemOperationMethod() { throw new NotSupportedException(); }
        public List<ItemPromotionDetail> GetItemPromotionDetail() { throw new NotSupportedException(); }
        public List<ItemPromotionMaster> GetItemPromotionMaster() { throw new NotSupportedException(); }
        public List<ItemSpecialPrice> GetItemSpecialPrice() { throw new NotSupportedException(); }
        public void SetItemWarnState(int flowId) { throw new NotSupportedException(); }
        public List<ItemInfo> GetItemSuit() { throw new NotSupportedException(); }
        public List<ItemType> GetItemType() { throw new NotSupportedException(); }
        public List<ItemWarn> GetItemWarn() { throw new NotSupportedException(); }
        public List<Promotion> GetPromotion() { throw new NotSupportedException(); }
        public List<PromotionOmType> GetPromotionOmType() { throw new NotSupportedException(); }
        public List<PromotionPro> GetPromotionPro() { throw new NotSupportedException(); }
        public List<TableInfo> GetTableInfo() { throw new NotSupportedException(); }
        public List<TableType> GetTableType() { throw new NotSupportedException(); }
        public bool GetHavePriceEffect() { throw new NotSupportedException(); }
        public void ExecHavePriceEffect() { throw new NotSupportedException(); }
        public List<WxSimProductAttrModel> GetWxSimProductAttr() { throw new NotSupportedException(); }
        public List<WxSimProductCategoryModel> GetWxSimProductCategory() { throw new NotSupportedException(); }
        public List<WxSimProductSpuModel> GetWxSimProductSpu() { throw new NotSupportedException(); }
        public APIResult UploadJFSCData() { throw new NotSupportedException(); }
        public APIResult UploadBranchData() { throw new NotSupportedException(); }
        public APIResult SaleDishQuery(string branchno, string vch_begin, string vch_end, string sign, string type) { throw new NotSupportedException(); }
    }
}
