using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using System;
using System.Net;
using System.Text;

namespace JalviNo.Dinner.MobileShop.ClientMiddleware
{
    /// <summary>HTTP calls to the cloud. Each answers the response body, or "" when the call failed.</summary>
    public static class APIUtil
    {
        public static string GetRequest(string url) => Send(url, null);

        public static string PostRequest(string url, string json) => Send(url, json);

        private static string Send(string url, string json)
        {
            try
            {
                using (var client = new WebClient { Encoding = Encoding.UTF8 })
                {
                    if (json == null)
                    {
                        return client.DownloadString(url);
                    }
                    client.Headers[HttpRequestHeader.ContentType] = "application/json; charset=utf-8";
                    return client.UploadString(url, json);
                }
            }
            catch (Exception ex)
            {
                ClientLogger.Info("APIUtil " + url, ex);
                return "";
            }
        }
    }
}
