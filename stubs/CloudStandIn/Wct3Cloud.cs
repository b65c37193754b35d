// Stand-in for the WCT3 cloud that the store helper (008) calls: sign-in on the user platform (wct3user/) and the
// WCT3 API (wct3/: token, the shop's server address, dongle lock number, first-use guide). Sign-in accepts the
// accounts of Wct3Accounts.json (EndDays: days from today to the account's end); the rest is kept in memory.
// The service relay: a call posted to api/services/{interface}/{method}?evmetor_mno=&evmetor_sno= (JSON arguments) waits,
// 30 s at most, until the helper of that shop and branch has taken it (long poll of api/relay/next) and answered it
// (api/relay/answer?id=); its answer is returned as it is. The store web site's BranchAPI gives the Meituan takeaway
// token that was set for a branch (POST with branchno and token). The store data that a helper uploads
// (wct3/api/upload/branchdata, jfscdata) is kept per shop and branch and given back by GET (?ShopId=&BranchNo=).
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CloudStandIn;

public class Wct3Cloud : IArea
{
    public record Account(string PhoneNo, string Password, string Shopid, string UserName, string ProductType, int AuthState,
        int EndDays, bool IsAuthorizeWx, string LockNo);

    private readonly List<Account> accounts = JsonSerializer.Deserialize<List<Account>>(
        File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Wct3Accounts.json")));
    private readonly ConcurrentDictionary<string, string> lockNumbers = new(), serverAddresses = new();
    private readonly ConcurrentDictionary<string, bool> guideClosed = new();
    public record RelayCall(string Id, string Interface, string Method, string Args, string Tenant, string Branch);
    private readonly ConcurrentDictionary<string, BlockingCollection<RelayCall>> relayQueues = new();
    private readonly ConcurrentDictionary<string, TaskCompletionSource<string>> relayAnswers = new();
    private readonly ConcurrentDictionary<string, CancellationTokenSource> relayPolls = new();
    private readonly ConcurrentDictionary<string, string> wmTokens = new();
    private readonly ConcurrentDictionary<string, JsonNode> uploads = new();

    public void Register(Router router)
    {
        RegisterRelay(router);
        foreach (var path in new[] { "/wct3/api/upload/branchdata", "/wct3/api/upload/jfscdata" })
        {
            router.Map("POST", path, call =>
            {
                var sent = JsonNode.Parse(call.Body);
                uploads[path + "|" + sent["ShopId"] + "|" + sent["BranchNo"]] = sent["Data"];
                return Result(true, 0, "上传成功", null);
            });
            router.Map("GET", path, call => new Answer(200,
                uploads.GetValueOrDefault(path + "|" + call.Query["ShopId"] + "|" + call.Query["BranchNo"])?.ToJsonString() ?? "null"));
        }
        router.Map("POST", "/wct3user/api/user/login", call =>
        {
            var args = JsonNode.Parse(call.Body);
            var account = accounts.FirstOrDefault(a => a.PhoneNo == (string)args["PhoneNo"]);
            if (account == null)
                return Result(false, 404, "账号不存在", null);
            if (account.Password != (string)args["Password"])
                return Result(false, 1, "密码错误", null);
            return Result(true, 0, "登录成功", new
            {
                account.Shopid, account.UserName, account.ProductType, account.AuthState, account.IsAuthorizeWx,
                EndTime = DateTime.Today.AddDays(account.EndDays),
                LockNo = lockNumbers.GetValueOrDefault(account.Shopid, account.LockNo)
            });
        });
        router.Map("POST", "/wct3/api/token", call =>
        {
            var args = JsonNode.Parse(call.Body);
            bool known = accounts.Any(a => a.PhoneNo == (string)args?["uid"] && a.Password == (string)args?["pwd"]);
            return known ? Result(true, 0, "", Guid.NewGuid().ToString("N")) : Result(false, 401, "账号或密码错误", null);
        });
        router.Map("POST", "/wct3/api/shop/serveraddress", call => Save(call, "Url", serverAddresses));
        router.Map("POST", "/wct3/api/shop/locknumber", call => Save(call, "LockNo", lockNumbers));
        router.Map("POST", "/wct3/api/shop/guidemode", call =>
            Result(true, 0, "", guideClosed.ContainsKey(ShopId(call)) ? "1" : null));
        router.Map("POST", "/wct3/api/shop/guidemode/close", call =>
        {
            guideClosed[ShopId(call)] = true;
            return Result(true, 0, "", "1");
        });
    }

    private void RegisterRelay(Router router)
    {
        router.Map("POST", "/api/services/", call =>
        {
            var names = call.Path.Substring("/api/services/".Length).Split('/');
            var relayed = new RelayCall(Guid.NewGuid().ToString("N"), names[0], names.Length > 1 ? names[1] : "", call.Body,
                call.Query["evmetor_mno"] ?? "", call.Query["evmetor_sno"] ?? "");
            var answer = relayAnswers[relayed.Id] = new TaskCompletionSource<string>();
            relayQueues.GetOrAdd(Store(call), _ => new BlockingCollection<RelayCall>()).Add(relayed);
            bool answered = answer.Task.Wait(TimeSpan.FromSeconds(30));
            relayAnswers.TryRemove(relayed.Id, out _);
            return answered ? new Answer(200, answer.Task.Result) : Result(false, 504, "助手未连接或未应答", null);
        });
        router.Map("GET", "/api/relay/next", call =>
        {
            string store = Store(call);
            var until = DateTime.Now.AddSeconds(20);
            var closed = relayPolls.GetOrAdd(store, _ => new CancellationTokenSource()).Token;
            try
            {
                // A call whose caller has stopped waiting is dropped.
                while (relayQueues.GetOrAdd(store, _ => new BlockingCollection<RelayCall>())
                       .TryTake(out var next, (int)Math.Max(0, (until - DateTime.Now).TotalMilliseconds), closed))
                    if (relayAnswers.ContainsKey(next.Id))
                        return new Answer(200, JsonSerializer.Serialize(next));
            }
            catch (OperationCanceledException)
            {
            }
            return new Answer(200, "");
        });
        // The helper has closed: the polls it left waiting take no more calls.
        router.Map("POST", "/api/relay/close", call =>
        {
            if (relayPolls.TryRemove(Store(call), out var polls))
                polls.Cancel();
            return Result(true, 0, "", null);
        });
        router.Map("POST", "/api/relay/answer", call =>
        {
            if (relayAnswers.TryGetValue(call.Query["id"] ?? "", out var answer))
                answer.TrySetResult(call.Body);
            return Result(true, 0, "", null);
        });
        router.Map("POST", "/BranchAPI/GetWMToken", call =>
        {
            wmTokens[call.Query["branchno"] ?? ""] = call.Query["token"];
            return Result(true, 0, "", null);
        });
        router.Map("GET", "/BranchAPI/GetWMToken", call => wmTokens.TryGetValue(call.Query["branchno"] ?? "", out var token)
            ? Result(true, 0, "", token) : Result(false, 1, "门店未授权美团外卖", null));
    }

    private static string Store(Call call) => (call.Query["evmetor_mno"] ?? "") + "|" + (call.Query["evmetor_sno"] ?? "");

    private static string ShopId(Call call) => (string)JsonNode.Parse(call.Body)["ShopId"] ?? "";

    private static Answer Save(Call call, string field, ConcurrentDictionary<string, string> store)
    {
        store[ShopId(call)] = (string)JsonNode.Parse(call.Body)[field];
        return Result(true, 0, "保存成功", null);
    }

    private static Answer Result(bool state, int code, string msg, object data) =>
        new(200, JsonSerializer.Serialize(new { State = state, Code = code, Msg = msg, Data = data }));
}
