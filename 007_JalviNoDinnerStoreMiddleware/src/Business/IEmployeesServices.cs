using System.Collections.Generic;
using JalviNo.Dinner.Store.Middleware.Models;

namespace JalviNo.Dinner.Store.Middleware.Business
{
    /// <summary>
    /// Staff lists and permission read/save for operators and roles.
    /// </summary>
    public interface IEmployeesServices
    {
        /// <summary>
        /// 员工列表
        /// </summary>
        object GetEmployeeList(string branchno, string tenantId);

        /// <summary>
        /// 获取操作员级权限列表
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        object GetOperPermissionsList(string operId, string tenantId);
        /// <summary>
        /// 获取角色级权限列表
        /// </summary>
        /// <param name="operId"></param>
        /// <returns></returns>
        object GetRolePermissionsList(string operId, string roleId, string tenantId);
        /// <summary>
        /// 获取角色或操作员权限门店列表
        /// </summary>
        /// <param name="operId"></param>
        /// <returns></returns>
        object GetRoleOrOperBranchPermissionsList(string purviewno, string type, string tenantId);

        /// <summary>
        /// 获取操作员移动端商店权限
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        object GetStoreopPermissionsByOper(string operId, string tenantId);
        /// <summary>
        /// 保存权限设置
        /// </summary>
        /// <param name="operId"></param>
        /// <param name="tenantId"></param>
        /// <param name="roleid"></param>
        /// <param name="permissionList"></param>
        /// <param name="branchPermissionList"></param>
        /// <returns></returns>
        WebResponseModel SavePermissions(string operId, string tenantId, string roleid, List<PermissionsItem> permissionList, List<PermissionsItem> branchPermissionList);

    }

}
