using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Services.Common
{
    /// <summary>
    /// GETs JSON from one of the platform's APIs (Api.Platform: ServerSetting.PlatformServer).
    /// </summary>
    public static class ApiHelper
    {
        public static T Get<T>(Api api, string relativeUrl)
        {
            int httpCode;
            var json = HttpHelper.GetHttpResponse(ServerSetting.PlatformServer + relativeUrl, out httpCode);
            return httpCode == 200 ? JsonConvert.DeserializeObject<T>(json) : default(T);
        }
    }
}
