/*
 * Reads a branch's active print devices from the store database into PrintDataModel objects
 * through Dapper. Column aliases map the table's columns onto the model's property names. The SQL
 * also fills in defaults for nullable columns and adds a branch name and a paper-size label.
 */
using Dapper;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// 相关的公用服务
    /// </summary>
    public class CommonServices: BaseService
    {
        #region 简单统一摘取业务中DTO模型
        #region 提取打印模型数据

        /// <summary>
        /// 获取打印模型数据集合
        /// </summary>
        /// <param name="area_no"></param>
        /// <returns></returns>
        public List<PrintDataModel> GetPrintData(string area_no)
        {
            // The using block disposes the connection when the method returns, after the query has
            // been fully read.
            using (IDbConnection conn = ConnectionFactory())
            {
                conn.Open();

                    // Only rows with statue '0' in the given branch are returned, with area_no
                    // passed as a parameter. Missing values become '' for the kitchen setting and
                    // label template, 1 for the device type, 0 for the label flag and 'page58' for
                    // Pagesize. PagesizeName is '80mm纸' only when Pagesize is 'page80'; every
                    // other value, including null, gets '58mm纸'. BranchName is taken from the
                    // first matching row in t_hq_branch_info.
                    List<PrintDataModel> printDatas = conn.Query<PrintDataModel>(@"select
                                             Id as DeviceId,
                                             TenantId as TenantId,
                                             BranchId as BranchNo,
                                             p_no as PrintNo,
                                             p_name as PrintName,
                                             created as Created,
                                             statue as Statue,
                                             copies as Copies,
                                             voice as Voice,
                                             mode as Mode,
                                             voice_type as VoiceType,
                                             isnull(kitchen_setting,'') as KitchenSetting,
                                             isnull(devices_type,1) as DevicesType,
                                             isnull(Is_LablePrint,0) as Is_LablePrint,
                                             isnull(LablePrintTmp,'') as LablePrintTmp,branch_code,
(select top 1 vch_company from t_hq_branch_info where ch_branchno=branch_code) as BranchName,
isnull(Pagesize,'page58') as Pagesize,case when Pagesize='page80' then '80mm纸' else '58mm纸' end as PagesizeName 
                                             From 
                                             yunx_store_devices 
                                             where statue='0'  and  branch_code=@area ", new { area = area_no }).ToList();
                    // ToList has already read every row, so the list is complete before the
                    // connection is disposed.
                    return printDatas;
           
            }
        }
        #endregion
        #endregion
    }
}
