// Stand-in for the mobile-shop cloud that the mobile-shop service (004) calls: the pad menu layouts and the
// announcements the cloud publishes (set here by POSTing them to the same path the service GETs), and the base-data
// upload of a store (kept per client ID, LockNo; a GET of the same path answers what was sent).
using System.Collections.Concurrent;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace CloudStandIn;

public class MobileShopCloud : IArea
{
    private readonly ConcurrentDictionary<string, JsonNode> published = new();
    private readonly ConcurrentDictionary<string, List<JsonNode>> uploads = new();

    public void Register(Router router)
    {
        foreach (var path in new[] { "/api/ServerInfo/GetBaseCategoryMenuSettingDataForPad", "/api/ServerInfo/GetAnnouncementInfoByCondition" })
        {
            router.Map("POST", path, call =>
            {
                published[Key(call)] = JsonNode.Parse(call.Body);
                return Result(true, null);
            });
            router.Map("GET", path, call => Result(true, published.TryGetValue(Key(call), out var data) ? data.DeepClone() : null));
        }
        foreach (var path in new[] { "/api/UploadBaseData/SaveData", "/api/UploadBaseData/SaveUploadResultMark" })
        {
            router.Map("POST", path, call =>
            {
                var sent = JsonNode.Parse(call.Body);
                var lockNo = (string)sent?["LockNo"];
                if (string.IsNullOrEmpty(lockNo))
                    return Result(false, null, "LockNo is missing");
                var list = uploads.GetOrAdd(path + "|" + lockNo, _ => new List<JsonNode>());
                lock (list) list.Add(sent);
                return Result(true, null);
            });
            router.Map("GET", path, call =>
            {
                if (!uploads.TryGetValue(path + "|" + call.Query["LockNo"], out var list))
                    return Result(true, new JsonArray());
                lock (list) return Result(true, new JsonArray(list.Select(n => n.DeepClone()).ToArray()));
            });
        }
    }

    /// <summary>What is published is kept per path and query (tenant and branch, or device type, product and version).</summary>
    private static string Key(Call call) =>
        call.Path.ToLowerInvariant() + "?" + string.Join("&", call.Query.AllKeys.Where(k => k != null).OrderBy(k => k).Select(k => k.ToLowerInvariant() + "=" + call.Query[k]));

    private static Answer Result(bool state, JsonNode data, string msg = null) =>
        new(200, new JsonObject { ["State"] = state, ["Code"] = null, ["Data"] = data, ["Msg"] = msg }.ToJsonString());
}
