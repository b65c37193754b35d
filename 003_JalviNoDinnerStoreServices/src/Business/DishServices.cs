/*
 * Serves a restaurant back office over SQL Server through Dapper. It lists, adds, edits and
 * soft-deletes dishes with their specs, stock rows and kitchen-print labels, runs dish
 * special-price offers, and reports stock, table use, sales-warning quantities, sales totals and
 * stored-value gift schemes. Most public methods build parameterized SQL scoped by tenant and
 * branch, shape the rows into anonymous objects, typed models or DataTables, and log any exception
 * before returning an empty result or a WebResponseModel with Success false. DishAction must fill
 * the shared specTmpList before AddDish or ModifyDish look up spec ids in it. GetDishList calls
 * InitKPrintList to rebuild the default printer list it merges in.
 */
using System;
using Dapper;
using System.Data;
using System.Linq;
using System.Configuration;
using JalviNo.Kernel;
using Logger = JalviNo.Kernel.Logger;
using System.Collections.Generic;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Services;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Entities;
using JalviNo.Dinner.Store.Middleware.Models;
using Dapper.Contrib.Extensions;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// 菜品与方案对接类
    /// </summary>
    public class DishServices : BaseService, IDishServices
    {
        /// <summary>
        /// 分类列表
        /// </summary>
        public object GetSeriesList(string operId, string branchNo, string tenantId)
        {
            // The four result lists are declared before the try. If a later query throws, the
            // lists already filled are still returned together in the final anonymous object
            // instead of being lost.
            List<object> categroy = new List<object>();
            List<object> unitList = new List<object>();
            List<object> matrialList = new List<object>();
            List<object> kitpintList = new List<object>();
            try
            {
                string sql = string.Empty;
                // One anonymous parameter object carries tenant and branch for all four queries
                // below, so each query can use either value without building its own parameters.
                var param = new { TenantId = tenantId, BranchId = branchNo };

                // Reads categories of the tenant that belong to this branch or to no branch. Types
                // 2 and 3 are excluded, and only rows whose IsDelete is 'N' or null are kept. Each
                // category's PrinterNo is joined to a scheme row stored under tenant 1 and branch
                // 1, whatever tenant is asked for. When no scheme matches, the isnull defaults
                // give scheme number '1' and its fixed name.
                sql = @"SELECT 
                                      [Extent1].[Id] AS [Id], 
                                      [Extent1].[Name] AS [Name],
                                      isnull(kp.KitPrintSchemeNo,'1') as KitPrintSchemeNo ,
                                      isnull(kp.KitPrintSchemeName,'打印机一') as KitPrintSchemeName
                                      FROM [dbo].[Categories] AS [Extent1]
                                      left join KitchenPrintSchemes kp on Extent1.PrinterNo=kp.KitPrintSchemeNo and kp.TenantId=1 and kp.BranchId=1
                                      WHERE ( @TenantId= [Extent1].[TenantId]) AND ([Extent1].[BranchId] =@BranchId OR [Extent1].[BranchId] IS NULL) 
                                      AND (2 <>  CAST( [Extent1].[Type] AS int)) AND (3 <>  CAST( [Extent1].[Type] AS int)) 
                                      AND ([Extent1].[IsDelete] = 'N' OR [Extent1].[IsDelete] IS NULL)";

                // db.Query returns dynamic rows. They are serialized to JSON and read back as a
                // DataTable so each column can be read by its alias in the loop.
                var data1 = db.Query(sql, param);
                System.Data.DataTable dtdata1 = data1.ToJson().ToObject<System.Data.DataTable>();
                foreach (System.Data.DataRow item in dtdata1.Rows)
                {
                    // Each category becomes an anonymous object with trimmed string fields and a
                    // constant table_type of "-1". KitprintName and KitprintNo come from the
                    // joined scheme or from its isnull defaults.
                    categroy.Add(new { Id = item["Id"].ToString().Trim(), Name = item["Name"].ToString().Trim(), KitprintName = item["KitPrintSchemeName"].ToString().Trim(), KitprintNo = item["KitPrintSchemeNo"].ToString().Trim(), table_type = "-1" });
                }

                // Units are filtered by tenant only, not by branch. The IsDelete test keeps every
                // row whose IsDelete is null or any value other than 'Y', so this filter is looser
                // than the categories query.
                sql = @"SELECT 
                                      [Extent1].[Id] AS [Id], 
                                      [Extent1].[Name] AS [Name]
                                      FROM [dbo].[ItemUnits] AS [Extent1]
                                      WHERE (@TenantId = [Extent1].[TenantId]) AND ( NOT (('Y' = [Extent1].[IsDelete]) AND ([Extent1].[IsDelete] IS NOT NULL))) AND ([Extent1].[TenantId] = @TenantId)";
                var data2 = db.Query(sql, param);
                System.Data.DataTable dtdata2 = data2.ToJson().ToObject<System.Data.DataTable>();
                foreach (System.Data.DataRow item in dtdata2.Rows)
                {
                    unitList.Add(new { Id = item["Id"].ToString().Trim(), Name = item["Name"].ToString().Trim() });
                }


                // Material categories must match both tenant and branch. BranchId is cast to
                // nvarchar so it compares directly with the branch number passed in as a string.
                sql = @"SELECT 
                                    [Extent1].[Id] AS [Id], 
                                    [Extent1].[TenantId] AS [TenantId], 
                                    [Extent1].[BranchId] AS [BranchId], 
                                    [Extent1].[CategoryName] AS [CategoryName]
                                    FROM [dbo].[MaterialCategories] AS [Extent1]
                                    WHERE (@TenantId = [Extent1].[TenantId]) AND ([Extent1].[TenantId] = @TenantId) 
	                                AND ( CAST( [Extent1].[BranchId] AS nvarchar(max)) = @BranchId)";

                var data3 = db.Query(sql, param);

                System.Data.DataTable dtdata3 = data3.ToJson().ToObject<System.Data.DataTable>(); ;
                foreach (System.Data.DataRow item in dtdata3.Rows)
                {
                    // CategoryName is exposed as Name, so material categories have the same
                    // Id/Name shape as the units list.
                    matrialList.Add(new { Id = item["Id"].ToString().Trim(), Name = item["CategoryName"].ToString().Trim() });
                }

                // Builds the kitchen print choices. When the branch has its own
                // KitchenPrintSchemes rows, those rows plus a '0' entry are returned. Otherwise a
                // fixed list numbered 1 to 9 plus the same '0' entry is returned. The '0' entry
                // carries the label GetDishList shows for dishes whose KitchenNo is "0", and the
                // fixed names match those InitKPrintList creates.
                sql = @"if exists(select 1 from  KitchenPrintSchemes where TenantId=@TenantId and BranchId=@BranchId )
                                      begin
                                          select KitPrintSchemeNo,KitPrintSchemeName From KitchenPrintSchemes where TenantId=@TenantId and BranchId=@BranchId
                                      	  union all
                                          select 0,'不打印' 
                                      end
                                      else 
                                      begin
                                        select  1 as KitPrintSchemeNo,   '打印机一' as KitPrintSchemeName
                                        union all
                                        select  2 as KitPrintSchemeNo ,  '打印机二' as KitPrintSchemeName
                                        union all
                                        select  3 as KitPrintSchemeNo,   '打印机三' as KitPrintSchemeName
                                        union all
                                        select  4 as KitPrintSchemeNo ,  '打印机四' as KitPrintSchemeName
                                        union all
                                        select  5 as KitPrintSchemeNo ,  '打印机五' as KitPrintSchemeName
                                        union all
                                        select  6 as KitPrintSchemeNo,   '打印机六' as KitPrintSchemeName
                                        union all
                                        select  7 as KitPrintSchemeNo ,  '打印机七' as KitPrintSchemeName
                                        union all
                                        select  8 as KitPrintSchemeNo,   '打印机八' as KitPrintSchemeName
                                        union all
                                        select  9 as KitPrintSchemeNo,   '打印机九' as KitPrintSchemeName
                                        union all
                                        select 0,'不打印' 
                                      end";

                var data4 = db.Query(sql, param);
                System.Data.DataTable dtdata4 = data4.ToJson().ToObject<System.Data.DataTable>(); ;
                foreach (System.Data.DataRow item in dtdata4.Rows)
                {
                    // Scheme numbers are turned into trimmed strings, so a number from the fixed
                    // list and a stored number reach the caller in the same form.
                    kitpintList.Add(new { KitprintName = item["KitPrintSchemeName"].ToString().Trim(), KitprintNo = item["KitPrintSchemeNo"].ToString().Trim() });
                }

            }
            catch (Exception ex)
            {
                // Errors are only logged. The method still returns all four lists, and any list
                // whose query never ran stays empty.
                Logger.Error(ex);
            }

            // The property names, including categroy and kitpintList, become the field names of
            // the response. Renaming them changes what the caller receives.
            return new { categroy, unitList, matrialList, kitpintList };
        }

        /// <summary>
        /// 获取菜品列表
        /// </summary>
        public object GetDishList(string operId, string branchno, string tenantId)
        {
            try
            {
                // InitKPrintList must run first. It rebuilds dishPrintListTmp, the ten default
                // print entries used below to fill gaps in the stored schemes and to back the name
                // fallback.
                InitKPrintList();
                string sql = string.Empty;
                var param = new { TenantId = tenantId, BranchId = branchno };
                // Reads dishes of this branch whose Status is not 2, the value DeleteDish writes,
                // newest Id first. ItemStocks is left-joined, so a dish without a stock row gets
                // StockQty 0. PrinterNo becomes KitchenNo and defaults to '0' when null. Flag
                // columns default to 'N', and a null ImagePath becomes an empty string.
                sql = @"SELECT 
                                             [Extent2].[Id] AS [Id], --品相ID
                                             [Extent2].[Code] AS [Code],--菜品编号
                                             [Extent2].[Name] AS [Name], --菜品名称
                                             [Extent2].[Mnemonic] AS [Mnemonic], --拼音简码
                                             [Extent2].[UnitId] AS [UnitId], --单位
                                             [Extent2].[CategoryId] AS [CategoryId], --类别
                                             [Extent2].[ItemType] AS [ItemType], 
                                             isnull([Extent2].[Price],0) AS [Price], --价格
                                             isnull([Extent2].[VipPrice],0) AS [VipPrice], --会员价
                                             isnull([Extent1].[StockQty],0) AS [StockQty], --库存
                                             [Extent2].[Description] AS [Description], --品相说明
                                             [Extent2].[Status] AS [Status],--状态（1：可售，0：停售）
                                             isnull([Extent2].[LabelPrintOpened],'N') AS [LabelPrintOpened],  --标签打印（Y:开启;N:关闭）
                                             isnull([Extent2].[Discounted],'N') AS [Discounted], --手动打折（Y:开启;N:关闭）
                                             isnull([Extent2].[OrderDisplay],'N') AS [OrderDisplay], --扫码点餐展示（Y:开启;N:关闭）
                                             isnull([Extent2].[Weighted],'N') AS [Weighted], --计中（Y:开启;N:关闭）
                                             isnull([Extent2].[AutoOffset],'N') AS [AutoOffset], --自动冲减原料（Y:开启;N:关闭）
                                             isnull([Extent2].[IsCurrentPrice],'N') AS [IsCurrentPrice], --是价菜（Y:开启;N:关闭）
                                             isnull([Extent2].ImagePath,'') as ImagePath,
                                             isnull(Extent2.PrinterNo,'0') as KitchenNo, --厨打编号
                                             isnull(Extent3.KitPrintSchemeName,'0') as KitchenName --厨打编号
                                             FROM [dbo].[Items] AS [Extent2]
                                             left JOIN  [dbo].[ItemStocks] AS [Extent1] ON [Extent1].[ItemId] = [Extent2].[Id]
                                             left join KitchenPrintSchemes AS Extent3 on Extent3.KitPrintSchemeNo=Extent2.PrinterNo and Extent3.TenantId=Extent2.TenantId and Extent3.BranchId=Extent2.BranchId 
                                             WHERE ( [Extent2].[Status]<>2 and @TenantId = [Extent2].[TenantId]) AND ([Extent2].[BranchId] = @BranchId) order by [Extent2].[Id] desc";
                var data = db.Query(sql, param);
                // Rows are mapped to Dish through a JSON round trip. A null list is handled
                // further down and yields an empty result.
                var list = data.ToJson().ToObject<List<Dish>>();

                // All spec assignments of the branch are loaded in one query and matched to dishes
                // in memory by DishId, so there is no query per dish. A missing price gives
                // AddPrice 0.
                sql = @"select spec.id as Id,
                                      ItemId as DishId,
                                      SpecId,
                                      specM.Name as SpecName,
                                      isnull(spec.Price,0) as AddPrice 
                                      From ItemSpecs  spec
                                      inner join Specifications specM on spec.TenantId=specM.TenantId and spec.SpecId=specM.Id
                                      where spec.TenantId=@TenantId and spec.BranchId=@BranchId";
                var data2 = db.Query(sql, param);
                var specList = data2.ToJson().ToObject<List<DishSpec>>();
                // A null conversion result is replaced by an empty list, so the Count test inside
                // the dish loop can be read safely on every pass.
                if (specList == null)
                    specList = new List<DishSpec>();

                //获取打印注释
                sql = @"select KitPrintSchemeNo,KitPrintSchemeName,@TenantId as TenantId,@BranchId as BranchId From KitchenPrintSchemes where TenantId=@TenantId and BranchId=@BranchId
                                       union all 
                                      select KitPrintSchemeNo,KitPrintSchemeName,TenantId,BranchId From KitchenPrintSchemes where TenantId=1 and BranchId=1";
                // The union tags the branch's own schemes with the caller's tenant and branch ids.
                // It then adds every scheme stored under tenant 1 and branch 1 with their stored
                // ids, so the lookups below can tell the two sets apart.
                var datakit = db.Query(sql, param);
                var dishPrint = datakit.ToJson().ToObject<List<DishPrint>>();
                if (dishPrint == null)
                    dishPrint = new List<DishPrint>();

                var dishResult = new List<DishTmp>();
                // With no stored schemes the defaults from InitKPrintList are used as they are.
                // Otherwise each default whose number is absent from the stored list is appended.
                // Example: if the branch stores schemes 1 and 2, defaults 0 and 3 to 9 are added
                // and defaults 1 and 2 are skipped. The presence test matches on the number only,
                // not on tenant or branch.
                if (dishPrint.Count == 0)
                {
                    // dishPrint now refers to the default list instance itself. The OrderBy below
                    // builds a new list, so the default list keeps its own order.
                    dishPrint = dishPrintListTmp;
                }
                else
                {
                    dishPrintListTmp.ForEach(o => {
                        var printMode = dishPrint.FirstOrDefault(x => x.KitPrintSchemeNo == o.KitPrintSchemeNo);
                        if (printMode == null)
                        {
                            dishPrint.Add(o);
                        }
                    });
                }

                // The sort is by the string KitPrintSchemeNo, so it follows string order rather
                // than numeric order.
                dishPrint = dishPrint.OrderBy(o => o.KitPrintSchemeNo).ToList();

                if (list != null)
                {
                    // Each Dish row becomes a DishTmp. Y/N flags become booleans, prices are
                    // rounded to two places, and the image path is expanded by GetImagePath.
                    foreach (Dish dish in list)
                    {
                        // Status maps to false only for "0"; every other value, null included,
                        // maps to true. Each flag maps to false only for "N", so 'Y', null or any
                        // other text gives true. VipPrice goes through Convert.ToDecimal and
                        // Math.Round and is kept as text. Example: 12.345 becomes "12.34" because
                        // Math.Round defaults to rounding half to even.
                        var dishModel = new DishTmp()
                        {
                            Id = dish.Id,
                            Code = dish.Code,
                            Name = dish.Name,
                            Mnemonic = dish.Mnemonic,
                            UnitId = dish.UnitId,
                            CategoryId = dish.CategoryId,
                            ItemType = dish.ItemType,
                            Price = Math.Round(dish.Price, 2),
                            VipPrice = Math.Round(Convert.ToDecimal(dish.VipPrice), 2).ToString(),
                            StockQty = dish.StockQty,
                            Description = dish.Description,
                            Status = dish.Status == "0" ? false : true,
                            LabelPrintOpened = dish.LabelPrintOpened == "N" ? false : true,
                            Discounted = dish.Discounted == "N" ? false : true,
                            OrderDisplay = dish.OrderDisplay == "N" ? false : true,
                            Weighted = dish.Weighted == "N" ? false : true,
                            AutoOffset = dish.AutoOffset == "N" ? false : true,
                            IsCurrentPrice = dish.IsCurrentPrice == "N" ? false : true,
                            ImagePath = this.GetImagePath(dish.ImagePath),
                            KitchenNo = dish.KitchenNo
                        };

                        // Resolves the kitchen name. "0" gets the no-print label directly. Any
                        // other number first looks for the branch's own scheme with that number,
                        // then for the tenant 1 / branch 1 entry, which includes the merged
                        // defaults. If neither matches, KitchenName is not assigned. Example: a
                        // branch storing only scheme 1 and a dish with KitchenNo "3" resolves to
                        // the default entry numbered 3.
                        if (dishModel.KitchenNo == "0")
                        {
                            dishModel.KitchenName = "不打印";
                        }
                        else
                        {
                            var model = dishPrint.FirstOrDefault(o => o.KitPrintSchemeNo == dishModel.KitchenNo && o.TenantId == tenantId && o.BranchId == branchno);
                            if (model != null)
                            {
                                dishModel.KitchenName = model.KitPrintSchemeName;
                            }
                            else
                            {
                                // The fallback compares TenantId and BranchId with the string "1".
                                // This matches both the stored tenant-1 rows and the entries
                                // InitKPrintList creates.
                                model = dishPrint.FirstOrDefault(o => o.KitPrintSchemeNo == dishModel.KitchenNo && o.TenantId == "1" && o.BranchId == "1");
                                if (model != null)
                                {
                                    dishModel.KitchenName = model.KitPrintSchemeName;
                                }
                            }
                        }

                        // DishSpecs is set before the spec check, so a dish without specs is
                        // returned with an empty list rather than null.
                        dishModel.DishSpecs = new List<DishSpec>();
                        if (specList.Count > 0)
                        {
                            // Specs whose DishId equals this dish's Id are copied into fresh
                            // DishSpec objects, with AddPrice rounded to two places. Example:
                            // 3.456 becomes 3.46.
                            var resultSpec = specList.Where(spec => spec.DishId == dish.Id).ToList();

                            if (resultSpec.Count > 0)
                            {
                                foreach (var item in resultSpec)
                                {
                                    var dishSpec = new DishSpec();
                                    dishSpec.Id = item.Id;
                                    dishSpec.SpecId = item.SpecId;
                                    dishSpec.SpecName = item.SpecName;
                                    dishSpec.AddPrice = Math.Round(item.AddPrice, 2);
                                    dishSpec.DishId = item.DishId;
                                    dishModel.DishSpecs.Add(dishSpec);
                                }
                            }
                        }

                        dishResult.Add(dishModel);
                    }
                }

                // The success path returns the List<DishTmp> built above. The catch below returns
                // an empty List<Dish>, so callers get an empty collection whenever an exception
                // occurs.
                return dishResult;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new List<Dish>();
            }
        }

        /// <summary>
        /// Turns a stored image path into the display form. First "http:/" becomes "https:/" and
        /// "Resize/" becomes "ResizeL/". A path already starting with "https:/" is left unchanged
        /// by the first replace, because it does not contain "http:/". Relative paths then get the
        /// SiCloud:WebsiteImageUrl setting as prefix, or an empty prefix when the setting is
        /// missing. DishAction reverses both replacements before a dish is saved.
        /// </summary>
        public string GetImagePath(string path)
        {
            path = path.Replace("http:/", "https:/").Replace("Resize/", "ResizeL/");
            string websiteImageUrl = System.Configuration.ConfigurationManager.AppSettings["SiCloud:WebsiteImageUrl"] ?? "";
            // Joins the base b from config with the path using exactly one slash. If the path
            // starts with "/" and b ends with "/", the path's slash is dropped. If exactly one
            // side has a slash, the two are joined as they are. If neither has one, "/" is
            // inserted. Example: b "img/" with "/a.jpg", and b "img" with "a.jpg", both give
            // "img/a.jpg". An empty path gives "", and a path starting "https:" is returned as is.
            string imagePath = !string.IsNullOrEmpty(path) ? (!path.StartsWith("https:") ? string.Format("{0}{1}", websiteImageUrl, path.StartsWith("/") && websiteImageUrl.EndsWith("/") ? path.Remove(0, 1) : (path.StartsWith("/") || websiteImageUrl.EndsWith("/") ? path ?? "" : "/" + path)) : path) : "";
            return imagePath;
        }

        /// <summary>
        /// 删除菜品
        /// </summary>
        public WebResponseModel DeleteDish(string operId, string tenantId, string branchno, string dishId)
        {
            // The response starts as success. It is replaced by the early sales check or changed
            // by the catch on failure.
            WebResponseModel responseModel = new WebResponseModel()
            {
                Success = true,
                Message = "操作成功"
            };

            try
            {
                // DishId feeds both the sales check and the delete batch, always together with the
                // tenant, and with the branch for the delete.
                var param = new { TenantId = tenantId, BranchId = branchno, DishId = dishId };
                // Counts the tenant's SaleFlows rows that reference this dish. The inner joins
                // count only flows whose master row and item row exist.
                string sql = @"SELECT COUNT(1) as itemSaleITemCount FROM [dbo].[SaleFlows] AS [Extent1]
                                           INNER JOIN [dbo].[SaleMasters] AS [Extent2] ON [Extent1].[MasterId] = [Extent2].[Id]
                                           INNER JOIN [dbo].[Items] AS [Extent3] ON [Extent1].[ItemId] = [Extent3].[Id]
                                           LEFT OUTER JOIN [dbo].[Items] AS [Extent4] ON [Extent1].[PackageItemId] = [Extent4].[Id]
                                           WHERE (@TenantId = [Extent1].[TenantId]) AND (@DishId = [Extent1].[ItemId])";
                int count = db.ExecuteScalar<int>(sql, param);
                // A positive count returns a failure response at once. This happens before the
                // connection is opened or any row is changed.
                if (count > 0)
                    return new WebResponseModel()
                    {
                        Success = false,
                        Message = "删除菜品在近一个月存在交易流水或促销的数据，不允许删除"
                    };

                // The connection is opened explicitly because BeginTransaction needs an open
                // connection. The transaction is then passed to each Dapper call that must be part
                // of it.
                db.Open();
                using (IDbTransaction transaction = db.BeginTransaction())
                {
                    try
                    {
                        // One batch marks the Items row with Status 2, which GetDishList and the
                        // dish stock query exclude, and deletes the dish's ItemStocks and
                        // ItemSpecs rows. The Items row itself is kept.
                        sql = @"update Items set [Status]=2 where BranchId=@BranchId and TenantId=@TenantId and Id=@DishId; delete ItemStocks where BranchId=@BranchId and TenantId=@TenantId and  ItemId=@DishId;delete ItemSpecs where BranchId=@BranchId and TenantId=@TenantId and  ItemId=@DishId";
                        db.Execute(sql, param, transaction);
                        transaction.Commit();
                    }
                    catch (Exception)
                    {
                        // The rollback is followed by a rethrow, so the outer handler logs the
                        // error and reports failure.
                        transaction.Rollback();
                        throw;
                    }
                }


            }
            catch (Exception ex)
            {
                // Any failure, including the rethrow after rollback, puts the exception text into
                // Message with Success false.
                Logger.Error(ex);
                responseModel.Success = false;
                responseModel.Message = ex.Message;
            }

            return responseModel;
        }

        /// <summary>
        /// 编辑菜品
        /// </summary>
        public WebResponseModel DishAction(string operId, string branchno, string tenantId, Dish dishModel)
        {
            WebResponseModel responseModel = new WebResponseModel()
            {
                Success = true,
                Message = "操作成功"
            };
            try
            {
                // type starts as "Add" and becomes "Modify" only when the dish carries a non-empty
                // Id. The switch below has no other cases.
                string type = "Add";
                //判断
                string sql = string.Empty;

                // Loads the branch's spec ids and names into the shared specTmpList field. A spec
                // with a null Price gets AddPrice 0. A null conversion result becomes an empty
                // list so CheckExitsSpecTmp can count it.
                sql = @"select id as SpecId,Name as SpecName,isnull(Price,0) as AddPrice From Specifications where TenantId=@TenantId  and BranchId=@BranchId";

                var data3 = db.Query(sql, new { TenantId = tenantId, BranchId = branchno });

                specTmpList = data3.ToJson().ToObject<List<SpecTmp>>();
                if (specTmpList == null)
                    specTmpList = new List<SpecTmp>();

                // Creates any spec names the dish uses that the branch lacks, and returns the
                // refreshed list. AddDish and ModifyDish later look up spec ids by name in this list.
                specTmpList = CheckExitsSpecTmp(tenantId, branchno, dishModel, specTmpList);



                if (!string.IsNullOrEmpty(dishModel.Id))
                {
                    type = "Modify";
                }

                // Turns the incoming image path back into its stored form, the reverse of
                // GetImagePath: "ResizeL" becomes "Resize" and "https:" becomes "http:". Every
                // occurrence anywhere in the string is replaced. An empty or null path is left
                // untouched.
                if (!string.IsNullOrEmpty(dishModel.ImagePath))
                {
                    dishModel.ImagePath = dishModel.ImagePath.Replace("ResizeL", "Resize").Replace("https:", "http:");
                }

                switch (type)
                {
                    case "Add":
                        responseModel = AddDish(operId, tenantId, branchno, dishModel);
                        break;
                    case "Modify":
                        responseModel = ModifyDish(operId, tenantId, branchno, dishModel);
                        break;
                }

            }
            catch (Exception ex)
            {
                // Errors rethrown by CheckExitsSpecTmp, and failures before AddDish or ModifyDish
                // enter their own try, land here and are returned as the response message.
                Logger.Error(ex);
                responseModel.Success = false;
                responseModel.Message = ex.Message;
            }

            return responseModel;
        }

        /// <summary>
        /// 返回菜品编号
        /// </summary>
        public string GetDishCode(string branchno, string tenantId)
        {
            // Proposes the next dish code for the branch. It reads the largest Code as a decimal
            // number, adds one and left-pads the result to three digits. When the branch has no
            // dishes, isnull gives 0 + 1. A Code that SQL Server cannot cast makes the query
            // throw, and the catch returns an empty string.
            try
            {
                string codestr = string.Empty;
                var data = db.Query(@"select (isnull(max(cast(Code as decimal(18,0))),0)+1) as Code From [Items] where TenantId=@TenantId and BranchId=@BranchId", new { TenantId = tenantId, BranchId = branchno });
                DataTable dt = data.ToJson().ToObject<DataTable>();
                if (dt.Rows.Count == 0)
                {
                    codestr = "001";
                }
                else
                {
                    codestr = dt.Rows[0]["Code"].ToString();
                    // Padding handles only lengths 1 and 2. "8" becomes "008", "43" becomes "043",
                    // and "1000" passes through unchanged. After the first pad the length is 3, so
                    // the second check cannot add another zero.
                    if (codestr.Length == 1)
                        codestr = "00" + codestr;
                    if (codestr.Length == 2)
                        codestr = "0" + codestr;
                }
                return codestr;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return "";
            }
        }

        /// <summary>
        /// 获取菜品特价
        /// </summary>
        public object GetItemSpecialOfferData(string operId, string branchNo, string tenantId, string beginDate, string endDate)
        {
            try
            {
                string sql = string.Empty;
                // Selects active offers of this branch: PromotionBranches rows linked to a
                // PromotionSheets row with status 1 and ModeType 20, the mode AddItemSpecialOffer
                // writes. MemberCategoryId -1, -2 and 0 get fixed labels, and any other value gets
                // a fourth label. The date filter is appended below once the bounds are known.
                sql = @"SELECT 
                                      [Extent3].Id,
		                              [Extent3].Name,
		                              [Extent3].SheetNo,
		                              [Extent3].BeginDate,
		                              [Extent3].EndDate,
		                              case when [Extent3].MemberCategoryId=-1 then '不作限制' when [Extent3].MemberCategoryId=-2 then '非会员' when [Extent3].MemberCategoryId=0 then '所有会员' else '无' end as MemberCategory,
		                              [Extent3].OperID,
		                              [Extent4].Name as OperName,
		                              [Extent3].OperDate,
		                              [Extent1].BranchId,
		                              [Extent2].Name as BranchName,
		                              [Extent3].[Week],
		                              [Extent3].[Memo],
		                              [Extent3].BeginTime,
		                              [Extent3].EndTime,[Extent3].Status,
                                      CAST( [Extent3].[ModeType] AS tinyint) AS [ModeType], 
                                      CAST( [Extent3].[ScopeType] AS tinyint) AS [ScopeType], 
                                      CAST( [Extent3].[FullReductionType] AS tinyint) AS [FullReductionType], 
                                      CAST( [Extent3].[ApplyType] AS tinyint) AS [ApplyType]
                                      FROM   [dbo].[PromotionBranches] AS [Extent1]
                                      INNER JOIN [dbo].[Branchs] AS [Extent2] ON [Extent1].[BranchId] = [Extent2].[Id]
                                      INNER JOIN [dbo].[PromotionSheets] AS [Extent3] ON [Extent1].[MasterId] = [Extent3].[Id]
		                              left join dbo.Operators as [Extent4] on [Extent4].id=[Extent3].OperID
                                      WHERE (@TenantId = [Extent1].[TenantId]) AND ([Extent1].[BranchId] > 0 and [Extent1].[BranchId]=@BranchId and [Extent3].status=1 and Extent3.ModeType=20 ) ";

                // Missing bounds default to today, and given bounds are cut to their date. Begin
                // always starts at 00:00:00 and end at 23:59:59, so a one-day range covers the
                // whole day. An unparsable date makes Convert.ToDateTime throw, and the catch
                // returns an empty list.
                if (string.IsNullOrEmpty(beginDate))
                {
                    beginDate = DateTime.Now.ToString("yyyy-MM-dd") + " 00:00:00";
                }
                else
                {
                    beginDate = Convert.ToDateTime(beginDate).ToString("yyyy-MM-dd") + " 00:00:00";
                }

                if (string.IsNullOrEmpty(endDate))
                {
                    endDate = DateTime.Now.ToString("yyyy-MM-dd") + " 23:59:59";
                }
                else
                {
                    endDate = Convert.ToDateTime(endDate).ToString("yyyy-MM-dd") + " 23:59:59";
                }

                var param = new { TenantId = tenantId, BranchId = branchNo, BeginDate = beginDate, EndDate = endDate };

                // An offer is kept when its EndDate falls inside the range, whatever its
                // BeginDate.
                sql += @" and ([Extent3].EndDate<=@EndDate and [Extent3].EndDate>=@BeginDate)";

                // The query is wrapped in an outer select ordered by OperDate, newest first. The
                // outer Status=1 filter repeats the inner one.
                sql = string.Format(@"select * from ({0}) T where Status=1  order by OperDate desc", sql);

                var data = db.Query(sql, param);
                System.Data.DataTable dt = data.ToJson().ToObject<System.Data.DataTable>();


                // Fetches every detail row of the tenant whose Status is not 0, ordered by
                // MasterId descending, without a branch or date filter. The rows are joined to the
                // sheets in memory. Unit falls back to an empty string when the item has no unit.
                sql = @"select 
	                              [Extent2].Id as DishId,
	                              [Extent2].Code as DishCode,
	                              [Extent2].Name as DishName,
	                              isnull([Extent3].Name,'') as Unit,
	                              [Extent2].Price,
	                              isnull([Extent2].VipPrice,0) as VipPrice,
	                              isnull([Extent1].SpecialPrice,0) as SpecialPrice,
	                              [Extent1].MasterId,[Extent1].[Status]
	                              From PromotionDetails [Extent1]
	                              INNER JOIN [dbo].[Items] AS [Extent2] ON [Extent1].[ItemId] = [Extent2].[Id]
	                              left JOIN [dbo].[ItemUnits] AS [Extent3] ON [Extent2].[UnitId] = [Extent3].[Id]
	                              where [Extent1].TenantId=@TenantId and [Extent1].Status<>0  order by [Extent1].MasterId desc";
                var data2 = db.Query(sql, param);
                System.Data.DataTable dt2 = data2.ToJson().ToObject<System.Data.DataTable>();

                // A null sheet table becomes an empty one, so the Count test falls through to the
                // empty result.
                if (dt == null)
                    dt = new System.Data.DataTable();

                if (dt.Rows.Count > 0)
                {
                    List<object> resultList = new List<object>();
                    // Each sheet yields one row per matching detail, with sheet and dish fields
                    // flattened into one object. A sheet with no matching detail yields a single
                    // row with empty dish fields, and so does every sheet when no detail rows
                    // exist at all. Example: a sheet with two details produces two rows that share
                    // SpecialSheetNo.
                    foreach (DataRow item in dt.Rows)
                    {
                        if (dt2.Rows.Count > 0)
                        {
                            int ilist = 0;
                            foreach (DataRow item2 in dt2.Rows)
                            {
                                // Sheets and details are matched by comparing the sheet Id and the
                                // detail MasterId as strings.
                                if (item["Id"].ToString() == item2["MasterId"].ToString())
                                {
                                    // Week turns the stored number into seven comma-separated Y/N
                                    // marks, Monday to Sunday, through CeckWeek; the string "127"
                                    // is short-circuited to all Y. Times go through ConvertTime to
                                    // HH:mm. Status here is the detail's status, not the sheet's.
                                    resultList.Add(new
                                    {
                                        SpecialSheetNo = item["Id"].ToString(),
                                        SheetName = item["Name"].ToString(),
                                        Memo = item["Memo"].ToString(),
                                        DataBegin = Convert.ToDateTime(item["BeginDate"].ToString()).ToString("yyyy-MM-dd"),
                                        DateEnd = Convert.ToDateTime(item["EndDate"].ToString()).ToString("yyyy-MM-dd"),
                                        StartTime = ConvertTime(item["BeginTime"].ToString()),
                                        ENdTime = ConvertTime(item["EndTime"].ToString()),
                                        OperDate = Convert.ToDateTime(item["OperDate"].ToString()),
                                        Week = item["Week"].ToString() == "127" ? "Y,Y,Y,Y,Y,Y,Y" : string.Format("{0},{1},{2},{3},{4},{5},{6}", CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Monday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Tuesday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Wednesday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Thursday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Friday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Saturday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Sunday)),
                                        OperName = item["OperName"].ToString(),
                                        Status = item2["Status"].ToString(),
                                        ClickType = "",
                                        DishName = item2["DishName"].ToString(),
                                        DishCode = item2["DishCode"].ToString(),
                                        DishId = item2["DishId"].ToString(),
                                        Unit = item2["Unit"].ToString(),
                                        Price = item2["Price"].ToString(),
                                        VipPrice = item2["VipPrice"].ToString(),
                                        SpecialPrice = item2["SpecialPrice"].ToString()
                                    });
                                    // ilist counts the details matched to this sheet. If it stays
                                    // zero, the placeholder row below is added.
                                    ilist++;
                                }
                            }

                            if (ilist == 0)
                            {
                                // The placeholder takes Status from the sheet. It sets VipPrice
                                // and SpecialPrice to numeric zeros, whereas matched rows carry
                                // these values as strings, so the two row kinds serialize these
                                // fields differently.
                                resultList.Add(new
                                {
                                    SpecialSheetNo = item["Id"].ToString(),
                                    SheetName = item["Name"].ToString(),
                                    Memo = item["Memo"].ToString(),
                                    DataBegin = Convert.ToDateTime(item["BeginDate"].ToString()).ToString("yyyy-MM-dd"),
                                    DateEnd = Convert.ToDateTime(item["EndDate"].ToString()).ToString("yyyy-MM-dd"),
                                    StartTime = ConvertTime(item["BeginTime"].ToString()),
                                    ENdTime = ConvertTime(item["EndTime"].ToString()),
                                    OperDate = Convert.ToDateTime(item["OperDate"].ToString()),
                                    Week = item["Week"].ToString() == "127" ? "Y,Y,Y,Y,Y,Y,Y" : string.Format("{0},{1},{2},{3},{4},{5},{6}", CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Monday)
                                                                                    , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Tuesday)
                                                                                    , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Wednesday)
                                                                                    , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Thursday)
                                                                                    , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Friday)
                                                                                    , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Saturday)
                                                                                    , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Sunday)),
                                    OperName = item["OperName"].ToString(),
                                    Status = item["Status"].ToString(),
                                    ClickType = "",
                                    DishName = "",
                                    DishCode = "",
                                    DishId = "",
                                    Unit = "",
                                    Price = "",
                                    VipPrice = 0,
                                    SpecialPrice = 0
                                });
                            }
                        }
                        else
                        {
                            // This placeholder has the same shape as the one above and is used
                            // when the detail table has no rows at all.
                            resultList.Add(new
                            {
                                SpecialSheetNo = item["Id"].ToString(),
                                SheetName = item["Name"].ToString(),
                                Memo = item["Memo"].ToString(),
                                DataBegin = Convert.ToDateTime(item["BeginDate"].ToString()).ToString("yyyy-MM-dd"),
                                DateEnd = Convert.ToDateTime(item["EndDate"].ToString()).ToString("yyyy-MM-dd"),
                                StartTime = ConvertTime(item["BeginTime"].ToString()),
                                ENdTime = ConvertTime(item["EndTime"].ToString()),
                                OperDate = Convert.ToDateTime(item["OperDate"].ToString()),
                                Week = item["Week"].ToString() == "127" ? "Y,Y,Y,Y,Y,Y,Y" : string.Format("{0},{1},{2},{3},{4},{5},{6}", CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Monday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Tuesday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Wednesday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Thursday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Friday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Saturday)
                                                                                       , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Sunday)),
                                OperName = item["OperName"].ToString(),
                                Status = item["Status"].ToString(),
                                ClickType = "",
                                DishName = "",
                                DishCode = "",
                                DishId = "",
                                Unit = "",
                                Price = "",
                                VipPrice = 0,
                                SpecialPrice = 0
                            });
                        }
                    }
                    return resultList;
                }
                return new List<object>();
            }
            catch (Exception ex)
            {
                // Any failure is logged and an empty list is returned.
                Logger.Error(ex);
                return new List<object>();
            }
        }

        /// <summary>
        /// 添加菜品特价方案
        /// </summary>
        public WebResponseModel AddItemSpecialOffer(string operId, string branchno, string tenantId, SpecialSheetModel specialModel)
        {
            WebResponseModel responseModel = new WebResponseModel()
            {
                Success = true,
                Message = "操作成功"
            };

            // The connection is opened and the transaction begun outside the try, so a failure at
            // this point propagates to the caller. Everything afterwards commits or rolls back as
            // one unit: ending earlier offers for these dishes and inserting the sheet, branch
            // link, details and items.
            db.Open();
            using (IDbTransaction tran = db.BeginTransaction())
            {
                try
                {
                    //判断该菜品是否在其他特价单中,如果有，则结束之前的方案
                    List<Tuple<string, object>> chekSpeicDishList = new List<Tuple<string, object>>();
                    // For every dish in the new offer, CheckSpecialDish returns the statements
                    // that stop that dish in each earlier active offer. All checks run before any
                    // statement executes, so the counts they read are those from before this call.
                    specialModel.Detials.ForEach(de =>
                    {
                        var chekList = CheckSpecialDish(tenantId, branchno, operId, de.DishId, tran);
                        if (chekList.Count > 0)
                        {
                            chekSpeicDishList.AddRange(chekList);
                        }
                    });


                    //先结束之前方案
                    chekSpeicDishList.ForEach(o =>
                    {
                        // The collected (sql, parameters) pairs are executed in order inside the
                        // same transaction.
                        db.Execute(o.Item1, o.Item2, tran);
                    });

                    string sql = string.Empty;

                    // The sheet number is "PT888", then the current yyyyMMdd without its first two
                    // digits, then the tenant's sheet count plus one padded to four digits.
                    // Example: with 41 existing sheets the suffix is "0042". A count of 10000 or
                    // more gives five or more digits, because PadLeft never truncates.
                    string sheetNo = "PT888" + System.DateTime.Now.ToString("yyyyMMdd").Substring(2);
                    RestaurantDayOfWeek week = RestaurantDayOfWeek.All;

                    // Days start from All. Each day sent as "N" has its flag toggled by XOR; any
                    // other value, null included, leaves that day as it is in All.
                    if (specialModel.Mon == "N")
                        week ^= RestaurantDayOfWeek.Monday;
                    if (specialModel.Tues == "N")
                        week ^= RestaurantDayOfWeek.Tuesday;
                    if (specialModel.Wed == "N")
                        week ^= RestaurantDayOfWeek.Wednesday;
                    if (specialModel.Thurs == "N")
                        week ^= RestaurantDayOfWeek.Thursday;
                    if (specialModel.Friday == "N")
                        week ^= RestaurantDayOfWeek.Friday;
                    if (specialModel.Sat == "N")
                        week ^= RestaurantDayOfWeek.Saturday;
                    if (specialModel.Sun == "N")
                        week ^= RestaurantDayOfWeek.Sunday;

                    // The sequence counts every PromotionSheets row of the tenant, ended ones
                    // included, and is read inside the transaction.
                    int id = db.ExecuteScalar<int>(@"select COUNT(1) From PromotionSheets  where [TenantId]=@TenantId", new { TenantId = tenantId }, tran);
                    id += 1;
                    sheetNo += id.ToString().PadLeft(4, '0');

                    // ModeType 20, MemberCategoryId -1, Status 1, ScopeType 0, FullReductionType
                    // 0, IsMultiple 0 and ApplyType 1 are fixed. GetItemSpecialOfferData reads
                    // back only sheets with ModeType 20 and Status 1. BeginTime and EndTime arrive
                    // as text and are cast to int in SQL.
                    sql = @"insert into PromotionSheets(
                                     TenantId,
                                     SheetNo,
                                     Name,
                                     ModeType,
                                     MemberCategoryId,
                                     BeginDate,
                                     EndDate,
                                     Week,
                                     Status,
                                     OperId,
                                     OperDate,
                                     Memo,
                                     ScopeType,
                                     FullReductionType,
                                     BeginTime,
                                     EndTime,
                                     IsMultiple,
                                     ApplyType)
                                     values(@TenantId,@SheetNo,@Name,20,-1,@DateBegin,@DateEnd,@Week,1,@OperId,GETDATE(),@Memo,0,0,cast(@BeginTime as int),cast(@EndTime as int),0,1)";

                    // StartTime and EndTime are formatted as HHmmss. Example: 09:30:00 becomes
                    // "093000", which the int cast stores as 93000. ConvertTime later pads this
                    // back to "093000" and shows it as "09:30".
                    var sheetParam = new
                    {
                        TenantId = tenantId,
                        SheetNo = sheetNo,
                        Name = specialModel.Name ?? "",
                        DateBegin = specialModel.DateBegin,
                        DateEnd = specialModel.DateEnd,
                        Week = (int)week,
                        OperId = operId ?? "",
                        Memo = specialModel.Memo ?? "",
                        BeginTime = specialModel.StartTime.ToString("HHmmss"),
                        EndTime = specialModel.EndTime.ToString("HHmmss")
                    };

                    int result = db.Execute(sql, sheetParam, tran);
                    // Only when the sheet insert reports a row does the method read the new id and
                    // write the rest. Otherwise it rolls back, which also undoes the earlier offer
                    // stops, and reports failure.
                    if (result > 0)
                    {
                        // Reads the new sheet's id back by tenant and SheetNo on the same
                        // transaction, so the uncommitted row is visible to the read.
                        var data11 = db.Query(@"select top 1 id From PromotionSheets where TenantId=@TenantId  and SheetNo=@SheetNo", new { TenantId = tenantId, SheetNo = sheetNo }, tran);
                        System.Data.DataTable dtdata11 = data11.ToJson().ToObject<System.Data.DataTable>();
                        string identtity = dtdata11.Rows[0]["id"].ToString();

                        // One DynamicParameters object serves the whole batch. Shared values are
                        // added once, and per-dish values are added with an index suffix.
                        var param = new DynamicParameters();
                        param.Add("TenantId", tenantId);
                        param.Add("BranchId", branchno);
                        param.Add("MasterId", identtity);
                        param.Add("DateBegin", specialModel.DateBegin);
                        param.Add("DateEnd", specialModel.DateEnd);
                        param.Add("BeginTime", Convert.ToInt32(specialModel.StartTime.ToString("HHmmss")));
                        param.Add("EndTime", Convert.ToInt32(specialModel.EndTime.ToString("HHmmss")));
                        param.Add("Week", (int)week);

                        sql = @"insert into [PromotionBranches](TenantId,MasterId,BranchId)values(@TenantId,@MasterId,@BranchId);   ";

                        // For detail i, the first loop adds @DishId{i} and @SpecialPrice{i}. It
                        // then appends a PromotionDetails insert whose CategoryId and OrignalPrice
                        // are read from the dish's Items row by subselect. Example: two details
                        // add DishId0, SpecialPrice0, DishId1 and SpecialPrice1.
                        int detailIndex = 0;
                        specialModel.Detials.ForEach(item =>
                        {
                            param.Add("DishId" + detailIndex, item.DishId);
                            param.Add("SpecialPrice" + detailIndex, item.SpecialPrice);
                            sql += string.Format(@"insert into PromotionDetails(TenantId,MasterId,ItemId,SpecialPrice,Status,CategoryId,OrignalPrice)
	                                    values(@TenantId,@MasterId,@DishId{0},@SpecialPrice{0},1,(select top 1 CategoryId From Items where TenantId=@TenantId and Id=@DishId{0}),(select top 1 Price From Items where TenantId=@TenantId and Id=@DishId{0}));    ", detailIndex);
                            detailIndex++;
                        });


                        // The second loop restarts its index at 0 and adds no parameters. Its
                        // PromotionItems inserts reuse the @DishId{i} and @SpecialPrice{i} the
                        // first loop added. Both loops must therefore walk Detials in the same
                        // order, and the first loop must run first.
                        int itemIndex = 0;
                        specialModel.Detials.ForEach(item =>
                        {
                            sql += string.Format(@"insert into PromotionItems(
	                                                TenantId,
	                                                BranchId,
	                                                MasterId,
	                                                ModeType,
	                                                MemberCategoryId,
	                                                BeginDate,
	                                                EndDate,
	                                                BeginTime,
	                                                EndTime,
	                                                Week,
	                                                ItemId,
	                                                OrignalPrice,
	                                                SpecialPrice,
	                                                ScopeType)values
                                                    (@TenantId,@BranchId,@MasterId,20,-1,@DateBegin,@DateEnd,@BeginTime,@EndTime,@Week,@DishId{0},(select top 1 Price From Items where TenantId=@TenantId and Id=@DishId{0}),@SpecialPrice{0},0);    ", itemIndex);
                            itemIndex++;
                        });
                        // The branch link and all detail and item inserts run as one batch, after
                        // which the whole transaction commits.
                        db.Execute(sql, param, tran);
                        tran.Commit();
                    }
                    else
                    {
                        responseModel.Success = false;
                        responseModel.Message = "特价单添加失败";
                        tran.Rollback();
                    }
                }
                catch (Exception ex)
                {
                    // Any exception rolls back every change of this call, including the stops of
                    // earlier offers, and the exception text becomes the response message.
                    tran.Rollback();
                    Logger.Error(ex);
                    responseModel.Success = false;
                    responseModel.Message = ex.Message;
                }
            }

            return responseModel;
        }

        /// <summary>
        /// 停止菜品特价方案
        /// </summary>
        public WebResponseModel StopSpecialOffer(string operId, string branchno, string tenantId, string masterId, string dishId)
        {
            WebResponseModel responseModel = new WebResponseModel()
            {
                Success = true,
                Message = "操作成功"
            };

            try
            {
                string findOperId = operId;
                string sql = string.Empty;
                var param = new { TenantId = tenantId, BranchId = branchno, MasterId = masterId, OperId = findOperId, DishId = dishId };

                // With no dishId the whole offer is ended. The sheet gets Status 2, every detail
                // gets Status 0 with the stopper and time, and all PromotionItems rows of the
                // offer for this branch are deleted.
                if (string.IsNullOrEmpty(dishId))
                {
                    sql = @"update PromotionSheets set [Status]=2 where [TenantId]=@TenantId and id=@MasterId;   ";
                    sql += @"update PromotionDetails set [Status]=0,StopManId=@OperId,StopDate=GETDATE() where [TenantId]=@TenantId and MasterId=@MasterId;   ";
                    sql += @"delete PromotionItems where TenantId=@TenantId and BranchId=@BranchId and MasterId=@MasterId;    ";
                }
                else
                {
                    // With a dishId, the offer's details are counted regardless of status. If the
                    // offer has exactly one detail, the sheet is ended as well. Otherwise only
                    // this dish's detail is stopped and its PromotionItems row removed. Example:
                    // an offer with three dishes keeps running after one of them is stopped.
                    sql = @"select count(1) From PromotionDetails where  [TenantId]=@TenantId and MasterId=@MasterId";
                    int num = db.ExecuteScalar<int>(sql, param);

                    if (num == 1)
                    {
                        sql = @"update PromotionSheets set [Status]=2 where [TenantId]=@TenantId and id=@MasterId;   ";
                        sql += @"update PromotionDetails set [Status]=0,StopManId=@OperId,StopDate=GETDATE() where [TenantId]=@TenantId and MasterId=@MasterId and ItemId=@DishId;   ";
                        sql += @"delete PromotionItems where TenantId=@TenantId and BranchId=@BranchId and MasterId=@MasterId;    ";
                    }
                    else
                    {
                        sql = @"update PromotionDetails set [Status]=0,StopManId=@OperId,StopDate=GETDATE() where [TenantId]=@TenantId and MasterId=@MasterId and ItemId=@DishId;   ";
                        sql += @"delete PromotionItems where TenantId=@TenantId and BranchId=@BranchId and ItemId=@DishId and MasterId=@MasterId;    ";
                    }
                }

                // The statements run without a transaction. The count is the number of rows the
                // batch reports as affected, and zero becomes a failure response.
                int result = db.Execute(sql, param);
                if (result > 0)
                {
                    responseModel.Success = true;
                    responseModel.Message = "操作成功";
                }
                else
                {
                    responseModel.Success = false;
                    responseModel.Message = "数据库操作失败";
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                responseModel.Success = false;
                responseModel.Message = ex.Message;
            }

            return responseModel;
        }

        /// <summary>
        /// 库存查询
        /// </summary>
        public object StockQuery(string operId, string branchno, string tenantId, string serachType, string categoryId)
        {
            try
            {
                //1.查询用户的信息
                string sql = @"select Id,TenantId,RoleId From Operators where Code=@OperId and TenantId=@TenantId";
                string findOperId = string.Empty;
                var data = db.Query(sql, new { OperId = operId, TenantId = tenantId });
                System.Data.DataTable dt = data.ToJson().ToObject<System.Data.DataTable>();
                if (dt.Rows.Count > 0)
                {
                    findOperId = dt.Rows[0]["Id"].ToString();
                }

                // An empty category or "-1" becomes "%", so the LIKE filter below matches every
                // category. Any other value has no wildcard and must match exactly. Example: "12"
                // matches only category 12.
                if (string.IsNullOrEmpty(categoryId))
                    categoryId = "%";
                if (categoryId == "-1")
                    categoryId = "%";

                var param = new { TenantId = tenantId, BranchId = branchno, CategoryId = categoryId };

                // serachType "0" lists dish stock and "1" lists material stock. For any other
                // value, sql still holds the operator query text from above.
                switch (serachType)
                {
                    //菜品库存
                    case "0":
                        // Dish stock lists ItemStocks joined to the tenant's items whose Status is
                        // not 2. InventoryTime is the latest stock-check time per item, or '' when
                        // there is none. The unit name falls back to a fixed label and the warn
                        // quantities default to 0. Rows are then filtered to the branch and
                        // category and numbered by Id.
                        sql = @"SELECT  tt.* FROM ( SELECT row_number() OVER(Order By t.Id ASC) AS rowNum,t.* FROM (
                                              SELECT 
                                              st.Id,
                                              st.TenantId,
                                              st.BranchId,
                                              st.ItemId,
                                              t.Name AS ItemName,
                                              t.Code as itemcode,
                                              ISNULL(u.Name,'无') AS UnitName,
                                              isnull(convert(varchar(19),MAX(a.OperDate),121),'') AS InventoryTime,
                                              st.StockQty,
                                              isnull(st.StockExceedWarnQty,0) as StockExceedWarnQty,
                                              isnull(st.StockUnderWarnQty,0) as StockUnderWarnQty,
                                              t.CategoryId,
                                              t.Status
                                              FROM ItemStocks st
                                              INNER JOIN Items t ON t.Id = st.ItemId 
                                              LEFT JOIN (SELECT sc.TenantId,sc.BranchId,sc.SheetNo,sc.OperDate,sc.ApproveDate,isnull(scd.ItemId,'') as  ItemId FROM ItemStocks iso
		                                                 left join  dbo.StockCheckDetails scd  on iso.TenantId = scd.TenantId and iso.ItemId=scd.ItemId
                                                         left JOIN dbo.StockChecks sc ON sc.Id = scd.MasterId)a ON a.ItemId = st.ItemId AND a.TenantId=st.TenantId AND a.BranchId =st.BranchId
                                              LEFT JOIN ItemUnits u ON u.Id = t.UnitId
                                              WHERE  t.Status!=2 and st.TenantId = @TenantId
                                              GROUP BY t.Status,t.CategoryId,st.Id,st.TenantId,st.BranchId,st.ItemId,st.StockQty,t.Name,ISNULL(u.Name,'无'),st.StockExceedWarnQty,st.StockUnderWarnQty,t.Code) t 
                                              WHERE  (t.BranchId=@BranchId) and t.CategoryId like @CategoryId) tt ";
                        break;
                    //原料库存查询
                    case "1":
                        // Material stock lists the tenant's materials not marked deleted, with the
                        // latest check time and row numbers by Id descending. The branch filter is
                        // applied outside the grouping.
                        sql = @"SELECT row_number() OVER(Order By t.Id DESC) AS rowNum,t.* FROM (
                                              select
                                              m.Id, 
                                              m.TenantId,
                                              m.BranchId,
                                              m.MaterialName,
                                              m.CategoryId,
                                              '' as itemcode,
                                              isnull(m.StockQty,0) as StockQty,
                                              m.StockUnderWarnQty,
                                              m.StockExceedWarnQty,
                                              m.SpecConvert,
                                              isnull(convert(varchar(19),MAX(sc.OperDate),121),'') AS InventoryTime,
                                              m.BuyingUnit,
                                              m.StockUnit
                                              from Materials m
                                              left join StockCheckDetails scd on scd.MaterialId = m.Id
                                              left join StockChecks sc on scd.MasterId = sc.Id
                                              where m.TenantId=@TenantId and ISNULL(m.IsDelete,'N')='N' and m.CategoryId like @CategoryId
                                              group by m.TenantId,m.BranchId,m.MaterialName,m.StockQty,m.StockUnderWarnQty,m.StockExceedWarnQty,m.SpecConvert,m.Id,m.BuyingUnit,m.StockUnit,m.CategoryId) t  WHERE   (t.BranchId=@BranchId)";
                        break;
                }


                var data2 = db.Query(sql, param);
                System.Data.DataTable dt2 = data2.ToJson().ToObject<System.Data.DataTable>();

                // On success the DataTable itself is returned. A failure returns an empty
                // List<object>, so the runtime type of the result depends on the outcome.
                return dt2;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new List<object>();
            }
        }

        /// <summary>
        /// 查询桌台统计
        /// </summary>
        public object QueryTableStatistics(string operId, string branchno, string tenantId)
        {
            // These totals stay at zero when a query fails, because the result object is built
            // after the catch.
            decimal totalCost = 0;//当前就餐消费额
            decimal avgCost = 0; //已使用桌台平均消费金额
            decimal idleTableCount = 0;//未使用桌台数量
            decimal bussTableCount = 0;//已使用桌台数量
            decimal usedTableRatio = 0;//桌台使用率

            List<object> areaTableList = new List<object>();

            try
            {
                var param = new { OperId = operId, TenantId = tenantId, BranchId = branchno };
                string sql = @"select Id,TenantId,RoleId From Operators where Code=@OperId and TenantId=@TenantId";
                string findOperId = string.Empty;
                var data = db.Query(sql, param);

                System.Data.DataTable dt = data.ToJson().ToObject<System.Data.DataTable>();
                if (dt.Rows.Count > 0)
                {
                    findOperId = dt.Rows[0]["Id"].ToString();
                }



                // Areas of the branch are used only to group the table counts below.
                sql = @"select id,Name From [dbo].[Areas] where TenantId=@TenantId and BranchId=@BranchId";
                var data1 = db.Query(sql, param);
                System.Data.DataTable dt1 = data1.ToJson().ToObject<System.Data.DataTable>(); ;

                if (dt1 == null)
                    dt1 = new System.Data.DataTable();

                // Reads the branch's tables with Status 1, together with their area, running
                // receivable, guest count and UseState.
                sql = @"select 
                                      AreaId,
                                      ar.Name as AreaName,
                                      ta.Name as TableName,
                                      ta.Id as TableNo,
                                      isnull(Receivable,0) as Receivable ,
                                      ConsumerCount,
                                      UseState
                                      From  Tables  ta
                                      inner join [Areas] ar on ta.AreaId=ar.Id
                                      where ta.TenantId=ar.TenantId and ta.BranchId=ta.BranchId
                                      and ta.TenantId=@TenantId and ta.BranchId=@BranchId and ta.Status=1";

                var data2 = db.Query(sql, param);
                var resultData = data2.ToJson().ToObject<List<JalviNo.Dinner.Store.Middleware.Models.TableInfo>>();
                // totalCost sums Receivable over all listed tables, idle ones included.
                totalCost = resultData.Sum(o => o.Receivable);

                // A table counts as used when UseState is "1", "2" or "4", and as idle otherwise.
                // QueryTableDetail's SQL uses the same three values.
                bussTableCount = resultData.ToList().Where(o => o.UseState == "1" || o.UseState == "4" || o.UseState == "2").ToList().Count();

                idleTableCount = resultData.ToList().Count() - bussTableCount;

                // bussTableCount is a decimal, so the ratio keeps its fraction. Example: 3 used
                // tables out of 8 give 3 / 8 * 100 = 37.5, and no tables give 0. avgCost divides
                // totalCost by the used tables only, so 300 over 3 used tables gives 100.
                usedTableRatio = resultData.ToList().Count() == 0 ? 0 : (bussTableCount / resultData.ToList().Count()) * 100;

                avgCost = bussTableCount == 0 ? 0 : totalCost / bussTableCount;


                // i numbers the area entries 1, 2, 3 and so on in the order the areas were read;
                // it is not the area id.
                int i = 1;
                foreach (DataRow item in dt1.Rows)
                {
                    // Tables are assigned to areas by comparing AreaId with the area id as
                    // strings. A table whose area is missing from the area list counts in the
                    // totals but in no area entry.
                    List<TableInfo> tableList = resultData.ToList().Where(o => o.AreaId == item["id"].ToString()).ToList();

                    int areaTableStauteCount = tableList.ToList().Where(o => o.UseState == "1" || o.UseState == "4" || o.UseState == "2").ToList().Count();

                    int areaTableNotStautsCount = tableList.ToList().Count - areaTableStauteCount;

                    // commonTests holds the area's used-table count and uncommonTests its idle
                    // count.
                    areaTableList.Add(new
                    {
                        id = i,
                        areaName = item["Name"].ToString(),
                        commonTests = areaTableStauteCount,
                        uncommonTests = areaTableNotStautsCount
                    });
                    i++;
                }


            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }

            // totalTableSeateCount carries the idle count and totalTableCount the used count. The
            // ratio and the average are rounded to two places.
            object result = new
            {
                totalCost = totalCost,
                totalTableSeateCount = idleTableCount,
                totalTableCount = bussTableCount,
                usedTableRatio = Math.Round(usedTableRatio, 2),
                avgCost = Math.Round(avgCost, 2),
                areaTableList = areaTableList
            };

            return result;
        }

        /// <summary>
        /// 桌台详情
        /// </summary>
        public List<TableDetail> QueryTableDetail(string branchno, string tenantId)
        {
            List<TableDetail> tableList = new List<TableDetail>();

            try
            {
                // Reads the branch's tables with Status 1. TableUseState is 1 for UseState 1, 2 or
                // 4 and 0 otherwise, and seats default to 0.
                string sql = @"select 
                                           ta.Name as TableName,--餐桌名称
                                           ar.Name as TableArea,--区域名称
                                           isnull(ta.Seats,0) as TableSeat,--餐桌座位
                                           (case when ta.UseState =1 or  ta.UseState =2 or  ta.UseState =4 then 1 else 0 end) as TableUseState,--餐桌使用状态1.使用0.未使用
                                           ta.Receivable as TableCost,--餐桌当前开台消费金额
                                           ta.ConsumerCount as TableOperPreson--餐桌开台的人数
                                           From [Tables] as ta
                                           inner join [Areas] ar on ta.AreaId=ar.Id
                                           where ta.TenantId=@TenantId and ta.BranchId=@BranchId and Status=1";

                var data = db.Query(sql, new { TenantId = tenantId, BranchId = branchno });
                var list = data.ToJson().ToObject<List<TableDetail>>();
                // Rows are copied into the list created before the try, so a null conversion or an
                // exception yields an empty list rather than null.
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        tableList.Add(list[i]);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
            }


            return tableList;
        }

        /// <summary>
        /// 获取预警菜品列表
        /// </summary>
        public object QueryWarnItemList(string operId, string branchno, string tenantId)
        {
            try
            {
                var param = new { OperId = operId, TenantId = tenantId, BranchId = branchno };
                //1.查询用户的信息
                string sql = @"select Id,TenantId,RoleId From Operators where Code=@OperId and TenantId=@TenantId";
                string findOperId = string.Empty;
                var data = db.Query(sql, param);
                System.Data.DataTable dt = data.ToJson().ToObject<System.Data.DataTable>();
                if (dt.Rows.Count > 0)
                {
                    findOperId = dt.Rows[0]["Id"].ToString();
                }

                // Reads the branch's warning settings joined to their items, skipping items whose
                // Status is '0'. Tenant and branch must match on both sides of the join.
                sql = @"select ItemId,ite.Code,ite.Name as ItemName,InitQty,CurrentQty,EndDate From ItemExceptSaleQtySettings war
                                      inner join Items ite on ite.Id=war.ItemId
                                      where war.TenantId=ite.TenantId and war.BranchId=ite.BranchId and  war.TenantId=@TenantId and war.BranchId=@BranchId and ite.[Status]<>'0'";


                var data2 = db.Query(sql, param);
                System.Data.DataTable dt2 = data2.ToJson().ToObject<System.Data.DataTable>();

                return dt2;
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new List<object>();
            }
        }

        //添加预警
        public WebResponseModel AddWarn(string operId, string branchno, string tenantId, List<WarnModel> warnItems)
        {
            WebResponseModel responseModel = new WebResponseModel()
            {
                Success = true,
                Message = "操作成功"
            };

            try
            {
                string sql = string.Empty;
                var param = new DynamicParameters();
                param.Add("TenantId", tenantId);
                param.Add("BranchId", branchno);
                int index = 0;

                // One batch upserts each item. An existing setting gets InitQty and CurrentQty
                // reset to the given quantity and EndDate set to now; otherwise a new row is
                // inserted. Item i uses @ItemId{i} and @Qty{i}. An empty warnItems leaves sql as
                // an empty string.
                foreach (var item in warnItems)
                {
                    param.Add("ItemId" + index, item.ItemId);
                    param.Add("Qty" + index, item.CurrentQty);
                    sql += string.Format(@"if  exists(select 1 from ItemExceptSaleQtySettings where TenantId=@TenantId and BranchId=@BranchId and ItemId=@ItemId{0})
	                                      begin
	                                        update ItemExceptSaleQtySettings set InitQty=@Qty{0},CurrentQty=@Qty{0},EndDate=GETDATE()  where TenantId=@TenantId and BranchId=@BranchId and ItemId=@ItemId{0}
	                                      end
	                                      else
	                                      begin 
		                                    insert into ItemExceptSaleQtySettings(TenantId,BranchId,ItemId,InitQty,CurrentQty,EndDate)values(@TenantId,@BranchId,@ItemId{0},@Qty{0},@Qty{0},GETDATE())
	                                      end;     ", index);
                    index++;
                }

                // The batch runs without a transaction, and a zero affected count becomes a
                // failure response.
                int result = db.Execute(sql, param);
                if (result > 0)
                {
                    responseModel.Success = true;
                    responseModel.Message = "操作成功过";
                }
                else
                {
                    responseModel.Success = false;
                    responseModel.Message = "数据库执行失败";
                }

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                responseModel.Success = false;
                responseModel.Message = ex.Message;
            }


            return responseModel;
        }


        /// <summary>
        /// 取消预警
        /// </summary>
        public WebResponseModel CancelWarn(string operId, string branchno, string tenantId, string dishId)
        {
            WebResponseModel responseModel = new WebResponseModel()
            {
                Success = true,
                Message = "操作成功"
            };

            try
            {
                // Removes this dish's warning setting in this branch. When no row matches, the
                // response reports failure.
                string sql = @"delete ItemExceptSaleQtySettings where TenantId=@TenantId and BranchId=@BranchId and ItemId=@DishId";
                int result = db.Execute(sql, new { TenantId = tenantId, BranchId = branchno, DishId = dishId });
                if (result > 0)
                {
                    responseModel.Success = true;
                    responseModel.Message = "操作成功过";
                }
                else
                {
                    responseModel.Success = false;
                    responseModel.Message = "数据库执行失败";
                }
            }
            catch (Exception ex)
            {
                // The error is logged and the response reports failure.
                Logger.Error(ex);
                responseModel.Success = false;
                responseModel.Message = ex.Message;
            }


            return responseModel;
        }

        private WebResponseModel AddDish(string operId, string tenantId, string branchno, Dish dishModel)
        {
            WebResponseModel responseModel = new WebResponseModel()
            {
                Success = true,
                Message = "操作成功"
            };

            // The connection is opened and the transaction begun outside the try, so a failure
            // here reaches DishAction's catch instead of this method's.
            db.Open();
            using (IDbTransaction tran = db.BeginTransaction())
            {
                try
                {
                    //再执行添加操作
                    int count = db.ExecuteScalar<int>(@"select count(1) From [Items] where TenantId=@TenantId and BranchId=@BranchId and Name=@Name", new { TenantId = tenantId, BranchId = branchno, Name = dishModel.Name.Trim() }, tran);
                    // The trimmed name is checked against items of every status, including those
                    // marked 2 by DeleteDish, so such a name is refused here. Returning inside the
                    // using block disposes the transaction without a commit.
                    if (count > 0)
                    {
                        return new WebResponseModel()
                        {
                            Success = false,
                            Message = "菜品名称重复"
                        };
                    }

                    string code = string.Empty;
                    // Without a supplied code, the next code is computed inside the transaction,
                    // as GetDishCode does but with an int cast, and padded to three digits. A
                    // supplied code is refused only when an item with Status '1' already uses it.
                    if (string.IsNullOrEmpty(dishModel.Code))
                    {
                        // If any Code in the branch cannot be cast to int, this query throws, the
                        // catch rolls back, and the exception text is returned.
                        var data = db.Query(@"select (isnull(max(cast(Code as int)),0)+1) as Code From [Items] where TenantId=@TenantId and BranchId=@BranchId", new { TenantId = tenantId, BranchId = branchno }, tran);
                        System.Data.DataTable dt = data.ToJson().ToObject<System.Data.DataTable>();
                        if (dt.Rows.Count == 0)
                        {
                            code = "001";
                        }
                        else
                        {
                            code = dt.Rows[0]["Code"].ToString();
                            if (code.Length == 1)
                                code = "00" + code;
                            if (code.Length == 2)
                                code = "0" + code;
                        }
                    }
                    else
                    {
                        code = dishModel.Code;
                        int icode = db.ExecuteScalar<int>(@"select count(1) From [Items] where TenantId=@TenantId and BranchId=@BranchId and Code=@Code and status='1'", new { TenantId = tenantId, BranchId = branchno, Code = code }, tran);
                        if (icode > 0)
                        {
                            return new WebResponseModel()
                            {
                                Success = false,
                                Message = "菜品编号重复"
                            };
                        }
                    }

                    // sec starts as an empty string, so the stripping and ten-character cut leave
                    // it empty and the Mnemonic column is written as "".
                    string sec = "";
                    sec = sec.Replace(" ", "").Replace("[", "").Replace("]", "").Replace("(", "").Replace(")", "").Replace("（", "").Replace("）", "").ToUpper();
                    if (sec.Length > 10)
                    {
                        sec = sec.Substring(0, 10);
                    }

                    string sql = @"insert into [Items](
                                                                 TenantId,
                                                                 BranchId,
                                                                 Code,
                                                                 Name,
                                                                 CategoryId,
                                                                 Price,
                                                                 Description,
                                                                 Mnemonic,
                                                                 LabelPrintOpened,
                                                                 Status,
                                                                 Weighted,
                                                                 AutoOffset,
                                                                 OperId,
                                                                 OperDate,
                                                                 IsCurrentPrice,
                                                                 UnitId,
                                                                 OrderDisplay,
                                                                 VipPrice,
                                                                 Discounted,
                                                                 ItemType,ImagePath,PrinterNo)
                                                                 values(@TenantId,@BranchId,@Code,@Name,@CategoryId,@Price,@Description,@Mnemonic,@LabelPrintOpened,@Status,@Weighted,@AutoOffset,@OperId,getdate(),@IsCurrentPrice,@UnitId,@OrderDisplay,@VipPrice,@Discounted,0,@ImagePath,@KitchenNo);  ";

                    // Each flag is stored as 'Y' when the incoming string is "true" in any letter
                    // case, and 'N' otherwise. Status becomes '1' or '0' the same way. A null flag
                    // string makes ToUpper throw, which the catch turns into a failure response
                    // after rollback.
                    var insertParam = new
                    {
                        TenantId = tenantId,
                        BranchId = branchno,
                        Code = code,
                        Name = dishModel.Name.Trim(),
                        CategoryId = dishModel.CategoryId,
                        Price = dishModel.Price,
                        Description = dishModel.Description ?? "",
                        Mnemonic = sec,
                        LabelPrintOpened = dishModel.LabelPrintOpened.ToUpper() == "TRUE" ? "Y" : "N",
                        Status = dishModel.Status.ToUpper() == "TRUE" ? "1" : "0",
                        Weighted = dishModel.Weighted.ToUpper() == "TRUE" ? "Y" : "N",
                        AutoOffset = dishModel.AutoOffset.ToUpper() == "TRUE" ? "Y" : "N",
                        OperId = operId,
                        IsCurrentPrice = dishModel.IsCurrentPrice.ToUpper() == "TRUE" ? "Y" : "N",
                        UnitId = dishModel.UnitId,
                        OrderDisplay = dishModel.OrderDisplay.ToUpper() == "TRUE" ? "Y" : "N",
                        VipPrice = dishModel.VipPrice,
                        Discounted = dishModel.Discounted.ToUpper() == "TRUE" ? "Y" : "N",
                        ImagePath = dishModel.ImagePath ?? "",
                        KitchenNo = dishModel.KitchenNo ?? ""
                    };

                    int result = db.Execute(sql, insertParam, tran);
                    if (result > 0)
                    {
                        // The new id is read back by code, taking the newest row, since stopped or
                        // deleted dishes may share the code.
                        sql = @"select top 1 id From Items where TenantId=@TenantId and BranchId=@BranchId and Code=@Code order by id desc";

                        var data1 = db.Query(sql, new { TenantId = tenantId, BranchId = branchno, Code = code }, tran);
                        System.Data.DataTable dt1 = data1.ToJson().ToObject<System.Data.DataTable>();
                        string itemid = dt1.Rows[0]["id"].ToString();
                        // A stock row is created only when AutoOffset is not true. ModifyDish
                        // keeps the same rule and deletes the stock row when AutoOffset is turned
                        // on.
                        if (dishModel.AutoOffset.ToUpper() != "TRUE")
                        {
                            sql = @"insert into [ItemStocks](TenantId,BranchId,ItemId,StockQty)values(@TenantId,@BranchId,@ItemId,@StockQty)";
                            db.Execute(sql, new { TenantId = tenantId, BranchId = branchno, ItemId = itemid, StockQty = dishModel.StockQty }, tran);
                        }

                        if (dishModel.DishSpecs != null)
                        {
                            if (dishModel.DishSpecs.Count > 0)
                            {
                                sql = string.Empty;
                                var specParam = new DynamicParameters();
                                specParam.Add("TenantId", tenantId);
                                specParam.Add("BranchId", branchno);
                                specParam.Add("ItemId", itemid);
                                int index = 0;
                                foreach (var item in dishModel.DishSpecs)
                                {
                                    // Spec ids come from specTmpList by SpecName; DishAction's
                                    // CheckExitsSpecTmp has already added any missing names. The
                                    // spec inserts are batched with indexed parameters SpecId{i}
                                    // and Price{i}.
                                    string specId = specTmpList.FirstOrDefault(o => o.SpecName == item.SpecName).SpecId;
                                    specParam.Add("SpecId" + index, specId);
                                    specParam.Add("Price" + index, item.AddPrice);
                                    sql += string.Format(@"insert into ItemSpecs(TenantId,BranchId,ItemId,SpecId,Price)values(@TenantId,@BranchId,@ItemId,@SpecId{0},@Price{0});  ", index);
                                    index++;
                                }

                                db.Execute(sql, specParam, tran);
                            }
                        }
                    }

                    // The commit also runs when the item insert reports no rows; in that case only
                    // the name and code checks have run.
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    Logger.Error(ex);
                    responseModel.Success = false;
                    responseModel.Message = ex.Message;
                }
            }

            return responseModel;
        }

        /// <summary>
        /// 编辑菜品
        /// </summary>
        private WebResponseModel ModifyDish(string operId, string tenantId, string branchno, Dish dishModel)
        {
            WebResponseModel responseModel = new WebResponseModel()
            {
                Success = true,
                Message = "操作成功"
            };
            db.Open();

            // The stock-row check runs before the transaction, on the connection opened above. It
            // decides whether the stock SQL below updates or inserts.
            bool isExitsStock = false;
            //检查是否存在库存
            var checkExitsStock = db.Query(@"SELECT Id FROM [ItemStocks] where TenantId=@TenantId and BranchId=@BranchId and ItemId=@ItemId ", new { TenantId = tenantId, BranchId = branchno, ItemId = dishModel.Id });
            if (checkExitsStock.Count() > 0)
            {
                isExitsStock = true;
            }

            using (IDbTransaction tran = db.BeginTransaction())
            {
                try
                {
                    // Name clashes are checked only against other items with Status '1', excluding
                    // this dish by Id. A clash returns early, and the transaction is disposed
                    // without a commit.
                    int count = db.ExecuteScalar<int>(@"select count(1) From [Items] where TenantId=@TenantId and BranchId=@BranchId and Name=@Name and Id!=@Id and status='1'", new { TenantId = tenantId, BranchId = branchno, Name = dishModel.Name.Trim(), Id = dishModel.Id }, tran);
                    if (count > 0)
                        return new WebResponseModel()
                        {
                            Success = false,
                            Message = "菜品名称重复"
                        };

                    // As in AddDish, sec stays empty, so Mnemonic is overwritten with "" on every
                    // edit.
                    string sec = "";
                    sec = sec.Replace(" ", "").Replace("[", "").Replace("]", "").Replace("(", "").Replace(")", "").Replace("（", "").Replace("）", "").ToUpper();
                    if (sec.Length > 10)
                    {
                        sec = sec.Substring(0, 10);
                    }

                    // The update rewrites every editable column from the incoming model, including
                    // Code, ImagePath and PrinterNo. Name is stored as sent, while the clash check
                    // above compares the trimmed name.
                    string sql = @"update 
                                             [Items]  set  
                                             [Name]=@Name,
                                             [CategoryId]=@CategoryId,
                                             [Price]=@Price,
                                             [Description]=@Description,
                                             [Mnemonic]=@Mnemonic,
                                             [LabelPrintOpened]=@LabelPrintOpened,
                                             [Status]=@Status,
                                             [Weighted]=@Weighted,
                                             [AutoOffset]=@AutoOffset,
                                             [IsCurrentPrice]=@IsCurrentPrice,
                                             [UnitId]=@UnitId,
                                             [OrderDisplay]=@OrderDisplay,
                                             [VipPrice]=@VipPrice,
                                             [LastOperDate]=GETDATE(),
                                             [LastOperId]=@OperId,
                                             [Discounted]=@Discounted,code=@Code,ImagePath=@ImagePath,PrinterNo=@KitchenNo   where TenantId=@TenantId and BranchId=@BranchId  and Id=@Id;  ";

                    var param = new
                    {
                        TenantId = tenantId,
                        BranchId = branchno,
                        Id = dishModel.Id,
                        Name = dishModel.Name,
                        CategoryId = dishModel.CategoryId,
                        Price = dishModel.Price,
                        Description = dishModel.Description ?? "",
                        Mnemonic = sec,
                        LabelPrintOpened = dishModel.LabelPrintOpened.ToUpper() == "TRUE" ? "Y" : "N",
                        Status = dishModel.Status.ToUpper() == "TRUE" ? "1" : "0",
                        Weighted = dishModel.Weighted.ToUpper() == "TRUE" ? "Y" : "N",
                        AutoOffset = dishModel.AutoOffset.ToUpper() == "TRUE" ? "Y" : "N",
                        IsCurrentPrice = dishModel.IsCurrentPrice.ToUpper() == "TRUE" ? "Y" : "N",
                        UnitId = dishModel.UnitId ?? "",
                        OrderDisplay = dishModel.OrderDisplay.ToUpper() == "TRUE" ? "Y" : "N",
                        VipPrice = dishModel.VipPrice,
                        OperId = operId ?? "",
                        Discounted = dishModel.Discounted.ToUpper() == "TRUE" ? "Y" : "N",
                        Code = dishModel.Code ?? "",
                        ImagePath = dishModel.ImagePath ?? "",
                        KitchenNo = dishModel.KitchenNo ?? "",
                        StockQty = dishModel.StockQty
                    };

                    // Stock follows AutoOffset. When it is true, the stock row is deleted;
                    // otherwise the existing row's StockQty is updated or a new row is inserted.
                    // Either statement is appended to the same batch as the item update.
                    if (dishModel.AutoOffset.ToUpper() == "TRUE")
                    {
                        sql += @"delete [ItemStocks] where TenantId=@TenantId and BranchId=@BranchId and ItemId=@Id;  ";
                    }
                    else
                    {
                        if (isExitsStock)
                        {
                            sql += @"update [ItemStocks] set StockQty=@StockQty where TenantId=@TenantId and BranchId=@BranchId and ItemId=@Id;  ";
                        }
                        else
                        {
                            sql += @"insert into [ItemStocks](TenantId,BranchId,ItemId,StockQty)values(@TenantId,@BranchId,@Id,@StockQty)";
                        }
                    }

                    int result = db.Execute(sql, param, tran);

                    // The dish's specs are replaced by those sent; DishAction has created any spec names the
                    // branch lacked.
                    if (dishModel.DishSpecs != null)
                    {
                        // An empty DishSpecs list clears all spec rows of the dish. A null list
                        // skips this block and leaves the stored specs untouched.
                        db.Execute(@"delete ItemSpecs where TenantId=@TenantId and BranchId=@BranchId and ItemId=@Id", param, tran);
                        foreach (var item in dishModel.DishSpecs)
                        {
                            string specId = specTmpList.FirstOrDefault(o => o.SpecName == item.SpecName).SpecId;
                            db.Execute(@"insert into ItemSpecs(TenantId,BranchId,ItemId,SpecId,Price)values(@TenantId,@BranchId,@ItemId,@SpecId,@Price)",
                                new { TenantId = tenantId, BranchId = branchno, ItemId = dishModel.Id, SpecId = specId, Price = item.AddPrice }, tran);
                        }
                    }
                    tran.Commit();
                }
                catch (Exception ex)
                {
                    tran.Rollback();
                    Logger.Error(ex);
                    responseModel.Success = false;
                    responseModel.Message = ex.Message;
                }
            }

            return responseModel;
        }

        /// <summary>
        /// 规格转换为SPECList
        /// </summary>
        private List<SpecTmp> CheckExitsSpecTmp(string tenantId, string branchno, Dish dishModel, List<SpecTmp> specTmpList)
        {
            // Collects the dish's spec names that are missing from specTmpList. When the list is
            // empty, every name is queued. A name repeated in DishSpecs is queued once per
            // occurrence.
            try
            {
                List<string> addSpecList = new List<string>();
                if (dishModel.DishSpecs != null)
                {
                    foreach (var spec in dishModel.DishSpecs)
                    {
                        if (specTmpList.Count == 0)
                        {
                            addSpecList.Add(spec.SpecName);
                        }
                        else
                        {
                            int iResult = specTmpList.ToList().Where(o => o.SpecName == spec.SpecName).ToList().Count();
                            if (iResult == 0)
                                addSpecList.Add(spec.SpecName);
                        }
                    }
                }

                // Missing names are inserted in one batch with Price 0 for this tenant and branch,
                // and then the full list is reloaded so the new rows carry their ids. If nothing
                // needed inserting, or the insert reports no rows, the given list is returned.
                if (addSpecList.Count > 0)
                {
                    string sql = string.Empty;
                    var param = new DynamicParameters();
                    param.Add("TenantId", tenantId);
                    param.Add("BranchId", branchno);
                    int index = 0;
                    foreach (var spec in addSpecList)
                    {
                        param.Add("Name" + index, spec);
                        sql += string.Format(@"insert into Specifications(TenantId,Name,Price,BranchId)values(@TenantId,@Name{0},0,@BranchId);  ", index);
                        index++;
                    }
                    int result = db.Execute(sql, param);
                    if (result > 0)
                    {
                        sql = @"select id as SpecId,Name as SpecName,Price as AddPrice From Specifications where TenantId=@TenantId  and BranchId=@BranchId";

                        var data3 = db.Query(sql, new { TenantId = tenantId, BranchId = branchno });
                        return data3.ToJson().ToObject<List<SpecTmp>>();
                    }
                }

                return specTmpList;
            }
            catch (Exception ex)
            {
                // Failures are logged and rethrown with a prefixed message. DishAction's catch
                // returns that message to the caller.
                Logger.Error(ex);
                throw new Exception("菜品规格添加失败:" + ex.Message);
            }
        }

        /// <summary>
        /// 检查星期是否
        /// </summary>
        private string CeckWeek(string value, RestaurantDayOfWeek weak)
        {
            // Parses the stored week value as a number and tests one day's flag with a bitwise
            // AND; any shared bit gives "Y". A non-numeric value makes Convert.ToInt64 throw.
            return (Convert.ToInt64(value) & ((int)weak)) > 0 ? "Y" : "N";
        }

        /// <summary>
        /// 转换时、分
        /// </summary>
        private string ConvertTime(string value)
        {
            // Stored times are HHmmss integers and may lose a leading zero, so the text is padded
            // to six digits first. Example: "93000" becomes "093000", which gives hours "09" and
            // minutes "30" and returns "09:30" without seconds.
            value = value.PadLeft(6, '0');
            string h = value.Substring(0, 2);
            string m = value.Substring(value.Length - 4, 2);
            string s = value.Substring(value.Length - 2, 2);
            return $"{h}:{m}";
        }

        /// <summary>
        /// 判断菜品是否在特价单中，如果在,则从特价单中删除
        /// </summary>
        private List<Tuple<string, object>> CheckSpecialDish(string tenantId, string branchno, string operId, string dishId, IDbTransaction tran)
        {
            List<Tuple<string, object>> result = new List<Tuple<string, object>>();
            try
            {
                // The first query finds the offers in which this dish still has a detail whose
                // Status is not 0. The second counts those non-zero-status details per offer
                // across the tenant.
                string sql = @"select MasterId,ItemId From PromotionDetails where TenantId=@TenantId   and ItemId=@DishId and [Status]<>0";
                var data = db.Query(sql, new { TenantId = tenantId, DishId = dishId }, tran);
                System.Data.DataTable dt = data.ToJson().ToObject<System.Data.DataTable>();

                sql = @"select MasterId,COUNT(1) as num From PromotionDetails where TenantId=@TenantId and [Status]<>0  group by MasterId";
                var data2 = db.Query(sql, new { TenantId = tenantId }, tran);
                System.Data.DataTable dt2 = data2.ToJson().ToObject<System.Data.DataTable>();

                sql = string.Empty;

                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow item in dt.Rows)
                        {
                            foreach (DataRow item2 in dt2.Rows)
                            {
                                // For each offer that holds the dish: with more than one such
                                // detail, only this dish's detail is stopped and its
                                // PromotionItems row removed. When the dish is the offer's only
                                // one, the offer gets Status 2 and all its PromotionItems rows for
                                // the branch are removed. Example: offer A with dishes X and Y
                                // keeps running without X, while offer B with only X is ended.
                                if (item["MasterId"].ToString() == item2["MasterId"].ToString())
                                {
                                    // Each statement is paired with its own parameter object so
                                    // the caller can run it later inside its transaction; nothing
                                    // is executed here.
                                    object param = new { TenantId = tenantId, BranchId = branchno, OperId = operId, DishId = dishId, MasterId = item["MasterId"].ToString() };
                                    if (Convert.ToInt32(item2["num"].ToString()) > 1)
                                    {
                                        //关闭之菜品之前方案
                                        // 1.更改菜品状态未终止
                                        result.Add(Tuple.Create(@"update PromotionDetails set [Status]=0,StopManId=@OperId,StopDate=GETDATE() where [TenantId]=@TenantId and MasterId=@MasterId and ItemId=@DishId;   ", param));
                                        // 2.删除特价商品适用商店
                                        result.Add(Tuple.Create(@"delete PromotionItems where TenantId=@TenantId and BranchId=@BranchId and ItemId=@DishId and MasterId=@MasterId;    ", param));
                                    }
                                    else
                                    {
                                        //结束 dishId方案
                                        //1.更改菜品状态未终止
                                        result.Add(Tuple.Create(@"update PromotionDetails set [Status]=0,StopManId=@OperId,StopDate=GETDATE() where [TenantId]=@TenantId and MasterId=@MasterId and ItemId=@DishId;   ", param));
                                        //2.更改以前特价单为结束
                                        result.Add(Tuple.Create(@"update PromotionSheets set [Status]=2 where [TenantId]=@TenantId and id=@MasterId;   ", param));
                                        //3.删除特价商品适用商店
                                        result.Add(Tuple.Create(@"delete PromotionItems where TenantId=@TenantId and BranchId=@BranchId and MasterId=@MasterId;    ", param));

                                    }
                                }
                            }
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // A failure is logged, and the statements gathered so far are returned, so the
                // caller goes on with that partial list.
                Logger.Error(ex);
            }

            return result;
        }


        /// <summary>
        /// 获取菜品销售统计列表
        /// </summary>
        public object DishSaleTotal(string branchno, string tenantId, string begin, string end, string type)
        {
            List<object> resultList = new List<object>();

            // Dates are normalized before the try, so an unparsable begin or end throws to the
            // caller instead of returning an empty list. Begin is widened to 00:00:00 and end to
            // 23:59:59.
            begin = Convert.ToDateTime(begin).ToString("yyyy-MM-dd") + " 00:00:00";
            end = Convert.ToDateTime(end).ToString("yyyy-MM-dd") + " 23:59:59";

            // Branch "0" becomes the LIKE wildcard "%", so the queries below cover every branch of
            // the tenant.
            if (branchno == "0")
                branchno = "%";

            try
            {
                string sql = string.Empty;
                // type "1" groups sales by item code and name; any other value groups by category.
                if (type == "1")
                {
                    // Reads SaleFlowsBak and SaleMastersBak with NOLOCK and excludes ItemSaleType
                    // 2 and 3. SaleWay 1 rows feed the return figures as absolute values, and all
                    // other SaleWay values feed the order figures. GiftQty and GiftAmount sum rows
                    // with SaleWay 0 or 1 that have DiscountType 5 or 26 or a zero Price. A
                    // nameless item falls under a fixed label, with the code appended in brackets
                    // when present.
                    sql = @"select *from (SELECT	
                            ISNULL(f.ItemName,'临时菜') + case when isnull(f.itemcode,'') <> '' then '(' + f.itemcode + ')' else '' end AS ItemName ,--菜品名称
                            --原价销售额(等于流水)
                            --平均单价=流水金额/流水数量
                            SUM(CASE WHEN sm.SaleWay<>1 THEN f.Qty ELSE 0 END) AS OrderQty,--点菜数量(不减退菜，加赠菜)
                            SUM(CASE WHEN sm.SaleWay<>1 THEN f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) ELSE 0 END) AS OrderAmout,--点菜金额(不减退菜金额)
                            SUM(CASE WHEN (f.DiscountType IN (5,26) OR f.Price=0) THEN 0 ELSE f.Qty END) AS Qty,--实收数量(流水数量且不包含赠送数量)
                            SUM(CASE WHEN (f.DiscountType IN (5,26) OR f.Price=0) THEN 0 ELSE f.Amount+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) END) AS Amount,--实收金额
                            --优惠金额=流水金额-实收金额
                            SUM(CASE WHEN sm.SaleWay=1 THEN ABS(f.Qty) ELSE 0 END) AS ReturnQty,--退菜数量
                            SUM(CASE WHEN sm.SaleWay=1 THEN ABS(f.Amount)+ABS(f.FlavorAddAmount)+ABS(ISNULL(f.IngredientAmount,0)) ELSE 0 END) AS ReturnAmount,--退菜金额
                            SUM(CASE WHEN sm.SaleWay IN(0,1) AND (f.DiscountType IN (5,26) OR f.Price=0) THEN f.Qty ELSE 0 END) AS GiftQty,--赠菜数量(减去退菜)                                        
                            SUM(CASE WHEN sm.SaleWay IN(0,1) AND (f.DiscountType IN (5,26) OR f.Price=0) THEN f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) ELSE 0 END) AS GiftAmount--赠菜金额
                            FROM   SaleFlowsBak f WITH(NOLOCK)
                            INNER JOIN SaleMastersBak sm WITH(NOLOCK) ON  f.MasterId = sm.Id AND f.TenantId = sm.TenantId
                            WHERE  sm.TenantId = @TenantId  AND sm.BranchId like @BranchId and (sm.OperDate BETWEEN @BeginDate AND @EndDate) 
                            AND f.ItemSaleType NOT IN (2, 3)
                            GROUP BY f.ItemCode ,ISNULL(f.ItemName,'临时菜') 
                            )t order by OrderQty desc";
                }
                else
                {
                    // The category variant first groups per category in an inner query, which also
                    // computes OriginalQty and OriginalAmount, and then sums again per category.
                    // Only the columns named in the outer select reach the result, ordered by
                    // OrderQty, largest first.
                    sql = @"
                                     select *From(
                                        SELECT 
                                        CategoryName as ItemName,
                                        SUM(OrderQty) AS OrderQty,
                                        SUM(OrderAmout) AS OrderAmout,
                                        SUM(Qty) AS Qty,
                                        SUM(Amount) AS Amount,
                                        SUM(ReturnQty) AS ReturnQty,
                                        SUM(ReturnAmount) AS ReturnAmount,
                                        SUM(GiftQty) AS GiftQty,
                                        SUM(GiftAmount) AS GiftAmount       
                                        FROM (SELECT	
                                        ISNULL(f.CategoryName, '临时菜') AS CategoryName ,--菜品分类
                                        --原价销售额(等于流水)
                                        --平均单价=流水金额/流水数量
                                        SUM(CASE WHEN sm.SaleWay<>1 THEN f.Qty ELSE 0 END) AS OrderQty,--点菜数量(不减退菜，加赠菜)
                                        SUM(CASE WHEN sm.SaleWay<>1 THEN f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) ELSE 0 END) AS OrderAmout,--点菜金额(不减退菜金额)
                                        SUM(f.Qty) AS OriginalQty,--流水数量
                                        SUM(f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0)) AS OriginalAmount,--流水金额
                                        SUM(CASE WHEN (f.DiscountType IN (5,26) OR f.Price=0) THEN 0 ELSE f.Qty END) AS Qty,--实收数量(流水数量且不包含赠送数量)
                                        SUM(CASE WHEN (f.DiscountType IN (5,26) OR f.Price=0) THEN 0 ELSE f.Amount+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) END) AS Amount,--实收金额
                                        --优惠金额=流水金额-实收金额
                                        SUM(CASE WHEN sm.SaleWay=1 THEN ABS(f.Qty) ELSE 0 END) AS ReturnQty,--退菜数量
                                        SUM(CASE WHEN sm.SaleWay=1 THEN ABS(f.Amount)+ABS(f.FlavorAddAmount)+ABS(ISNULL(f.IngredientAmount,0)) ELSE 0 END) AS ReturnAmount,--退菜金额
                                        SUM(CASE WHEN sm.SaleWay IN(0,1) AND (f.DiscountType IN (5,26) OR f.Price=0) THEN f.Qty ELSE 0 END) AS GiftQty,--赠菜数量(减去退菜)                                        
                                        SUM(CASE WHEN sm.SaleWay IN(0,1) AND (f.DiscountType IN (5,26) OR f.Price=0) THEN f.OriginalPrice*f.Qty+f.FlavorAddAmount+ISNULL(f.IngredientAmount,0) ELSE 0 END) AS GiftAmount--赠菜金额
                                        FROM   SaleFlowsBak f WITH(NOLOCK)
                                        INNER JOIN SaleMastersBak sm WITH(NOLOCK) ON  f.MasterId = sm.Id AND f.TenantId = sm.TenantId
                                        WHERE  sm.TenantId = @TenantId AND sm.BranchId like @BranchId and (sm.OperDate BETWEEN @BeginDate AND @EndDate)
                                         AND f.ItemSaleType NOT IN (2, 3)    
                                        GROUP BY ISNULL(f.CategoryName, '临时菜')  ) as t 
                                        GROUP BY  t.CategoryName)T order by OrderQty desc";
                }
                // BranchId is bound to a LIKE, so a specific branch number matches exactly and "%"
                // matches all branches.
                var data = db.Query(sql, new { TenantId = tenantId, BranchId = branchno, BeginDate = begin, EndDate = end });
                System.Data.DataTable dt = data.ToJson().ToObject<System.Data.DataTable>();

                // Each row keeps the name and the order, return and gift figures, each formatted
                // with two decimals. Example: 3 becomes "3.00".
                foreach (DataRow item in dt.Rows)
                {
                    resultList.Add(new
                    {
                        ItemName = item["ItemName"].ToString(),
                        OrderQty = Convert.ToDecimal(item["OrderQty"].ToString()).ToString("0.00"),
                        OrderAmout = Convert.ToDecimal(item["OrderAmout"].ToString()).ToString("0.00"),
                        ReturnQty = Convert.ToDecimal(item["ReturnQty"].ToString()).ToString("0.00"),
                        ReturnAmount = Convert.ToDecimal(item["ReturnAmount"].ToString()).ToString("0.00"),
                        GiftQty = Convert.ToDecimal(item["GiftQty"].ToString()).ToString("0.00"),
                        GiftAmount = Convert.ToDecimal(item["GiftAmount"].ToString()).ToString("0.00"),
                    });
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and the rows built so far are returned.
                Logger.Error(ex);
            }

            return resultList;
        }

        //获取储值赠送方案接口
        public WebResponseModel GetRechargeSheetData(string branchno, string tenantId, string sheetName, string begin, string end)
        {
            WebResponseModel webResponse = new WebResponseModel();
            List<object> listData = new List<object>();
            try
            {
                var param = new { TenantId = tenantId, BranchId = branchno };
                // Reads the tenant's stored-value gift sheets linked to this branch through
                // SavingGiftBranches, newest first. The status label is chosen in order: past
                // EndDate first, then sheet Status 1, 3 or 4, else a fallback label. Dates are cut
                // to yyyy-MM-dd text by convert style 121.
                string sql = @"SELECT 
	                                        [Extent1].Id as SheetId,
	                                        [Extent1].Name as SheetName,
	                                        Extent1.MemberCategoryId,
	                                        isnull(Extent2.Name,'') as MemberCategoryName,
	                                        convert(varchar(10),Extent1.BeginDate,121) as BeginDate,
                                            convert(varchar(10),Extent1.EndDate,121) as EndDate,
	                                        Week,
	                                        case when GETDATE()>EndDate then '已失效' when Extent1.Status='1'  then '已生效' when  Extent1.Status='3'  then '已暂停' when  Extent1.Status='4'  then '已终止' else '未知' end  Status,
	                                        Extent1.OperId,
	                                        Extent3.Name as OperName,
	                                        Extent1.Memo,
	                                        Extent1.GiftType,
	                                        Extent1.IsMultiple,
	                                        Extent4.BranchId,
	                                        Extent5.Name as BranchName,
                                            convert(varchar(10),Extent1.OperDate,121) as OperDate
	                                        From [SavingGiftSheets] AS [Extent1]
                                            LEFT OUTER JOIN [dbo].[MemberCategories] AS [Extent2] ON [Extent1].[MemberCategoryId] = [Extent2].[Id]
                                            LEFT OUTER JOIN [dbo].[Operators] AS [Extent3] ON [Extent1].[OperId] = [Extent3].[Id]
	                                        LEFT OUTER JOIN [dbo].SavingGiftBranches AS [Extent4] ON [Extent1].Id = [Extent4].MasterId
	                                        left outer join dbo.Branchs as  [Extent5] on Extent5.Id=Extent4.BranchId
	                                        where [Extent1].TenantId=@TenantId and Extent4.BranchId=@BranchId order by  Extent1.OperDate desc";
                var data = db.Query(sql, param);
                System.Data.DataTable dt = data.ToJson().ToObject<System.Data.DataTable>();


                // The detail query runs only when at least one sheet was found.
                if (dt != null)
                {
                    if (dt.Rows.Count > 0)
                    {
                        // All detail rows for those sheets are loaded in one query through the
                        // same branch filter and grouped under their sheet in memory by MasterId.
                        sql = @"select Id,MasterId,SavingAmount,GiftMoney,GiftScore From SavingGiftDetails where TenantId=@TenantId and MasterId in(	
                                               SELECT
                                               Extent1.Id
                                               From[SavingGiftSheets] AS[Extent1]
                                               LEFT OUTER JOIN[dbo].SavingGiftBranches AS[Extent4] ON[Extent1].Id = [Extent4].MasterId
                                               left outer join dbo.Branchs as  [Extent5] on Extent5.Id = Extent4.BranchId
                                               where[Extent1].TenantId =@TenantId and Extent4.BranchId =@BranchId)";

                        var queryResult = db.Query(sql, param);
                        System.Data.DataTable queryResultDt = queryResult.ToJson().ToObject<System.Data.DataTable>();
                        foreach (DataRow item in dt.Rows)
                        {
                            List<object> iDetails = new List<object>();
                            if (queryResultDt != null)
                            {
                                foreach (DataRow detailItem in queryResultDt.Rows)
                                {
                                    if (detailItem["MasterId"].ToString() == item["SheetId"].ToString())
                                    {
                                        iDetails.Add(new
                                        {
                                            Id = detailItem["MasterId"].ToString(),
                                            MasterId = detailItem["MasterId"].ToString(),
                                            SavingAmount = detailItem["SavingAmount"].ToString(),
                                            GiftMoney = detailItem["GiftMoney"].ToString(),
                                            GiftScore = detailItem["GiftScore"].ToString()
                                        });
                                    }
                                }
                            }

                            // Week is rendered as in GetItemSpecialOfferData, Monday first, with
                            // "127" short-circuited to all Y.
                            listData.Add(new
                            {
                                SheetId = item["SheetId"].ToString(),
                                SheetName = item["SheetName"].ToString(),
                                MemberCategoryId = item["MemberCategoryId"].ToString(),
                                MemberCategoryName = item["MemberCategoryName"].ToString(),
                                BeginDate = item["BeginDate"].ToString(),
                                EndDate = item["EndDate"].ToString(),
                                Week = item["Week"].ToString() == "127" ? "Y,Y,Y,Y,Y,Y,Y" : string.Format("{0},{1},{2},{3},{4},{5},{6}", CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Monday)
                                                                                            , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Tuesday)
                                                                                            , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Wednesday)
                                                                                            , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Thursday)
                                                                                            , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Friday)
                                                                                            , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Saturday)
                                                                                            , CeckWeek(item["Week"].ToString(), RestaurantDayOfWeek.Sunday)),
                                Status = item["Status"].ToString(),
                                OperId = item["OperId"].ToString(),
                                OperName = item["OperName"].ToString(),
                                Memo = item["Memo"].ToString(),
                                GiftType = item["GiftType"].ToString(),
                                IsMultiple = item["IsMultiple"].ToString(),
                                Branchno = item["BranchId"].ToString(),
                                BranchName = item["BranchName"].ToString(),
                                OperDate = item["OperDate"].ToString(),
                                iDetails = iDetails
                            });
                        }
                    }
                }

                // The member type choices begin with a fixed "0" entry, followed by the branch's
                // own member categories.
                var memberTypeList = new List<object>();
                memberTypeList.Add(new { MemberCategoriesId = "0", MemberCategoriesName = "所有会员" });

                sql = @"select id as MemberCategoriesId,Name as MemberCategoriesName From MemberCategories where TenantId=@TenantId and BranchId=@BranchId";
                var query2 = db.Query(sql, param);
                System.Data.DataTable dt2 = query2.ToJson().ToObject<System.Data.DataTable>();
                if (dt2 != null)
                {
                    foreach (DataRow item in dt2.Rows)
                    {
                        memberTypeList.Add(new
                        {
                            MemberCategoriesId = item["MemberCategoriesId"].ToString(),
                            MemberCategoriesName = item["MemberCategoriesName"].ToString()
                        });
                    }
                }

                // The gift modes are fixed with ids "0" and "1". AddRechargePressent converts
                // PresnetNo to an int GiftType.
                var presentModeList = new List<object>();
                presentModeList.Add(new { PresentModeId = "0", PresentModeName = "按金额" });
                presentModeList.Add(new { PresentModeId = "1", PresentModeName = "按比例" });

                webResponse.Success = true;
                webResponse.Message = "操作成功";
                // Data carries the sheets with their details and both choice lists in one object.
                webResponse.Data = new
                {
                    SheetList = listData,
                    memberTypeList = memberTypeList,
                    presentModeList = presentModeList
                };

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                webResponse.Success = false;
                webResponse.Message = ex.Message;
            }

            return webResponse;
        }

        //添加储值赠送方案
        public WebResponseModel AddRechargePressent(RechargePresentSheet sheetParam)
        {
            try
            {
                // The Week string is read as seven Y/N marks, Sunday first and then Monday to
                // Saturday. Each "N" toggles that day's flag in All by XOR. With fewer than seven
                // parts, Week stays All. GetRechargeSheetData renders the week Monday first.
                RestaurantDayOfWeek week = RestaurantDayOfWeek.All;

                string[] weeks = sheetParam.Week.Split(',');
                if (weeks.Length >= 7)
                {
                    if (weeks[0] == "N")
                        week ^= RestaurantDayOfWeek.Sunday;
                    if (weeks[1] == "N")
                        week ^= RestaurantDayOfWeek.Monday;
                    if (weeks[2] == "N")
                        week ^= RestaurantDayOfWeek.Tuesday;
                    if (weeks[3] == "N")
                        week ^= RestaurantDayOfWeek.Wednesday;
                    if (weeks[4] == "N")
                        week ^= RestaurantDayOfWeek.Thursday;
                    if (weeks[5] == "N")
                        week ^= RestaurantDayOfWeek.Friday;
                    if (weeks[6] == "N")
                        week ^= RestaurantDayOfWeek.Saturday;
                }

                // Begindate and Enddate go through Convert.ToDateTime and PresnetNo through
                // Convert.ToInt32, so bad text throws and the catch returns the exception message.
                // Status starts at 1.
                SavingGiftSheets savingGiftSheets = new SavingGiftSheets()
                {
                    Name = sheetParam.Name,
                    MemberCategoryId = sheetParam.MemberTypeNo,
                    GiftType = Convert.ToInt32(sheetParam.PresnetNo),
                    Status = 1,
                    BeginDate = Convert.ToDateTime(sheetParam.Begindate),
                    EndDate = Convert.ToDateTime(sheetParam.Enddate),
                    IsMultiple = sheetParam.Ismultiple ? 1 : 0,
                    Memo = sheetParam.Description,
                    OperDate = DateTime.Now,
                    OperId = sheetParam.Operid,
                    TenantId = sheetParam.TenantId,
                    Week = ((int)week)
                };

                // Dapper.Contrib inserts the sheet, and a positive return counts as success.
                // savingGiftSheets.Id is then used as MasterId for the detail rows and the branch
                // row. Each insert runs on its own, without a transaction.
                var result = db.Insert(savingGiftSheets);
                if (result > 0)
                {
                    // Each item in sheetParam.Item becomes one SavingGiftDetails row with Status
                    // 1.
                    sheetParam.Item.ForEach(item =>
                    {
                        SavingGiftDetails details = new SavingGiftDetails()
                        {
                            MasterId = savingGiftSheets.Id,
                            TenantId = sheetParam.TenantId,
                            Status = 1,
                            SavingAmount = item.SavingAmount,
                            GiftMoney = item.GiftMoney,
                            GiftScore = item.GiftScore
                        };

                        db.Insert(details);
                    });

                    var iBranch = new SavingGiftBranches()
                    {
                        MasterId = savingGiftSheets.Id,
                        TenantId = sheetParam.TenantId,
                        BranchId = sheetParam.Branchno
                    };

                    db.Insert(iBranch);

                    return new WebResponseModel()
                    {
                        Success = true,
                        Message = "操作成功"
                    };
                }

                return new WebResponseModel()
                {
                    Success = false,
                    Message = "数据库操作失败"
                };
            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new WebResponseModel()
                {
                    Success = false,
                    Message = ex.Message
                };
            }
        }

        //开启，暂停赠送方案
        public WebResponseModel RechargePressentEanble(string branchno, string tenantId, string sheeId, string operId, string enableState, string doType)
        {
            try
            {
                string sql = string.Empty;
                object param;

                // doType "0" sets the sheet and its details to 1 when enableState is "1" and to 3
                // otherwise. Any other doType sets both to 4 and records the stopper and time on
                // the details. These are the status values GetRechargeSheetData turns into labels.
                if (doType == "0")
                {
                    sql = @"update SavingGiftSheets set Status=@Status  where TenantId=@TenantId and Id=@SheetId;update SavingGiftDetails set Status=@Status  where TenantId=@TenantId and MasterId=@SheetId";
                    param = new { TenantId = tenantId, SheetId = sheeId, Status = enableState == "1" ? 1 : 3 };
                }
                else
                {
                    sql = @"update SavingGiftSheets set Status=4  where TenantId=@TenantId and Id=@SheetId;update SavingGiftDetails set Status=4,StopManId=@OperId,StopDate=GETDATE()  where TenantId=@TenantId and MasterId=@SheetId";
                    param = new { TenantId = tenantId, SheetId = sheeId, OperId = operId };
                }

                // Success is returned whenever the statements run without an exception, whatever
                // number of rows they touch.
                db.Execute(sql, param);

                return new WebResponseModel()
                {
                    Success = true,
                    Message = "操作成功"
                };

            }
            catch (Exception ex)
            {
                Logger.Error(ex);
                return new WebResponseModel()
                {
                    Success = false,
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Instance state shared between DishAction, AddDish and ModifyDish. It is replaced on every DishAction
        /// call.
        /// </summary>
        private List<SpecTmp> specTmpList = new List<SpecTmp>();

        /// <summary>
        /// Rebuilds dishPrintListTmp on each call with ten entries numbered "0" to "9", all under
        /// tenant "1" and branch "1", so GetDishList's fallback lookup by those ids finds them.
        /// Entry "0" carries the no-print label, and the others use the fixed names of
        /// GetSeriesList's default list.
        /// </summary>
        private void InitKPrintList()
        {
            dishPrintListTmp = new List<DishPrint>();
            dishPrintListTmp.Add(new DishPrint() {
                 KitPrintSchemeNo = "0"
                , KitPrintSchemeName = "不打印"
                , TenantId = "1"
                , BranchId = "1"
            });

            dishPrintListTmp.Add(new DishPrint()
            {
                KitPrintSchemeNo = "1"
                , KitPrintSchemeName = "打印机一"
                , TenantId = "1"
                , BranchId = "1"
            });

            dishPrintListTmp.Add(new DishPrint()
            {
                KitPrintSchemeNo = "2"
                , KitPrintSchemeName = "打印机二"
                , TenantId = "1"
                , BranchId = "1"
            });

            dishPrintListTmp.Add(new DishPrint()
            {
                KitPrintSchemeNo = "3"
                , KitPrintSchemeName = "打印机三"
                , TenantId = "1"
                , BranchId = "1"
            });

            dishPrintListTmp.Add(new DishPrint()
            {
                KitPrintSchemeNo = "4"
                , KitPrintSchemeName = "打印机四"
                , TenantId = "1"
                , BranchId = "1"
            });

            dishPrintListTmp.Add(new DishPrint()
            {
                KitPrintSchemeNo = "5"
                , KitPrintSchemeName = "打印机五"
                , TenantId = "1"
                , BranchId = "1"
            });

            dishPrintListTmp.Add(new DishPrint()
            {
                KitPrintSchemeNo = "6"
                , KitPrintSchemeName = "打印机六"
                , TenantId = "1"
                , BranchId = "1"
            });

            dishPrintListTmp.Add(new DishPrint()
            {
                KitPrintSchemeNo = "7"
                , KitPrintSchemeName = "打印机七"
                , TenantId = "1"
                , BranchId = "1"
            });

            dishPrintListTmp.Add(new DishPrint()
            {
                KitPrintSchemeNo = "8"
                , KitPrintSchemeName = "打印机八"
                , TenantId = "1"
                , BranchId = "1"
            });

            dishPrintListTmp.Add(new DishPrint()
            {
                KitPrintSchemeNo = "9"
                , KitPrintSchemeName = "打印机九"
                , TenantId = "1"
                , BranchId = "1"
            });
        }

        /// <summary>
        /// Null until InitKPrintList runs. GetDishList calls that method first, then uses this list
        /// to fill gaps in the stored schemes, or as the whole scheme list when none are stored.
        /// </summary>
        private List<DishPrint> dishPrintListTmp = null;
    }
}
