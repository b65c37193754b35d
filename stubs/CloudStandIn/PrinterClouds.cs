// Stand-in for the cloud-printer APIs that the store services (003) call, and the WeChat template-message server:
// - XinYe (xpyun, JSON POSTs under /api/openapi/xprinter/): add, rename, delete printers, voice, clear the queue, print
//   receipts and labels, order state, the day's order counts, printer status (a GET of print?sn= answers what printed);
// - JiaBo (poscom, form POSTs under /apisc/): add, edit, delete devices, voice and volume, cancel prints, print
//   messages and templates, device status, and the GET of a print's state;
// - the message server (POST /wx/message, the templates the services push; GET answers what was sent).
// A registered printer is online and prints what it is sent at once; an unknown one answers the API's error codes, as
// does an add with an empty number or name (1009).
using System.Collections.Concurrent;
using System.Text.Json.Nodes;
using System.Web;

namespace CloudStandIn;

public class PrinterClouds : IArea
{
    private class Printer
    {
        public string Name;
        public int Voice;
        public readonly List<(string Id, DateTime At, string Content, bool Label)> Jobs = new();
    }

    private readonly ConcurrentDictionary<string, Printer> xinYe = new();
    private readonly ConcurrentDictionary<string, Printer> jiaBo = new();
    private readonly ConcurrentDictionary<string, string> jobPrinter = new();
    private readonly List<JsonNode> messages = new();
    private int nextJob;

    public void Register(Router router)
    {
        const string xy = "/api/openapi/xprinter/";
        router.Map("POST", xy + "addPrinters", call => XinYe(call, body =>
            Batch(body["items"].AsArray().Select(i => ((string)i["sn"], (string)i["name"])), (sn, name) =>
                string.IsNullOrEmpty(sn) || string.IsNullOrEmpty(name) ? "1009" : xinYe.TryAdd(sn, new Printer { Name = name }) ? null : "1011")));
        router.Map("POST", xy + "delPrinters", call => XinYe(call, body =>
            Batch(body["snlist"].AsArray().Select(s => ((string)s, "")), (sn, _) => xinYe.TryRemove(sn, out var _) ? null : "1010")));
        router.Map("POST", xy + "setVoiceType", call => XinYe(call, body => OnXinYe(body, p => { p.Voice = (int)body["voiceType"]; return true; })));
        router.Map("POST", xy + "updPrinter", call => XinYe(call, body => OnXinYe(body, p => { p.Name = (string)body["name"]; return true; })));
        router.Map("POST", xy + "delPrinterQueue", call => XinYe(call, body => OnXinYe(body, p => true)));
        router.Map("POST", xy + "print", call => XinYe(call, body => OnXinYe(body, p => Print(p, (string)body["sn"], (string)body["content"], false))));
        router.Map("POST", xy + "printLabel", call => XinYe(call, body => OnXinYe(body, p => Print(p, (string)body["sn"], (string)body["content"], true))));
        router.Map("GET", xy + "print", call =>
        {
            var jobs = xinYe.TryGetValue(call.Query["sn"] ?? "", out var p) ? p.Jobs : new();
            lock (jobs) return new Answer(200, new JsonArray(jobs.Select(j => (JsonNode)j.Content).ToArray()).ToJsonString());
        });
        router.Map("POST", xy + "queryOrderStatis", call => XinYe(call, body => OnXinYe(body, p =>
        {
            var day = DateTime.Parse((string)body["date"]).Date;
            lock (p.Jobs) return new JsonObject { ["printed"] = p.Jobs.Count(j => j.At.Date == day), ["waiting"] = 0 };
        })));
        router.Map("POST", xy + "queryOrderState", call => XinYe(call, body =>
            jobPrinter.ContainsKey((string)body["orderId"] ?? "") ? Xy(0, "ok", true) : Xy(1005, "未找到订单信息", false)));
        router.Map("POST", xy + "queryPrintersStatus", call => XinYe(call, body =>
            Xy(0, "ok", new JsonArray(body["snlist"].AsArray().Select(s => (JsonNode)(xinYe.ContainsKey((string)s) ? 1 : 0)).ToArray()))));

        router.Map("POST", "/apisc/adddev", call => JiaBo(call, (f, sn) =>
            string.IsNullOrEmpty(sn) || string.IsNullOrEmpty(f["devName"]) ? Jb(1009, "用户添加打印机时，打印机编号或名称不能为空")
            : jiaBo.TryAdd(sn, new Printer { Name = f["devName"] }) ? Jb(1, "添加成功") : Jb(2, "设备已存在")));
        router.Map("POST", "/apisc/editdev", call => JiaBo(call, (f, sn) => OnJiaBo(sn, p => { p.Name = f["devName"]; return Jb(1, "修改成功"); })));
        router.Map("POST", "/apisc/deldev", call => JiaBo(call, (f, sn) => jiaBo.TryRemove(sn, out var _) ? Jb(1, "删除成功") : Jb(-2, "设备不存在")));
        router.Map("POST", "/apisc/setVoiceType", call => JiaBo(call, (f, sn) => OnJiaBo(sn, p => { p.Voice = int.Parse(f["voiceType"] ?? "0"); return Jb(0, "设置成功"); })));
        router.Map("POST", "/apisc/sendVolume", call => JiaBo(call, (f, sn) => OnJiaBo(sn, p => Jb(0, "设置成功"))));
        router.Map("POST", "/apisc/cancelPrint", call => JiaBo(call, (f, sn) => OnJiaBo(sn, p => Jb(1, "取消成功"))));
        router.Map("POST", "/apisc/sendMsg", call => JiaBo(call, (f, sn) => OnJiaBo(sn, p => Jb(0, "打印任务发送成功", Print(p, sn, f["msgDetail"], false, f["msgNo"])))));
        router.Map("POST", "/apisc/templetPrint", call => JiaBo(call, (f, sn) => OnJiaBo(sn, p =>
            Jb(0, "打印任务发送成功", Print(p, sn, f["templetID"] + ":" + f["tData"], false, f["msgNo"])))));
        router.Map("POST", "/apisc/getStatus", call => JiaBo(call, (f, sn) =>
        {
            var status = new JsonObject { ["deviceID"] = sn, ["online"] = jiaBo.ContainsKey(sn) ? 1 : 0, ["status"] = 0 };
            var answer = Jb(1, "查询成功");
            answer["statusList"] = new JsonArray(status);
            return answer;
        }));
        router.Map("GET", "/apisc/queryState", call => JiaBo(call, (f, sn) =>
            jobPrinter.ContainsKey(call.Query["msgNo"] ?? "") ? Jb(0, "打印任务已完成") : Jb(-1, "未找到打印任务")));

        router.Map("POST", "/wx/message", call =>
        {
            var message = JsonNode.Parse(call.Body);
            if (string.IsNullOrEmpty((string)message?["templateNo"]))
                return new Answer(200, new JsonObject { ["Code"] = -10000, ["State"] = false, ["Msg"] = "templateNo is missing" }.ToJsonString());
            lock (messages) messages.Add(message);
            return new Answer(200, new JsonObject { ["Code"] = 0, ["State"] = true, ["Msg"] = "发送成功" }.ToJsonString());
        });
        router.Map("GET", "/wx/message", call =>
        {
            lock (messages) return new Answer(200, new JsonArray(messages.Select(m => m.DeepClone()).ToArray()).ToJsonString());
        });
    }

    /// <summary>Prints at once on an online printer; answers the print's id (the JiaBo msgNo, else a new one).</summary>
    private string Print(Printer printer, string sn, string content, bool label, string id = null)
    {
        id ??= "XY" + DateTime.Now.ToString("yyyyMMddHHmmss") + Interlocked.Increment(ref nextJob);
        lock (printer.Jobs) printer.Jobs.Add((id, DateTime.Now, content, label));
        jobPrinter[id] = sn;
        return id;
    }

    private static Answer XinYe(Call call, Func<JsonNode, JsonObject> handle)
    {
        var body = JsonNode.Parse(call.Body);
        var answer = string.IsNullOrEmpty((string)body?["user"]) || string.IsNullOrEmpty((string)body["sign"])
            ? Xy(-2, "用户未授权", null) : handle(body);
        return new Answer(200, answer.ToJsonString());
    }

    private JsonObject OnXinYe(JsonNode body, Func<Printer, JsonNode> handle) =>
        xinYe.TryGetValue((string)body["sn"] ?? "", out var printer) ? Xy(0, "ok", handle(printer)) : Xy(1002, "打印机未注册", null);

    /// <summary>Several printers in one call: each that fails goes into fail and failMsg as "sn:code".</summary>
    private static JsonObject Batch(IEnumerable<(string Sn, string Name)> items, Func<string, string, string> each)
    {
        JsonArray success = new(), fail = new(), failMsg = new();
        foreach (var (sn, name) in items)
        {
            var code = each(sn, name);
            if (code == null) success.Add(sn);
            else { fail.Add(sn); failMsg.Add(sn + ":" + code); }
        }
        return Xy(0, "ok", new JsonObject { ["success"] = success, ["fail"] = fail, ["failMsg"] = failMsg });
    }

    private static JsonObject Xy(int code, string msg, JsonNode data) =>
        new() { ["code"] = code, ["msg"] = msg, ["data"] = data, ["serverExecutedTime"] = 1 };

    private static Answer JiaBo(Call call, Func<System.Collections.Specialized.NameValueCollection, string, JsonObject> handle)
    {
        var fields = call.Method == "GET" ? call.Query : HttpUtility.ParseQueryString(call.Body);
        var answer = string.IsNullOrEmpty(fields["memberCode"]) || string.IsNullOrEmpty(fields["securityCode"])
            ? Jb(-3, "签名验证失败") : handle(fields, fields["deviceID"] ?? "");
        return new Answer(200, answer.ToJsonString());
    }

    private JsonObject OnJiaBo(string sn, Func<Printer, JsonObject> handle) =>
        jiaBo.TryGetValue(sn, out var printer) ? handle(printer) : Jb(-2, "设备不存在");

    private static JsonObject Jb(int code, string msg, string data = null) => new() { ["code"] = code, ["msg"] = msg, ["data"] = data };
}
