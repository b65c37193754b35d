using System;
using System.IO;
using System.Net;
using System.Text;
using JalviNo.Dinner.WCT3.ClientService;
using Newtonsoft.Json;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare.Utility
{
    /// <summary>
    /// Calls a service of the sq10 web API: posts the contract's full name, the method and its arguments as JSON.
    /// </summary>
    public static class SQ10Post
    {
        /// <summary>
        /// The web API's answer, null when it does not answer within the timeout (milliseconds).
        /// </summary>
        public static string PostData(string interfaceName, string method, object args, int timeout, string url)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = timeout;
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new { Interface = interfaceName, Method = method, Args = args }));
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (Exception ex)
            {
                ClientLogger.Error("商旗10 WebApi " + url + " " + method, ex);
                return null;
            }
        }
    }
}
