using System;
using System.Configuration;
using System.Linq;
using System.Net;
using Enterprise.Tests.Common;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Reprot;
using JalviNo.Dinner.Store.Services.Business;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.StoreServices
{
    /// <summary>
    /// The back office's reports over yesterday's sales of backoffice.sql: B0001 eaten in at 11:30 by member M001
    /// (paid 10 cash), B0002 at 11:45 returning 5 of it, B0003 a take-away at 18:20 (29.50 by 思迅pay WeChat, 0.50
    /// rounded off); a member saving of 100 cash; one shift handover; four special operations.
    /// </summary>
    [Collection("StoreBackOffice")]
    public class ReportsTests
    {
        private const string Tenant = "1001", Branch = "1";
        private static readonly string Day = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), Begin = Day + " 00:00:00", End = Day + " 23:59:59";

        private static JToken Json(object result)
        {
            return JToken.FromObject(result);
        }

        private static JToken Orders(int page, int size, string memberFilter = null, string timeStr = null)
        {
            return Json(new ReportServices().OrderStatisticalDetail(new OrderStatisticalDetailRequest { tenantId = Tenant, branchno = Branch, StartDate = Begin,
                EndDate = End, PageIndex = page, PageSize = size, MemberFilter = memberFilter, TimeStr = timeStr, DoType = timeStr == null ? null : "1" }));
        }

        [Fact]
        public void TimeStatisticsCountOrdersAndTakingsByHour()
        {
            var hours = Json(new ReportServices().TimeStatistics(Tenant, Branch, Begin, End));
            Assert.Equal(new[] { "11:00-12:00", "18:00-19:00", "汇总" }, hours.Select(h => (string)h["TimeStr"]));
            Assert.Equal(2, (int)hours[0]["Item"]["OrderCount"]);
            Assert.Equal(5m, (decimal)hours[0]["Item"]["ReciveAmt"]);
            Assert.Equal(34.5m, (decimal)hours.Last()["Item"]["ReciveAmt"]);
            Assert.Null(new ReportServices().TimeStatistics(Tenant, Branch, DateTime.Today.ToString("yyyy-MM-dd"), DateTime.Today.ToString("yyyy-MM-dd 23:59:59")));
        }

        [Fact]
        public void OrderDetailTotalsDineInReturnsAndTakeAwayAndPagesTheBillsNewestFirst()
        {
            var first = Orders(1, 2);
            Assert.Equal(10m, (decimal)first["CheckOrderAmt"]);
            Assert.Equal(5m, (decimal)first["ReturnOrderAmt"]);
            Assert.Equal(29.5m, (decimal)first["TackOutOrderAmt"]);
            // one row a bill and payment: B0003's 思迅pay and rounding, then B0002 and B0001
            Assert.Equal(new[] { "B0003", "B0003" }, first["OrderList"].Select(o => (string)o["BillNo"]));
            Assert.Equal("思迅pay微信", (string)first["OrderList"].First(o => (decimal)o["PayAmt"] == 29.5m)["Payments"]);
            var second = Orders(2, 2)["OrderList"];
            Assert.Equal(new[] { "B0002", "B0001" }, second.Select(o => (string)o["BillNo"]));
            Assert.Equal("上错菜", (string)second[0]["ReturnReason"]);
            Assert.Equal(2m, (decimal)second[1]["DisAmt"]);
            Assert.Equal("会员一", (string)second[1]["MemberName"]);
            var dish = second[1]["DishItem"].Single();
            Assert.Equal(2m, (decimal)dish["DishQty"]);
            Assert.Equal(10m, (decimal)dish["SaleAmount"]);
            Assert.Empty(Orders(3, 2)["OrderList"]);
        }

        [Fact]
        public void OrderDetailKeepsTheMembersOrTheHoursBills()
        {
            Assert.Equal(new[] { "B0001" }, Orders(1, 10, memberFilter: "1390000")["OrderList"].Select(o => (string)o["BillNo"]));
            Assert.Equal(new[] { "B0002", "B0001" }, Orders(1, 10, timeStr: "11:00-12:00")["OrderList"].Select(o => (string)o["BillNo"]));
        }

        [Fact]
        public void SaleMonitoringAddsSavingsToTakingsAndSplitsDineInAndTakeAway()
        {
            var monitor = Json(new ReportServices().SaleMonitoring(Tenant, Branch, Begin, End));
            Assert.Equal(134.5m, (decimal)monitor["OperatingIncome"]);
            Assert.Equal(35m, (decimal)monitor["SaleIncome"]);
            Assert.Equal(new[] { 5m, 30m, 100m }, monitor["Series"].Select(s => (decimal)s["data"]));
        }

        [Fact]
        public void BusinessDayCountsGuestsMembersAndSavings()
        {
            var day = Json(new ReportServices().BusinessDay(Tenant, Branch, Begin, End));
            Assert.Equal(134.5m, (decimal)day["BusinessAmt"]);
            Assert.Equal(2, (int)day["GustNum"]);
            Assert.Equal(1, (int)day["VipGustNum"]);
            Assert.Equal(10m, (decimal)day["VipGuestPrice"]);
            Assert.Equal(100m, (decimal)day["CardCumulativeDeposit"]);
            Assert.Equal(7, day["Categories"].Count());
        }

        [Fact]
        public void ShiftHandoverSumsItsPaymentsBesideTheSubtotalAndDetailsThemByPayment()
        {
            var shifts = Json(new ReportServices().JiaoBanReport(Tenant, Branch, Begin, End));
            Assert.Equal(134.5m, (decimal)shifts["IncomeAmountSum"]);
            Assert.Equal(34.5m, (decimal)shifts["SaleAmtSum"]);
            Assert.Equal("店长", (string)shifts["Items"].Single()["OperName"]);
            var detail = Json(new ReportServices().JiaoBanDetialReport(Tenant, Branch, (string)shifts["Items"].Single()["MasterId"]));
            Assert.Equal(105m, (decimal)detail["InComeAmountList"].Single(p => (string)p["PaymentCode"] == "CAS")["InComeAmount"]);
            Assert.Equal(134.5m, (decimal)detail["InComeAmountSum"]);
        }

        [Fact]
        public void GetMemberAnswersAMember()
        {
            Assert.NotNull(Json(new ReportServices().GetMember())["Code"]);
        }

        [Fact]
        public void PaySummaryPutsThePayPlatformsTakingsBesideTheStores()
        {
            // the tenant's merchant at the pay platform, new on each run: the platform keeps what it was told
            string merchant = "M" + Guid.NewGuid().ToString("N").Substring(0, 8), date = Day.Replace("-", "");
            TestDatabases.Psql(BackOfficeStore.Database, "-c", "update \"Settings\" set \"Value\" = '" + merchant + "' where \"TenantId\" = 1001");
            using (var client = new WebClient())
                foreach (var store in new[] { "0001", "0002" })
                    client.UploadString(ConfigurationManager.AppSettings["JalvinoPayUrl"] + "/record",
                        "{\"out_trade_no\":\"" + merchant + store + "\",\"merc_id\":\"" + merchant + "\",\"store\":\"" + store + "\",\"employee\":\"901\",\"payway\":\"WX\",\"amount\":2950,\"date\":\"" + date + "\"}");
            Func<string, string, JToken> summary = (branch, employee) => Json(new ReportServices().PaySummary(new PaySummaryRequest { tenantId = Tenant, branchno = branch, employeeId = employee, StartDate = Day, EndDate = Day }));

            var store1 = summary(Branch, null);
            Assert.Equal(110m, (decimal)store1.Single(p => (string)p["PaymentCode"] == "CAS")["Amount"]);
            Assert.Equal(29.5m, (decimal)store1.Single(p => (string)p["PaymentCode"] == "SXP_WX")["JalvinoAmount"]);
            // all stores: the employee's payments everywhere
            Assert.Equal(59m, (decimal)summary("0", "901").Single(p => (string)p["PaymentCode"] == "SXP_WX")["JalvinoAmount"]);
            Assert.Equal(29.5m, (decimal)summary(Branch, "901").Single(p => (string)p["PaymentCode"] == "SXP_WX")["JalvinoAmount"]);
            // no merchant set: the platform is not asked
            TestDatabases.Psql(BackOfficeStore.Database, "-c", "update \"Settings\" set \"Value\" = '' where \"TenantId\" = 1001");
            Assert.DoesNotContain(summary(Branch, null), p => (string)p["PaymentCode"] == "SXP_WX");
        }

        [Fact]
        public void OrderChannelCountsBillsBySourceAndPayment()
        {
            var channels = Json(new ReportServices().OrderChannel(new BillTypeNumRequest { tenantId = Tenant, branchno = Branch, StartDate = Day, EndDate = Day }));
            Assert.Equal(1, (int)channels["FromTypeList"].Single(c => (string)c["Dimension"] == "POS点餐")["OrderQty"]);
            Assert.Equal(1, (int)channels["PayTypeList"].Single(c => (string)c["Dimension"] == "思迅pay微信支付")["OrderQty"]);
            Assert.Equal(0, (int)channels["PayTypeList"].Single(c => (string)c["Dimension"] == "储值卡")["OrderQty"]);
        }

        [Fact]
        public void SpecialOperationsAreCountedByActionAndListedPaged()
        {
            var counts = Json(new ReportServices().SpecLogActionCount(new SpecLogTypeCountRequest { tenantId = Tenant, branchno = Branch, StartDate = Day, EndDate = Day }));
            Assert.Equal(new[] { 2, 1, 1 }, new[] { "DelDishCount", "RefundCount", "FreeCount" }.Select(c => (int)counts[c]));
            Func<int, JToken> page = n => Json(new ReportServices().SpecLogList(new SpecLogListRequest { tenantId = Tenant, branchno = Branch, StartDate = Day, EndDate = Day, LogAction = "0", PageIndex = n, PageSize = 1 }));
            Assert.Equal("B0003", (string)page(1).Single()["BillNo"]);
            Assert.Equal("B0001", (string)page(2).Single()["BillNo"]);
            Assert.Equal("总店", (string)page(2).Single()["BranchName"]);
        }
    }
}
