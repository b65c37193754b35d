using System.Collections.Generic;
using System.Linq;
using Enterprise.Tests.Common;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Services.Business;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.StoreServices
{
    /// <summary>The back office's staff and permission jobs on the store of backoffice.sql: manager 901 (every cashier
    /// right), cashier 902 (rights 1 and 2, role 2 with shared store rights), foreman 903 (role 901 of the tenant).</summary>
    [Collection("StoreBackOffice")]
    public class StaffTests
    {
        private const string Tenant = "1001";

        private static Dictionary<string, string> CashierRights(string operId)
        {
            return JArray.FromObject(new EmployeesServices().GetOperPermissionsList(operId, Tenant)).ToDictionary(p => (string)p["proValue"], p => (string)p["proStatus"]);
        }

        private static Dictionary<string, string> StoreRights(object permissions)
        {
            return JArray.FromObject(permissions).SelectMany(m => m["level"]).ToDictionary(p => (string)p["text"], p => (string)p["value"]);
        }

        [Fact]
        public void StaffListHasTheBranchsOperatorsAndTheSharedAndOwnRoles()
        {
            var staff = JObject.FromObject(new EmployeesServices().GetEmployeeList("1", Tenant));
            Assert.Equal("收银员", (string)staff["oldls"].Single(o => (string)o["no"] == "1002")["zw"]);
            Assert.Equal("", (string)staff["oldls"].Single(o => (string)o["no"] == "1002")["mobile"]);
            // the head office's roles (Branch 'Z') are not the store's to give
            Assert.Equal(new[] { "店长", "收银员", "领班" }, staff["roles"].Select(r => (string)r["role"]));
        }

        [Fact]
        public void CashierRightsAreTheBitsOfPosGrant()
        {
            var manager = CashierRights("901");
            Assert.Equal(23, manager.Count);
            Assert.DoesNotContain("所有收银权限", manager.Keys);
            Assert.All(manager.Values, v => Assert.Equal("Y", v));
            var cashier = CashierRights("902");
            Assert.Equal(new[] { "单品折扣", "改价权限" }, cashier.Where(r => r.Value == "Y").Select(r => r.Key).OrderBy(k => k));
        }

        [Fact]
        public void RoleRightsComeFromItsGrantSettingOrTheOperatorAndTheSharedStoreRights()
        {
            // the manager role's grant setting "None" means every cashier right, whatever the operator holds
            var manager = JObject.FromObject(new EmployeesServices().GetRolePermissionsList("902", "1", Tenant));
            Assert.All(manager["posPermission"].Single()["level"], p => Assert.Equal("Y", (string)p["value"]));
            var cashier = JObject.FromObject(new EmployeesServices().GetRolePermissionsList("902", "2", Tenant));
            Assert.Equal(2, cashier["posPermission"].Single()["level"].Count(p => (string)p["value"] == "Y"));
            Assert.Equal("Y", StoreRights(cashier["results"])["报表查询"]);
            Assert.Equal("N", StoreRights(cashier["results"])["菜品管理"]);
            Assert.Equal(StoreRights(cashier["results"]), StoreRights(new EmployeesServices().GetStoreopPermissionsByOper("902", Tenant)));
        }

        [Fact]
        public void BranchesOfARoleOrOperatorAreThoseItsStaffWorkIn()
        {
            Assert.Equal("Y", ((List<PermissionsItem>)new EmployeesServices().GetRoleOrOperBranchPermissionsList("2", "role", Tenant)).Single().value);
            Assert.Equal("N", ((List<PermissionsItem>)new EmployeesServices().GetRoleOrOperBranchPermissionsList("1", "oper", Tenant)).Single().value);
            Assert.Equal("Y", ((List<PermissionsItem>)new EmployeesServices().GetRoleOrOperBranchPermissionsList("901", "oper", Tenant)).Single().value);
        }

        [Fact]
        public void SavedRightsTakeTheUncheckedCashierBitsOffAllAndReplaceTheRolesStoreRights()
        {
            var cashierRights = new List<PermissionsItem> { new PermissionsItem { id = "1", value = "Y" }, new PermissionsItem { id = "2", value = "N" },
                new PermissionsItem { id = "67108864", value = "N" } };
            var storeRights = new List<PermissionsItem> { new PermissionsItem { id = "9901", value = "Y" }, new PermissionsItem { id = "9903", value = "N" } };
            Assert.True(new EmployeesServices().SavePermissions("903", Tenant, "901", storeRights, cashierRights).Success);

            var rights = CashierRights("903");
            Assert.Equal(new[] { "单品折扣", "报表" }, rights.Where(r => r.Value == "N").Select(r => r.Key).OrderBy(k => k));
            var store = StoreRights(new EmployeesServices().GetStoreopPermissionsByOper("903", Tenant));
            Assert.Equal(new[] { "菜品管理" }, store.Where(r => r.Value == "Y").Select(r => r.Key));

            // every right checked again: PosGrant is All
            Assert.True(new EmployeesServices().SavePermissions("903", Tenant, "901", null, cashierRights.Select(p => new PermissionsItem { id = p.id, value = "Y" }).ToList()).Success);
            Assert.All(CashierRights("903").Values, v => Assert.Equal("Y", v));
        }
    }
}
