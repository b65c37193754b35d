/*
 * Stamps printer requests with fixed credentials, a timestamp and a signature: SHA-1 for
 * PrinterBase requests, MD5 for RestRequestJb requests.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
namespace JalviNo.Dinner.Store.Services.Business.Common
{
    public class PrinterConfig
	{
		public static readonly string USER_NAME = "printer-user@mail.example";
		public static readonly string USER_KEY = "YOUR_USER_KEY";
		/// <summary>
		/// Not readonly, unlike the other credentials, so any code can change it at run time.
		/// </summary>
		public static string OK_PRINTER_SN = "XXXXXXXXXXXXXX";
		public static readonly string Member_Code = "YOUR_MEMBER_CODE";
		public static readonly string API_Key = "YOUR_API_KEY";
		public static void CreateRequestHeader(PrinterBase request)
		{
			request.User = PrinterConfig.USER_NAME;
			// The fixed tick offset is removed, then dividing by 10,000,000 ticks per second gives
			// whole seconds, which the signature below also includes.
			request.Timestamp = ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L).ToString();
			request.Sign = HashSignUtil.sign(request.User + PrinterConfig.USER_KEY + request.Timestamp);
			request.Debug = "0";
		}
		public static void createRequestSecurityData(RestRequestJb request, string expend = "", bool isPrint = false)
		{
			request.MemberCode = PrinterConfig.Member_Code;
			// The same difference divided by 10,000 gives milliseconds.
			request.ReqTime = (DateTime.Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000L;
			// Placement of expend changes the digest: with expend "A" and ReqTime 5, a print
			// request hashes Member_Code+"A"+"5"+API_Key, any other hashes
			// Member_Code+"5"+API_Key+"A".
			if (isPrint)
			{
				request.SecurityCode = PrinterConfig.MD5POSCOM(PrinterConfig.Member_Code + expend + request.ReqTime.ToString() + PrinterConfig.API_Key);
			}
			else
			{
				request.SecurityCode = PrinterConfig.MD5POSCOM(PrinterConfig.Member_Code + request.ReqTime.ToString() + PrinterConfig.API_Key + expend);
			}
		}
		public static string MD5POSCOM(string stringToHash)
		{
			MD5CryptoServiceProvider mD5CryptoServiceProvider = new MD5CryptoServiceProvider();
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(stringToHash);
			byte[] array = mD5CryptoServiceProvider.ComputeHash(bytes);
			StringBuilder stringBuilder = new StringBuilder();
			byte[] array2 = array;
			for (int i = 0; i < array2.Length; i++)
			{
				byte b2 = array2[i];
				stringBuilder.Append(b2.ToString("x2").ToLower());
			}
			return stringBuilder.ToString();
		}
	}
}
