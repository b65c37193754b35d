using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Reflection;
using System.Data;
using System.Linq;
using Enterprise.Tests.Common;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Services;
using JalviNo.Dinner.Store.Services.Business;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.StoreServices
{
    /// <summary>
    /// The store of the example's backoffice.sql (tenant 1001, branch 1, operator 901 "1001") in a cloud database of its
    /// own, made fresh from db/cloud.sql; the store services reach it while these tests run, alone.
    /// </summary>
    public class BackOfficeStore : IDisposable
    {
        public const string Database = "store_backoffice_tests";
        private static readonly FieldInfo Setting = typeof(BaseService).GetField("_defaultConnectString", BindingFlags.NonPublic | BindingFlags.Static);
        private readonly object shared;

        public BackOfficeStore()
        {
            TestConfig.KeepAppConfig();
            shared = Setting.GetValue(null);
            TestDatabases.CreateFresh(Database, "db/cloud.sql", "003_JalviNoDinnerStoreServices/example/backoffice.sql");
            var connection = new SqlConnectionStringBuilder(((ConnectionStringSettings)shared).ConnectionString) { InitialCatalog = Database };
            Setting.SetValue(null, new ConnectionStringSettings("DefaultConnection", connection.ConnectionString));
        }

        public void Dispose()
        {
            Setting.SetValue(null, shared);
        }
    }

    [CollectionDefinition("StoreBackOffice", DisableParallelization = true)]
    public class BackOfficeCollection : ICollectionFixture<BackOfficeStore>
    {
    }

    /// <summary>
    /// The back office's dish, special-offer, stock, table, warning, sales and recharge-gift jobs on the store of
    /// backoffice.sql. Each call takes a new service object, as the host makes one a request.
    /// </summary>
    [Collection("StoreBackOffice")]
    public class BackOfficeTests
    {
        private const string Tenant = "1001", Branch = "1", Oper = "1001", OperId = "901";

        private static Dish NewDish(string name, string code = null)
        {
            return new Dish { Name = name, Code = code, CategoryId = "901", UnitId = "901", Price = 20, VipPrice = "18", StockQty = 10, Status = "True",
                LabelPrintOpened = "False", Discounted = "False", OrderDisplay = "True", Weighted = "False", AutoOffset = "False", IsCurrentPrice = "False", KitchenNo = "2" };
        }

        /// <summary>Adds the dish and answers it as the dish list shows it.</summary>
        private static JToken Add(Dish dish)
        {
            Assert.True(new DishServices().DishAction(OperId, Branch, Tenant, dish).Success);
            return Dishes().Single(d => (string)d["Name"] == dish.Name);
        }

        private static JArray Dishes()
        {
            return JArray.FromObject(new DishServices().GetDishList(Oper, Branch, Tenant));
        }

        private static IEnumerable<DataRow> Rows(object table)
        {
            return ((DataTable)table).Rows.Cast<DataRow>();
        }

        private static JArray Offers()
        {
            return JArray.FromObject(new DishServices().GetItemSpecialOfferData(Oper, Branch, Tenant, "", DateTime.Today.AddDays(9).ToString("yyyy-MM-dd")));
        }

        private static SpecialSheetModel Offer(string name, string dishId, string sat = "Y")
        {
            return new SpecialSheetModel { Name = name, DateBegin = DateTime.Today, DateEnd = DateTime.Today.AddDays(9), StartTime = DateTime.Today.AddHours(11),
                EndTime = DateTime.Today.AddHours(14).AddMinutes(30), Mon = "Y", Tues = "N", Wed = "Y", Thurs = "Y", Friday = "Y", Sat = sat, Sun = "N",
                Detials = new List<SpecialSheetDetial> { new SpecialSheetDetial { DishId = dishId, SpecialPrice = 9 } } };
        }

        [Fact]
        public void SeriesListHasTheStoresCategoriesUnitsMaterialsAndDefaultKitchenPrinters()
        {
            var series = JObject.FromObject(new DishServices().GetSeriesList(Oper, Branch, Tenant));
            Assert.Equal(new[] { "热菜", "酒水" }, series["categroy"].Select(c => (string)c["Name"]).OrderBy(n => n));
            Assert.Contains(series["unitList"], u => (string)u["Name"] == "份");
            Assert.Equal("肉类", (string)series["matrialList"].Single()["Name"]);
            // no schemes of its own: printers one to nine and "no printing"
            Assert.Equal(10, series["kitpintList"].Count());
            Assert.Equal("不打印", (string)series["kitpintList"].Last()["KitprintName"]);
        }

        [Fact]
        public void DishIsAddedWithItsSpecAndStockChangedAndDeleted()
        {
            var dish = NewDish("椒盐排条");
            dish.DishSpecs = new List<DishSpec> { new DishSpec { SpecName = "小份", AddPrice = 3 } };
            var added = Add(dish);
            Assert.Equal("打印机二", (string)added["KitchenName"]);
            Assert.Equal("小份", (string)added["DishSpecs"].Single()["SpecName"]);
            Assert.Equal(10m, (decimal)added["StockQty"]);
            Assert.Equal("菜品名称重复", new DishServices().DishAction(OperId, Branch, Tenant, NewDish("椒盐排条")).Message);

            dish.Id = (string)added["Id"];
            dish.Code = (string)added["Code"];
            dish.Price = 26;
            dish.StockQty = 4;
            dish.DishSpecs = new List<DishSpec> { new DishSpec { SpecName = "大份", AddPrice = 8 } };
            Assert.True(new DishServices().DishAction(OperId, Branch, Tenant, dish).Success);
            var changed = Dishes().Single(d => (string)d["Id"] == dish.Id);
            Assert.Equal(26m, (decimal)changed["Price"]);
            Assert.Equal(4m, (decimal)changed["StockQty"]);
            // the edit's specs replace the dish's own
            Assert.Equal(8m, (decimal)changed["DishSpecs"].Single(s => (string)s["SpecName"] == "大份")["AddPrice"]);
            Assert.DoesNotContain(changed["DishSpecs"], s => (string)s["SpecName"] == "小份");

            Assert.True(new DishServices().DeleteDish(OperId, Tenant, Branch, dish.Id).Success);
            Assert.DoesNotContain(Dishes(), d => (string)d["Id"] == dish.Id);
        }

        [Fact]
        public void DishCodeIsTheLargestPlusOneInThreeDigitsAndAnotherDishsCodeIsRefused()
        {
            Add(NewDish("编码菜", "941"));
            Assert.Equal("942", new DishServices().GetDishCode(Branch, Tenant));
            Assert.Equal("菜品编号重复", new DishServices().DishAction(OperId, Branch, Tenant, NewDish("另一个菜", "941")).Message);
        }

        [Fact]
        public void SoldDishIsNotDeleted()
        {
            var id = (string)Add(NewDish("卖过的菜"))["Id"];
            TestDatabases.Psql(BackOfficeStore.Database, "-c", "with m as (insert into \"SaleMasters\" (\"TenantId\") values (1001) returning \"Id\") insert into \"SaleFlows\" (\"TenantId\", \"MasterId\", \"ItemId\") select 1001, \"Id\", " + id + " from m");
            var result = new DishServices().DeleteDish(OperId, Tenant, Branch, id);
            Assert.False(result.Success);
            Assert.Contains(Dishes(), d => (string)d["Id"] == id);
        }

        [Fact]
        public void SpecialOfferIsListedWithItsWeekdaysAndHoursAndStopped()
        {
            var id = (string)Add(NewDish("特价菜"))["Id"];
            Assert.True(new DishServices().AddItemSpecialOffer(OperId, Branch, Tenant, Offer("周末不特价", id, sat: "N")).Success);
            var offer = Offers().Single(o => (string)o["DishId"] == id);
            Assert.Equal("Y,N,Y,Y,Y,N,N", (string)offer["Week"]);
            Assert.Equal("11:00", (string)offer["StartTime"]);
            Assert.Equal("14:30", (string)offer["ENdTime"]);
            Assert.Equal("9", (string)offer["SpecialPrice"]);
            Assert.Equal("店长", (string)offer["OperName"]);

            Assert.True(new DishServices().StopSpecialOffer(OperId, Branch, Tenant, (string)offer["SpecialSheetNo"], id).Success);
            Assert.DoesNotContain(Offers(), o => (string)o["DishId"] == id);
        }

        [Fact]
        public void DishInANewSpecialOfferLeavesItsOldOne()
        {
            var id = (string)Add(NewDish("换特价的菜"))["Id"];
            new DishServices().AddItemSpecialOffer(OperId, Branch, Tenant, Offer("旧特价", id));
            Assert.Equal("Y,N,Y,Y,Y,Y,N", (string)Offers().Single(o => (string)o["DishId"] == id)["Week"]);
            new DishServices().AddItemSpecialOffer(OperId, Branch, Tenant, Offer("新特价", id));
            Assert.Equal("新特价", (string)Offers().Single(o => (string)o["DishId"] == id)["SheetName"]);
        }

        [Fact]
        public void StockQueryListsDishesOfACategoryOrAllAndMaterials()
        {
            var id = (string)Add(NewDish("库存菜"))["Id"];
            var all = Rows(new DishServices().StockQuery(Oper, Branch, Tenant, "0", "-1"));
            Assert.Equal(10m, Convert.ToDecimal(all.Single(r => r["ItemId"].ToString() == id)["StockQty"]));
            Assert.DoesNotContain(Rows(new DishServices().StockQuery(Oper, Branch, Tenant, "0", "902")), r => r["ItemId"].ToString() == id);
            Assert.Contains(Rows(new DishServices().StockQuery(Oper, Branch, Tenant, "0", "901")), r => r["ItemId"].ToString() == id);
            Assert.Equal("鸡肉", Rows(new DishServices().StockQuery(Oper, Branch, Tenant, "1", "")).Single()["MaterialName"]);
        }

        [Fact]
        public void TableStatisticsCountBusyTablesByAreaAndTheirSpending()
        {
            var stats = JObject.FromObject(new DishServices().QueryTableStatistics(Oper, Branch, Tenant));
            Assert.Equal(688m, (decimal)stats["totalCost"]);
            Assert.Equal(2m, (decimal)stats["totalTableCount"]);
            Assert.Equal(66.67m, (decimal)stats["usedTableRatio"]);
            Assert.Equal(344m, (decimal)stats["avgCost"]);
            Assert.Equal(1, (int)stats["areaTableList"].Single(a => (string)a["areaName"] == "大厅")["uncommonTests"]);

            var detail = new DishServices().QueryTableDetail(Branch, Tenant);
            Assert.Equal(new[] { "1", "0", "1" }, detail.OrderBy(t => t.TableName).Select(t => t.TableUseState));
            Assert.Equal(8, detail.Single(t => t.TableName == "V1").TableOperPreson);
        }

        [Fact]
        public void SoldOutWarningIsSetChangedListedAndCancelled()
        {
            var id = (string)Add(NewDish("估清菜"))["Id"];
            Assert.True(new DishServices().AddWarn(Oper, Branch, Tenant, new List<WarnModel> { new WarnModel { ItemId = id, CurrentQty = 5 } }).Success);
            Assert.True(new DishServices().AddWarn(Oper, Branch, Tenant, new List<WarnModel> { new WarnModel { ItemId = id, CurrentQty = 3 } }).Success);
            var warned = Rows(new DishServices().QueryWarnItemList(Oper, Branch, Tenant)).Single(r => r["ItemId"].ToString() == id);
            Assert.Equal(3m, Convert.ToDecimal(warned["CurrentQty"]));
            Assert.True(new DishServices().CancelWarn(Oper, Branch, Tenant, id).Success);
            Assert.DoesNotContain(Rows(new DishServices().QueryWarnItemList(Oper, Branch, Tenant)), r => r["ItemId"].ToString() == id);
        }

        [Fact]
        public void DishSalesCountReturnsAndGiftsApartByDishAndByCategory()
        {
            string day = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            var byDish = JArray.FromObject(new DishServices().DishSaleTotal(Branch, Tenant, day, day, "1"));
            var cola = byDish.Single(d => (string)d["ItemName"] == "可乐(101)");
            Assert.Equal("2.00", (string)cola["OrderQty"]);
            Assert.Equal("1.00", (string)cola["ReturnQty"]);
            Assert.Equal("5.00", (string)cola["ReturnAmount"]);
            Assert.Equal("1.00", (string)byDish.Single(d => (string)d["ItemName"] == "米饭(102)")["GiftQty"]);
            // branch "0": every branch
            var byCategory = JArray.FromObject(new DishServices().DishSaleTotal("0", Tenant, day, day, "2"));
            Assert.Equal("10.00", (string)byCategory.Single(d => (string)d["ItemName"] == "酒水")["OrderAmout"]);
            Assert.Empty(JArray.FromObject(new DishServices().DishSaleTotal(Branch, Tenant, DateTime.Today.ToString("yyyy-MM-dd"), DateTime.Today.ToString("yyyy-MM-dd"), "1")));
        }

        [Fact]
        public void RechargeGiftSheetIsAddedListedPausedResumedAndStopped()
        {
            var sheet = new RechargePresentSheet { Operid = OperId, Branchno = 1, TenantId = 1001, Name = "周末充值送", MemberTypeNo = "901", PresnetNo = "1",
                Week = "Y,N,N,N,N,N,Y", Begindate = DateTime.Today.ToString("yyyy-MM-dd"), Enddate = DateTime.Today.AddDays(9).ToString("yyyy-MM-dd"),
                Item = new List<PresentSheetItem> { new PresentSheetItem { SavingAmount = 200, GiftMoney = 50, GiftScore = 20 } } };
            Assert.True(new DishServices().AddRechargePressent(sheet).Success);
            Func<JToken> listed = () => JObject.FromObject(new DishServices().GetRechargeSheetData(Branch, Tenant, "", "", "").Data)["SheetList"].Single(s => (string)s["SheetName"] == "周末充值送");
            var added = listed();
            // the sheet's week is sent from Sunday, listed from Monday
            Assert.Equal("N,N,N,N,N,Y,Y", (string)added["Week"]);
            Assert.Equal("金卡", (string)added["MemberCategoryName"]);
            Assert.Equal("50", (string)added["iDetails"].Single()["GiftMoney"]);
            Assert.Equal("已生效", (string)added["Status"]);

            string id = (string)added["SheetId"];
            new DishServices().RechargePressentEanble(Branch, Tenant, id, OperId, "0", "0");
            Assert.Equal("已暂停", (string)listed()["Status"]);
            new DishServices().RechargePressentEanble(Branch, Tenant, id, OperId, "1", "0");
            Assert.Equal("已生效", (string)listed()["Status"]);
            new DishServices().RechargePressentEanble(Branch, Tenant, id, OperId, "1", "1");
            Assert.Equal("已终止", (string)listed()["Status"]);
        }
    }
}
