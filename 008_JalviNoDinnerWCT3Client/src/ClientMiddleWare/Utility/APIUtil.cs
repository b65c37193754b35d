using System;
using System.IO;
using System.Net;
using System.Text;
using JalviNo.Dinner.WCT3.ClientService;
using JALVINO.Client;
using Newtonsoft.Json;

namespace JalviNo.Dinner.WCT3.ClientMiddleWare.Utility
{
    /// <summary>
    /// The WCT3 cloud: sign-in on the user platform (ClientContext.WebUrl), the token, the shop's server address,
    /// dongle number and guide mode on the WCT3 API (ClientContext.APIUrl). Answers are APIResult JSON.
    /// </summary>
    public class APIUtil
    {
        public static readonly APIUtil Instance = new APIUtil();

        /// <summary>
        /// Signs in with the WCT3 account; null when the cloud does not answer.
        /// </summary>
        public APIResult<LoginInfo> UserLogin(string phone, string pwd)
        {
            return Post<APIResult<LoginInfo>>(ClientContext.Current.WebUrl + "api/user/login",
                new { PhoneNo = phone, Password = pwd, ProductCode = ClientContext.Current.UserPaltformProductCode });
        }

        /// <summary>
        /// Asks for the token with JalviNoContext.Permission; true when the cloud granted one.
        /// </summary>
        public bool CheckToken()
        {
            APIResult result = Post<APIResult>(ClientContext.Current.APIUrl + "api/token", JalviNoContext.Permission);
            JalviNoContext.Token = result != null && result.State ? Convert.ToString(result.Data) : null;
            return !string.IsNullOrEmpty(JalviNoContext.Token);
        }

        public APIResult SaveServerAddress(string shopId, string url)
        {
            return Post<APIResult>(ClientContext.Current.APIUrl + "api/shop/serveraddress", new { ShopId = shopId, Url = url });
        }

        public APIResult SaveDogLockNo(string shopId, string lockNo)
        {
            return Post<APIResult>(ClientContext.Current.APIUrl + "api/shop/locknumber", new { ShopId = shopId, LockNo = lockNo });
        }

        /// <summary>
        /// Data is null while the shop has not closed the first-use guide.
        /// </summary>
        public APIResult GetGuideMode(string shopId)
        {
            return Post<APIResult>(ClientContext.Current.APIUrl + "api/shop/guidemode", new { ShopId = shopId });
        }

        /// <summary>
        /// The shop closes the first-use guide for good.
        /// </summary>
        public APIResult CloseGuideMode(string shopId)
        {
            return Post<APIResult>(ClientContext.Current.APIUrl + "api/shop/guidemode/close", new { ShopId = shopId });
        }

        T Post<T>(string url, object args) where T : class
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json";
                request.Timeout = 30000;
                if (!string.IsNullOrEmpty(JalviNoContext.Token))
                    request.Headers["Authorization"] = "Bearer " + JalviNoContext.Token;
                byte[] body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(args));
                using (Stream stream = request.GetRequestStream())
                    stream.Write(body, 0, body.Length);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return JsonConvert.DeserializeObject<T>(reader.ReadToEnd());
            }
            catch (Exception ex)
            {
                ClientLogger.Error("微餐厅云 " + url, ex);
                return null;
            }
        }
    }
}
