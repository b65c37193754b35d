// Stand-in for the WCT3 cloud that the store helper (008) calls: sign-in on the user platform (wct3user/) and the
// WCT3 API (wct3/: token, the shop's server address, dongle lock number, first-use guide). Sign-in accepts the
// accounts of Wct3Accounts.json (EndDays: days from today to the account's end); the rest is kept in memory.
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

    public void Register(Router router)
    {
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

    private static string ShopId(Call call) => (string)JsonNode.Parse(call.Body)["ShopId"] ?? "";

    private static Answer Save(Call call, string field, ConcurrentDictionary<string, string> store)
    {
        store[ShopId(call)] = (string)JsonNode.Parse(call.Body)[field];
        return Result(true, 0, "保存成功", null);
    }

    private static Answer Result(bool state, int code, string msg, object data) =>
        new(200, JsonSerializer.Serialize(new { State = state, Code = code, Msg = msg, Data = data }));
}
