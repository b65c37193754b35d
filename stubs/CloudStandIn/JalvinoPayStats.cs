// Cloud stand-in area: the JalvinoPay (思迅pay) platform's trade statistics that the store services' pay summary (003
// ReportServices.PaySummary through JalvinoPayApiServices) asks for: service fin-trans-horstat-query, posted to the
// setting JalvinoPayUrl (here http://127.0.0.1:8700/jalvinopay). A billing service, so nothing is paid here: the
// platform knows only the payments that a test's or the example's own call to jalvinopay/record told it of
// ({out_trade_no, merc_id, store, employee, payway, amount in fen, date yyyyMMdd}), each trade once by its trade number;
// the statistics sum those by pay way.
using System.Collections.Concurrent;
using System.Text.Json.Nodes;

namespace CloudStandIn;

public class JalvinoPayStats : IArea
{
    private readonly ConcurrentDictionary<string, JsonNode> payments = new();

    public void Register(Router router)
    {
        router.Map("POST", "/jalvinopay/record", call =>
        {
            var payment = JsonNode.Parse(call.Body);
            payments.TryAdd((string)payment["out_trade_no"], payment);
            return new Answer(200, "{}");
        });
        router.Map("POST", "/jalvinopay", call =>
        {
            var request = JsonNode.Parse(call.Body);
            if ((string)request?["service"] != "fin-trans-horstat-query")
                return Reply(1005, "不支持的服务", null);
            var biz = JsonNode.Parse((string)request["biz_content"] ?? "{}");
            string merchant = (string)biz["merc_id"], first = (string)biz["stat_type_value"] ?? "", second = (string)biz["stat_type_value2"] ?? "";
            string from = (string)biz["start_date"], to = (string)biz["end_date"];
            int type = (int)biz["stat_type"];
            var totals = payments.Values
                .Where(p => (string)p["merc_id"] == merchant && string.CompareOrdinal((string)p["date"], from) >= 0 && string.CompareOrdinal((string)p["date"], to) <= 0)
                .Where(p => type == 52 || (type == 53 && (string)p["store"] == first) || (type == 54 && (string)p["employee"] == first)
                            || (type == 5001 && (string)p["store"] == first && (string)p["employee"] == second))
                .GroupBy(p => (string)p["payway"])
                .Select(g => (JsonNode)new JsonObject
                {
                    ["payway"] = g.Key, ["pay_record_number"] = g.Count(), ["pay_total_amount"] = g.Sum(p => (int)p["amount"]),
                    ["income_amount"] = g.Sum(p => (int)p["amount"]), ["settle_amount"] = g.Sum(p => (int)p["amount"])
                }).ToArray();
            var data = new JsonObject { ["result_code"] = 1000, ["record_count"] = totals.Length, ["stat_total_list"] = new JsonArray(totals) };
            return Reply(1000, "ok", data.ToJsonString());
        });
    }

    private static Answer Reply(int code, string msg, string data) =>
        new(200, new JsonObject { ["return_code"] = code, ["return_msg"] = msg, ["data"] = data }.ToJsonString());
}
