using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JalviNo.Dinner.Store.Services.Common
{
    /// <summary>
    /// Plain HTTP calls of the cloud printers and APIs, without the signature headers of Util.HttpHelper.
    /// </summary>
    public static class HttpHelper
    {
        /// <summary>
        /// POSTs a JSON body (UTF-8) and returns the answer's text.
        /// </summary>
        public static string HttpPostJSON(string url, string json)
        {
            using (var client = new HttpClient())
            using (var content = new StringContent(json ?? "", Encoding.UTF8, "application/json"))
                return client.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>
        /// POSTs the fields of a JSON object as a form (name=value joined by &amp;; the callers escape the values that
        /// need it) and returns the answer's text.
        /// </summary>
        public static string JbHttpPostJsonByForm(string url, string json, Dictionary<string, string> headers = null, int timeout = 0, Encoding encoding = null)
        {
            var fields = JObject.Parse(json).Properties().Select(p => p.Name + "=" + (p.Value.Type == JTokenType.Null ? "" : p.Value.ToString()));
            using (var client = new HttpClient())
            {
                if (headers != null)
                    foreach (var item in headers)
                        client.DefaultRequestHeaders.Add(item.Key, item.Value);
                if (timeout > 0)
                    client.Timeout = TimeSpan.FromSeconds(timeout);
                using (var content = new StringContent(string.Join("&", fields), encoding ?? Encoding.UTF8, "application/x-www-form-urlencoded"))
                    return client.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result;
            }
        }

        /// <summary>
        /// GETs a URL; httpCode is the answer's status.
        /// </summary>
        public static string GetHttpResponse(string url, out int httpCode)
        {
            using (var client = new HttpClient())
            using (var response = client.GetAsync(url).Result)
            {
                httpCode = (int)response.StatusCode;
                return response.Content.ReadAsStringAsync().Result;
            }
        }

        public static async Task<string> PostByJson(string url, object obj, Dictionary<string, string> headers)
        {
            using (var client = new HttpClient())
            {
                if (headers != null)
                    foreach (var item in headers)
                        client.DefaultRequestHeaders.Add(item.Key, item.Value);
                using (var content = new StringContent(JsonConvert.SerializeObject(obj), Encoding.UTF8, "application/json"))
                using (var response = await client.PostAsync(url, content))
                    return await response.Content.ReadAsStringAsync();
            }
        }

        public static async Task<T> PostByJson<T>(string url, object obj, Dictionary<string, string> headers)
        {
            return JsonConvert.DeserializeObject<T>(await PostByJson(url, obj, headers));
        }
    }
}
