using System;
using Newtonsoft.Json;

namespace JalviNo.Dinner.Store.Services.Common
{
    /// <summary>
    /// 思迅pay: refunds of orders paid through it, posted as JSON to ServerSetting.EvmetorPayServer.
    /// </summary>
    public static class EvmetorJsPayHelp
    {
        public static EvmetorPayAPIResult Refund(EvmetorPayForJsPay pay)
        {
            try
            {
                return JsonConvert.DeserializeObject<EvmetorPayAPIResult>(HttpHelper.HttpPostJSON(ServerSetting.EvmetorPayServer + "refund", JsonConvert.SerializeObject(pay)));
            }
            catch (Exception ex)
            {
                return new EvmetorPayAPIResult { State = false, Msg = ex.Message };
            }
        }
    }

    public class EvmetorPayAPIResult
    {
        public bool State { get; set; }
        public string Msg { get; set; }
    }

    /// <summary>A setting of the tenant (Settings: Code, Value)</summary>
    public class EvmetorPayInfo
    {
        public string Code { get; set; }
        public string Value { get; set; }
    }

    public class EvmetorPayForJsPay
    {
        public string sub_mch_id { get; set; }
        public string body { get; set; }
        public string out_trade_no { get; set; }
        public string out_request_trade_no { get; set; }
        public string total_fee { get; set; }
        public string sub_appid { get; set; }
        public string payc_ver { get; set; }
        public string app_ver { get; set; }
        public string app_name { get; set; }
        public string softdog_id { get; set; }
        public string branch_no { get; set; }
        public string branch_name { get; set; }
        public string evmetor_posid { get; set; }
        public string evmetor_oper_id { get; set; }
        public string evmetor_oper_name { get; set; }
        public string trade_time { get; set; }
    }
}
