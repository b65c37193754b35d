using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Dapper;
using JALVINO.BCP;
using JalviNo.Dinner.SocketMiddleware.Interface;
using JalviNo.Dinner.SocketMiddleware.Model;
using JalviNo.Dinner.WCT3.ClientMiddleWare;
using Newtonsoft.Json;

namespace JalviNo.Dinner.WCT3.ClientService.Services
{
    /// <summary>
    /// The store data that the helper publishes: at start the branch (t_hq_branch_info) and the dish price
    /// changes that have come due (pr_wct_dish_price_flow_effect); on upload the branch with its dishes, set meals,
    /// dish types, tables and table types (WCT3 api/upload/branchdata), and the dish types with every dish for the
    /// points mall (api/upload/jfscdata). The promotions and the WeChat mini-shop products were not shipped.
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

        const string Dishes = "SELECT ch_dishno, vch_dishname, ch_typeno, vch_spec, num_price1, ch_suitflag, ch_stopflag FROM cybr_bt_dish ";

        public List<ItemInfo> GetItemInfo() { return List<ItemInfo>(Dishes + "WHERE ch_stopflag = 'N' AND ch_suitflag = 'N' ORDER BY ch_dishno"); }
        public List<ItemInfo> GetItemInfo_ALl() { return List<ItemInfo>(Dishes + "ORDER BY ch_dishno"); }
        public List<ItemInfo> GetItemSuit() { return List<ItemInfo>(Dishes + "WHERE ch_stopflag = 'N' AND ch_suitflag = 'Y' ORDER BY ch_dishno"); }
        public List<ItemType> GetItemType() { return List<ItemType>("SELECT ch_typeno, vch_typename FROM cybr_bt_dish_type ORDER BY ch_typeno"); }
        public List<TableType> GetTableType() { return List<TableType>("SELECT ch_typeno, vch_typename FROM cybr_bt_table_type ORDER BY ch_typeno"); }
        public List<TableInfo> GetTableInfo()
        {
            return List<TableInfo>("SELECT ch_tableno, vch_tablename, ch_typeno, ch_areano, int_person FROM cybr_bt_table WHERE ch_stopflag = 'N' ORDER BY ch_tableno");
        }

        public APIResult UploadBranchData()
        {
            return Upload("api/upload/branchdata", new
            {
                Branch = GetBranchInfo(), ItemTypes = GetItemType(), Items = GetItemInfo(), Suits = GetItemSuit(),
                Tables = GetTableInfo(), TableTypes = GetTableType()
            });
        }

        public APIResult UploadJFSCData()
        {
            return Upload("api/upload/jfscdata", new { ItemTypes = GetItemType(), Items = GetItemInfo_ALl() });
        }

        List<T> List<T>(string sql)
        {
            try
            {
                return Conn.Query<T>(sql).ToList();
            }
            finally
            {
                Conn.Close();
            }
        }

        /// <summary>
        /// Posts the data of this shop and branch to the WCT3 API and returns its answer.
        /// </summary>
        static APIResult Upload(string path, object data)
        {
            ClientContext context = ClientContext.Current;
            byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { context.ShopId, context.BranchNo, Data = data }));
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(context.APIUrl + path);
            request.Method = "POST";
            request.ContentType = "application/json; charset=utf-8";
            using (Stream stream = request.GetRequestStream())
                stream.Write(body, 0, body.Length);
            using (WebResponse response = request.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                return JsonConvert.DeserializeObject<APIResult>(reader.ReadToEnd());
        }

        public List<ItemOperationMethod> GetItemOperationMethod() { throw new NotSupportedException(); }
        public List<ItemPromotionDetail> GetItemPromotionDetail() { throw new NotSupportedException(); }
        public List<ItemPromotionMaster> GetItemPromotionMaster() { throw new NotSupportedException(); }
        public List<ItemSpecialPrice> GetItemSpecialPrice() { throw new NotSupportedException(); }
        public void SetItemWarnState(int flowId) { throw new NotSupportedException(); }
        public List<ItemWarn> GetItemWarn() { throw new NotSupportedException(); }
        public List<Promotion> GetPromotion() { throw new NotSupportedException(); }
        public List<PromotionOmType> GetPromotionOmType() { throw new NotSupportedException(); }
        public List<PromotionPro> GetPromotionPro() { throw new NotSupportedException(); }
        public bool GetHavePriceEffect() { throw new NotSupportedException(); }
        public void ExecHavePriceEffect() { throw new NotSupportedException(); }
        public List<WxSimProductAttrModel> GetWxSimProductAttr() { throw new NotSupportedException(); }
        public List<WxSimProductCategoryModel> GetWxSimProductCategory() { throw new NotSupportedException(); }
        public List<WxSimProductSpuModel> GetWxSimProductSpu() { throw new NotSupportedException(); }
        public APIResult SaleDishQuery(string branchno, string vch_begin, string vch_end, string sign, string type) { throw new NotSupportedException(); }
    }
}
