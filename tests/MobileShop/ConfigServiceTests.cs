using EVMETOR.Core.Utils;
using Enterprise.Tests.Common;
using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using JalviNo.Dinner.MobileShop.ClientService.Services;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Xunit;

namespace Enterprise.Tests.MobileShop
{
    /// <summary>
    /// Registration, login, branches, the base-data download and upload, called over HTTP as a handheld calls them,
    /// on a store database made fresh from db/store.sql and reached through the SQL Server stand-in (127.0.0.1:1433).
    /// </summary>
    [Collection("MobileShop")]
    public class ConfigServiceTests
    {
        private const string Database = "mobileshop_config";
        private readonly MobileShopServiceFixture service;

        public ConfigServiceTests(MobileShopServiceFixture service)
        {
            this.service = service;
            StoreDatabase.ConnectionString = "Data Source=127.0.0.1," + (Environment.GetEnvironmentVariable("SQLSERVER_STANDIN_PORT") ?? "1433")
                + ";Initial Catalog=" + Database + ";User ID=sa;Password=pos";
        }

        static ConfigServiceTests()
        {
            TestDatabases.CreateFresh(Database, "db/store.sql");
            TestDatabases.Psql(Database, "-c", @"
insert into t_hq_branch_info (ch_branchno, vch_company) values ('888', '总店'), ('889', '东门店');
insert into cybr_sys_operator (vch_operid, vch_operator, vch_password) values ('1001', '张三', '" + SIEncrypt.IsscyEncrypt("abc123") + @"');
insert into cybr_sys_parameter values ('bl_system_password', '" + SIEncrypt.IsscyEncrypt("sys") + @"'), ('order_notice_server', '127.0.0.1:9100');
insert into cybr_cp_project (vch_name) values ('厨房');
insert into cybr_bt_table_area values ('A', '大厅');
insert into cybr_bt_table_type values ('T1', '四人台', 't1.png');
insert into cybr_bt_table (ch_tableno, vch_tablename, ch_typeno, ch_areano, int_person) values ('101', '101台', 'T1', 'A', 4), ('102', '102台', 'T1', 'A', 4), ('103', '103台', 'T1', 'A', 4);
insert into cybr_bt_table (ch_tableno, vch_tablename, ch_typeno, ch_stopflag) values ('199', '停用台', 'T1', 'Y');
insert into cybr_bt_table_way values ('A', 'A位');
insert into cybr_bt_dish_series values ('01', '热菜');
insert into cybr_bt_dish_type values ('0101', '小炒', '01');
insert into cybr_bt_dish (ch_dishno, vch_dishname, vch_spell, ch_seriesno, ch_typeno, num_price1) values ('D1', '宫保鸡丁', 'GBJD', '01', '0101', 28), ('D2', '鱼香肉丝', 'YXRS', '01', '0101', 26), ('D3', '双人餐', 'SRC', '01', '0101', 88);
insert into cybr_bt_dish (ch_dishno, vch_dishname, ch_seriesno, ch_typeno, ch_stopflag) values ('D9', '停售菜', '01', '0101', 'Y');
insert into cybr_bt_dish_spec values ('D1', '大份', 38), ('D1', '小份', 28);
insert into cybr_bt_eatway values ('D2', '1', '盖饭', 5);
insert into cybr_bt_dish_suit (ch_suitno, ch_dishno, num_price_add) values ('D3', 'D1', 0);
insert into t_sys_system (sys_var_id, sys_var_name, sys_var_value) values ('teafee_enable', '启用餐位费', 'Y');
insert into cybr_bt_teafee values ('1', '茶位', 2, 'P');
insert into cybr_cp_dish_memo values ('01', '少辣', 0, ''), ('02', '加蛋', 2, 'D1');
insert into cybr_bt_shibie values ('1', '午市', '10:00', '14:00');
insert into cybr_bt_material_series values ('M1', '酒水');
insert into cybr_bt_queue_type values ('S', '小桌', 1, 4);
insert into cybr_sys_oper_purview values ('1001', '0704', 'Y'), ('1001', '0707', 'N');
insert into cybr_bt_warehouse values ('W1', '总仓', 'Y');
insert into cybr_sys_emp values ('E1', '李四', 'Y'), ('E2', '王五', 'N');");
        }

        private Task<JObject> Get(string pathAndQuery) => service.Get("api/Config/" + pathAndQuery);

        [Fact]
        public async Task Regist_AnswersTheCloudLicenceServiceWhichRefuses()
        {
            var result = await Get("Regist?uuid=pad1&name=pad");

            Assert.False((bool)result["State"]);
            Assert.Equal("10000001888", (string)result["Code"]);
            Assert.Equal("终端[pad1]注册失败：终端未授权", (string)result["Msg"]);
        }

        [Fact]
        public async Task Login_TakesTheRightPasswordOnly()
        {
            var right = await Get("Login?uuid=pad1&id=1001&pwd=abc123&appversion=1");
            var wrong = await Get("Login?uuid=pad1&id=1001&pwd=abc124&appversion=1");
            var system = await Get("Login?uuid=pad1&id=0000&pwd=sys&appversion=1");
            var unknown = await Get("Login?uuid=pad1&id=9999&pwd=abc123&appversion=1");

            Assert.True((bool)right["State"]);
            Assert.Equal("张三", (string)right["Data"]["opername"]);
            Assert.False((bool)wrong["State"]);
            Assert.Equal("密码不正确，请重新输入！", (string)wrong["Msg"]);
            Assert.True((bool)system["State"]);
            Assert.False((bool)unknown["State"]);
        }

        [Fact]
        public async Task Branches_AreListedAndTheDeviceIsBoundToOne()
        {
            var list = await Get("GetBranchList?uuid=pad2&id=1001");
            var bound = await Get("BindBranch?uuid=pad2&id=1001&branchno=889");
            var unknown = await Get("BindBranch?uuid=pad2&id=1001&branchno=777");
            var login = await Get("Login?uuid=pad2&id=1001&pwd=abc123&appversion=1");

            Assert.Equal(new[] { "888", "889" }, list["Data"].Select(b => (string)b["branchno"]));
            Assert.Equal("东门店", (string)bound["Data"]["branchname"]);
            Assert.False((bool)unknown["State"]);
            Assert.Equal("889", (string)login["Data"]["branchno"]);
        }

        [Fact]
        public async Task CheckDownloadList_NamesEveryDataType()
        {
            var result = await Get("CheckDownloadList?uuid=pad1&clientCacheVersion=0");

            Assert.Equal(18, result["Data"].Count());
            Assert.Contains("Dishinfos", result["Data"].Select(t => (string)t));
        }

        [Fact]
        public async Task DownloadData_AnswersTheRowsOfEachDataType()
        {
            var list = await Get("CheckDownloadList?uuid=pad1&clientCacheVersion=0");
            foreach (string dataType in list["Data"])
            {
                var result = await Get("DownloadData?uuid=pad1&dataType=" + dataType + "|1");
                Assert.True((bool)result["State"], dataType + ": " + result["Msg"]);
                Assert.True((int)result["DataCount"] > 0, dataType);
            }
            var tables = await Get("DownloadData?uuid=pad1&dataType=Tables");
            var marketers = await Get("DownloadData?uuid=pad1&dataType=Marketers");
            var behaviors = await Get("DownloadData?uuid=pad1&dataType=publicBehaviors");
            Assert.Equal(new[] { "101", "102", "103" }, tables["Data"].Select(t => (string)t["TableNo"]));
            Assert.Equal(new[] { "E1" }, marketers["Data"].Select(t => (string)t["EmpNo"]));
            Assert.Equal(new[] { "少辣" }, behaviors["Data"].Select(t => (string)t["Memo"]));
        }

        [Fact]
        public async Task DownloadData_PagesUntilNotendStops()
        {
            var first = await Get("DownloadData?uuid=pad1&dataType=Tables|1&pageCnt=2");
            var second = await Get("DownloadData?uuid=pad1&dataType=Tables|2&pageCnt=2");

            Assert.Equal("notend", (string)first["Code"]);
            Assert.Equal(new[] { "101", "102" }, first["Data"].Select(t => (string)t["TableNo"]));
            Assert.Null((string)second["Code"]);
            Assert.Equal(new[] { "103" }, second["Data"].Select(t => (string)t["TableNo"]));
        }

        [Fact]
        public async Task DownloadData_Dishinfos_HoldsEachDishOnceWithItsSpecsAndItsCategories()
        {
            var result = await Get("DownloadData?uuid=pad1&dataType=Dishinfos");
            var rows = result["Data"];
            var firstPage = await Get("DownloadData?uuid=pad1&dataType=Dishinfos|1&pageCnt=1");
            var secondPage = await Get("DownloadData?uuid=pad1&dataType=Dishinfos|2&pageCnt=1");

            Assert.Equal(new[] { "D1", "D2", "D3" }, rows.Where(r => (string)r["category"] == "").Select(r => (string)r["ID"]));
            Assert.Equal(2, firstPage["Data"].Single()["Spec"].Count());
            Assert.Equal("D2", (string)secondPage["Data"].Single()["ID"]);
            var specs = rows.First()["Spec"].ToDictionary(s => (string)s["Name"], s => (decimal)s["Price"]);
            Assert.Equal(2, specs.Count);
            Assert.Equal(38m, specs["大份"]);
            Assert.Equal(28m, specs["小份"]);
            Assert.Equal("01", (string)rows.Single(r => (string)r["category"] == "1")["ID"]);
            Assert.Equal("01", (string)rows.Single(r => (string)r["category"] == "0")["seriesno"]);
        }

        [Fact]
        public async Task DownloadData_PadPages_LaysTheDishesOutAsTheCloudSets()
        {
            var layout = await service.Client.PostAsync("http://127.0.0.1:8700/api/ServerInfo/GetBaseCategoryMenuSettingDataForPad?tenantcode=10000001&branchno=888",
                new StringContent("[{\"MenuType\":\"6\",\"DishCategoryId\":\"0101\"}]", Encoding.UTF8, "application/json"));
            Assert.True(layout.IsSuccessStatusCode);
            GlobalSettings.PadOrderDishPages = null;

            var result = await Get("DownloadData?uuid=pad1&dataType=PadPages");

            var page = result["Data"].Single();
            Assert.Equal("2", (string)page["MenuType"]);
            Assert.Equal(new[] { "D1", "D2", "D3" }, page["Items"].Select(d => (string)d["ID"]));
        }

        [Fact]
        public async Task IncrementDownloadData_AnswersOnlyWhatChangedSinceTheVersionItGave()
        {
            var all = await Get("IncrementDownloadData?uuid=pad1&dataType=Tables&time_stamp=0");
            var version = all["Data"].Max(t => (DateTime)t["DBVersion"]).ToString("o");
            TestDatabases.Psql(Database, "-c", "update cybr_bt_table set vch_tablename = '102包间', dt_modify = now() where ch_tableno = '102'");

            var changed = await Get("IncrementDownloadData?uuid=pad1&dataType=Tables&time_stamp=" + version);

            Assert.Equal(3, all["Data"].Count());
            Assert.Equal("102包间", (string)changed["Data"].Single()["TableName"]);
        }

        [Fact]
        public async Task NotifyShopUploadData_SendsAllBaseDataToTheCloud()
        {
            GlobalSettings.IsUploadingDataFromShop = true;
            GlobalSettings.UploadingDataProcess = "数据上传：3/18";
            var busy = await Get("NotifyShopUploadData?uuid=pad1&deviceType=2&requestMode=1");
            GlobalSettings.IsUploadingDataFromShop = false;

            var result = await Get("NotifyShopUploadData?uuid=pad1&deviceType=2&requestMode=1");
            var sent = JObject.Parse(await service.Client.GetStringAsync("http://127.0.0.1:8700/api/UploadBaseData/SaveData?LockNo=10000001888"))["Data"]
                .Where(p => (string)p["DateTimeTxt"] == (string)result["Data"]["DateTimeTxt"]).ToList();

            Assert.Equal("数据上传：3/18", (string)busy["Msg"]);
            Assert.True((bool)result["State"], (string)result["Msg"]);
            Assert.Equal(18, sent.Count);
            Assert.Equal("##上传完成##", (string)sent.Last()["UploadingDataProcess"]);
            Assert.Equal(3, (int)result["Data"]["DataTypeCntInfo"].Single(c => (string)c["DataType"] == "Tables")["DataCount"]);
            Assert.False(GlobalSettings.IsUploadingDataFromShop);
        }

        [Fact]
        public async Task QueryOrderNoticeServerAddress_AnswersTheStoreSetting()
        {
            var result = await Get("QueryOrderNoticeServerAddress?uuid=pad1&operId=1001");

            Assert.Equal("127.0.0.1:9100", (string)result["Data"]);
        }
    }
}
