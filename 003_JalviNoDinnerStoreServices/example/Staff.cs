using System.Collections.Generic;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Services.Business;

namespace JalviNo.Dinner.Store.Services.Example
{
    /// <summary>The back office's staff jobs for the store of backoffice.sql: the staff list, the cashier rights of an
    /// operator, a role's and an operator's store rights, the branches of a role, and saving rights.</summary>
    public static class Staff
    {
        const string Tenant = "1001", Branch = "1";

        public static void Run()
        {
            Program.Show("GetEmployeeList", new EmployeesServices().GetEmployeeList(Branch, Tenant));
            Program.Show("GetOperPermissionsList manager", new EmployeesServices().GetOperPermissionsList("901", Tenant));
            Program.Show("GetOperPermissionsList cashier", new EmployeesServices().GetOperPermissionsList("902", Tenant));
            Program.Show("GetRolePermissionsList cashier", new EmployeesServices().GetRolePermissionsList("902", "2", Tenant));
            Program.Show("GetStoreopPermissionsByOper", new EmployeesServices().GetStoreopPermissionsByOper("902", Tenant));
            Program.Show("GetRoleOrOperBranchPermissionsList", new EmployeesServices().GetRoleOrOperBranchPermissionsList("2", "role", Tenant));
            var cashierRights = new List<PermissionsItem> { new PermissionsItem { id = "1", value = "Y" }, new PermissionsItem { id = "2", value = "N" },
                new PermissionsItem { id = "16", value = "N" } };
            var storeRights = new List<PermissionsItem> { new PermissionsItem { id = "9901", value = "Y" }, new PermissionsItem { id = "9902", value = "N" } };
            Program.Show("SavePermissions", new EmployeesServices().SavePermissions("903", Tenant, "901", storeRights, cashierRights));
            Program.Show("GetOperPermissionsList foreman", new EmployeesServices().GetOperPermissionsList("903", Tenant));
            Program.Show("GetStoreopPermissionsByOper foreman", new EmployeesServices().GetStoreopPermissionsByOper("903", Tenant));
        }
    }
}
