/*
 * Sends a JSON body by HTTP POST and returns the reply text, and builds a usage record from the
 * lock values held in Global and posts it. UploadCustInfo reads the Global fields and the
 * webVersion and CustInfoUploadUrl settings, fills one CustInfoModel, serializes a one-item list
 * and hands the text to HttpPost. HttpPost turns any failure inside its try block into an empty
 * string. UploadCustInfo logs any exception through ProtectorUtil.Log and returns true in every
 * case.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace EVMETOR.UpgradeTool.Common
{
    public static class HttpHelper
    {
        /// <summary>
        /// Post请求
        /// </summary>
        /// <param name="posturl"></param>
        /// <param name="postData"></param>
        /// <returns></returns>
        public static string HttpPost(string posturl, string postData)
        {
            Stream outstream = null;
            Stream instream = null;
            StreamReader sr = null;
            HttpWebResponse response = null;
            HttpWebRequest request = null;
            // The same UTF-8 encoding is used to write the request bytes and to decode the reply,
            // so a reply in another charset is still read as UTF-8.
            Encoding encoding = Encoding.GetEncoding("utf-8");
            // Converted before the request is built so that ContentLength can be set from the byte
            // count, not the character count; for example "中" is one char but three UTF-8 bytes.
            byte[] data = encoding.GetBytes(postData);
            // 准备请求...
            try
            {
                // 设置参数
                request = WebRequest.Create(posturl) as HttpWebRequest;
                // A new cookie container for each call keeps cookies the server sets across
                // redirects of this one request, but nothing carries over to the next call.
                CookieContainer cookieContainer = new CookieContainer();
                request.CookieContainer = cookieContainer;
                request.AllowAutoRedirect = true;
                request.Method = "POST";
                request.ContentType = "application/json";
                // This must equal the number of bytes written below, or the request fails.
                request.ContentLength = data.Length;
                outstream = request.GetRequestStream();
                outstream.Write(data, 0, data.Length);
                outstream.Close();
                //发送请求并获取相应回应数据
                response = request.GetResponse() as HttpWebResponse;
                //直到request.GetResponse()程序才开始向目标网页发送Post请求
                instream = response.GetResponseStream();
                // Reads the reply with the same UTF-8 encoding used for the request body.
                sr = new StreamReader(instream, encoding);
                //返回结果网页（html）代码
                string content = sr.ReadToEnd();
                return content;
            }
            catch (Exception)
            {
                // Network errors, bad URLs and non-success HTTP statuses all end here, because
                // GetResponse throws WebException for those statuses. A caller therefore cannot
                // tell a failure from an empty reply.
                return string.Empty;
            }
            finally
            {
                // The answer holds its connection until it is closed; a host allows only a few at once.
                sr?.Close();
                response?.Close();
            }
        }


        /// <summary>
        /// Returns true whether the upload was sent, skipped or failed, so its result carries no
        /// information.
        /// </summary>
        public static bool UploadCustInfo()
        {
            try
            {
                // Skips the upload when the lock number is empty, not exactly 8 characters long,
                // or all zeros. For example, "1234567" has seven characters and is skipped.
                if (string.IsNullOrEmpty(Global.LockNo) || Global.LockNo.Length != 8 || Global.LockNo == "00000000") return true;
                string version = System.Configuration.ConfigurationManager.AppSettings["webVersion"];
                // When webVersion contains a space, only the second word is kept, so "V5 1.2.3"
                // becomes "1.2.3". A single word is used whole.
                if (version.Split(' ').Length > 1)
                {
                    version = version.Split(' ')[1];
                }
                List<CustInfoModel> models = new List<CustInfoModel>();
                CustInfoModel model = new CustInfoModel();
                model.upload_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                model.branchno = "0000";
                model.dog_id = Global.LockNo;
                model.func_id = "upgrade";
                model.func_name = "升级";
                model.hit_count = 1;
                model.oper_date = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                model.oper_id = "0000";
                model.product_id = "isshsk9";
                model.version = version;
                model.memo1 = string.Format("锁号：{0} 进行了升级版本：{1}", Global.LockNo, version);
                model.lock_agent = Global.Agent;
                model.lock_customer = Global.UserName;
                model.lock_purchasedate = Global.PurchaseDate;
                model.lock_registerdate = Global.RegisteredDate;
                model.lock_regnum = Global.UserCount;
                model.lock_serialno = Global.SeriesNum;
                model.lock_state = Global.LockState;
                models.Add(model);

                // Falls back to a built-in address when the CustInfoUploadUrl setting is absent.
                string url = System.Configuration.ConfigurationManager.AppSettings["CustInfoUploadUrl"] ?? "https://stats.vendor.example/Advertissing/api/Common/CustInfoUpload";
                JavaScriptSerializer serializer = new JavaScriptSerializer();
                // Because the list holds only this model, the payload is a JSON array with one
                // object. The reply in res is not inspected.
                var res = HttpPost(url, serializer.Serialize(models));
            }
            catch (Exception e)
            {
                ProtectorUtil.Log("UploadCustInfo:" + e.ToString());
            }
            return true;
        }
    }

    /// <summary>
    /// The property names become the JSON field names written by JavaScriptSerializer, so renaming
    /// one changes the data sent. memo2 and ip are not set by UploadCustInfo and serialize as null.
    /// </summary>
    public class CustInfoModel
    {
        public string dog_id { get; set; }

        public string product_id { get; set; }

        public string func_id { get; set; }

        public string func_name { get; set; }

        public int hit_count { get; set; }

        public string memo1 { get; set; }

        public string memo2 { get; set; }

        public string oper_id { get; set; }

        public string oper_date { get; set; }

        public string upload_date { get; set; }

        public string version { get; set; }

        public string ip { get; set; }

        public string branchno { get; set; }

        public string lock_serialno { get; set; }

        public string lock_state { get; set; }

        public string lock_customer { get; set; }

        public string lock_regnum { get; set; }

        public string lock_agent { get; set; }

        public string lock_registerdate { get; set; }

        public string lock_purchasedate { get; set; }
    }
}
