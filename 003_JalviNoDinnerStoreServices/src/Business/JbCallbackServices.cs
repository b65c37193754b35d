/*
 * Handles the binding of merchant staff to a restaurant store, and pushes template notifications
 * for orders and printer status through a message server. Binding rows live in
 * yunx_store_bind_oper and are read through GetBindOperList, which caches the whole table under
 * "BindOperCache". Every method that inserts or deletes a binding removes that key, so the next
 * read reloads the table from the database. The printer status callback and the new-order push
 * look up the operators bound to a tenant and branch, build one WxMessageTemplate per operator and
 * send them concurrently through SendCloudMessageAsync. The binding and callback methods return
 * the instance field respone, so its State, Msg and Data carry over between calls on the same
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Dapper;
using Dapper.Contrib.Extensions;
using JalviNo.Dinner.Store.Middleware.Business;
using Newtonsoft.Json;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Request;
using JalviNo.Dinner.Store.Services.Common;
using Serilog;
using JalviNo.Kernel;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// 门店-餐饮-绑定商家回调
    /// </summary>
    public class JbCallbackServices : BaseService, ICallbackServices_Jb
    {
        /// <summary>
        /// Shared result object returned by the binding, callback and push methods. Each call
        /// overwrites only the State, Msg or Data it assigns, so any field a call leaves alone
        /// keeps the value set by an earlier call on this instance.
        /// </summary>
        private APIResult respone = new APIResult();
        /// <summary>
        /// Read once when the instance is created. Both SendCloudMessage and SendCloudMessageAsync
        /// post to this address.
        /// </summary>
        string Message_Server = ServerSetting.MessageServer;
        /// <summary>
        /// 登陆跳转通道服务
        /// </summary>
        public JbCallbackServices()
        {
            // Default success result. OperBindAgain, the success path of BindCallBack and the push
            // methods return it unchanged unless an earlier call altered it.
            respone.State = true;
            respone.Msg = "操作成功";

        }

        /// <summary>
        /// 查询账号绑定状态
        /// </summary>
        /// <param name="openId">oppenId</param>
        /// <param name="tenantId">企业号</param>
        /// <param name="branchId">门店号</param>
        /// <returns></returns>
        public APIResult GetBindOperStatus(string openId, string tenantId, string branchId)
        {
            try
            {
                // Passing select 1 returns every cached binding across all tenants and branches,
                // so an openId bound at another store is still found. long.Parse throws
                // FormatException on a non-numeric tenant or branch id, and the catch turns that
                // into State false.
                List<YunxStoreBindOper> devData = GetBindOperList(long.Parse(tenantId), long.Parse(branchId), 1);
                // Status 0 means the openId has no binding anywhere in the table.
                if (devData.FindIndex(s => s.openId == openId) == -1)
                {
                    respone.State = true;
                    respone.Msg = "账号未绑定";
                    respone.Data = new
                    {
                        Status = 0
                    };
                    return respone;
                }
                // Status 1 means a binding exists for this exact tenant and branch. The ids are
                // compared as text, so a branchId of "007" does not match a stored branch of 7.
                if (devData.Where(s => s.openId == openId && s.TenantId.ToString() == tenantId && s.BranchId.ToString() == branchId).Count() > 0)
                {
                    respone.State = true;
                    respone.Msg = "账号已绑定，请勿重复操作";
                    respone.Data = new
                    {
                        Status = 1
                    };
                    return respone;
                }
                // Reached only when the openId is bound but not at this tenant and branch. Data
                // carries the sxid of the first binding at a different branch, and State is not
                // assigned on this path.
                var data = devData.Where(s => s.openId == openId && s.BranchId.ToString() != branchId).FirstOrDefault();
                respone.Msg = "账号已绑定,但未在当前门店绑定过";
                respone.Data = new
                {
                    Status = 2,
                    sxid = data.sxid
                };
                return respone;
            }
            catch (Exception ex)
            {
                Log.Error("查询账号绑定状态", ex);
                respone.State = false;
                respone.Msg = "绑定状态异常" + ex.Message;
                return respone;
            }
        }

        /// <summary>
        /// 账号解绑
        /// </summary>
        /// <param name="openId">oppenId</param>
        /// <param name="tenantId">tenantId</param>
        /// <param name="branchId">branchId</param>
        /// <returns></returns>
        public APIResult OperUnbind(string openId, string tenantId, string branchId)
        {
            try
            {
                // Passing select 0 limits the list to this tenant and branch, so only a binding at
                // this store can be removed.
                List<YunxStoreBindOper> devData = GetBindOperList(long.Parse(tenantId), long.Parse(branchId), 0);
                // Only the first row matching the openId is deleted; any further rows for the same
                // openId at this store remain.
                var data = devData.Where(s => s.openId == openId).FirstOrDefault();
                if (data != null)
                {
                    // Dapper.Contrib deletes by the entity's key, so the row is matched by its key
                    // property rather than by openId.
                    db_local.Delete<YunxStoreBindOper>(data);
                    respone.Msg = "账号解绑成功";
                    return respone;
                }
                // When no binding is found at this store, no row changes and State is set to
                // false.
                respone.State = false;
                respone.Msg = "账号解绑失败";

                return respone;
            }
            catch (Exception ex)
            {
                Log.Error("账号解绑异常{@OpenId}", openId, ex.InnerException);
                respone.State = false;
                respone.Msg = "账号解绑异常" + ex.Message;
                return respone;
            }
            finally
            {
                // Runs after success, failure and exception alike, so the next GetBindOperList
                // call reloads the bindings from the database.
                ComponentCache.Instance.Remove("BindOperCache");
            }
        }

        /// <summary>
        /// 账号绑定sxid
        /// </summary>
        /// <param name="tenantId">企业号</param>
        /// <param name="branchId">门店号</param>
        /// <param name="openid">openid</param>
        /// <param name="OperId">微餐厅序列</param>
        /// <returns></returns>
        public APIResult OperBindAgain(string tenantId, string branchId, string openid, string OperId)
        {
            try
            {
                // No existence check is made here, unlike BindCallBack. The ids are parsed to
                // long, and a non-numeric value throws into the catch.
                YunxStoreBindOper oper = new YunxStoreBindOper()
                {
                    sxid = OperId,
                    BranchId = long.Parse(branchId),
                    TenantId = long.Parse(tenantId),
                    openId = openid,
                };
                db_local.Insert(oper);
                return respone;
            }
            catch (Exception ex)
            {
                Log.Error("账号绑定sxid", ex);
                respone.State = false;
                respone.Msg = "绑定异常" + ex.Message;
                return respone;
            }
            finally
            {
                // Clears the binding cache whether or not the insert succeeded, so later reads
                // reflect the table as it is.
                ComponentCache.Instance.Remove("BindOperCache");
            }

        }
        /// <summary>
        /// 账号绑定回调
        /// </summary>
        /// <param name="sxid">微餐厅序列</param>
        /// <returns></returns>
        public APIResult BindCallBack(string sxid, string tenantId, string branchId, string openid)
        {
            try
            {
                Log.Information("微餐厅员工绑定回调{Sxid}{TenantId}{BranchId}{Openid}", sxid, tenantId, branchId, openid);
                JalviNo.Kernel.Logger.Info(sxid + tenantId + branchId + openid);
                // Reads the table directly rather than through GetBindOperList, so the duplicate
                // check does not depend on the cached list.
                List<YunxStoreBindOper> devData = db_local.Query<YunxStoreBindOper>($@"select * From yunx_store_bind_oper ").ToList();

                // A row counts as a duplicate when tenant, branch and sxid all match; openid is
                // not compared. For example, with a stored row of tenant 1, branch 2 and sxid
                // "S9", a callback with "1", "2" and "S9" takes the already-bound path, whatever
                // openid it carries.
                var data = devData.Where(s => s.TenantId.ToString() == tenantId && s.BranchId.ToString() == branchId && s.sxid.ToString() == sxid).ToList();
                Log.Information("微餐厅员工绑定回调{@Oper}", data);
                JalviNo.Kernel.Logger.Info(JsonConvert.SerializeObject(data));
                if (data.Count == 0)
                {
                    //添加员工绑定信息
                    ComponentCache.Instance.Remove("BindOperCache");
                    // The cache key is removed just before this insert and again in finally. A
                    // non-numeric tenant or branch id throws here, and the exception is reported
                    // through the catch.
                    YunxStoreBindOper oper = new YunxStoreBindOper()
                    {
                        sxid = sxid,
                        BranchId = long.Parse(branchId),
                        TenantId = long.Parse(tenantId),
                        openId = openid,
                    };
                    db_local.Insert(oper);
                    return respone;

                }
                // Duplicate path: State becomes false with the already-bound message, and nothing
                // is written.
                respone.State = false;
                respone.Msg = "账号已绑定，请勿重复操作";
                return respone;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "账号绑定{Sxid}{TenantId}{BranchId}{Openid}", sxid, tenantId, branchId, openid);
                respone.State = false;
                respone.Msg = "绑定异常" + ex.Message;
                return respone;
            }
            finally
            {
                ComponentCache.Instance.Remove("BindOperCache");
            }
        }

        /// <summary>
        /// 云打印设备状态回调
        /// </summary>
        public async Task<APIResult> JalvinoCloudStoreCallBack(JbPrintCallBackRequest request)
        {
            try
            {
                // The list holds only devices with statue=0. A deviceID not found there leaves the
                // task list empty, so nothing is sent and the shared result is returned.
                List<YunxStoreDevices> lstCom = GetCacheDeviceList();
                List<Task<APIResult>> tasks = new List<Task<APIResult>>();
                var do_device = lstCom.Where(w => w.p_no == request.deviceID).FirstOrDefault();
                if (do_device != null)
                {
                    // Any status other than "1" counts as an error. The current local time, as
                    // text, is stored under a cache key made from the device id.
                    if (request.status != "1")
                    {
                        ComponentCache.Instance.Set("DeviceStatusErrorLastTime_" + request.deviceID, System.DateTime.Now.ToString());
                    }
                    // One notification task is queued for each operator bound to the device's
                    // tenant and branch; with no bound operators, nothing is sent.
                    List<YunxStoreBindOper> devData = GetBindOperList(do_device.TenantId, do_device.BranchId, 0);
                    foreach (var findata in devData)
                    {
                        if (request.status == "1")
                        {
                            Log.Information("设备上线推送{Sn}_{Tid}", request.status, findata.TenantId);
                            // Status "1" uses template 55, which includes the device name;
                            // getStatus("1") supplies the title.
                            tasks.Add(this.MsgTemplate_PrintDevice_StatusOnline(findata.sxid, do_device.p_no, do_device.p_name, do_device.TenantId.ToString(), getStatus(request.status)));
                        }
                        else
                        {
                            Log.Information("设备异常推送{Sn}_{Tid}", request.status, findata.TenantId);
                            // Every other status uses template 53. getStatus maps codes 0 to 5 and
                            // 8; for example "2" gives 设备缺纸, while "6" or any unlisted code gives
                            // an empty title.
                            tasks.Add(this.MsgTemplate_PrintDevice_Status(findata.sxid, do_device.p_no, do_device.TenantId.ToString(), getStatus(request.status)));
                        }
                    }
                }
                // Task.WhenAll on an empty list completes at once with an empty array. Send
                // failures do not throw here, because SendCloudMessageAsync returns null for a
                // non-200 reply and a failed result for an exception.
                var arrayRes = await Task.WhenAll(tasks);
                Log.Information("设备上线推送{@Sn}", arrayRes);
                int msgcount = arrayRes.Count();
                return respone;
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "云打印获取打印机状态回调异常");
                respone.State = false;
                respone.Msg = "绑定异常" + ex.Message;
                return respone;
            }
        }
        /// <summary>
        /// Codes "0", "1" and "2" map to full sentences for the user; any other value falls back to
        /// the generic status-changed sentence, unlike getStatus, which returns empty text.
        /// </summary>
        private string getPrintStatus(string var)
        {
            switch (var)
            {
                case "0":
                    return "您的设备已离线！";
                case "1":
                    return "您的设备已上线";
                case "2":
                    return "您的设备已缺纸，请及时处理";
                default:
                    return "您的设备状态变更请确认";
            }
        }

        /// <summary>
        /// 接单微信服务通知
        /// </summary>
        /// <param name="sxid"></param>
        /// <param name="shopId"></param>
        /// <param name="shopName"></param>
        /// <param name="operdate"></param>
        /// <param name="Details"></param>
        /// <param name="amount"></param>
        /// <param name="tableNo"></param>
        /// <param name="foodno"></param>
        /// <returns></returns>
        public APIResult MsgTemplate_JieDan_Success(string sxid, string shopId, string shopName, string operdate, string Details, string amount, string tableNo, string foodno)
        {
            // Sends synchronously through SendCloudMessage, so the caller blocks until the message
            // server replies. The result may be null on a non-200 response.
            WxMessageTemplate model = new WxMessageTemplate();
            model.shopId = shopId;
            model.jalvinoId = sxid;
            model.templateNo = "4";
            model.first = "餐厅已确认您的订单，菜品正在制作，请耐心等候。";
            model.keyword1 = shopName;
            model.keyword2 = operdate;
            model.keyword3 = Details;
            // The amount is used exactly as given with the yuan suffix appended; for example
            // "25.5" becomes "25.5元", and no number formatting is applied.
            model.keyword4 = amount + "元";
            // A table number of "Q000" switches the remark to the pickup number; for example,
            // foodno "12" gives 取餐号：12. When the chosen value is null or empty, the remark is left
            // unset.
            if (tableNo == "Q000")
            {
                if (!string.IsNullOrEmpty(foodno))
                {
                    model.remark = "取餐号：" + foodno;
                }
            }
            else
            {
                if (!string.IsNullOrEmpty(tableNo))
                {
                    // Any other non-empty table number is shown as is; for example "A3" gives
                    // 桌台号：A3.
                    model.remark = "桌台号：" + tableNo;
                }
            }
            return SendCloudMessage(model);
        }
        /// <summary>
        /// 接单失败微信服务通知
        /// </summary>
        /// <param name="sxid"></param>
        /// <param name="shopId"></param>
        /// <param name="orderno"></param>
        /// <param name="reason"></param>
        /// <param name="operdate"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public APIResult MsgTemplate_JieDan_Error(string sxid, string shopId, string orderno, string reason, string operdate, string title)
        {
            WxMessageTemplate model = new WxMessageTemplate();
            model.shopId = shopId;
            model.jalvinoId = sxid;
            model.templateNo = "52";
            model.first = title;
            model.keyword1 = orderno;
            model.keyword2 = reason;
            model.keyword3 = operdate;
            // Unlike the success notice, the remark is always sent, as an empty string.
            model.remark = "";
            return SendCloudMessage(model);
        }

        /// <summary>
        /// 推送商家消息检索绑定商户
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableNo"></param>
        /// <param name="takeno"></param>
        /// <param name="TenantId"></param>
        /// <param name="BranchId"></param>
        /// <param name="operdate"></param>
        /// <param name="order_detail"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        public async Task<APIResult> NewOrderPushShagnjia(string billno, string tableNo, string takeno, long TenantId, long BranchId, string operdate, string order_detail, string memo)
        {
            List<Task<APIResult>> tasks = new List<Task<APIResult>>();
            // Filtered to this tenant and branch. With no bound operators, the task list stays
            // empty and msgcount is 0.
            List<YunxStoreBindOper> devData = GetBindOperList(TenantId, BranchId, 0);
            Log.Information("消息_推送商家消息_检索绑定商家：{TenantId}_{BranchId}_{Orderd}_{@OperList}", TenantId, BranchId, billno, devData);
            foreach (var findata in devData)
            {
                // TenantId, not BranchId, is passed as the shopid of each message.
                tasks.Add(this.MsgTemplate_xiadan_Success(billno, tableNo, takeno, findata.sxid, TenantId.ToString(), operdate, order_detail, memo));
            }
            // The messages are sent concurrently. This method has no catch, so a database error in
            // GetBindOperList propagates, while send errors are absorbed by SendCloudMessageAsync.
            var arrayRes = await Task.WhenAll(tasks);
            // Counts the sends attempted, including null and failed results, not only the
            // delivered messages.
            var msgcount = arrayRes.Count();
            Log.Information("消息_推送商家消息_条数：{Msgcount}", msgcount);
            return respone;
        }

        /// <summary>
        /// 新订单推送
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableNo"></param>
        /// <param name="takeno"></param>
        /// <param name="sxid"></param>
        /// <param name="shopid"></param>
        /// <param name="operdate"></param>
        /// <param name="order_detail"></param>
        /// <param name="memo"></param>
        /// <returns></returns>
        public async Task<APIResult> MsgTemplate_xiadan_Success(string billno, string tableNo, string takeno, string sxid, string shopid, string operdate, string order_detail, string memo)
        {
            WxMessageTemplate model = new WxMessageTemplate();
            model.shopId = shopid;
            model.jalvinoId = sxid;
            model.templateNo = "54";
            model.first = "有新订单，请及时准备";
            model.keyword1 = operdate;
            model.keyword2 = order_detail;
            // Applies the same "Q000" rule as the order-accepted notice, but puts all three parts
            // into keyword3. For example, billno "B1", takeno "7" and memo "少辣" give
            // "B1,取餐号：7,备注：少辣"; a null memo is formatted as empty text.
            if (tableNo == "Q000")
            {
                model.keyword3 = string.Format("{0},取餐号：{1},备注：{2}", billno, takeno, memo);
            }
            else
            {
                model.keyword3 = string.Format("{0},桌台号：{1},备注：{2}", billno, tableNo, memo);
            }
            return await SendCloudMessageAsync(model);
        }
        /// <summary>
        /// 设备离线服务通知
        /// </summary>
        /// <param name="sxid"></param>
        /// <param name="device_no"></param>
        /// <param name="shopId"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public async Task<APIResult> MsgTemplate_PrintDevice_Status(string sxid, string device_no, string shopId, string title)
        {
            WxMessageTemplate model = new WxMessageTemplate();
            model.shopId = shopId;
            model.jalvinoId = sxid;
            model.templateNo = "53";
            model.first = title;
            model.keyword1 = device_no;
            // Local server time at the moment of sending, to the minute, not the time the device
            // changed state.
            model.keyword2 = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            model.remark = "";
            return await SendCloudMessageAsync(model);
        }

        /// <summary>
        /// 设备上线服务通知
        /// </summary>
        /// <param name="sxid"></param>
        /// <param name="device_no"></param>
        /// <param name="device_name"></param>
        /// <param name="shopId"></param>
        /// <param name="title"></param>
        /// <returns></returns>
        public async Task<APIResult> MsgTemplate_PrintDevice_StatusOnline(string sxid, string device_no, string device_name, string shopId, string title)
        {
            WxMessageTemplate model = new WxMessageTemplate();
            model.shopId = shopId;
            model.jalvinoId = sxid;
            model.templateNo = "55";
            model.first = title;
            model.keyword1 = device_no;
            model.keyword2 = device_name;
            // Local time to the minute, followed by the text saying the device has returned to
            // normal.
            model.keyword3 = DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "，设备状态恢复正常";
            return await SendCloudMessageAsync(model);
        }

        /// <summary>
        /// Posts the template, serialized with Json.NET, to Message_Server. It returns the server's
        /// APIResult on HTTP 200 and null on any other status code. If sending, reading or parsing
        /// throws, it returns a failed APIResult carrying the exception message, so callers must
        /// handle both null and State false.
        /// </summary>
        public async Task<APIResult> SendCloudMessageAsync(WxMessageTemplate model)
        {
            string url = Message_Server;
            try
            {
                // A new HttpClient is created and disposed for each message.
                using (HttpClient client = new HttpClient())
                {
                    HttpContent content = new StringContent(JsonConvert.SerializeObject(model));
                    // StringContent defaults to text/plain, so the content type is replaced with
                    // application/json and the charset set to utf-8.
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    content.Headers.ContentType.CharSet = "utf-8";
                    using (HttpResponseMessage response = await client.PostAsync(url, content))
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // The response headers have already been awaited; the body is read by
                            // blocking on Result.
                            string result = response.Content.ReadAsStringAsync().Result;
                            var resultData = JsonConvert.DeserializeObject<APIResult>(result);
                            return resultData;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Fatal(ex, "消息发送异常,消息体{@Model},{Message}", model, ex.Message, ex.InnerException);
                return new APIResult
                {
                    State = false,
                    Msg = ex.Message
                };
            }
        }
        /// <summary>
        /// Synchronous counterpart of SendCloudMessageAsync, with the same null and failed results.
        /// It blocks the calling thread until the reply arrives.
        /// </summary>
        public APIResult SendCloudMessage(WxMessageTemplate model)
        {
            string url = Message_Server;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    HttpContent content = new StringContent(JsonConvert.SerializeObject(model));
                    content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                    content.Headers.ContentType.CharSet = "utf-8";
                    // Blocking on Result wraps a send failure in AggregateException, so the Msg
                    // returned by the catch carries the aggregate's message rather than the inner
                    // one.
                    using (HttpResponseMessage response = client.PostAsync(url, content).Result)
                    {
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            string result = response.Content.ReadAsStringAsync().Result;
                            var resultData = JsonConvert.DeserializeObject<APIResult>(result);
                            return resultData;
                        }
                        else
                        {
                            return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("消息发送异常,消息体{@Model},{Message}", model, ex.Message, ex.InnerException);
                return new APIResult
                {
                    State = false,
                    Msg = ex.Message
                };
            }
        }


        /// <summary>
        /// 获得账户的操作员绑定信息
        /// </summary>
        public List<YunxStoreBindOper> GetBindOperList(long TenantId, long BranchId, int select = 0)
        {

            // The cache holds the whole yunx_store_bind_oper table, not one store's rows, and
            // filtering happens on every read. The binding methods invalidate it by removing this
            // key.
            if (ComponentCache.Instance.Contains("BindOperCache"))
            {
                List<YunxStoreBindOper> data = ComponentCache.Instance.Get<List<YunxStoreBindOper>>("BindOperCache");
                // Passing select 1 ignores TenantId and BranchId and returns the full list for all
                // stores.
                if (select == 1) return data;
                // Any other select value yields a new list holding only the rows for the given
                // tenant and branch.
                return data.Where(s => s.TenantId == TenantId && s.BranchId == BranchId).ToList();
            }
            else
            {
                List<YunxStoreBindOper> data = db_local.Query<YunxStoreBindOper>($@"select * From yunx_store_bind_oper ").ToList();
                // Cached even when the table is empty, so an empty table is not queried again
                // until the key is removed.
                ComponentCache.Instance.Set("BindOperCache", data);
                if (select == 1) return data;
                return data.Where(s => s.TenantId == TenantId && s.BranchId == BranchId).ToList();
            }
        }

        /// <summary>
        /// 获取设备信息列表
        /// </summary>
        /// <returns></returns>
        public List<YunxStoreDevices> GetCacheDeviceList()
        {
            if (ComponentCache.Instance.Contains("DeviceListCache"))
            {
                List<YunxStoreDevices> data = ComponentCache.Instance.Get<List<YunxStoreDevices>>("DeviceListCache");
                return data;
            }
            else
            {
                // Only device rows with statue=0 are loaded.
                List<YunxStoreDevices> data = db_local.Query<YunxStoreDevices>($@"select * From yunx_store_devices  where  statue=0").ToList();
                // The list is cached only when at least one device exists, so an empty result is
                // queried again on every call.
                if (data.Count() > 0)
                {
                    ComponentCache.Instance.Set("DeviceListCache", data);
                }
                else
                    data = new List<YunxStoreDevices>();
                return data;
            }
        }


        /// <summary>
        /// Maps printer status codes to short titles used as the notification heading; codes "6",
        /// "7" and any other unlisted value return empty text.
        /// </summary>
        private string getStatus(string statuscode)
        {
            string statusdesc = "";
            switch (statuscode)
            {
                case "0":
                    statusdesc = "设备离线";
                    break;
                case "1":
                    statusdesc = "设备上线";
                    break;
                case "2":
                    statusdesc = "设备缺纸";
                    break;
                case "3":
                    statusdesc = "设备异常";
                    break;
                case "4":
                    statusdesc = "设备过热";
                    break;
                case "5":
                    statusdesc = "设备开盖";
                    break;
                case "8":
                    statusdesc = "设备暂停";
                    break;
            }
            return statusdesc;
        }
    }
}
