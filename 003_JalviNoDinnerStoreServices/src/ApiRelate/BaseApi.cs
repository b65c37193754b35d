/*
 * Gives derived API classes protected helpers that post a JSON body with custom headers through
 * HttpHelper, returning either the raw response string or a typed result.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using JalviNo.Dinner.Store.Services.Common;
namespace JalviNo.Dinner.Store.Services.ApiRelate
{
    public class BaseApi
    {
		protected static async Task<string> PostByJson(string url, dynamic obj, Dictionary<string, string> headers)
		{
			string s = await HttpHelper.PostByJson(url, obj, headers);
			return s;
		}
		protected static async Task<T> PostByJson<T>(string url, dynamic obj, Dictionary<string, string> headers)
		{
			T t = await HttpHelper.PostByJson<T>(url, obj, headers);
			return t;
		}
	}
}
