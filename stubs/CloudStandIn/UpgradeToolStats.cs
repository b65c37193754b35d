// The usage-statistics service the upgrade tool (010 HttpHelper.UploadCustInfo) posts its dongle telemetry to: it keeps
// every upload it is sent (POST, a JSON array of CustInfoModel) and lists them back (GET), newest last.
namespace CloudStandIn;

public class UpgradeToolStats : IArea
{
    private readonly List<System.Text.Json.JsonElement> uploads = new();

    public void Register(Router router)
    {
        router.Map("POST", "/Advertissing/api/Common/CustInfoUpload", call =>
        {
            using var document = System.Text.Json.JsonDocument.Parse(call.Body);
            lock (uploads)
                foreach (var model in document.RootElement.EnumerateArray())
                    uploads.Add(model.Clone());
            return new Answer(200, "{\"code\":0,\"msg\":\"ok\"}");
        });
        router.Map("GET", "/Advertissing/api/Common/CustInfoUpload", call =>
        {
            lock (uploads)
                return new Answer(200, System.Text.Json.JsonSerializer.Serialize(uploads));
        });
    }
}
