using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Threading.Tasks;
using Xunit;

namespace Enterprise.Tests.MobileShop
{
    /// <summary>
    /// The reports, the shift handover and the failed scan-pay and cloud-print orders, called over HTTP as a handheld
    /// calls them. Each report test pays its bills on a day of its own.
    /// </summary>
    [Collection("MobileShop")]
    public class ReportServiceTests
    {
        private readonly MobileShopServiceFixture service;
        private static readonly string Cloud = ClientContext.Config.PublishServer.WWW;
        /// <summary>The cloud stand-in keeps what it is sent while it runs: the branches of this run are its own.</summary>
        private static readonly string Branch = "R" + Guid.NewGuid().ToString("N").Substring(0, 8);

        public ReportServiceTests(MobileShopServiceFixture service)
        {
            this.service = service;
            MobileShopStore.Ensure();
        }

        /// <summary>Pays bill B{day}: two dishes (2 x 28 and 2 x 2, one returned), 20 in cash and 36 by WeChat, on the given day at noon.</summary>
        private static void PayBill(string day, string computer = "pad-r")
        {
            MobileShopStore.Sql($@"insert into cybr_bt_dish_type values ('R{day}', '热菜{day}', '1') on conflict do nothing;
                insert into cybr_bt_dish (ch_dishno, vch_dishname, ch_typeno) values ('R{day}1', '鸡丁', 'R{day}'), ('R{day}2', '米饭', 'R{day}') on conflict do nothing;
                insert into cybr_bt_paymode values ('01', '现金', 'Y'), ('02', '微信', 'N') on conflict do nothing;
                insert into cybr_u_checkout_master values ('P{day}', 'B{day}', 'T{day}', 2, 60, 4, 56, 'op{day}', '{computer}', '2020-01-{day} 12:00', '1'),
                    ('V{day}', 'C{day}', 'T{day}', 9, 90, 0, 90, 'op{day}', '{computer}', '2020-01-{day} 13:00', '0');
                insert into cybr_u_checkout_detail (ch_payno, ch_paymodeno, num_realamount) values ('P{day}', '01', 20), ('P{day}', '02', 36), ('V{day}', '01', 90);
                insert into cybr_u_tmp_orderdish (ch_billno, ch_tableno, ch_dishno, num_num, num_back, num_price, ch_payno)
                    values ('B{day}', 'T{day}', 'R{day}1', 2, 0, 28, 'P{day}'), ('B{day}', 'T{day}', 'R{day}2', 3, 1, 2, 'P{day}'), ('C{day}', 'T{day}', 'R{day}1', 9, 0, 10, 'V{day}')");
        }

        [Fact]
        public async Task ReportDishSale_SumsThePaidDishesOfTheDays_ByDishOrByType()
        {
            PayBill("01");

            var byDish = await service.Get("api/Report/ReportDishSale?dataType=dish&dtBegin=2020-01-01&dtEnd=2020-01-01&dev_id=&uuid=pad1");
            var byType = await service.Get("api/Report/ReportDishSale?dataType=type&dtBegin=2020-01-01&dtEnd=2020-01-01&dev_id=&uuid=pad1");

            Assert.Equal(new[] { "R011:2:56", "R012:2:4" }, byDish["Data"].Select(r => $"{r["code"]}:{(decimal)r["num"]:0}:{(decimal)r["amount"]:0}"));
            Assert.Equal("热菜01", (string)byType["Data"].Single()["name"]);
            Assert.Equal(60m, (decimal)byType["Data"].Single()["amount"]);
        }

        [Fact]
        public async Task ReportCheckout_SumsThePaymentsByPayMode()
        {
            PayBill("02");

            var result = await service.Get("api/Report/ReportCheckout?dataType=&dtBegin=2020-01-02&dtEnd=2020-01-02&dev_id=&uuid=pad1");

            Assert.Equal(new[] { "微信:36", "现金:20" }, result["Data"].Select(r => $"{r["name"]}:{(decimal)r["amount"]:0}"));
        }

        [Fact]
        public async Task QuerySummaryInfo_TotalsThePaidBillsOfTheRangeOnly()
        {
            PayBill("03");
            PayBill("04");

            var result = await service.Get("api/Report/QuerySummaryInfo?dtBegin=2020-01-03&dtEnd=2020-01-03T23:59:59&dev_id=&uuid=pad1");

            Assert.Equal(1, (int)result["Data"]["bills"]);
            Assert.Equal(2, (int)result["Data"]["persons"]);
            Assert.Equal(56m, (decimal)result["Data"]["realamt"]);
        }

        [Fact]
        public async Task GetBusinessSheetList_FiltersByNumberAndState()
        {
            PayBill("05");

            var all = await service.Get("api/Report/GetBusinessSheetList?dtBegin=2020-01-05&dtEnd=2020-01-05&filter=T05&dev_id=&uuid=pad1&queryType=");
            var reversed = await service.Get("api/Report/GetBusinessSheetList?dtBegin=2020-01-05&dtEnd=2020-01-05&filter=&dev_id=&uuid=pad1&queryType=0");
            var other = await service.Get("api/Report/GetBusinessSheetList?dtBegin=2020-01-05&dtEnd=2020-01-05&filter=T99&dev_id=&uuid=pad1&queryType=");

            Assert.Equal(new[] { "V05", "P05" }, all["Data"].Select(r => (string)r["payno"]));
            Assert.Equal("V05", (string)reversed["Data"].Single()["payno"]);
            Assert.Empty(other["Data"]);
        }

        [Fact]
        public async Task GetBusinessSheetDishList_AnswersTheDishesOfOneCheckout()
        {
            PayBill("06");

            var result = await service.Get("api/Report/GetBusinessSheetDishList?payno=P06");

            Assert.Equal(new[] { "鸡丁:2:56", "米饭:2:4" }, result["Data"].Select(r => $"{r["dishname"]}:{(decimal)r["num"]:0}:{(decimal)r["amount"]:0}"));
        }

        [Fact]
        public async Task GetHandoverData_SumsTheDevicesTakingsSinceItsLastHandover_AndTheCountedCash()
        {
            MobileShopStore.Sql("insert into cybr_u_handover (vch_computer, dt_begin, dt_end) values ('pad-h', now() - interval '3 hours', now() - interval '2 hours');"
                + "insert into cybr_bt_paymode values ('01', '现金', 'Y'), ('02', '微信', 'N') on conflict do nothing;"
                + "insert into cybr_u_checkout_master (ch_payno, vch_computer, dt_operdate, num_realamt) values ('H1', 'pad-h', now() - interval '1 hour', 56), ('H0', 'pad-h', now() - interval '150 minutes', 9), ('H2', 'pad-x', now(), 7);"
                + "insert into cybr_u_checkout_detail (ch_payno, ch_paymodeno, num_realamount) values ('H1', '01', 20), ('H1', '02', 36), ('H0', '01', 9), ('H2', '01', 7)");

            var counted = await service.Get("api/Report/GetHandoverData?dev_id=&uuid=pad-h&handoverType=FULL&isAllowInputCash=Y&inputCash=19.5&memo=");
            var notCounted = await service.Get("api/Report/GetHandoverData?dev_id=&uuid=pad-h&handoverType=FULL&isAllowInputCash=N&inputCash=19.5&memo=");

            Assert.Equal(1, (int)counted["Data"]["bills"]);
            Assert.Equal(56m, (decimal)counted["Data"]["realamt"]);
            Assert.Equal(20m, (decimal)counted["Data"]["cash"]);
            Assert.Equal(-0.5m, (decimal)counted["Data"]["difference"]);
            Assert.Equal(JTokenType.Null, notCounted["Data"]["inputCash"].Type);
        }

        [Fact]
        public async Task Handover_RecordsTheHandoverOnce()
        {
            var data = (await service.Get("api/Report/GetHandoverData?dev_id=&uuid=pad-o&handoverType=PART&isAllowInputCash=Y&inputCash=100&memo=晚班"))["Data"];

            var first = await service.Post("api/Report/Handover?dev_id=&uuid=pad-o", data.ToString());
            var again = await service.Post("api/Report/Handover?dev_id=&uuid=pad-o", data.ToString());

            Assert.True((bool)first["State"], (string)first["Msg"]);
            Assert.False((bool)again["State"]);
            Assert.Equal("PART|100.00|晚班", MobileShopStore.Scalar("select ch_type || '|' || num_inputcash || '|' || vch_memo from cybr_u_handover where vch_computer = 'pad-o'"));
        }

        private async Task PutFailedPayOrder(string key, string branch = null) =>
            await service.Post(Cloud + "api/CodePay/ExceptionOrder",
                $"{{\"branchno\":\"{branch ?? Branch + "1"}\",\"key\":\"{key}\",\"payno\":\"S{key}\",\"billno\":\"B{key}\",\"out_trade_no\":\"WX{key}\",\"amt\":36.5}}");

        [Fact]
        public async Task GetCodePayExceptionOrder_ListsTheBranchsFailedOrders()
        {
            await PutFailedPayOrder("L1", Branch + "2");
            await PutFailedPayOrder("L2", Branch + "3");

            var result = await service.Get($"api/Report/GetCodePayExceptionOrder?branchno={Branch}2&pageindex=1");

            Assert.Equal("L1", (string)result["Data"].Single()["key"]);
        }

        [Fact]
        public async Task ReGetCodePayExceptionOrder_AsksThePayPlatformAgain()
        {
            await PutFailedPayOrder("G1");

            var result = await service.Get($"api/Report/ReGetCodePayExceptionOrder?key=G1&branchno={Branch}1&payno=SG1&billno=BG1&out_trade_no=WXG1");

            Assert.Equal("unpaid", (string)result["Data"]["pay_state"]);
        }

        [Fact]
        public async Task SetCodePayExceptionOrderSuccess_TakesTheOrderOffTheListOnce()
        {
            await PutFailedPayOrder("D1", Branch + "4");

            var done = await service.Post($"api/Report/SetCodePayExceptionOrderSuccess?branchno={Branch}4&key=D1");
            var again = await service.Post($"api/Report/SetCodePayExceptionOrderSuccess?branchno={Branch}4&key=D1");
            var list = await service.Get($"api/Report/GetCodePayExceptionOrder?branchno={Branch}4&pageindex=1");

            Assert.True((bool)done["State"]);
            Assert.False((bool)again["State"]);
            Assert.Empty(list["Data"]);
        }

        [Fact]
        public async Task CodePayExceptionOrderRefund_IsRefusedByThePayPlatform()
        {
            await PutFailedPayOrder("F1");

            var result = await service.Post($"api/Report/CodePayExceptionOrderRefund?branchno={Branch}1&key=F1&payway=wechat&out_trade_no=WXF1&amt=36.5");

            Assert.False((bool)result["State"]);
            Assert.Equal("支付平台拒绝退款", (string)result["Msg"]);
        }

        [Fact]
        public async Task QueryExceptionOrderIfo_AnswersTheOrderOfTheThirdPartyNumber()
        {
            await PutFailedPayOrder("I1");

            var found = await service.Get("api/Report/QueryExceptionOrderIfo?out_trade_no=WXI1");
            var missing = await service.Get("api/Report/QueryExceptionOrderIfo?out_trade_no=WX-none");

            Assert.Equal("BI1", (string)found["Data"]["billno"]);
            Assert.False((bool)missing["State"]);
        }

        [Fact]
        public async Task QueryCloudPrintExceptionOrder_ListsTheBranchsUnprintedOrders()
        {
            await service.Post(Cloud + "api/CloudPrint/ExceptionOrder", $"{{\"branchno\":\"{Branch}5\",\"payno\":\"CP1\",\"getfoodno\":\"066\",\"amt\":12}}");

            var result = await service.Get($"api/Report/QueryCloudPrintExceptionOrder?branchno={Branch}5&pageindex=1");

            Assert.Equal("066", (string)result["Data"].Single()["getfoodno"]);
        }

        [Fact]
        public async Task RePrintExceptionOrder_PrintsOnTheBranchsCloudPrinter()
        {
            await service.Post(Cloud + "api/CloudPrint/ExceptionOrder", $"{{\"branchno\":\"{Branch}6\",\"payno\":\"CP2\",\"getfoodno\":\"067\",\"amt\":12}}");
            var noPrinter = await service.Post($"api/Report/RePrintExceptionOrder?branchno={Branch}6&amt=12&payno=CP2&getfoodno=067&payway_name=微信");
            await service.Post(Cloud + "api/CloudPrint/Printer", $"{{\"branchno\":\"{Branch}6\",\"sn\":\"SN6\"}}");

            var printed = await service.Post($"api/Report/RePrintExceptionOrder?branchno={Branch}6&amt=12&payno=CP2&getfoodno=067&payway_name=微信");
            var list = await service.Get($"api/Report/QueryCloudPrintExceptionOrder?branchno={Branch}6&pageindex=1");

            Assert.False((bool)noPrinter["State"]);
            Assert.Equal("SN6", (string)printed["Data"]["sn"]);
            Assert.Contains("取餐号：067", (string)printed["Data"]["content"]);
            Assert.Empty(list["Data"]);
        }

        [Fact]
        public async Task QueryCloudPrinterInfo_AnswersTheBranchsPrinters()
        {
            await service.Post(Cloud + "api/CloudPrint/Printer", $"{{\"branchno\":\"{Branch}7\",\"sn\":\"SN7\",\"name\":\"前台\"}}");

            var result = await service.Get($"api/Report/QueryCloudPrinterInfo?branchno={Branch}7");

            Assert.Equal("SN7", (string)result["Data"].Single()["sn"]);
        }
    }
}
