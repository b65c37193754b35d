// Stand-in for the pay, coupon, SMS and licence services that the mobile-shop order service (004 OrderService) calls.
// Billing: a scan-code pay code counts as paid, and a member card holds a balance, only once a test or a README step
// set it (POST api/Pay/Paid?payCode=&amount=, api/Pay/MemberBalance?memberno=&amount=); else payments answer unpaid
// or refused. A refund gives back at most what a pay code was paid, or credits a card it holds. Coupons (type tc, dy or mt) exist once published
// (POST api/Coupon?type=&code=&amount=&dishno=) and verify once. SMS are kept per phone (GET api/Sms/Sent?tel=).
// The device licence service always refuses.
using System.Collections.Concurrent;
using System.Globalization;
using System.Text.Json.Nodes;

namespace CloudStandIn;

public class MobileShopPayCloud : IArea
{
    private readonly ConcurrentDictionary<string, decimal> paid = new();
    private readonly ConcurrentDictionary<string, decimal> balances = new();
    private readonly ConcurrentDictionary<string, JsonObject> coupons = new();
    private readonly ConcurrentDictionary<string, List<string>> sms = new();

    public void Register(Router router)
    {
        router.Map("POST", "/api/Pay/Paid", call => Set(paid, call.Query["payCode"], call));
        router.Map("POST", "/api/Pay/MemberBalance", call => Set(balances, call.Query["memberno"], call));
        router.Map("GET", "/api/Pay/Query", call =>
        {
            var isPaid = paid.TryGetValue(call.Query["payCode"] ?? "", out var amount);
            return Result(true, new JsonObject { ["paid"] = isPaid, ["amount"] = isPaid ? amount : 0 });
        });
        router.Map("POST", "/api/Pay/MemberPay", call => Take(balances, call.Query["memberno"], Amount(call), "会员卡余额不足"));
        router.Map("POST", "/api/Pay/Refund", call => Take(paid, call.Query["payCode"], Amount(call), "支付平台拒绝退款"));
        router.Map("POST", "/api/Pay/MemberRefund", call =>
        {
            if (!balances.ContainsKey(call.Query["memberno"] ?? ""))
                return Result(false, null, "会员卡不存在");
            balances.AddOrUpdate(call.Query["memberno"], 0, (_, held) => held + Amount(call));
            return Result(true, null);
        });
        router.Map("POST", "/api/Coupon/Verify", call =>
        {
            if (!coupons.TryGetValue(call.Query["type"] + "|" + call.Query["code"], out var coupon))
                return Result(false, null, "券不存在");
            lock (coupon)
            {
                if ((bool)coupon["used"])
                    return Result(false, null, "券已核销");
                coupon["used"] = true;
                return Result(true, coupon.DeepClone());
            }
        });
        router.Map("POST", "/api/Coupon", call =>
        {
            coupons[call.Query["type"] + "|" + call.Query["code"]] = new JsonObject
            {
                ["code"] = call.Query["code"], ["amount"] = Amount(call), ["dishno"] = call.Query["dishno"], ["used"] = false
            };
            return Result(true, null);
        });
        router.Map("GET", "/api/Coupon/Query", call =>
            coupons.TryGetValue(call.Query["type"] + "|" + call.Query["code"], out var coupon) ? Result(true, coupon.DeepClone()) : Result(false, null, "券不存在"));
        router.Map("POST", "/api/Sms/Send", call =>
        {
            var list = sms.GetOrAdd(call.Query["tel"] ?? "", _ => new List<string>());
            lock (list) list.Add(call.Query["text"]);
            return Result(true, null);
        });
        router.Map("GET", "/api/Sms/Sent", call =>
        {
            var list = sms.GetOrAdd(call.Query["tel"] ?? "", _ => new List<string>());
            lock (list) return Result(true, new JsonArray(list.Select(t => (JsonNode)JsonValue.Create(t)).ToArray()));
        });
        router.Map("GET", "/api/Device/CheckAuthorization", call => Result(false, null, "终端未授权"));
    }

    private static decimal Amount(Call call) => decimal.TryParse(call.Query["amount"], NumberStyles.Number, CultureInfo.InvariantCulture, out var amount) ? amount : 0;

    private static Answer Set(ConcurrentDictionary<string, decimal> store, string key, Call call)
    {
        if (string.IsNullOrEmpty(key))
            return Result(false, null, "key is missing");
        store[key] = Amount(call);
        return Result(true, null);
    }

    /// <summary>Takes an amount from what a key holds, when it holds enough.</summary>
    private static Answer Take(ConcurrentDictionary<string, decimal> store, string key, decimal amount, string refused)
    {
        lock (store)
        {
            if (amount <= 0 || !store.TryGetValue(key ?? "", out var held) || held < amount)
                return Result(false, null, refused);
            store[key] = held - amount;
            return Result(true, null);
        }
    }

    private static Answer Result(bool state, JsonNode data, string msg = null) =>
        new(200, new JsonObject { ["State"] = state, ["Code"] = null, ["Data"] = data, ["Msg"] = msg }.ToJsonString());
}
