using System;
using System.Configuration;
using System.IO;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Web;
using System.Web.SessionState;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Services.Business;
using Newtonsoft.Json.Linq;

namespace JalviNo.Dinner.Store.Services.Example
{
    /// <summary>
    /// The WCT3 online orders of the store: an order paid on the phone is put in the order-cache relay (the ordering
    /// side's part), pushed to the store's printers and committed, listed, reprinted in the store's web session,
    /// refunded; then the WCT3 exception orders.
    /// </summary>
    public static class OnlineOrders
    {
        public static void Run(string tenant, string branch, Action<string, object> show)
        {
            var relay = ConfigurationManager.AppSettings["OrderCacheServer"];
            var order = (JObject)JObject.Parse(DemoData.getdemo())["Data"];
            var orderId = "WCT01" + DateTime.Now.ToString("yyMMddHHmmss") + "0001";
            order["billno"] = orderId;
            order["tenantid"] = long.Parse(tenant);
            order["branchid"] = long.Parse(branch);
            Send(HttpMethod.Put, relay + "api/services/IOrderClientService/GetTableCachePayOrder?evmetor_mno=" + tenant + "&evmetor_sno=" + branch + "&orderId=" + orderId, order.ToString());

            // one service object a request, as the web host makes them: the pushed order's polls go on using theirs
            show("CloudPrintPush", ((System.Threading.Tasks.Task<string>)new CloudServices().CloudPrintPush(new PrintPushRequest { tenantId = tenant, branchId = branch, orderId = orderId, source = 1 })).Result);
            Thread.Sleep(6000);
            var services = new CloudServices();
            show("GetOrderList", services.GetOrderList(tenant, branch, "", "", "today", 1, 10, "", ""));
            InStoreSession(tenant);
            show("ReprintPrint", services.ReprintPrint(tenant, orderId, "openid-1", "1001", "总店", branch, "1"));
            show("RefundOrder", services.RefundOrder(tenant, branch, orderId, "1001", "openid-1", "总店"));
            show("GetDataFromBackend", services.GetDataFromBackend(tenant, branch));

            Send(HttpMethod.Put, ConfigurationManager.AppSettings["WCTProductServer"] + "api/order/GetErrorBills/" + tenant + "/" + branch,
                new JObject { ["Key"] = "k1", ["billno"] = orderId, ["payno"] = "P1", ["tableno"] = "A1", ["total_amount"] = 10, ["out_trade_no"] = "SX1", ["pay_way"] = "WX" }.ToString());
            show("GetWct3ExceptionOrder", services.GetWct3ExceptionOrder(tenant, branch, ""));
            show("WCT3PayInfoQuery", services.WCT3PayInfoQuery("SX1"));
            show("RetryWct3ExceptionOrder", services.RetryWct3ExceptionOrder(tenant, branch, orderId, "k1", "P1"));
            show("ReturnWct3ExceptionOrder", services.ReturnWct3ExceptionOrder(tenant, branch, "k1", orderId, "P1", "SX1", 10));
            show("RemoveWct3ExceptionOrder", services.RemoveWct3ExceptionOrder(tenant, branch, "k1"));
        }

        /// <summary>Does the web host's part: a request whose session holds the tenant's store.</summary>
        static void InStoreSession(string tenant)
        {
            // Mono's System.Web takes over the process' configuration once used; the example keeps its App.config.
            var configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.NonPublic | BindingFlags.Static);
            var saved = configSystem.GetValue(null);
            var context = new HttpContext(new HttpRequest("", "http://store.example/", ""), new HttpResponse(TextWriter.Null));
            SessionStateUtility.AddHttpSessionStateToContext(context, new HttpSessionStateContainer("s", new SessionStateItemCollection(),
                new HttpStaticObjectsCollection(), 20, true, HttpCookieMode.UseCookies, SessionStateMode.InProc, false));
            context.Session["SESSION_CURRENT_TENANT_STORE"] = new TenantShard { Id = long.Parse(tenant) };
            HttpContext.Current = context;
            configSystem.SetValue(null, saved);
        }

        static void Send(HttpMethod method, string url, string json)
        {
            using (var client = new HttpClient())
                client.SendAsync(new HttpRequestMessage(method, url) { Content = new StringContent(json, Encoding.UTF8, "application/json") }).Result.Dispose();
        }
    }
}
