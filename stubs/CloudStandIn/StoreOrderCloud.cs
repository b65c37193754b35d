// Stand-in for the WCT3 order side that the store services (003) call for online orders:
// - the order-cache relay (api/services/{interface}/{method}?evmetor_mno=&evmetor_sno=): the cached paid order of a
//   table (a PUT of the same path with ?orderId= puts an order there, as the ordering side does), new bill numbers,
//   the shop cache clearing, and the order state the store sets (api/order/SetOrderState);
// - the product servers' bill and returned-dish commits (dxb/api/WAppReport/*), kept per store (a GET answers them);
// - the WCT3 exception orders (api/order/GetErrorBills|ReSendErrorBill|SetErrorBillSuccess|CheckErrorBill; a PUT of
//   GetErrorBills/{tenant}/{branch} adds one);
// - the 思迅pay refund (evmetorpay/refund), a billing service: it refuses, unless a test's own call to
//   evmetorpay/accept let it pass.
// Answers are {Code, Msg, Data} as the callers read them.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace CloudStandIn;

public class StoreOrderCloud : IArea
{
    private readonly ConcurrentDictionary<string, JsonNode> orders = new();
    private readonly ConcurrentDictionary<string, List<JsonNode>> commits = new();
    private readonly ConcurrentDictionary<string, List<JsonNode>> errorBills = new();
    private readonly ConcurrentDictionary<string, string> orderStates = new();
    private int nextBill;
    private volatile bool refundsAccepted;

    public void Register(Router router)
    {
        const string cache = "/api/services/IOrderClientService/GetTableCachePayOrder";
        router.Map("PUT", cache, call =>
        {
            orders[Store(call) + "|" + call.Query["orderId"]] = JsonNode.Parse(call.Body);
            return Result(0, "ok", null);
        });
        router.Map("POST", cache, call => orders.TryGetValue(Store(call) + "|" + (string)JsonNode.Parse(call.Body)?["orderId"], out var order)
            ? Result(0, "ok", order.DeepClone()) : Result(-1, "订单不存在", null));
        router.Map("POST", "/api/services/IOrderClientService/GetBillNo", call =>
            Result(0, "ok", "R" + DateTime.Now.ToString("yyMMddHHmmss") + Interlocked.Increment(ref nextBill)));
        router.Map("POST", "/api/services/IShopConfigService/ClearShopCache", call => Result(0, "ok", true));
        router.Map("*", "/api/order/SetOrderState", call =>
        {
            orderStates[call.Query["orderid"] ?? ""] = call.Query["state"];
            return Result(0, "ok", true);
        });
        router.Map("GET", "/api/order/OrderState", call => Result(0, "ok", orderStates.TryGetValue(call.Query["orderid"] ?? "", out var s) ? s : null));

        foreach (var path in new[] { "/dxb/api/WAppReport/BillCommitV2", "/dxb/api/WAppReport/ReturnItemCommitV2", "/dxb/api/WAppReport/BillCommit", "/dxb/api/WAppReport/ReturnItemCommit" })
        {
            router.Map("POST", path, call =>
            {
                var bill = JsonNode.Parse(call.Body);
                if (string.IsNullOrEmpty((string)bill?["evmetor_mno"]?.ToString()))
                    return new Answer(200, new JsonObject { ["Success"] = false, ["Code"] = 1, ["Message"] = "evmetor_mno is missing" }.ToJsonString());
                var list = commits.GetOrAdd(path + "|" + bill["evmetor_mno"] + "|" + bill["evmetor_sno"], _ => new List<JsonNode>());
                lock (list) list.Add(bill);
                return new Answer(200, new JsonObject { ["Success"] = true, ["Code"] = 0, ["Message"] = "提交成功" }.ToJsonString());
            });
            router.Map("GET", path, call =>
            {
                if (!commits.TryGetValue(path + "|" + Store(call), out var list)) return new Answer(200, "[]");
                lock (list) return new Answer(200, new JsonArray(list.Select(b => b.DeepClone()).ToArray()).ToJsonString());
            });
        }

        router.Map("PUT", "/api/order/GetErrorBills/", call =>
        {
            var list = errorBills.GetOrAdd(Tail(call, "/api/order/GetErrorBills/"), _ => new List<JsonNode>());
            lock (list) list.Add(JsonNode.Parse(call.Body));
            return Result(0, "ok", null);
        });
        router.Map("GET", "/api/order/GetErrorBills/", call => new Answer(200, Bills(Tail(call, "/api/order/GetErrorBills/"), _ => true).ToJsonString()));
        router.Map("GET", "/api/order/ReSendErrorBill/", call =>
        {
            var parts = Tail(call, "/api/order/ReSendErrorBill/").Split('/');
            return new Answer(200, Bills(parts[0] + "/" + parts[1], b => (string)b["payno"] == parts[2]).Count > 0 ? "1" : "0");
        });
        router.Map("GET", "/api/order/SetErrorBillSuccess/", call =>
        {
            var parts = Tail(call, "/api/order/SetErrorBillSuccess/").Split('/');
            if (!errorBills.TryGetValue(parts[0] + "/" + parts[1], out var list)) return new Answer(200, "0");
            lock (list) return new Answer(200, list.RemoveAll(b => (string)b["Key"] == parts[2]) > 0 ? "1" : "0");
        });
        router.Map("GET", "/api/order/CheckErrorBill/", call =>
        {
            var no = Tail(call, "/api/order/CheckErrorBill/");
            var bill = errorBills.Values.SelectMany(l => { lock (l) return l.ToList(); }).FirstOrDefault(b => (string)b["out_trade_no"] == no);
            return new Answer(200, bill == null ? "未找到支付信息:" + no
                : $"支付单号:{no};订单号:{bill["billno"]};支付方式:{bill["pay_way"]};支付金额:{bill["total_amount"]};支付状态:已支付", "text/plain; charset=utf-8");
        });

        router.Map("POST", "/evmetorpay/accept", call =>
        {
            refundsAccepted = call.Query["accept"] != "false";
            return new Answer(200, "{}");
        });
        router.Map("POST", "/evmetorpay/refund", call =>
        {
            var pay = JsonNode.Parse(call.Body);
            return new Answer(200, new JsonObject
            {
                ["State"] = refundsAccepted,
                ["Msg"] = refundsAccepted ? "退款成功:" + pay?["out_request_trade_no"] : "退款被拒绝"
            }.ToJsonString());
        });
    }

    private JsonArray Bills(string store, Func<JsonNode, bool> which)
    {
        if (!errorBills.TryGetValue(store, out var list)) return new JsonArray();
        lock (list) return new JsonArray(list.Where(which).Select(b => b.DeepClone()).ToArray());
    }

    private static string Tail(Call call, string prefix) => call.Path.Substring(prefix.Length).Trim('/');

    private static string Store(Call call) => call.Query["evmetor_mno"] + "|" + call.Query["evmetor_sno"];

    private static Answer Result(int code, string msg, JsonNode data) =>
        new(200, new JsonObject { ["Code"] = code, ["Msg"] = msg, ["Data"] = data, ["State"] = code == 0 }.ToJsonString());
}
