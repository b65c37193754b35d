/*
 * Reads and writes employee, role and permission data for a tenant by running SQL through Dapper
 * on the db member. Cashier permissions live in Operators.PosGrant as a mask of PosOperatorGrant
 * flags: readers accept decimal text or the word ALL and test each flag with a bitwise AND, and
 * SavePermissions rebuilds the value with XOR. Menu action permissions live as RoleActions rows.
 * Rows stored under tenant 0 act as defaults only while the tenant has no rows of its own for that
 * role, so a tenant's first save replaces the defaults. Readers return Permissions groups of
 * PermissionsItem entries valued "Y" or "N", the same shape SavePermissions takes back.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Net.Http;
using System.Web;
using Dapper;
using Newtonsoft.Json;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Kernel;
using Logger = JalviNo.Kernel.Logger;
using JalviNo.Dinner.Store.Middleware;
using System.Data;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// Every public method catches and logs its own exceptions. Callers get a fallback instead of
    /// an exception: null, an empty or partly built list, or a WebResponseModel with Success false.
    /// </summary>
    public class EmployeesServices : BaseService, IEmployeesServices
    {

        /// <summary>
        /// 获取员工列表
        /// </summary>
        /// <returns>员工列表</returns>
        public object GetEmployeeList(string branchno, string tenantId)
        {
            try
            {

                // Employee columns are renamed to the names the caller reads (no, itemname,
                // mobile, zw). xzbranch, sfz, cardno, email, remark and cardid are constant empty
                // strings. The left join leaves zw and roleid null for an employee without a role.
                var sql = @"select 
                                             [Extent1].[Id] AS [Id], 
                                             [Extent1].[Code] AS no,
                                             [Extent1].[Name] AS itemname,
                                             isnull([Extent1].[Phone],'') AS mobile,
                                             '' as xzbranch,
                                             '' as sfz,
                                             [Extent3].[Name] AS zw,
                                             '' as cardno,
                                             '' as email,
                                             [Extent1].[Status] as [status],
                                             '' as remark,
                                             '' as	cardid,[Extent3].Id as roleid
                                             From  [dbo].[Operators] AS [Extent1]
                                             INNER JOIN [dbo].[Branchs] AS [Extent2] ON [Extent1].[BranchId] = [Extent2].[Id]
                                             LEFT OUTER JOIN [dbo].[Roles] AS [Extent3] ON [Extent1].[RoleId] = [Extent3].[Id]
                                             WHERE  [Extent1].[BranchId]=@BranchNo and [Extent2].[TenantId]  = [Extent1].[TenantId] and [Extent1].[TenantId]=@TenantId";
                // The branch and the bound tenantId both filter here.
                var result = db.Query<dynamic>(sql, new { BranchNo = branchno, TenantId = tenantId });

                // userls is always returned as an empty list.
                object userls = new List<dynamic>();

                // These are the roles offered for selection: shared roles stored under tenant 0,
                // except those whose Branch is 'Z' (a null Branch counts as not 'Z'), followed by
                // the tenant's own roles.
                sql = @"select Id as roleid,[Name] as role  From [Roles] where TenantId=0 and isnull(Branch,'')<>'Z'
									union all
									select Id as roleid,[Name] as role  From [Roles] where TenantId=@TenantId ";

                var roles = db.Query<dynamic>(sql, new { TenantId = tenantId });

                // oldls holds the employee rows, userls the empty list and roles the role choices.
                return new { oldls = result, userls, roles };
            }
            catch (Exception e)
            {
                Logger.Error(e, "");
                // On any query failure the caller receives null rather than an object with empty
                // lists.
                return null;
            }
        }

        /// <summary>
        /// 获取员工收银权限列表
        /// </summary>
        /// <returns>收银权限列表</returns>
        public object GetOperPermissionsList(string operid, string tenantId)
        {
            var results = new List<dynamic>();
            try

            {
                var sql = string.Empty;

                // Only the single operator's PosGrant is read. Rows[0] below throws when no
                // operator matches, and the catch then returns the empty list.
                sql = @"select PosGrant From Operators where Id=@OperId and TenantId=@TenantId";
                var dr = db.Query<dynamic>(sql, new { OperId = operid, TenantId = tenantId });

                // The Dapper rows are converted into a DataTable so the value can be read by
                // column name.
                var Pro = dr.ToJson().ToObject<System.Data.DataTable>();
                string value = Pro.Rows[0]["PosGrant"].ToString();

                var list =
                  typeof(PosOperatorGrant)
                 .GetEnumValues()
                 .Cast<PosOperatorGrant>()
                 .ToList();
                foreach (var n in list)
                {
                    // The member whose description is the all-permissions text is skipped, so only
                    // individual flags are listed.
                    if (n.GetEnumDescription() != "所有收银权限")
                    {
                        // proStatus is Y for every flag when PosGrant is ALL in any letter case.
                        // Otherwise PosGrant is parsed as a number and ANDed with the flag:
                        // PosGrant "6" with flag 4 gives 6 & 4 = 4, so Y, and with flag 1 gives 0,
                        // so N. Text that is neither ALL nor a number makes Convert.ToInt64 throw,
                        // ending the loop.
                        results.Add(
                            new
                            {
                                pro = n,
                                proValue = n.GetEnumDescription(),
                                proStatus = value.ToUpper() == "ALL" ? "Y" : (Convert.ToInt64(value) & Convert.ToInt32(n)) > 0 ? "Y" : "N",
                            }
                            );
                    }

                }

            }
            catch (Exception e)
            {
                // The error is logged, and the entries added before the failure are still
                // returned.
                Logger.Error(e, "");
            }

            return results;
        }

        /// <summary>
        /// 获取角色权限
        /// </summary>
        /// <param name="roleId">角色id</param>
        /// <returns>收银权限及菜单操作权限</returns>
        public object GetRolePermissionsList(string operId, string roleId, string tenantId)
        {
            // results collects one Permissions group per top-level menu; posPermission holds the
            // single cashier-permission group.
            var results = new List<Permissions>();
            var posPermission = new List<Permissions>();
            try
            {
                var sql = string.Empty;


                //收银权限
                sql = @"SELECT 
                                      [Extent1].[Id] AS [Id], 
                                      [Extent1].[TenantId] AS [TenantId], 
                                      [Extent1].[RoleId] AS [RoleId], 
                                      [Extent1].[Code] AS [Code], 
                                      [Extent1].[Name] AS [Name], 
                                      [Extent1].[Value] AS [Value], 
                                      [Extent1].[Memo] AS [Memo]
                                      FROM [dbo].[GrantSettings] AS [Extent1]
                                      WHERE ([Extent1].[Code] IN ('PosSettingGrant')) AND ([Extent1].[Code] IS NOT NULL) AND (((0 = [Extent1].[TenantId]) AND ( NOT EXISTS (SELECT 
                                      1 AS [C1]
                                      FROM [dbo].[GrantSettings] AS [Extent2]
                                      WHERE ([Extent2].[TenantId] =@TenantId) AND ([Extent2].[RoleId] = @RoleId)
                                      ))) OR ([Extent1].[TenantId] =@TenantId)) AND ([Extent1].[RoleId] = @RoleId)";

                // This reads the role's PosSettingGrant setting. The tenant's own rows are used
                // when the tenant has any GrantSettings row for this role; otherwise the tenant-0
                // default row is used.
                var whiteList = db.Query<dynamic>(sql, new { TenantId = tenantId, RoleId = roleId });
                var grantSettings = whiteList.ToJson().ToObject<System.Data.DataTable>();

                // "0" only lasts until the branch below, which either turns the value into ALL or
                // replaces it with the operator's PosGrant.
                var parameterId = "0";
                if (grantSettings.Rows.Count >0 )
                {
                    parameterId = grantSettings.Rows[0]["Value"].ToString();
                }


                //权限
                if (parameterId == "None")
                {
                    // A setting value of "None" grants every cashier flag whatever the operator's
                    // own PosGrant holds. Any other setting value, or no setting row, falls
                    // through to the operator's stored mask.
                    parameterId = "ALL";
                }
                else
                {
                    // Filtered by operator id and tenant. Rows[0] throws if the operator is
                    // missing.
                    sql = @"select top 1 PosGrant from Operators where Id=@OperId and TenantId=@TenantId";
                    var dr = db.Query<dynamic>(sql, new { OperId = operId, TenantId = tenantId });

                    var OperPro = dr.ToJson().ToObject<System.Data.DataTable>();
                    parameterId = OperPro.Rows[0]["PosGrant"].ToString();
                }

                




                var list =
                typeof(PosOperatorGrant)
               .GetEnumValues()
               .Cast<PosOperatorGrant>()
               .ToList();


                // The cashier group uses the fixed Id "-1", and each of its items repeats it as
                // parentId.
                var posOperatorGrant = new Permissions();
                posOperatorGrant.Id = "-1";
                posOperatorGrant.title = "收银权限";
                posOperatorGrant.level = new List<PermissionsItem>();
                foreach (var n in list)
                {
                    if (n.GetEnumDescription() != "所有收银权限")
                    {
                        // Item id and code are both the flag's integer value, which
                        // SavePermissions converts back with Convert.ToInt32 to find the flag. The
                        // Y/N test is the same as in GetOperPermissionsList.
                        posOperatorGrant.level.Add(new PermissionsItem()
                        {
                            id = Convert.ToInt32(n).ToString(),
                            text = n.GetEnumDescription(),
                            code = Convert.ToInt32(n).ToString(),
                            value = (parameterId.ToUpper() == "ALL") ? "Y" : (Convert.ToInt64(parameterId) & Convert.ToInt32(n)) > 0 ? "Y" : "N",
                            parentId = "-1"
                        }
                            );
                    }

                }

                posPermission.Add(posOperatorGrant);

                //收银权限结束


              

                //收银权限
                sql = string.Format(@"SELECT 
                                      1 AS [C1], 
                                      [Extent1].[Id] AS [Id], 
                                      [Extent1].[Code] AS [Code], 
                                      [Extent1].[Name] AS [Name], 
                                      [Extent1].[ParentId] AS [ParentId]
                                      FROM  [dbo].[Menus] AS [Extent1]
                                      LEFT OUTER JOIN [dbo].[Menus] AS [Extent2] ON [Extent1].[ParentId] = [Extent2].[Id]
                                      WHERE 1 = [Extent1].[IsEnabled] and [Extent1].ParentId is null and [Extent1].[Code]='9900'");

                // This loads the enabled top-level menu with Code '9900'; each row found becomes
                // one permission group. The self left join contributes no selected columns.
                var MenuResult = db.Query<dynamic>(sql);
                var mr = MenuResult.ToJson().ToObject<System.Data.DataTable>();
                sql = string.Format(@"SELECT 
                                      [Extent1].[Id] AS [Id], 
                                      [Extent1].[MenuId] AS [MenuId], 
                                      [Extent2].[Id] AS [Id1], 
                                      [Extent2].[Code] AS [Code], 
                                      [Extent2].[Name] AS [Name], 
                                      [Extent2].[ParentId] AS [ParentId]
                                      FROM  [dbo].[Actions] AS [Extent1]
                                      LEFT OUTER JOIN [dbo].[Menus] AS [Extent2] ON [Extent1].[MenuId] = [Extent2].[Id]
		                              where [Extent2].ParentId is not null");

                // These are actions whose menu has a parent. An action is attached below to the
                // group whose Id equals its menu's ParentId, so only actions of direct submenus of
                // the '9900' menu appear.
                var ActionResult = db.Query<dynamic>(sql);

                var ar = ActionResult.ToJson().ToObject<System.Data.DataTable>();


                sql = @"SELECT 
                                      [Extent1].[Id] AS [Id], 
                                      [Extent1].[TenantId] AS [TenantId], 
                                      [Extent1].[RoleId] AS [RoleId], 
                                      [Extent1].[ActionId] AS [ActionId], 
                                      [Extent1].[IsEnabled] AS [IsEnabled]
                                      FROM [dbo].[RoleActions] AS [Extent1]
                                      WHERE ([Extent1].[RoleId] =@RoleId) AND (((0 = [Extent1].[TenantId]) AND ( NOT EXISTS (SELECT 
                                      1 FROM [dbo].[RoleActions] AS [Extent2] WHERE ([Extent2].[TenantId] =@TenantId) AND ([Extent2].[RoleId] =@RoleId)
                                      ))) OR ([Extent1].[TenantId] =@TenantId))";
                // Role actions follow the same default rule as GrantSettings: tenant-0 rows apply
                // only while the tenant has no RoleActions row for this role. IsEnabled is
                // selected but never tested, so any row present counts as granted.
                var operActionResult = db.Query<dynamic>(sql, new { RoleId = roleId, TenantId = tenantId });

                var oar = operActionResult.ToJson().ToObject<System.Data.DataTable>();



                // Every action item starts as N and is switched to Y in the next loop.
                foreach (DataRow item in mr.Rows)
                {
                    var menu = new Permissions();
                    menu.Id = item["Id"].ToString();
                    menu.title = item["Name"].ToString() + "权限";
                    menu.code = item["Code"].ToString();
                    menu.level = new List<PermissionsItem>();
                    foreach (DataRow row in ar.Rows)
                    {
                        if (row["ParentId"].ToString() == menu.Id)
                        {
                            menu.level.Add(new PermissionsItem()
                            {
                                id = row["Id"].ToString(),
                                text = row["Name"].ToString(),
                                code = row["Code"].ToString(),
                                value = "N",
                                parentId = row["ParentId"].ToString()
                            });
                        }
                    }
                    results.Add(menu);
                }

                // For each granted action, every group is searched for an item with that action
                // id. Ids that match no listed item are ignored, and a duplicate row simply sets Y
                // again.
                foreach (DataRow item in oar.Rows)
                {
                    results.ForEach(pro =>
                    {

                        PermissionsItem permissionItem = pro.level.FirstOrDefault(o => o.id == item["ActionId"].ToString());
                        if (permissionItem != null)
                            permissionItem.value = "Y";
                    });
                }


            }
            catch (Exception e)
            {
                // On failure, the groups and cashier group built so far are still returned.
                Logger.Error(e, "");

            }

            var jsonStr = new { results, posPermission };
            return jsonStr;
        }

        /// <summary>
        /// 获取角色或操作员权限门店列表: the tenant's branches, "Y" where the operator (type "oper") or an operator of
        /// the role (type "role") works
        /// </summary>
        public object GetRoleOrOperBranchPermissionsList(string purviewno, string type, string tenantId)
        {
            try
            {
                // Ids are cast to varchar(20) so they compare with the string parameters. A
                // branch's value is Y when at least one of its operators matches. Any type other
                // than 'role' is matched against operator Ids.
                var sql = @"select cast([Extent1].[Id] as varchar(20)) as id, [Extent1].[Name] as text, cast([Extent1].[Id] as varchar(20)) as code,
                                      case when exists (select 1 from [dbo].[Operators] AS [Extent2] where [Extent2].[BranchId] = [Extent1].[Id]
                                      and ((@Type = 'role' and cast([Extent2].[RoleId] as varchar(20)) = @PurviewNo) or (@Type <> 'role' and cast([Extent2].[Id] as varchar(20)) = @PurviewNo)))
                                      then 'Y' else 'N' end as value, '-1' as parentId
                                      FROM [dbo].[Branchs] AS [Extent1] WHERE [Extent1].[TenantId] = @TenantId";
                // The column aliases match PermissionsItem properties, so Dapper maps each branch
                // row directly.
                return db.Query<PermissionsItem>(sql, new { PurviewNo = purviewno, Type = type, TenantId = tenantId }).ToList();
            }
            catch (Exception e)
            {
                Logger.Error(e, "");
                // Errors yield an empty list, the same result as a tenant with no branches.
                return new List<PermissionsItem>();
            }
        }

        /// <summary>
        /// 获取门店操作权限列表(按员工 )
        /// </summary>
        /// <returns>门店操作权限列表</returns>
        public object GetStoreopPermissionsByOper(string operId, string tenantId)
        {
            var results = new List<Permissions>();
            try
            {

                // The operator's role is looked up first. When no operator matches, roleid is
                // null, the RoleActions query below matches no row, and every action stays N.
                var roleid = db.ExecuteScalar<string>("select top 1 isnull(RoleId,'') From Operators where Id=@OperId and TenantId=@TenantId", new { OperId = operId, TenantId = tenantId });

                // From here the menu, action and role-action steps repeat GetRolePermissionsList,
                // so a change to one copy needs the same change in the other. No cashier group is
                // built here.
                var sql = string.Format(@"SELECT 
                                      1 AS [C1], 
                                      [Extent1].[Id] AS [Id], 
                                      [Extent1].[Code] AS [Code], 
                                      [Extent1].[Name] AS [Name], 
                                      [Extent1].[ParentId] AS [ParentId]
                                      FROM  [dbo].[Menus] AS [Extent1]
                                      LEFT OUTER JOIN [dbo].[Menus] AS [Extent2] ON [Extent1].[ParentId] = [Extent2].[Id]
                                      WHERE 1 = [Extent1].[IsEnabled] and [Extent1].ParentId is null and [Extent1].[Code]='9900'");

                var MenuResult = db.Query<dynamic>(sql);
                var mr = MenuResult.ToJson().ToObject<System.Data.DataTable>();
                sql = string.Format(@"SELECT 
                                      [Extent1].[Id] AS [Id], 
                                      [Extent1].[MenuId] AS [MenuId], 
                                      [Extent2].[Id] AS [Id1], 
                                      [Extent2].[Code] AS [Code], 
                                      [Extent2].[Name] AS [Name], 
                                      [Extent2].[ParentId] AS [ParentId]
                                      FROM  [dbo].[Actions] AS [Extent1]
                                      LEFT OUTER JOIN [dbo].[Menus] AS [Extent2] ON [Extent1].[MenuId] = [Extent2].[Id]
		                              where [Extent2].ParentId is not null");

                var ActionResult = db.Query<dynamic>(sql);

                var ar = ActionResult.ToJson().ToObject<System.Data.DataTable>();


                sql = @"SELECT 
                                      [Extent1].[Id] AS [Id], 
                                      [Extent1].[TenantId] AS [TenantId], 
                                      [Extent1].[RoleId] AS [RoleId], 
                                      [Extent1].[ActionId] AS [ActionId], 
                                      [Extent1].[IsEnabled] AS [IsEnabled]
                                      FROM [dbo].[RoleActions] AS [Extent1]
                                      WHERE ([Extent1].[RoleId] =@RoleId) AND (((0 = [Extent1].[TenantId]) AND ( NOT EXISTS (SELECT 
                                      1 FROM [dbo].[RoleActions] AS [Extent2] WHERE ([Extent2].[TenantId] =@TenantId) AND ([Extent2].[RoleId] =@RoleId)
                                      ))) OR ([Extent1].[TenantId] =@TenantId))";
                // Here the role comes from the operator's own record rather than from the caller.
                var operActionResult = db.Query<dynamic>(sql, new { RoleId = roleid, TenantId = tenantId });

                var oar = operActionResult.ToJson().ToObject<System.Data.DataTable>();



                foreach (DataRow item in mr.Rows)
                {
                    var menu = new Permissions();
                    menu.Id = item["Id"].ToString();
                    menu.title = item["Name"].ToString() + "权限";
                    menu.code = item["Code"].ToString();
                    menu.level = new List<PermissionsItem>();
                    foreach (DataRow row in ar.Rows)
                    {
                        if (row["ParentId"].ToString() == menu.Id)
                        {
                            menu.level.Add(new PermissionsItem()
                            {
                                id = row["Id"].ToString(),
                                text = row["Name"].ToString(),
                                code = row["Code"].ToString(),
                                value = "N",
                                parentId = row["ParentId"].ToString()
                            });
                        }
                    }
                    results.Add(menu);
                }

                // Each listed action the role has a row for is marked Y.
                foreach (DataRow item in oar.Rows)
                {
                    results.ForEach(pro =>
                    {

                        PermissionsItem permissionItem = pro.level.FirstOrDefault(o => o.id == item["ActionId"].ToString());
                        if (permissionItem != null)
                            permissionItem.value = "Y";

                    });
                }

            }
            catch (Exception e)
            {
                Logger.Error(e, "");

            }

            // Only the list of menu groups is returned, not wrapped in an object as in
            // GetRolePermissionsList.
            object jsonStr = results;
            return jsonStr;
        }

        /// <summary>
        /// 保存权限
        /// </summary>
        /// <param name="operId">员工id</param>
        /// <param name="tenantId">租户id</param>
        /// <param name="roleid">角色id</param>
        /// <param name="permissionList">功能权限</param>
        /// <param name="branchPermissionList">收银权限</param>
        /// <returns></returns>
        public WebResponseModel SavePermissions(string operId, string tenantId, string roleid, List<PermissionsItem> permissionList, List<PermissionsItem> branchPermissionList)
        {
            // The model starts as success and is changed only in the catch.
            WebResponseModel model = new WebResponseModel() { Success = true, Message = "操作成功过" };
            try
            {
                var sql = string.Empty;

                // This lists all PosOperatorGrant members, including All itself. Its count decides
                // below whether the selection means every permission.
                var posOperatorGrantList =
                typeof(PosOperatorGrant)
               .GetEnumValues()
               .Cast<PosOperatorGrant>()
               .ToList();
                // A null or empty cashier list leaves the operator's PosGrant untouched.
                if (branchPermissionList != null)
                {
                    if (branchPermissionList.Count > 0)
                    {
                        PosOperatorGrant userPermissionValue = PosOperatorGrant.All;
                        // o.value.ToUpper() throws on a null value. The catch then reports failure
                        // before anything is written.
                        var len = branchPermissionList.Where(o => o.value.ToUpper() == "Y").ToList().Count();
                        // When the number of Y items equals the number of enum members, the mask
                        // stays All.
                        if (posOperatorGrantList.Count == len)
                        {
                            userPermissionValue = PosOperatorGrant.All;
                        }
                        else
                        {
                            // Otherwise the mask starts from All and each N item's flag is XORed
                            // out; Y items change nothing. If All were 7 and item 2 is N, the
                            // result is 7 ^ 2 = 5. XOR toggles, so a second N entry for the same
                            // id sets the bit again. An id matching no member yields the enum's
                            // default 0, which leaves the mask unchanged.
                            branchPermissionList.ForEach(o =>
                            {

                                if (o.value.ToUpper() == "N")
                                {

                                    var n = posOperatorGrantList.FirstOrDefault(e => Convert.ToInt32(e) == Convert.ToInt32(o.id));
                                    if (Convert.ToInt32(n) != -1)
                                    {
                                        userPermissionValue = userPermissionValue ^ n;
                                    }


                                }

                            });
                        }

                        // Stored as decimal text, matching how the readers parse PosGrant. The
                        // update is keyed by operator id and tenant.
                        db.Execute(@"update Operators set PosGrant=@PosGrant where Id=@OperId and TenantId=@TenantId ", new { PosGrant = ((int)userPermissionValue).ToString(), OperId = operId, TenantId = tenantId });
                    }

                }
                // Role actions are saved only for the ids in permissionList; actions not listed
                // keep their current rows.
                if (permissionList != null)
                {
                    if (permissionList.Count > 0)
                    {
                        var list = permissionList.ToList();
                        if (list.Count > 0)
                        {
                            // One DynamicParameters set serves the whole batch: TenantId and
                            // RoleId once, plus ActionId0, ActionId1 and so on, one per item. This
                            // keeps every id out of the SQL text.
                            var parameters = new DynamicParameters();
                            parameters.Add("TenantId", tenantId);
                            parameters.Add("RoleId", roleid);
                            var index = 0;
                            list.ForEach(pr =>
                            {
                                var actionParameter = "ActionId" + index++;
                                parameters.Add(actionParameter, pr.id);
                                if (pr.value.ToUpper() == "Y")
                                {
                                    // A Y item deletes any existing row before inserting, so
                                    // repeated saves leave one row per action; an N item only
                                    // deletes. Rows are written under the caller's tenant, so
                                    // after the first save both readers stop using the tenant-0
                                    // defaults for this role.
                                    sql += string.Format(@"delete [RoleActions] where TenantId=@TenantId and RoleId=@RoleId and ActionId=@{0}; insert into [RoleActions](TenantId,RoleId,ActionId,IsEnabled)values(@TenantId,@RoleId,@{0},1);   ", actionParameter);
                                }
                                else {
                                    sql += string.Format(@"delete [RoleActions] where TenantId=@TenantId and RoleId=@RoleId and ActionId=@{0}; ", actionParameter);
                                }
                            });
                            // The whole batch runs in one Execute call, after the PosGrant update.
                            db.Execute(sql, parameters);
                        }

                    }

                }


            }
            catch (Exception ex)
            {
                // The exception message is passed back to the caller in the response.
                model.Success = false;
                model.Message = ex.Message;
                Logger.Error(ex, "");
            }
            return model;
        }
    }
}
