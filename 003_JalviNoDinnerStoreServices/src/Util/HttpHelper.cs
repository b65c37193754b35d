/*
 * Sends HTTP GET, POST and PUT requests and returns each response body decoded as UTF-8. Every
 * call creates and disposes its own HttpClient and adds any caller headers to it. A positive
 * timeout is applied in seconds. The synchronous methods block on the async calls with .Result,
 * and HttpPostJSONAsync also blocks and returns a plain string. Only HttpPost, and HttpPostJSON
 * through it, adds signature headers built from a millisecond timestamp, a fresh nonce and a fixed
 * data string. GetError maps printer-service error codes to messages.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Linq;

namespace JalviNo.Dinner.Store.Services.Util
{
	public class HttpHelper
	{
		public HttpHelper()
		{
			// SecurityProtocol is process-wide, so creating any instance replaces every previously
			// enabled protocol with TLS 1.2 alone.
			System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls12;
		}

		/// <summary>
		/// get请求
		/// </summary>
		/// <param name="url"></param>
		/// <param name="headers"></param>
		/// <returns></returns>
		public string HttpGet(string url, Dictionary<string, string> headers = null, int timeout = 0)
		{
			using (var client = new HttpClient())
			{
				if (headers != null)
				{
					foreach (var item in headers)
					{
						// DefaultRequestHeaders.Add validates header names, so a content header
						// such as Content-Type passed in headers throws.
						client.DefaultRequestHeaders.Add(item.Key, item.Value);
					}
				}
				if (timeout > 0)
				{
					// The timeout is in whole seconds, for example 30 gives a 30-second limit.
					// Zero or less keeps HttpClient's default of 100 seconds.
					client.Timeout = new TimeSpan(0, 0, timeout);
				}

				// GetByteArrayAsync throws on a non-success status, so an error body is never
				// returned as text. Blocking with .Result wraps such failures in
				// AggregateException.
				var resultBytes = client.GetByteArrayAsync(url).Result;
				return System.Text.Encoding.UTF8.GetString(resultBytes);
			}
		}

		public async Task<string> HttpGetAsync(string url, Dictionary<string, string> headers = null, int timeout = 0)
		{
			using (var client = new HttpClient())
			{
				if (headers != null)
				{
					foreach (var item in headers)
					{
						client.DefaultRequestHeaders.Add(item.Key, item.Value);
					}
				}
				if (timeout > 0)
				{
					client.Timeout = new TimeSpan(0, 0, timeout);
				}
				var resultBytes = await client.GetByteArrayAsync(url);
				return System.Text.Encoding.UTF8.GetString(resultBytes);
			}
		}


		/// <summary>
		/// 普通 同步 post请求
		/// </summary>
		/// <param name="url"></param>
		/// <param name="postData"></param>
		/// <param name="headers"></param>
		/// <param name="contentType"></param>
		/// <param name="timeout"></param>
		/// <param name="encoding"></param>
		/// <returns></returns>
		public string HttpPost(string url, string postData, Dictionary<string, string> headers = null, string contentType = null, int timeout = 0, Encoding encoding = null)
		{
			using (var client = new HttpClient())
			{
				if (headers != null)
				{
					foreach (var item in headers)
					{
						client.DefaultRequestHeaders.Add(item.Key, item.Value);
					}
				}
				// The signature headers are added after the caller's headers. The async POST, PUT
				// and GET methods never add them.
				SetSignatureHeader(client, "20211231");
				if (timeout > 0)
				{
					client.Timeout = new TimeSpan(0, 0, timeout);
				}
				// A null body is sent as empty text, and the request encoding defaults to UTF-8.
				// The response is decoded as UTF-8 whatever encoding the request used.
				using (var content = new StringContent(postData ?? "", encoding ?? Encoding.UTF8))
				{
					if (contentType != null)
						content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
					using (HttpResponseMessage responseMessage = client.PostAsync(url, content).Result)
					{
						// PostAsync does not throw on error statuses, so an error body is returned
						// like any other response.
						var resultBytes = responseMessage.Content.ReadAsByteArrayAsync().Result;
						return Encoding.UTF8.GetString(resultBytes);
					}
				}
			}
		}

		/// <summary>
		/// 普通 异步 post请求
		/// </summary>
		/// <param name="url"></param>
		/// <param name="postData"></param>
		/// <param name="headers"></param>
		/// <param name="contentType"></param>
		/// <param name="timeout"></param>
		/// <param name="encoding"></param>
		/// <returns></returns>
		public async Task<string> HttpPostAsync(string url, string postData, Dictionary<string, string> headers = null, string contentType = null, int timeout = 0, Encoding encoding = null)
		{
			using (var client = new HttpClient())
			{
				if (headers != null)
				{
					foreach (var item in headers)
					{
						client.DefaultRequestHeaders.Add(item.Key, item.Value);
					}
				}
				if (timeout > 0)
				{
					client.Timeout = new TimeSpan(0, 0, timeout);
				}
				using (var content = new StringContent(postData ?? "", encoding ?? Encoding.UTF8))
				{
					if (contentType != null)
						content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
					using (var responseMessage = await client.PostAsync(url, content))
					{
						var resultBytes = await responseMessage.Content.ReadAsByteArrayAsync();
						return Encoding.UTF8.GetString(resultBytes);
					}
				}
			}
		}
		/// <summary>
		/// json请求
		/// </summary>
		/// <param name="url"></param>
		/// <param name="postData"></param>
		/// <param name="headers"></param>
		/// <param name="timeout"></param>
		/// <param name="encoding"></param>
		/// <returns></returns>
		public string HttpPostJSON(string url, string postData, Dictionary<string, string> headers = null, int timeout = 0, Encoding encoding = null)
		{
			// This delegates to HttpPost, so JSON requests sent here also carry the signature
			// headers.
			return HttpPost(url, postData, headers, "application/json", timeout, encoding);
		}

		/// <summary>
		/// json异步请求
		/// </summary>
		/// <param name="url"></param>
		/// <param name="postData"></param>
		/// <param name="headers"></param>
		/// <param name="timeout"></param>
		/// <param name="encoding"></param>
		/// <returns></returns>
		public string HttpPostJSONAsync(string url, string postData, Dictionary<string, string> headers = null, int timeout = 0, Encoding encoding = null)
		{
			// This blocks on HttpPostAsync, so unlike HttpPostJSON it sends no signature headers.
			// Failures surface wrapped in AggregateException.
			return HttpPostAsync(url, postData, headers, "application/json", timeout, encoding).Result;
		}

		/// <summary>
		/// put异步请求
		/// </summary>
		/// <param name="url"></param>
		/// <param name="putData"></param>
		/// <param name="headers"></param>
		/// <param name="contentType"></param>
		/// <param name="timeout"></param>
		/// <param name="encoding"></param>
		/// <returns></returns>
		public async Task<string> HttpPutAsync(string url, string putData, Dictionary<string, string> headers = null, string contentType = null, int timeout = 0, Encoding encoding = null)
		{
			using (var client = new HttpClient())
			{
				if (headers != null)
				{
					foreach (var item in headers)
					{
						client.DefaultRequestHeaders.Add(item.Key, item.Value);
					}
				}
				if (timeout > 0)
				{
					client.Timeout = new TimeSpan(0, 0, timeout);
				}
				using (var content = new StringContent(putData ?? "", encoding ?? Encoding.UTF8))
				{
					if (contentType != null)
						content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue(contentType);
					// As with POST, an error status does not throw, and its body comes back as
					// text.
					using (var responseMessage = await client.PutAsync(url, content))
					{
						var resultBytes = await responseMessage.Content.ReadAsByteArrayAsync();
						return Encoding.UTF8.GetString(resultBytes);
					}
				}
			}
		}

		/// <summary>
		/// 获取报错
		/// </summary>
		/// <param name="errorcode"></param>
		/// <returns></returns>
		public string GetError(string errorcode)
		{
			var res = "";
			// Codes match only as exact strings. An unknown code, or null, returns an empty
			// string, and several messages end with a tab character.
			switch (errorcode)
			{
				case "1001":
					res = "打印机编号和用户不匹配";
					break;
				case "1002":
					res = "打印机未注册\t";
					break;
				case "1003":
					res = "打印机不在线\t";
					break;
				case "1004":
					res = "添加订单失败\t";
					break;
				case "1005":
					res = "未找到订单信息";
					break;
				case "1006":
					res = "订单日期格式或大小不正确\t";
					break;
				case "1007":
					res = "打印内容不能超过12K\t";
					break;
				case "1008":
					res = "用户修改打印机记录失败\t";
					break;
				case "1009":
					res = "用户添加打印机时，打印机编号或名称不能为空\t";
					break;
				case "1010":
					res = "打印机设备编号无效\t";
					break;
				case "1011":
					res = "打印机已存在，若当前开放平台无法查询到打印机信息，请联系售后技术支持人员核实\t";
					break;
				case "1012":
					res = "添加打印设备失败，请稍后再试或联系售后技术支持人员\t";
					break;
				case "8000":
					res = "未知异常，请稍后再试或联系售后技术支持人员\t";
					break;
				default:
					break;
			}
			return res;
		}

		/// <summary>
		/// 获取Unix时间戳
		/// </summary>
		/// <param name="dateTime"></param>
		/// <returns></returns>
		private long GetTimeStamp(DateTime dateTime)
		{
			// Counts milliseconds from the Unix epoch without converting time zones. Because the
			// caller passes DateTime.Now, the value is shifted by the local offset.
			return Convert.ToInt64((dateTime - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Unspecified)).TotalMilliseconds);
		}

		private void SetSignatureHeader(HttpClient client, string data)
		{
			var pkv = "20130618";
			var timestamp = GetTimeStamp(DateTime.Now).ToString();
			var nonce = Guid.NewGuid().ToString();
			SetSignatureHeader(client, pkv, timestamp, nonce, data);
		}

		private static void SetSignatureHeader(HttpClient client, string pkv, string timestamp, string nonce, string data)
		{
			var key = new
			{
				Modn = "258A46C981A4387967FC27B5A79D64F909882DEE2BAF5FC45C688B3175C431E9A4648DBF24927107AE8A0DD69748E1731BF9A1ED1E6B00558E9C04FA313D0C3D",
				PublicKey = "2EE0493361D3DA25A2B8EEA39F5569A5217BFBF14D71780A37B7024C27AA37832D84135CE11ECD31",
			};

			// The three values are sorted with the default string comparer and joined, so the
			// signed text does not depend on argument order. It is URL-escaped and then passed to
			// RsaCryptoHelper.EncryptString with the embedded key values.
			var arr = new[] { nonce, timestamp, data }.OrderBy(z => z).ToArray();
			var str = string.Join("", arr);
			var signature = Middleware.RsaCryptoHelper.EncryptString(key.Modn, key.PublicKey, Uri.EscapeDataString(str));
			// The timestamp and nonce are sent as plain headers, with the same values that went
			// into the signature.
			client.DefaultRequestHeaders.Add("pkv", pkv);
			client.DefaultRequestHeaders.Add("timestamp", timestamp);
			client.DefaultRequestHeaders.Add("nonce", nonce);
			client.DefaultRequestHeaders.Add("signature", signature);
		}

	}
}
