using System;
using System.Collections.Generic;
using System.Linq;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Services.Business;
using Newtonsoft.Json.Linq;

namespace JalviNo.Dinner.Store.Services.Example
{
    /// <summary>
    /// The back office's database jobs for the store of backoffice.sql (tenant 1001, branch 1, operator 901 "1001"):
    /// dishes, special offers, stock, tables, sold-out warnings, dish sales and recharge gifts. A new service object
    /// serves each call, as the host makes one a request.
    /// </summary>
    public static class BackOffice
    {
        const string Tenant = "1001", Branch = "1", Oper = "1001", OperId = "901";

        public static void Run()
        {
            Program.Show("GetSeriesList", new DishServices().GetSeriesList(Oper, Branch, Tenant));
            Program.Show("GetDishCode", new DishServices().GetDishCode(Branch, Tenant));
            var dish = new Dish { Name = "宫保鸡丁", CategoryId = "901", UnitId = "901", Price = 38, VipPrice = "35", StockQty = 50, Status = "True",
                LabelPrintOpened = "False", Discounted = "True", OrderDisplay = "True", Weighted = "False", AutoOffset = "False", IsCurrentPrice = "False",
                KitchenNo = "1", DishSpecs = new List<DishSpec> { new DishSpec { SpecName = "大份", AddPrice = 10 } } };
            Program.Show("DishAction add", new DishServices().DishAction(OperId, Branch, Tenant, dish));
            Program.Show("DishAction add again", new DishServices().DishAction(OperId, Branch, Tenant, dish));
            var dishes = JArray.FromObject(new DishServices().GetDishList(Oper, Branch, Tenant));
            Program.Show("GetDishList", dishes);
            dish.Id = (string)dishes[0]["Id"];
            dish.Code = (string)dishes[0]["Code"];
            dish.Price = 42;
            Program.Show("DishAction modify", new DishServices().DishAction(OperId, Branch, Tenant, dish));

            var offer = new SpecialSheetModel { Name = "工作日特价", Memo = "午市", DateBegin = DateTime.Today, DateEnd = DateTime.Today.AddDays(30),
                StartTime = DateTime.Today.AddHours(11), EndTime = DateTime.Today.AddHours(14), Mon = "Y", Tues = "Y", Wed = "Y", Thurs = "Y",
                Friday = "Y", Sat = "N", Sun = "N", Detials = new List<SpecialSheetDetial> { new SpecialSheetDetial { DishId = dish.Id, SpecialPrice = 30 } } };
            Program.Show("AddItemSpecialOffer", new DishServices().AddItemSpecialOffer(OperId, Branch, Tenant, offer));
            string end = DateTime.Today.AddDays(30).ToString("yyyy-MM-dd");
            var offers = JArray.FromObject(new DishServices().GetItemSpecialOfferData(Oper, Branch, Tenant, "", end));
            Program.Show("GetItemSpecialOfferData", offers);
            Program.Show("StopSpecialOffer", new DishServices().StopSpecialOffer(OperId, Branch, Tenant, (string)offers[0]["SpecialSheetNo"], dish.Id));

            Program.Show("StockQuery dishes", new DishServices().StockQuery(Oper, Branch, Tenant, "0", "-1"));
            Program.Show("StockQuery materials", new DishServices().StockQuery(Oper, Branch, Tenant, "1", ""));
            Program.Show("QueryTableStatistics", new DishServices().QueryTableStatistics(Oper, Branch, Tenant));
            Program.Show("QueryTableDetail", new DishServices().QueryTableDetail(Branch, Tenant));

            Program.Show("AddWarn", new DishServices().AddWarn(Oper, Branch, Tenant, new List<WarnModel> { new WarnModel { ItemId = dish.Id, CurrentQty = 5 } }));
            Program.Show("AddWarn again", new DishServices().AddWarn(Oper, Branch, Tenant, new List<WarnModel> { new WarnModel { ItemId = dish.Id, CurrentQty = 8 } }));
            Program.Show("QueryWarnItemList", new DishServices().QueryWarnItemList(Oper, Branch, Tenant));
            Program.Show("CancelWarn", new DishServices().CancelWarn(Oper, Branch, Tenant, dish.Id));

            string yesterday = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd");
            Program.Show("DishSaleTotal by dish", new DishServices().DishSaleTotal(Branch, Tenant, yesterday, yesterday, "1"));
            Program.Show("DishSaleTotal by category", new DishServices().DishSaleTotal("0", Tenant, yesterday, yesterday, "2"));

            var sheet = new RechargePresentSheet { Operid = OperId, Branchno = 1, TenantId = 1001, Name = "充值送", MemberTypeNo = "901", PresnetNo = "0",
                Description = "充100送20", Week = "N,Y,Y,Y,Y,Y,N", Ismultiple = true, Begindate = DateTime.Today.ToString("yyyy-MM-dd"), Enddate = end,
                Item = new List<PresentSheetItem> { new PresentSheetItem { SavingAmount = 100, GiftMoney = 20, GiftScore = 10 } } };
            Program.Show("AddRechargePressent", new DishServices().AddRechargePressent(sheet));
            var sheets = (WebResponseModel)new DishServices().GetRechargeSheetData(Branch, Tenant, "", "", "");
            Program.Show("GetRechargeSheetData", sheets);
            string sheetId = (string)JObject.FromObject(sheets.Data)["SheetList"][0]["SheetId"];
            Program.Show("RechargePressentEanble pause", new DishServices().RechargePressentEanble(Branch, Tenant, sheetId, OperId, "0", "0"));
            Program.Show("RechargePressentEanble stop", new DishServices().RechargePressentEanble(Branch, Tenant, sheetId, OperId, "0", "1"));

            Program.Show("DeleteDish", new DishServices().DeleteDish(OperId, Tenant, Branch, dish.Id));
        }
    }
}
