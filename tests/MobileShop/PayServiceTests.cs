using Newtonsoft.Json.Linq;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xunit;

namespace Enterprise.Tests.MobileShop
{
    /// <summary>
    /// Payment, printing, refunds and the rest of the order jobs over HTTP, with the cloud stand-in as the pay, coupon,
    /// SMS and licence services: a payment counts only once the test told the stand-in it was made.
    /// </summary>
    [Collection("MobileShop")]
    public class PayServiceTests
    {
        private const string Cloud = "http://127.0.0.1:8700/";
        private readonly MobileShopServiceFixture service;
        /// <summary>Pay codes and cards of this run: the cloud stand-in keeps those of earlier runs.</summary>
        private readonly string run = System.Guid.NewGuid().ToString("N").Substring(0, 8);

        public PayServiceTests(MobileShopServiceFixture service)
        {
            this.service = service;
            OrderServiceTests.Seed();
        }

        /// <summary>A table with the bill of the standard order (68).</summary>
        private async Task<string> Ordered(string table)
        {
            OrderServiceTests.Table(table);
            return (string)(await service.Post("api/Order/Confirm", OrderServiceTests.Order(table)))["Data"];
        }

        private Task<JObject> CloudSet(string pathAndQuery) => service.Post(Cloud + pathAndQuery);

        private static string Pay(string table, string payNo = null, string more = "") =>
            $"{{\"tno\":\"{table}\",\"operId\":\"001\",\"Data\":{{\"payno\":\"{payNo}\"}}{more}}}";

        [Fact]
        public async Task MemberPay_PaysFromTheCardOnlyWhenItHoldsEnough_ThenTheTableIsCleared_AndARefundGoesBackToTheCard()
        {
            var bill = await Ordered("MP1");
            var request = $"{{\"memberno\":\"MMP1{run}\",\"amount\":58,\"ticketamt\":10,\"operId\":\"001\",\"Data\":{{\"tableno\":\"MP1\"}}}}";

            var tooLittle = await service.Post("api/Order/MemberPay", request.Replace("\"amount\":58", "\"amount\":50"));
            var noBalance = await service.Post("api/Order/MemberPay", request);
            var notPaidYet = await service.Get("api/Order/CheckoutClearTable?tableno=MP1");
            await CloudSet($"api/Pay/MemberBalance?memberno=MMP1{run}&amount=100");
            var paid = await service.Post("api/Order/MemberPay", request);
            var cleared = await service.Get("api/Order/CheckoutClearTable?tableno=MP1");
            var refunded = await service.Get($"api/Order/RefundOrder?payno={paid["Data"]}&refundType=batch");
            await Ordered("MP2");
            var paidAgain = await service.Post("api/Order/MemberPay", request.Replace("MP1\"}", "MP2\"}").Replace("\"amount\":58", "\"amount\":100").Replace("\"ticketamt\":10", "\"ticketamt\":0"));

            Assert.False((bool)tooLittle["State"] || (bool)noBalance["State"] || (bool)notPaidYet["State"]);
            Assert.True((bool)paid["State"] && (bool)cleared["State"] && (bool)refunded["State"]);
            Assert.True((bool)paidAgain["State"], (string)paidAgain["Msg"]);
            Assert.Equal("68.00|68.00|member:58.00,ticket:10.00", MobileShopStore.Scalar($"select num_cost || '|' || num_realamt || '|' || (select string_agg(ch_paymodeno || ':' || num_realamount, ',' order by int_flowid) "
                + $"from cybr_u_checkout_detail d where d.ch_payno = c.ch_payno) from cybr_u_checkout_master c where ch_billno = '{bill}'"));
            Assert.Equal("|0", MobileShopStore.Scalar("select coalesce(ch_billno, '') || '|' || int_person from cybr_bt_table where ch_tableno = 'MP1'"));
        }

        [Fact]
        public async Task CachePayOrderAndPayOrder_AScanPaymentWaitsUntilThePayServiceHasIt()
        {
            OrderServiceTests.Table("SP1");
            var held = await service.Post("api/Order/RequestOfflineData", OrderServiceTests.Order("SP1"));
            var payNo = (string)held["Data"][0]["payno"];

            var cached = await service.Post("api/Order/CachePayOrder", Pay("SP1", payNo));
            var unpaid = await service.Post("api/Order/PayOrder", Pay("SP1", payNo, $",\"payCode\":\"PC-SP1{run}\",\"pay_way\":\"UnionPay\",\"total_cost\":68"));
            var union = await service.Get("api/Order/GetUnionPayHistoryOrder?uuid=pad1");
            var jalvino = await service.Get("api/Order/GetJalvinoPayHistoryOrder?uuid=pad1");
            await CloudSet($"api/Pay/Paid?payCode=PC-SP1{run}&amount=60");
            var tooLittle = await service.Post("api/Order/PayOrder", Pay("SP1", payNo, $",\"payCode\":\"PC-SP1{run}\",\"pay_way\":\"UnionPay\",\"total_cost\":60"));
            await CloudSet($"api/Pay/Paid?payCode=PC-SP1{run}&amount=68");
            var paid = await service.Post("api/Order/PayOrder", Pay("SP1", payNo, $",\"payCode\":\"PC-SP1{run}\",\"pay_way\":\"UnionPay\",\"total_cost\":68"));
            var again = await service.Post("api/Order/PayOrder", Pay("SP1", payNo, $",\"payCode\":\"PC-SP1{run}\",\"pay_way\":\"UnionPay\",\"total_cost\":68"));

            Assert.Equal(68m, (decimal)cached["Data"]["amount"]);
            Assert.False((bool)unpaid["State"] || (bool)tooLittle["State"]);
            Assert.Contains(payNo, union["Data"].Select(o => (string)o["payno"]));
            Assert.DoesNotContain(payNo, jalvino["Data"].Select(o => (string)o["payno"]));
            Assert.True((bool)paid["State"]);
            Assert.False((bool)again["State"]);
            Assert.Equal("1|68.00", MobileShopStore.Scalar($"select ch_state || '|' || (select num_cost from cybr_u_tmp_table t where t.ch_billno = p.ch_billno) from cybr_u_pay_order p where ch_payno = '{payNo}'"));
        }

        [Fact]
        public async Task PayOrder_SettlesOnlyWhatWasPaidFor_OneBillACodeAndTheWholeBill()
        {
            await Ordered("PY1");
            await Ordered("PY2");
            await Ordered("PY3");
            var first = (string)(await service.Post("api/Order/CachePayOrder", Pay("PY1")))["Data"]["payno"];
            var second = (string)(await service.Post("api/Order/CachePayOrder", Pay("PY2")))["Data"]["payno"];
            var held = (string)(await service.Post("api/Order/RequestOfflineData", OrderServiceTests.Order("PY3")))["Data"][0]["payno"];
            await CloudSet($"api/Pay/Paid?payCode=PC-PY1{run}&amount=68");
            await CloudSet($"api/Pay/Paid?payCode=PC-PY3{run}&amount=68");
            var paid = await service.Post("api/Order/PayOrder", Pay("PY1", first, $",\"payCode\":\"PC-PY1{run}\",\"pay_way\":\"JalvinoPay\",\"total_cost\":68"));
            var codeUsed = await service.Post("api/Order/PayOrder", Pay("PY2", second, $",\"payCode\":\"PC-PY1{run}\",\"pay_way\":\"JalvinoPay\",\"total_cost\":68"));
            var heldOnly = await service.Post("api/Order/PayOrder", Pay("PY3", held, $",\"payCode\":\"PC-PY3{run}\",\"pay_way\":\"JalvinoPay\",\"total_cost\":68"));

            Assert.True((bool)paid["State"]);
            Assert.Equal("支付未完成！|支付未完成！", $"{codeUsed["Msg"]}|{heldOnly["Msg"]}");
            Assert.Equal("PY1:68.00", MobileShopStore.Scalar("select string_agg(ch_tableno || ':' || num_realamt, ',') from cybr_u_checkout_master where ch_tableno like 'PY%'"));
        }

        [Fact]
        public async Task PartRefundOrderAndRefundOrder_GiveBackWhatThePayServiceWasPaid_Once()
        {
            var bill = await Ordered("RF1");
            var payNo = (string)(await service.Post("api/Order/CachePayOrder", Pay("RF1")))["Data"]["payno"];
            await CloudSet($"api/Pay/Paid?payCode=PC-RF1{run}&amount=68");
            await service.Post("api/Order/PayOrder", Pay("RF1", payNo, $",\"payCode\":\"PC-RF1{run}\",\"pay_way\":\"JalvinoPay\",\"total_cost\":68"));
            var part = new JArray(new JObject { ["payno"] = payNo, ["dishIntId"] = "2", ["dishNo"] = "D2", ["num"] = "1" }).ToString();

            var partRefund = await service.Post("api/Order/PartRefundOrder", part);
            var tooMany = await service.Post("api/Order/PartRefundOrder", part.Replace("\"1\"", "\"3\""));
            var refund = await service.Get($"api/Order/RefundOrder?payno={payNo}&refundType=batch");
            var refundAgain = await service.Get($"api/Order/RefundOrder?payno={payNo}&refundType=batch");

            Assert.Equal(2m, (decimal)partRefund["Data"]);
            Assert.False((bool)tooMany["State"]);
            Assert.True((bool)refund["State"]);
            Assert.False((bool)refundAgain["State"]);
            Assert.Equal("2|66.00", MobileShopStore.Scalar($"select ch_state || '|' || num_realamt from cybr_u_checkout_master where ch_billno = '{bill}'"));
        }

        [Fact]
        public async Task Printing_PreBillWholeOrderAndCheckoutReceiptGoToThePrintTasks()
        {
            var bill = await Ordered("PR1");
            var preBill = await service.Get($"api/Order/PreCheckOutPrint?billno={bill}&tableno=PR1&operId=001");
            var wholeOrder = await service.Get($"api/Order/RePrintZD?billno={bill}&tableno=PR1&operId=001");
            await CloudSet($"api/Pay/MemberBalance?memberno=MPR1{run}&amount=68");
            var payNo = (string)(await service.Post("api/Order/MemberPay", $"{{\"memberno\":\"MPR1{run}\",\"amount\":68,\"operId\":\"001\",\"Data\":{{\"tableno\":\"PR1\"}}}}"))["Data"];
            var receipt = await service.Get($"api/Order/RePrintCheckoutOrder?payno={payNo}");

            Assert.Contains("宫保鸡丁 x2", (string)preBill["Data"]);
            Assert.Contains("合计：68", (string)preBill["Data"]);
            Assert.StartsWith("整单", (string)wholeOrder["Data"]);
            Assert.Contains("member：68", (string)receipt["Data"]);
            Assert.Equal("prebill,order,checkout", MobileShopStore.Scalar($"select string_agg(vch_type, ',' order by int_flowid) from cybr_u_print_task where vch_content like '%{bill}%'"));
            Assert.Equal("1", MobileShopStore.Scalar($"select int_print from cybr_u_tmp_table where ch_billno = '{bill}'"));
        }

        [Fact]
        public async Task GetSaleInformation_WithAndWithoutAVoucher()
        {
            var bill = await Ordered("SI1");
            MobileShopStore.Sql("insert into cybr_u_voucher (ch_ticketno, num_amount) values ('VSI1', 5)");

            var plain = await service.Get($"api/Order/GetSaleInformation?billno={bill}&tableno=SI1&cardno=M1");
            var withVoucher = await service.Post("api/Order/GetSaleInformation_UseTicket", $"{{\"Data\":{{\"billno\":\"{bill}\",\"tableno\":\"SI1\",\"cardno\":\"\",\"ticketno\":\"VSI1\"}}}}");
            var unknownVoucher = await service.Post("api/Order/GetSaleInformation_UseTicket", $"{{\"Data\":{{\"billno\":\"{bill}\",\"tableno\":\"SI1\",\"ticketno\":\"VSI9\"}}}}");

            Assert.Equal(6.8m, (decimal)plain["Data"]["memberDiscount"]);
            Assert.Equal(61.2m, (decimal)plain["Data"]["amount"]);
            Assert.Equal(63m, (decimal)withVoucher["Data"]["amount"]);
            Assert.False((bool)unknownVoucher["State"]);
        }

        [Fact]
        public async Task GetPayQrCode_ForAnOpenUnpaidTableOnly()
        {
            await Ordered("QR1");

            var code = await service.Get("api/Order/GetPayQrCode?tableno=QR1&tablename=QR1");
            var notOpen = await service.Get("api/Order/GetPayQrCode?tableno=QR9&tablename=QR9");

            Assert.Contains("AuthrizeUser?product=WCTYDCPRO", (string)code["Data"]);
            Assert.Contains(System.Web.HttpUtility.UrlEncode("mno=10000001&sno=888&tno=QR1"), (string)code["Data"]);
            Assert.False((bool)notOpen["State"]);
        }

        [Fact]
        public async Task UploadOfflineOrders_MakesAPaidBillOfEachOrder()
        {
            var order = JObject.Parse(OrderServiceTests.Order("")).ToString();
            var list = $"[{{\"branch_no\":\"888\",\"pay_time\":\"2026-01-02 12:30:00\",\"pay_info\":\"wx\",\"order_info\":{order}}}]";

            var result = await service.Post("api/Order/UploadOfflineOrders", list);

            var payNo = (string)result["Data"][0]["payno"];
            Assert.Equal("Q000|68.00|2026-01-02 12:30:00|wx", MobileShopStore.Scalar($"select c.ch_tableno || '|' || c.num_realamt || '|' || c.dt_operdate || '|' || d.ch_paymodeno "
                + $"from cybr_u_checkout_master c join cybr_u_checkout_detail d on d.ch_payno = c.ch_payno where c.ch_payno = '{payNo}'"));
        }

        [Fact]
        public async Task Coupons_SetMealDouyinAndMeituanTicketsVerifyOnceOnTheBill()
        {
            var bill = await Ordered("CP1");
            foreach (var coupon in new[] { "tc&code=TC1&amount=20", "dy&code=DY1&amount=15&dishno=D1", "mt&code=MT1&amount=12", "dy&code=DY2&amount=30", "mt&code=MT2&amount=30" })
                await CloudSet("api/Coupon?type=" + coupon);

            var tcFound = await service.Get("api/Order/QueryTcDishTicket?ticketBarcode=TC1");
            var dyFound = await service.Get("api/Order/QueryTiktokVouchers?ticket_code=DY1");
            var mtFound = await service.Get("api/Order/QueryMeiTuanVoucherInfo?coupon_code=MT1&coupon_type=1");
            var tc = await service.Post("api/Order/TcDishTicketPay", $"[{{\"ticketBarcode\":\"TC1\",\"billno\":\"{bill}\",\"tableno\":\"CP1\"}}]");
            var dy = await service.Post($"api/Order/TiktokGroupTicketPay?ticket_code=DY1&table_no=CP1&billno={bill}");
            var dyAgain = await service.Post("api/Order/TiktokVouchersVerify", $"{{\"ticket_code\":\"DY1\",\"billno\":\"{bill}\",\"table_no\":\"CP1\"}}");
            var mt = await service.Post($"api/Order/MeituanGroupTicketPay?ticket_code=MT1&table_no=CP1&billno={bill}&dish_no=D2&dish_spec=");
            var unknown = await service.Post($"api/Order/MeituanGroupTicketPay?ticket_code=MT9&table_no=CP1&billno={bill}&dish_no=D2&dish_spec=");
            var dishes = "[{\"itemno\":\"D1\",\"item_name\":\"宫保鸡丁\",\"ordernum\":1,\"saleprice\":30,\"{0}\":\"{1}\"}]";
            var dyDishes = await service.Post("api/Order/TiktokGroupTicketPayForMultDishes", new JObject { ["billno"] = bill, ["table_no"] = "CP1", ["dishes_json"] = dishes.Replace("{0}", "dy_tgq_no").Replace("{1}", "DY2") }.ToString());
            var mtDishes = await service.Post("api/Order/MeituanGroupTicketPayForMultDishes", new JObject { ["billno"] = bill, ["table_no"] = "CP1", ["dishes_json"] = dishes.Replace("{0}", "mt_tgq_no").Replace("{1}", "MT2") }.ToString());

            Assert.Equal(new[] { 20m, 15m, 12m }, new[] { tcFound, dyFound, mtFound }.Select(r => (decimal)r["Data"]["amount"]));
            Assert.True((bool)tc["State"] && (bool)dy["State"] && (bool)mt["State"] && (bool)dyDishes["State"] && (bool)mtDishes["State"]);
            Assert.False((bool)dyAgain["State"] || (bool)unknown["State"]);
            Assert.Equal("dy:DY1:D1:15.00,dy:DY2:D1:30.00,mt:MT1:D2:12.00,mt:MT2:D1:30.00,tc:TC1::20.00", MobileShopStore.Scalar("select string_agg(vch_type || ':' || vch_code || ':' || coalesce(ch_dishno, '') || ':' || num_amount, ',' order by vch_type, vch_code) "
                + $"from cybr_u_bill_ticket where ch_billno = '{bill}'"));
            Assert.Equal("128.00", MobileShopStore.Scalar($"select num_cost from cybr_u_tmp_table where ch_billno = '{bill}'"));
        }

        [Fact]
        public async Task TiktokGroupTicketPayForMultDishes_WithTheTableOnly_PutsTheDishesOnItsBill()
        {
            var bill = await Ordered("CP2");
            await CloudSet("api/Coupon?type=dy&code=DY3&amount=38");
            var dishes = "[{\"itemno\":\"D1\",\"item_name\":\"宫保鸡丁\",\"ordernum\":1,\"saleprice\":30,\"dy_tgq_no\":\"DY3\"}]";

            var result = await service.Post("api/Order/TiktokGroupTicketPayForMultDishes", new JObject { ["billno"] = "", ["table_no"] = "CP2", ["dishes_json"] = dishes }.ToString());

            Assert.True((bool)result["State"], (string)result["Msg"]);
            Assert.Equal("1:D1,2:D2,3:D1", MobileShopStore.Scalar($"select string_agg(int_id || ':' || ch_dishno, ',' order by int_id) from cybr_u_tmp_orderdish where ch_billno = '{bill}' and ch_tableno = 'CP2'"));
            Assert.Equal("98.00", MobileShopStore.Scalar($"select num_cost from cybr_u_tmp_table where ch_billno = '{bill}'"));
        }

        [Fact]
        public async Task SmsFeedbackAndDeviceAuthorization()
        {
            MobileShopStore.Sql("insert into cybr_m_member (vch_memberno, vch_tel) values ('MSM1', '13900000009')");

            var sms = await service.Get("api/Order/GetSmsVerificationCode?member_no=MSM1&hand_tel=13900000009&oper_id=001");
            var wrongTel = await service.Get("api/Order/GetSmsVerificationCode?member_no=MSM1&hand_tel=13900000000&oper_id=001");
            var sent = JObject.Parse(await service.Client.GetStringAsync(Cloud + "api/Sms/Sent?tel=13900000009"));
            var feedback = await service.Post("api/Order/SaveFeedbackInfo", "{\"billno\":\"BFB1\",\"tableno\":\"FB1\",\"score\":5,\"content\":\"好吃\"}");
            var empty = await service.Post("api/Order/SaveFeedbackInfo", "{}");
            var licence = await service.Get("api/Order/CheckDeviceAuthorizationInfo?uuid=pad1");

            Assert.Contains((string)sms["Data"], (string)sent["Data"].Last());
            Assert.False((bool)wrongTel["State"]);
            Assert.True((bool)feedback["State"]);
            Assert.False((bool)empty["State"]);
            Assert.Equal("5|好吃", MobileShopStore.Scalar("select int_score || '|' || vch_content from cybr_u_feedback where ch_billno = 'BFB1'"));
            Assert.Equal("False|终端未授权", $"{licence["State"]}|{licence["Msg"]}");
        }
    }
}
