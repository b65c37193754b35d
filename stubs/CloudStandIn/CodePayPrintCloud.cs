// Stand-in for the cloud side of the mobile-shop reports (004 ReportController): the scan-pay orders whose payment
// failed to reach the store, and the orders the cloud printers failed to print, with the branch's cloud printers.
// A test or a README step puts them in by POSTing to api/CodePay/ExceptionOrder, api/CloudPrint/ExceptionOrder and
// api/CloudPrint/Printer. The pay platform behind it answers unpaid when asked again and refuses every refund.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace CloudStandIn;

public class CodePayPrintCloud : IArea
{
    private const int PageSize = 10;
    private readonly ConcurrentDictionary<string, JsonObject> payOrders = new();
    private readonly ConcurrentDictionary<string, JsonObject> printOrders = new();
    private readonly ConcurrentDictionary<string, JsonObject> printers = new();

    public void Register(Router router)
    {
        router.Map("POST", "/api/CodePay/ExceptionOrder", call => Keep(payOrders, call, "key"));
        router.Map("POST", "/api/CloudPrint/ExceptionOrder", call => Keep(printOrders, call, "payno"));
        router.Map("POST", "/api/CloudPrint/Printer", call => Keep(printers, call, "sn"));
        router.Map("GET", "/api/CodePay/GetExceptionOrderList", call => Page(payOrders, call));
        router.Map("GET", "/api/CloudPrint/GetExceptionOrderList", call => Page(printOrders, call));
        router.Map("GET", "/api/CodePay/ReGetExceptionOrder", call =>
        {
            var order = Find(payOrders, call, "key");
            if (order == null)
                return Result(false, null, "订单不存在");
            order["pay_state"] = "unpaid";
            return Result(true, order.DeepClone());
        });
        router.Map("GET", "/api/CodePay/QueryExceptionOrderInfo", call =>
        {
            var order = payOrders.Values.FirstOrDefault(o => (string)o["out_trade_no"] == call.Query["out_trade_no"]);
            return order == null ? Result(false, null, "订单不存在") : Result(true, order.DeepClone());
        });
        router.Map("POST", "/api/CodePay/SetExceptionOrderSuccess", call =>
        {
            var order = Find(payOrders, call, "key");
            if (order == null || (string)order["state"] == "done")
                return Result(false, null, "订单不存在或已处理");
            order["state"] = "done";
            return Result(true, null);
        });
        router.Map("POST", "/api/CodePay/ExceptionOrderRefund", call =>
            Result(false, null, Find(payOrders, call, "key") == null ? "订单不存在" : "支付平台拒绝退款"));
        router.Map("POST", "/api/CloudPrint/RePrint", call =>
        {
            var printer = printers.Values.FirstOrDefault(p => (string)p["branchno"] == call.Query["branchno"]);
            if (printer == null)
                return Result(false, null, "门店没有云打印机");
            if (printOrders.TryGetValue(call.Query["payno"] ?? "", out var order))
                order["state"] = "done";
            var content = $"取餐号：{call.Query["getfoodno"]}\n单号：{call.Query["payno"]}\n{call.Query["payway_name"]}：{call.Query["amt"]}";
            return Result(true, new JsonObject { ["sn"] = (string)printer["sn"], ["content"] = content });
        });
        router.Map("GET", "/api/CloudPrint/GetPrinterInfo", call =>
            Result(true, new JsonArray(printers.Values.Where(p => (string)p["branchno"] == call.Query["branchno"]).Select(p => p.DeepClone()).ToArray())));
    }

    private static Answer Keep(ConcurrentDictionary<string, JsonObject> store, Call call, string key)
    {
        var sent = JsonNode.Parse(call.Body) as JsonObject;
        if (string.IsNullOrEmpty((string)sent?[key]) || string.IsNullOrEmpty((string)sent["branchno"]))
            return Result(false, null, key + " or branchno is missing");
        store[(string)sent[key]] = sent;
        return Result(true, null);
    }

    private static JsonObject Find(ConcurrentDictionary<string, JsonObject> store, Call call, string key) =>
        store.TryGetValue(call.Query[key] ?? "", out var found) && (string)found["branchno"] == call.Query["branchno"] ? found : null;

    /// <summary>The branch's orders not yet done, ten a page; pages count from 1.</summary>
    private static Answer Page(ConcurrentDictionary<string, JsonObject> store, Call call)
    {
        var all = store.Values.Where(o => (string)o["branchno"] == call.Query["branchno"] && (string)o["state"] != "done").ToList();
        int.TryParse(call.Query["pageindex"], out var page);
        var rows = all.Skip((Math.Max(page, 1) - 1) * PageSize).Take(PageSize).Select(o => o.DeepClone()).ToArray();
        return new(200, new JsonObject { ["State"] = true, ["Data"] = new JsonArray(rows), ["DataCount"] = all.Count }.ToJsonString());
    }

    private static Answer Result(bool state, JsonNode data, string msg = null) =>
        new(200, new JsonObject { ["State"] = state, ["Code"] = null, ["Data"] = data, ["Msg"] = msg }.ToJsonString());
}
