using System;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Dapper;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Services.Business;
using Newtonsoft.Json.Linq;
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
            lock (Random) return string.Concat(Enumerable.Range(0, digits).Select(_ => Random.Next(10)));
        }

        private static string Http(string method, string path, string body = null)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                if (method == "GET") return client.DownloadString(Cloud + path);
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString(Cloud + path, method, body ?? "");
            }
        }

        /// <summary>Puts an order of the demo's shape into the relay's cache for the store; answers its number.</summary>
        private static string CacheOrder(string tenant, string branch)
        {
            var order = (JObject)JObject.Parse(DemoData.getdemo())["Data"];
            var billno = "WCT01" + DateTime.Now.ToString("yyMMddHHmmss") + NewNumber(4);
            order["billno"] = billno;
            order["tenantid"] = long.Parse(tenant);
            order["branchid"] = long.Parse(branch);
            order["sxid"] = "cu" + branch;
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
            var orderId = CacheOrder(Tenant, branch);

            Assert.Equal("complete", Push(Tenant, branch, orderId));

            Assert.Equal(1, new PrintServices().GetPrinterNum(xinYe).TodayPrintNum);
            Assert.Equal("54", (string)Messages("op" + branch).Single()["templateNo"]);
            // the 4-second poll finds it printed, commits the bill and marks the order taken
            Assert.True(SpinWait.SpinUntil(() => Scalar<int>("select state from yunx_store_orders_log where orderId = @orderId", new { orderId }) == 1, 15000));
            var bill = JArray.Parse(Http("GET", "dxb/api/WAppReport/BillCommitV2?evmetor_mno=" + Tenant + "&evmetor_sno=" + branch)).Single();
            Assert.Contains(orderId, bill.ToString());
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
        public void OrderThatCannotBeCommittedIsGivenUpAfterThreePollsAndTheStoreIsTold()
        {
            // a tenant without the payments a bill names: every commit fails
            const string tenant = "9003";
            var branch = NewNumber(4);
            new PrintServices().AddPrinter(new PrinterRequest { tenantId = tenant, branchNo = branch, Sn = "XY" + NewNumber(13), Name = "前台", PrintNum = 1, Pagesize = "page58" });
            new CallbackServices().BindCallBack("op" + branch, tenant, branch, "open" + branch);
            var orderId = CacheOrder(tenant, branch);

            Assert.Equal("complete", Push(tenant, branch, orderId));

            Assert.True(SpinWait.SpinUntil(() => Messages("op" + branch).Any(m => (string)m["templateNo"] == "52"), 20000));
            Assert.Equal("发生订单异常", (string)Messages("op" + branch).Single(m => (string)m["templateNo"] == "52")["keyword2"]);
            Assert.Equal("6", (string)JObject.Parse(Http("GET", "api/order/OrderState?orderid=" + orderId))["Data"]);
            Assert.Equal(0, Scalar<int>("select state from yunx_store_orders_log where orderId = @orderId", new { orderId }));
            Assert.Empty(JArray.Parse(Http("GET", "dxb/api/WAppReport/BillCommitV2?evmetor_mno=" + tenant + "&evmetor_sno=" + branch)));
        }
    }
}
