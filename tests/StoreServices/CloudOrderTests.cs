using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Threading;
using Dapper;
using Enterprise.Tests.Common;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Services.Business;
using Newtonsoft.Json.Linq;
using System.IO;
using System.Web;
using System.Web.SessionState;
using JalviNo.Dinner.Store.Middleware.Models.Order;
using Xunit;

namespace Enterprise.Tests.StoreServices
{
    /// <summary>
    /// Online WCT3 orders of a store: printed from the order-cache relay on the branch's printers, committed as bills,
    /// listed, reprinted and refunded, and the WCT3 exception orders, with the cloud stand-in as the WCT3 side.
    /// </summary>
    [Collection("StoreServices")]
    public class CloudOrderTests
    {
        private const string Tenant = "9002";
        private static readonly string Cloud = ConfigurationManager.AppSettings["OrderCacheServer"];
        private static readonly Random Random = new Random();

        private static string NewNumber(int digits)
        {
            // no leading zero: the services keep branch numbers as integers
            lock (Random) return string.Concat(Enumerable.Range(0, digits).Select(i => Random.Next(i == 0 ? 1 : 0, 10)));
        }

        private static readonly System.Net.Http.HttpClient Client = new System.Net.Http.HttpClient();

        private static string Http(string method, string path, string body = null)
        {
            var request = new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod(method), Cloud + path);
            if (method != "GET")
                request.Content = new System.Net.Http.StringContent(body ?? "", Encoding.UTF8, "application/json");
            using (var response = Client.SendAsync(request).Result)
                return response.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Puts an order of the demo's shape into the relay's cache for the store; answers its number. Its dishes
        /// are the demo's first one under other numbers, unless <paramref name="shape"/> changes them.</summary>
        private static string CacheOrder(string tenant, string branch, string paymode = "WM", int dishes = 1, Action<JArray> shape = null)
        {
            var order = (JObject)JObject.Parse(DemoData.getdemo())["Data"];
            var billno = "WCT01" + DateTime.Now.ToString("yyMMddHHmmss") + NewNumber(4);
            order["billno"] = billno;
            order["tenantid"] = long.Parse(tenant);
            order["branchid"] = long.Parse(branch);
            order["sxid"] = "cu" + branch;
            order["paymode"] = paymode;
            var items = (JArray)order["SaleOrder"]["ItemList"];
            for (var i = 1; i < dishes; i++)
            {
                var dish = items[0].DeepClone();
                dish["ItemId"] = 1721026 + i;
                items.Add(dish);
            }
            shape?.Invoke(items);
            Http("PUT", "api/services/IOrderClientService/GetTableCachePayOrder?evmetor_mno=" + tenant + "&evmetor_sno=" + branch + "&orderId=" + billno, order.ToString());
            return billno;
        }

        private static T Scalar<T>(string sql, object args)
        {
            using (var db = new SqlConnection(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString))
                return db.ExecuteScalar<T>(sql, args);
        }

        private static JArray Messages(string sxid)
        {
            return new JArray(JArray.Parse(Http("GET", "wx/message")).Where(m => (string)m["jalvinoId"] == sxid));
        }

        private static string Push(string tenant, string branch, string orderId)
        {
            return ((System.Threading.Tasks.Task<string>)new CloudServices().CloudPrintPush(new PrintPushRequest { tenantId = tenant, branchId = branch, orderId = orderId, source = 1 })).Result;
        }

        [Fact]
        public void PushedOrderPrintsIsCommittedAndTheCustomerIsTold()
        {
            var branch = NewNumber(4);
            var xinYe = "XY" + NewNumber(13);
            new PrintServices().AddPrinter(new PrinterRequest { tenantId = Tenant, branchNo = branch, Sn = xinYe, Name = "前台", PrintNum = 1, Pagesize = "page58" });
            new CallbackServices().BindCallBack("op" + branch, Tenant, branch, "open" + branch);
            var orderId = CacheOrder(Tenant, branch, dishes: 2, shape: items => items[0]["Memo"] = "少辣");

            Assert.Equal("complete", Push(Tenant, branch, orderId));

            Assert.Equal(1, new PrintServices().GetPrinterNum(xinYe).TodayPrintNum);
            // the 4-second poll finds it printed, commits the bill and marks the order taken
            Assert.True(SpinWait.SpinUntil(() => Scalar<int>("select state from yunx_store_orders_log where orderId = @orderId", new { orderId }) == 1, 30000));
            Assert.Equal("54", (string)Messages("op" + branch).Single()["templateNo"]);
            var bill = JArray.Parse(Http("GET", "dxb/api/WAppReport/BillCommitV2?evmetor_mno=" + Tenant + "&evmetor_sno=" + branch)).Single();
            Assert.Contains(orderId, bill.ToString());
            // each dish's row carries its own flavors only
            Assert.Equal(new[] { 1, 0 }, bill.SelectTokens("$..FlavorList").Select(f => f.Count()));
            Assert.Equal("4", (string)Messages("cu" + branch).Single()["templateNo"]);
        }

        [Fact]
        public void PushedOrderGoesToEachPrinterByItsType()
        {
            var branch = NewNumber(4);
            var jiaBo = "JB" + NewNumber(13);
            var label = "30" + NewNumber(13);
            new JbPrintServices().AddPrinter(new PrinterRequest { tenantId = Tenant, branchNo = branch, Sn = jiaBo, Name = "吧台", PrintNum = 1, Pagesize = "page58" });
            var print = new PrintServices();
            print.AddPrinter(new PrinterRequest { tenantId = Tenant, branchNo = branch, Sn = label, Name = "标签", PrintNum = 1, Pagesize = "page58" });
            print.SaveLabelPrintTmp(new PrinterRequest { Sn = label, LaeblPrintTmp = JalviNo.Dinner.Store.Services.Common.ComponentCache.Instance.GetDefaultLablePrintTmp() });
            var orderId = CacheOrder(Tenant, branch);

            Assert.Equal("complete", Push(Tenant, branch, orderId));

            Assert.Equal(1, print.GetPrinterNum(label).TodayPrintNum);
            Assert.Equal(2, Scalar<int>("select count(1) from yunx_store_orders_map where orderId = @orderId", new { orderId }));
            var jiaBoPrint = Scalar<string>("select m.printId from yunx_store_orders_map m join yunx_store_devices d on d.Id = m.device_id where m.orderId = @orderId and d.p_no = @jiaBo", new { orderId, jiaBo });
            Assert.True(new JbPrintServices().GetOrderState(jiaBoPrint).Data);
        }

        [Fact]
        public void KitchenPrinterPrintsEachDishThenTheWholeOrder()
        {
            var branch = NewNumber(4);
            var xinYe = "XY" + NewNumber(13);
            var print = new PrintServices();
            print.AddPrinter(new PrinterRequest { tenantId = Tenant, branchNo = branch, Sn = xinYe, Name = "厨房", PrintNum = 1, Pagesize = "page58" });
            print.SetKitchenParam(new PrinterRequest { Sn = xinYe, KitchenSettingParam = new KitchenSetting { KitchenPrintType = "3", PrintMastSheet = true } });
            var orderId = CacheOrder(Tenant, branch, "WM", 2);

            Assert.Equal("complete", Push(Tenant, branch, orderId));

            Assert.Equal(3, print.GetPrinterNum(xinYe).TodayPrintNum);
        }

        [Fact]
        public void PrinterAfterAByCategoryKitchenPrinterPrintsTheWholeOrder()
        {
            var branch = NewNumber(4);
            var kitchen = "XY" + NewNumber(13);
            var label = "30" + NewNumber(13);
            var print = new PrintServices();
            print.AddPrinter(new PrinterRequest { tenantId = Tenant, branchNo = branch, Sn = kitchen, Name = "厨房", PrintNum = 1, Pagesize = "page58" });
            print.SetKitchenParam(new PrinterRequest { Sn = kitchen, KitchenSettingParam = new KitchenSetting { KitchenPrintType = "2" } });
            print.AddPrinter(new PrinterRequest { tenantId = Tenant, branchNo = branch, Sn = label, Name = "标签", PrintNum = 1, Pagesize = "page58" });
            print.SaveLabelPrintTmp(new PrinterRequest { Sn = label, LaeblPrintTmp = JalviNo.Dinner.Store.Services.Common.ComponentCache.Instance.GetDefaultLablePrintTmp() });
            var orderId = CacheOrder(Tenant, branch, "WM", 2, items =>
            {
                foreach (var (dish, name, quantity, price, category) in new[] { (items[0], "宫保鸡丁", 2, 28, 1), (items[1], "酸梅汤", 3, 6, 2) })
                {
                    dish["ItemName"] = name;
                    dish["SaleQuantity"] = quantity;
                    dish["SalePrice"] = price;
                    dish["SaleAmount"] = quantity * price;
                    dish["ItemData"]["CategoryId"] = category;
                }
            });

            Assert.Equal("complete", Push(Tenant, branch, orderId));

            Assert.Equal(2, print.GetPrinterNum(kitchen).TodayPrintNum);
            var labels = (string)JArray.Parse(Http("GET", "api/openapi/xprinter/print?sn=" + label)).Single();
            Assert.Equal(5, labels.Split(new[] { "<PAGE>" }, StringSplitOptions.None).Length - 1);
            Assert.Contains("宫保鸡丁", labels);
        }

        [Fact]
        public void OrderThatCannotBeCommittedIsGivenUpAfterThreePollsAndTheStoreIsTold()
        {
            // a tenant without the payments a bill names: every commit fails
            const string tenant = "9003";
            var branch = NewNumber(4);
            new PrintServices().AddPrinter(new PrinterRequest { tenantId = tenant, branchNo = branch, Sn = "XY" + NewNumber(13), Name = "前台", PrintNum = 1, Pagesize = "page58" });
            new CallbackServices().BindCallBack("op" + branch, tenant, branch, "open" + branch);
            var orderId = CacheOrder(tenant, branch);

            Assert.Equal("complete", Push(tenant, branch, orderId));

            Assert.True(SpinWait.SpinUntil(() => Messages("op" + branch).Any(m => (string)m["templateNo"] == "52"), 40000));
            Assert.Equal("发生订单异常", (string)Messages("op" + branch).Single(m => (string)m["templateNo"] == "52")["keyword2"]);
            Assert.Equal("6", (string)JObject.Parse(Http("GET", "api/order/OrderState?orderid=" + orderId))["Data"]);
            Assert.Equal(0, Scalar<int>("select state from yunx_store_orders_log where orderId = @orderId", new { orderId }));
            Assert.Empty(JArray.Parse(Http("GET", "dxb/api/WAppReport/BillCommitV2?evmetor_mno=" + tenant + "&evmetor_sno=" + branch)));
        }

        /// <summary>Does the web host's part: a request whose session holds the tenant's store.</summary>
        private static void InStoreSession(string tenant)
        {
            var context = new HttpContext(new HttpRequest("", "http://store.example/", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["SESSION_CURRENT_TENANT_STORE"] = new TenantShard { Id = long.Parse(tenant) };
            HttpContext.Current = context;
            TestConfig.KeepAppConfig();
        }

        [Fact]
        public void UntakenOrderIsListedThenCommittedAndReprintedInTheStoresSession()
        {
            var branch = NewNumber(4);
            var orderId = CacheOrder(Tenant, branch);
            Assert.Equal("complete", Push(Tenant, branch, orderId));
            var xinYe = "XY" + NewNumber(13);
            Assert.True(((WebResponseModel)new PrintServices().AddPrinter(new PrinterRequest { tenantId = Tenant, branchNo = branch, Sn = xinYe, Name = "前台", PrintNum = 1, Pagesize = "page58" })).Success);
            var services = new CloudServices();
            Assert.Equal(orderId, services.GetOrderList(Tenant, branch, "", "2", "today", 1, 10, "", "").Single().BillNo);

            HttpContext.Current = null;
            Assert.False(services.ReprintPrint(Tenant, orderId, "open", "1001", "总店", branch, "1").Success);
            InStoreSession(Tenant);
            var reprinted = services.ReprintPrint(Tenant, orderId, "open", "1001", "总店", branch, "1");

            Assert.True(reprinted.Success, reprinted.Message);
            Assert.Equal(1, new PrintServices().GetPrinterNum(xinYe).TodayPrintNum);
            Assert.Empty(services.GetOrderList(Tenant, branch, "", "2", "today", 1, 10, "", ""));
            Assert.Equal(orderId, services.GetOrderList(Tenant, branch, orderId.Substring(5), "0", "today", 1, 10, "", "").Single().BillNo);
        }

        [Fact]
        public void OrderWhosePrintFailedIsReprintedFromTheDevicesErrorList()
        {
            var branch = NewNumber(4);
            var xinYe = "XY" + NewNumber(13);
            new PrintServices().AddPrinter(new PrinterRequest { tenantId = Tenant, branchNo = branch, Sn = xinYe, Name = "前台", PrintNum = 1, Pagesize = "page58" });
            new CallbackServices().BindCallBack("op" + branch, Tenant, branch, "open" + branch);
            var sign = "\"user\":\"u\",\"sign\":\"s\"";
            Http("POST", "api/openapi/xprinter/delPrinters", "{" + sign + ",\"snlist\":[\"" + xinYe + "\"]}");
            var orderId = CacheOrder(Tenant, branch);

            Assert.Equal("complete", Push(Tenant, branch, orderId));
            Assert.Equal("打印机未注册\t", (string)Messages("op" + branch).Single(m => (string)m["templateNo"] == "52")["keyword2"]);
            Assert.Equal("6", (string)JObject.Parse(Http("GET", "api/order/OrderState?orderid=" + orderId))["Data"]);
            Assert.Single(JalviNo.Dinner.Store.Services.Common.ComponentCache.Instance.GetAll("errorOrderList_" + xinYe));

            Http("POST", "api/openapi/xprinter/addPrinters", "{" + sign + ",\"items\":[{\"sn\":\"" + xinYe + "\",\"name\":\"前台\"}]}");
            InStoreSession(Tenant);
            new CloudServices().DoErrorOrder(Tenant, branch, xinYe);

            Assert.Empty(JalviNo.Dinner.Store.Services.Common.ComponentCache.Instance.GetAll("errorOrderList_" + xinYe));
            Assert.Equal(1, new PrintServices().GetPrinterNum(xinYe).TodayPrintNum);
        }

        [Fact]
        public void MemberOrderIsRefundedAsANegativeBillWithItsDishesReturned()
        {
            var branch = NewNumber(4);
            var orderId = CacheOrder(Tenant, branch);
            // pushed twice: the order has two log rows, and the newest, which the order list shows, is refunded
            Push(Tenant, branch, orderId);
            Push(Tenant, branch, orderId);

            var refunded = new CloudServices().RefundOrder(Tenant, branch, orderId, "1001", "open", "总店");

            Assert.True(refunded.Success, refunded.Message);
            Assert.Equal(-1, Scalar<int>("select state from yunx_store_orders_log where orderId = @orderId order by Id desc", new { orderId }));
            var bill = JArray.Parse(Http("GET", "dxb/api/WAppReport/BillCommitV2?evmetor_mno=" + Tenant + "&evmetor_sno=" + branch)).Single().ToString();
            Assert.Contains("\"SourceBillNo\": \"" + orderId + "\"", bill);
            var returned = JArray.Parse(Http("GET", "dxb/api/WAppReport/ReturnItemCommitV2?evmetor_mno=" + Tenant + "&evmetor_sno=" + branch)).Single();
            Assert.True((decimal)returned["returnSaleQtyRealResult"]["info"][0]["qty"] < 0);
        }

        [Fact]
        public void OnlinePaidOrderIsRefundedOnlyWhenThePayServiceAgrees()
        {
            const string tenant = "9004";
            var branch = NewNumber(4);
            var orderId = CacheOrder(tenant, branch, "WX");
            Push(tenant, branch, orderId);
            var services = new CloudServices();

            Assert.Equal("未能检查到商户的思迅payID,不允许退单", services.RefundOrder(tenant, branch, orderId, "1001", "open", "总店").Message);
            TestDatabases.Psql(StoreServicesDatabase.Name, "-c", "insert into \"Settings\" (\"TenantId\", \"Code\", \"Value\") values (9004, 'EvmetorPayCode', 'M1'), (9004, 'wx_app_id', 'wx1')"
                + "; insert into \"Payments\" (\"TenantId\", \"Code\", \"Name\", \"CurrencyId\", \"PaymentType\") values (9004, 'SXP_WX', '思迅pay微信', 1, 5)");
            Assert.Equal("退款被拒绝", services.RefundOrder(tenant, branch, orderId, "1001", "open", "总店").Message);

            Http("POST", "evmetorpay/accept");
            try
            {
                Assert.True(services.RefundOrder(tenant, branch, orderId, "1001", "open", "总店").Success);
            }
            finally
            {
                Http("POST", "evmetorpay/accept?accept=false");
            }
            Assert.Equal(-1, Scalar<int>("select state from yunx_store_orders_log where orderId = @orderId", new { orderId }));
        }

        [Fact]
        public void Wct3ExceptionOrdersAreListedRetriedRemovedAndLookedUp()
        {
            var branch = NewNumber(4);
            var billno = "WCT01" + DateTime.Now.ToString("yyMMddHHmmss") + "0001";
            Http("PUT", "api/order/GetErrorBills/" + Tenant + "/" + branch, new JObject { ["Key"] = "k1", ["billno"] = billno, ["payno"] = "P1", ["tableno"] = "A1",
                ["total_amount"] = 12.5, ["out_trade_no"] = "SX" + branch, ["pay_way"] = "WX", ["vip_name"] = "测试", ["memberNo"] = "138" }.ToString());
            var services = new CloudServices();

            var listed = (System.Collections.IEnumerable)services.GetWct3ExceptionOrder(Tenant, branch, "today").Data;
            Assert.Contains("\"Cost\":\"12.50\"", Newtonsoft.Json.JsonConvert.SerializeObject(listed));
            Assert.True(services.WCT3PayInfoQuery("SX" + branch).Message.Contains("支付状态:已支付"));
            // the pay information comes back cut into lines of at most 120 bytes, the later ones indented
            var longNo = "SX" + new string('9', 100);
            Http("PUT", "api/order/GetErrorBills/" + Tenant + "/" + branch, new JObject { ["Key"] = "k2", ["billno"] = billno, ["out_trade_no"] = longNo, ["pay_way"] = "WX" }.ToString());
            var lines = (System.Collections.Generic.List<string>)new CloudServices().WCT3PayInfoQuery(longNo).Data;
            Assert.True(lines.Count > 1);
            Assert.All(lines, l => Assert.True(Encoding.Default.GetBytes(l).Length <= 120));
            Assert.StartsWith(new string(' ', 16), lines[1]);
            Assert.Equal(services.WCT3PayInfoQuery(longNo).Message, lines[0] + string.Concat(lines.Skip(1).Select(l => l.Substring(16))));
            Assert.False(services.RetryWct3ExceptionOrder(Tenant, branch, billno, "k1", "no-such-pay").Success);
            Assert.True(services.RetryWct3ExceptionOrder(Tenant, branch, billno, "k1", "P1").Success);
            Assert.True(services.RemoveWct3ExceptionOrder(Tenant, branch, "k1").Success);
            Assert.True(services.RemoveWct3ExceptionOrder(Tenant, branch, "k2").Success);
            Assert.Equal(0, services.GetWct3ExceptionOrder(Tenant, branch, "").TotalNum);
            Assert.False(services.RemoveWct3ExceptionOrder(Tenant, branch, "k1").Success);
            Assert.Contains("\"State\":true", (string)services.GetDataFromBackend(Tenant, branch).Data);
        }

        [Fact]
        public void Wct3ExceptionOrderIsRefundedAndRemovedOnlyWhenThePayServiceAgrees()
        {
            const string tenant = "9005";
            var branch = NewNumber(4);
            var billno = CacheOrder(tenant, branch, "WX");
            Http("PUT", "api/order/GetErrorBills/" + tenant + "/" + branch, new JObject { ["Key"] = "k9", ["billno"] = billno, ["payno"] = "P9", ["out_trade_no"] = "SX9" }.ToString());
            TestDatabases.Psql(StoreServicesDatabase.Name, "-c", "insert into \"Settings\" (\"TenantId\", \"Code\", \"Value\") values (9005, 'EvmetorPayCode', 'M9')");
            var services = new CloudServices();

            Assert.Equal("退款被拒绝", services.ReturnWct3ExceptionOrder(tenant, branch, "k9", billno, "P9", "SX9", 10).Message);
            Assert.Equal(1, services.GetWct3ExceptionOrder(tenant, branch, "").TotalNum);
            Http("POST", "evmetorpay/accept");
            try
            {
                Assert.Equal("操作成功", services.ReturnWct3ExceptionOrder(tenant, branch, "k9", billno, "P9", "SX9", 10).Message);
            }
            finally
            {
                Http("POST", "evmetorpay/accept?accept=false");
            }
            Assert.Equal(0, services.GetWct3ExceptionOrder(tenant, branch, "").TotalNum);
        }
    }
}
