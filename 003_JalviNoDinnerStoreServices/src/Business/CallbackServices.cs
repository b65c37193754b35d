/*
 * Handles store callbacks in two groups. The first group binds an operator id (sxid) and an openId
 * to a tenant and branch; those rows live in the yunx_store_bind_oper table and are cached as one
 * whole-table list under "BindOperCache", which each write method removes so the next
 * GetBindOperList call reloads it. The second group turns cloud printer status callbacks and new
 * orders into template messages. It sends one message per bound operator of the device's or
 * order's tenant and branch, POSTing each as JSON to the configured message server. Every public
 * result is the shared respone object or an APIResult parsed from the server.
 */
using Dapper;
using Dapper.Contrib.Extensions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Request;
using JalviNo.Dinner.Store.Services.Common;
using JalviNo.Kernel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// Binding methods parse tenantId and branchId with long.Parse. A non-numeric value throws
    /// inside their try blocks and is returned as State = false with the exception message.
    /// </summary>
    public class CallbackServices : BaseService, ICallbackServices
    {
        /// <summary>
        /// One result object shared by every method on this instance. Each method sets only some of
        /// State, Msg and Data before returning it, so fields it does not set keep what an earlier
        /// call on the same instance left there.
        /// </summary>
        private APIResult respone = new APIResult();
        /// <summary>
        /// Read once at construction from ServerSetting; both send methods post to this URL.
        /// </summary>
        private string Message_Server = ServerSetting.MessageServer;
        public CallbackServices()
        {
            // Defaults to success, so a method that returns respone without touching State reports
            // success unless an earlier call changed it.
            respone.State = true;
            respone.Msg = "操作成功";

        }

        #region 用户绑定逻辑



        /************查询绑定状态 begin************/
        /// <summary>
        /// 查询绑定状态
        /// </summary>
        /// <returns></returns>
        public APIResult GetBindOperStatus(string openId,string tenantId,string branchId)
        {
            try
            {
                // With select = 1, GetBindOperList ignores both ids and returns every binding row,
                // so the openId lookup below spans all tenants and branches.
                var allOpers = GetBindOperList(long.Parse(tenantId), long.Parse(branchId), 1);
                // Code 0: the openId has no binding anywhere.
                if (allOpers.FindIndex(s=>s.openId == openId) == -1)
                {
                    respone.State = true;
                    respone.Msg = "账号未绑定";
                    respone.Data = new { code = 0 };
                    return respone;
                }
                // Code 1: the openId is already bound to exactly this tenant and branch.
                if (allOpers.Where(s => s.openId == openId && s.TenantId.ToString() == tenantId && s.BranchId.ToString() == branchId).Count() > 0)
                {
                    respone.State = true;
                    respone.Msg = "账号已绑定，请勿重复操作";
                    respone.Data = new { code = 1 };
                    return respone;
                }
                // Code 2 returns the sxid of a binding in another branch. Example: openId "A"
                // bound at tenant 1, branch 10, queried with branch 11, fails the code 1 test and
                // lands here with that row's sxid. State is not set on this path.
                var item = allOpers.Where(s => s.openId == openId && s.BranchId.ToString() != branchId).FirstOrDefault();
                respone.Msg = "账号已绑定,但未在当前门店绑定过";
                respone.Data = new { code = 2, sxid = item.sxid };
                return respone;
            }
            catch (Exception e)
            {
                Serilog.Log.Error("查询账号绑定状态", e);
                respone.State = false;
                respone.Msg = "绑定状态异常" + e.Message;
                return respone;
            }
        }
        /************查询绑定状态 end************/
        /************账号解绑 begin************/
        /// <summary>
        /// 账号解绑
        /// </summary>
        /// <returns></returns>
        public APIResult OperUnbind(string openId, string tenantId, string branchId)
        {
            try
            {
                // With select = 0 only this tenant's and branch's rows are searched, so a binding
                // of the same openId elsewhere is left alone.
                var allOpers = GetBindOperList(long.Parse(tenantId), long.Parse(branchId), 0);
                var item = allOpers.Where(s => s.openId == openId).FirstOrDefault();
                if (item != null)
                {
                    // Removes only the first matching row; further rows for the same openId in
                    // this branch stay.
                    db_local.Delete<YunxStoreBindOper>(item);
                    respone.Msg = "账号解绑成功";
                    return respone;
                }
                // Reached when the openId has no binding in this tenant and branch.
                respone.State = false;
                respone.Msg = "账号解绑失败";
                return respone;
            }catch(Exception e)
            {
                Serilog.Log.Error("账号解绑异常{@OpenId}", openId, e.InnerException);
                respone.State = false;
                respone.Msg = "账号解绑异常" + e.Message;
                return respone;
            }finally
            {
                // Runs on success, failure and exception alike, so the next GetBindOperList call
                // reloads the table and sees the deletion.
                ComponentCache.Instance.Remove("BindOperCache");
            }
        }
        /************账号解绑 end************/
        /************重新绑定 begin************/
        /// <summary>
        /// 重新绑定
        /// </summary>
        /// <returns></returns>
        public APIResult OperBindAgain(string tenantId,string branchId,string openid,string OperId)
        {
            try
            {
                // Builds the row straight from the arguments; this method does not look for an
                // existing binding before inserting.
                var model = new YunxStoreBindOper()
                {
                    sxid = OperId,
                    BranchId = long.Parse(branchId),
                    TenantId = long.Parse(tenantId),
                    openId = openid
                };
                // Dapper.Contrib maps YunxStoreBindOper to its table and inserts the row.
                db_local.Insert(model);
                return respone;
            }
            catch (Exception e)
            {
                Serilog.Log.Error("账号绑定sxid", e);
                respone.State = false;
                respone.Msg = "绑定异常" + e.Message;
                return respone;
            }finally
            {
                // Dropping the cache here makes the new row visible to GetBindOperList and so to
                // the message fan-out methods.
                ComponentCache.Instance.Remove("BindOperCache");
            }
            
        }
        /************重新绑定 end************/
        /************绑定回调 begin************/
        /// <summary>
        /// 
        /// 绑定回调
        /// </summary>
        /// <param name="sxid"></param>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="openid"></param>
        /// <returns></returns>
        public APIResult BindCallBack(string sxid, string tenantId, string branchId, string openid)
        {
            try
            {
                Serilog.Log.Information("微餐厅员工绑定回调{Sxid}{TenantId}{BranchId}{Openid}",new object[] { sxid, tenantId, branchId, openid });
                Logger.Info(sxid + tenantId + branchId + openid);
                // Reads the table directly instead of through GetBindOperList, so the duplicate
                // check sees current rows even when the cache is stale.
                var allOpers = db_local.Query<YunxStoreBindOper>(@"select * From yunx_store_bind_oper ").ToList();
                // The duplicate key is tenant, branch and sxid; openid is not compared. A second
                // callback with the same sxid and a different openid is therefore rejected.
                var data = allOpers.Where(s => s.TenantId.ToString() == tenantId && s.BranchId.ToString() == branchId && s.sxid.ToString() == sxid).ToList();
                Serilog.Log.Information("微餐厅员工绑定回调{@Oper}",data);
                Logger.Info(JsonConvert.SerializeObject(data));
                // No existing row for this key, so insert one.
                if (data.Count == 0)
                {
                    // Removed before the insert and again in finally; both clear the cache so it
                    // is rebuilt from the table afterwards.
                    ComponentCache.Instance.Remove("BindOperCache");
                    YunxStoreBindOper model = new YunxStoreBindOper()
                    {
                        sxid = sxid,
                        BranchId = long.Parse(branchId),
                        TenantId = long.Parse(tenantId),
                        openId = openid
                    };
                    db_local.Insert(model);

                    return respone;
                }
                // A row with this key exists, so nothing is inserted.
                respone.State = false;
                respone.Msg = "账号已绑定，请勿重复操作";
                return respone;

            }
            catch (Exception e)
            {
                Serilog.Log.Fatal(e, "账号绑定{Sxid}{TenantId}{BranchId}{Openid}",new object[] { sxid, tenantId, branchId, openid });
                respone.State = false;
                respone.Msg = "绑定异常" + e.Message;
                return respone;
            }finally
            {
                // Also runs on the duplicate and exception paths, where no row changed.
                ComponentCache.Instance.Remove("BindOperCache");
            }

        }
        /************绑定回调 end************/
        #endregion
        /// <summary>
        /// 云打印机状态回调
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        public async Task<APIResult> JalvinoCloudStoreCallBack(PrintCallBackRequest request)
        {
            try
            {
                // Devices come from the "DeviceListCache" entry or the database; see
                // GetCacheDeviceList.
                var lstCom = GetCacheDeviceList();
                var tasks = new List<Task<JalviNo.Dinner.Store.Middleware.Models.APIResult>>();
                foreach (var devices in request.statuslist)
                {
                    // Matches the callback's serial number to a device's p_no. Entries with no
                    // matching device are skipped without any message.
                    var do_device = lstCom.Where(w => w.p_no == devices.sn).FirstOrDefault();
                    if (do_device != null)
                    {
                        //离线或缺纸时记录异常时间
                        if (devices.val == "0" || devices.val == "2")
                        {
                            // Stores the current time as a string under a key per serial number,
                            // overwriting the previous time for that device.
                            ComponentCache.Instance.Set("DeviceStatusErrorLastTime_" + devices.sn, DateTime.Now.ToString());
                        }

                        //获取客户数据
                        var devData = GetBindOperList(do_device.TenantId, do_device.BranchId);

                        // One message per operator bound to the device's tenant and branch. If
                        // there are none, nothing is sent for this entry.
                        foreach (var findata in devData)
                        {
                            // Status "1" uses the online template, which also carries the device
                            // name. Every other value, including "0", "2" and unknown codes, uses
                            // the status template.
                            if (devices.val == "1")
                            {
                                Serilog.Log.Information("设备上线推送{Sn}_{Tid}", devices.sn, findata.TenantId);
                                // The device's TenantId is sent as the message's shopId.
                                tasks.Add(this.MsgTemplate_PrintDevice_StatusOnline(findata.sxid, do_device.p_no, do_device.p_name, do_device.TenantId.ToString(), getPrintStatus(devices.val)));

                            }
                            else
                            {
                                Serilog.Log.Information("设备异常推送{Sn}_{Tid}", devices.sn, findata.TenantId);
                                // The title text comes from getPrintStatus, so an unknown code
                                // gets the generic status-change text.
                                tasks.Add(this.MsgTemplate_PrintDevice_Status(findata.sxid, do_device.p_no, do_device.TenantId.ToString(), getPrintStatus(devices.val)));
                            }
                        }

                    }
                }
                // Waits for all sends together. Each element is the server's parsed reply, null
                // for a non-200 response, or a State = false result from a caught exception; the
                // results are only logged here.
                var arrayRes = await Task.WhenAll(tasks);
                Serilog.Log.Information("设备上线推送{@Sn}", arrayRes);
                var msgcount = arrayRes.Length;
                return respone;
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "云打印获取打印机状态回调异常");
                respone.State = false;
                respone.Msg = "绑定异常" + ex.Message;
                return respone;
            }
        }


        #region  打印机缺纸等状态推送
        /// <summary>
        /// 打印机状态说明
        /// </summary>
        /// <param name="var"></param>
        /// <returns></returns>
        private string getPrintStatus(string var)
        {
            // Maps the callback status code to the message title: "0" offline, "1" online, "2" out
            // of paper.
            switch (var)
            {
                case "0":
                    return "您的设备已离线！";
                case "1":
                    return "您的设备已上线";
                case "2":
                    return "您的设备已缺纸，请及时处理";
            }
            // Any other code, including null, falls through to a generic status-change text.
            return "您的设备状态变更请确认";
        }
        #endregion

        #region 商家账号下单成功，餐饮客户通知
        /// <summary>
        /// 商家账号下单成功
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
            WxMessageTemplate model = new WxMessageTemplate();

            model.shopId = shopId;
            model.jalvinoId = sxid;
            // Each message method fixes its own template number; the message server receives it in
            // the serialized model.
            model.templateNo = "4";
            model.first = "餐厅已确认您的订单，菜品正在制作，请耐心等候。";
            model.keyword1 = shopName;
            model.keyword2 = operdate;
            model.keyword3 = Details;
            model.keyword4 = amount + "元";
            // "Q000" marks an order with no table. Such an order gets a pickup-number remark, and
            // only when foodno is non-empty; any other non-empty table number gets a table remark.
            // Otherwise remark stays unset.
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
                    model.remark = "桌台号：" + tableNo;
                }

            }

            // Blocks until the send finishes. It returns null if the server answers with anything
            // but 200.
            return SendCloudMessage(model);
        }

        /// <summary>
        /// 接单失败提醒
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
            // remark is set to an empty string rather than left unset.
            model.templateNo = "52";
            model.first = title;
            model.keyword1 = orderno;
            model.keyword2 = reason;
            model.keyword3 = operdate;
            model.remark = "";
            return SendCloudMessage(model);
        }
        #endregion

        #region 新订单消息通知

        /// <summary>
        /// 扫码进来的开台并完成
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableNo"></param>
        /// <param name="takeno"></param>
        /// <param name="TenantId"></param>
        /// <param name="BranchId"></param>
        /// <param name="operdate"></param>
        /// <param name="order_detail"></param>
        /// <param name="memo"></param>
        public async Task<APIResult> NewOrderPushShagnjia(string billno, string tableNo, string takeno, long TenantId, long BranchId, string operdate, string order_detail, string memo)
        {
            var tasks = new List<Task<JalviNo.Dinner.Store.Middleware.Models.APIResult>>();

            //获取客户数据
            var devData = GetBindOperList(TenantId, BranchId);
            Serilog.Log.Information("消息_推送商家消息_检索绑定商家：{TenantId}_{BranchId}_{Orderd}_{@OperList}", TenantId, BranchId, billno, devData);
            // One send task per operator bound to this tenant and branch. With no bound operators
            // the task list is empty and the method returns at once.
            foreach (var findata in devData)
            {
                // TenantId is passed in the shopid position, so the message's shopId holds the
                // tenant id.
                tasks.Add(this.MsgTemplate_xiadan_Success(billno, tableNo, takeno, findata.sxid, TenantId.ToString(), operdate, order_detail, memo));
            }
            // Message count is the number of tasks, not the number that succeeded; failed sends
            // still appear as null or State = false entries.
            var arrayRes = await Task.WhenAll(tasks);
            var msgcount = arrayRes.Length;
            Serilog.Log.Information("消息_推送商家消息_条数：{Msgcount}", msgcount);
            return respone;
        }
        /// <summary>
        /// 下单通知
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
            // Both branches put billno and memo into keyword3. A "Q000" order adds the pickup
            // number; any other order adds the table number. Example: billno "B1", tableNo "T5",
            // memo "x" gives "B1,桌台号：T5,备注：x".
            if (tableNo == "Q000")
            {
                model.keyword3 = string.Format("{0},取餐号：{1},备注：{2}", billno, takeno, memo);
            }
            else
            {
                model.keyword3 = string.Format("{0},桌台号：{1},备注：{2}", billno, tableNo, memo);
            }

            // Returns whatever SendCloudMessageAsync returns, including null for a non-200 reply.
            return await SendCloudMessageAsync(model);
        }



        /// <summary>
        /// 设备异常通知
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
            // The time is taken when the message is built, not the time the printer reported.
            model.keyword2 = DateTime.Now.ToString("yyyy-MM-dd HH:mm");
            model.remark = "";
            return await SendCloudMessageAsync(model);
        }

        /// <summary>
        /// 设备上线提醒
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
            // The timestamp and the recovery text share keyword3.
            model.keyword3 = DateTime.Now.ToString("yyyy-MM-dd HH:mm") + "，设备状态恢复正常";
            return await SendCloudMessageAsync(model);
        }


        #endregion

        #region 发送消息

        /// <summary>
        /// 异步方式
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<APIResult> SendCloudMessageAsync(WxMessageTemplate model)
        {
            // Every call posts to the same configured server URL.
            string url = Message_Server;
            try
            {
                // A new HttpClient is created and disposed for each message, so fan-out callers
                // open one client per bound operator.
                using (HttpClient client = new HttpClient())
                {
                    // The whole template model is serialized with Json.NET and sent as a UTF-8
                    // JSON body.
                    HttpContent content = new StringContent(JsonConvert.SerializeObject(model));
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                    content.Headers.ContentType.CharSet = "utf-8";
                    using (HttpResponseMessage response = await client.PostAsync(url, content))
                    {
                        // Only 200 counts as success; other 2xx codes take the null path.
                        if (response.StatusCode == HttpStatusCode.OK)
                        {
                            // Blocks on the body read inside the async method.
                            string result = response.Content.ReadAsStringAsync().Result;
                            var resultData = JsonConvert.DeserializeObject<APIResult>(result);

                            return resultData;
                        }
                        else
                        {
                            // Callers get null here rather than a failed APIResult, so they must
                            // check for null before reading State.
                            return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Fatal(ex, "消息发送异常,消息体{@Model},{Message}", model, ex.Message, ex.InnerException);
                // Network and parse errors become a failed result carrying the exception message
                // instead of propagating.
                return new APIResult() { State = false, Msg = ex.Message };
            }

        }
        /// <summary>
        /// 同步方式
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public APIResult SendCloudMessage(WxMessageTemplate model)
        {
            // Same request as SendCloudMessageAsync, but it blocks on PostAsync with .Result.
            string url = Message_Server;
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    HttpContent content = new StringContent(JsonConvert.SerializeObject(model));
                    content.Headers.ContentType = new System.Net.Http.Headers.MediaTypeHeaderValue("application/json");
                    content.Headers.ContentType.CharSet = "utf-8";
                    // An exception from the blocked task is caught below the same way as in the
                    // async version.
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
                            // Non-200 responses yield null, as in the async version.
                            return null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Serilog.Log.Error("消息发送异常,消息体{@Model},{Message}", model, ex.Message, ex.InnerException);
                return new APIResult() { State = false, Msg = ex.Message };
            }

        }
        #endregion

        #region 数据查询
        /// <summary>
        /// 查询门店的员工待绑定记录
        /// </summary>
        /// <param name="TenantId"></param>
        /// <param name="BranchId"></param>
        /// <param name="select"></param>
        /// <returns></returns>
        public List<YunxStoreBindOper> GetBindOperList(long TenantId, long BranchId, int select = 0)
        {
            //读取缓存
            if (ComponentCache.Instance.Contains("BindOperCache"))
            {
                // The cache holds the whole table as one list, not per-tenant lists.
                var lstOperCache = ComponentCache.Instance.Get<List<YunxStoreBindOper>>("BindOperCache");
                // select = 1 returns the whole table and ignores both ids. GetBindOperStatus
                // depends on this to search all branches.
                if (select == 1) return lstOperCache;
                // Example: cached rows with (tenant, branch) of (1,10), (1,11) and (2,10);
                // GetBindOperList(1,10) returns only the first row.
                return lstOperCache.Where(s => s.TenantId == TenantId && s.BranchId == BranchId).ToList();
            }
            else
            {
                // Cache miss: load every binding row from the table.
                var lstOper = db_local.Query<YunxStoreBindOper>(@"select * From yunx_store_bind_oper ").ToList();
                // Stored until one of the binding methods removes the key. The list is stored even
                // when empty, so an empty table is not queried again until then.
                ComponentCache.Instance.Set("BindOperCache", lstOper);
                // This returns the same list object that was just stored in the cache.
                if (select == 1) return lstOper;
                return lstOper.Where(s => s.TenantId == TenantId && s.BranchId == BranchId).ToList();
            }

        }

        /// <summary>
        /// 获取缓存的设备列表
        /// </summary>
        /// <returns></returns>
        public List<YunxStoreDevices> GetCacheDeviceList()
        {
            // Initialized so that a miss with no rows still returns an empty list.
            List<YunxStoreDevices> devList = new List<YunxStoreDevices>();
            if (ComponentCache.Instance.Contains("DeviceListCache"))
            {
                devList = ComponentCache.Instance.Get<List<YunxStoreDevices>>("DeviceListCache");
            }
            else
            {
                using (var con = ConnectionFactory())
                {
                    // Only rows with statue = 0 are loaded.
                    devList = con.Query<YunxStoreDevices>(@"select * From yunx_store_devices  where  statue=0").ToList();
                    // Only a non-empty result is cached, so an empty device table is queried again
                    // on every call.
                    if (devList.Count() > 0)
                    {
                        ComponentCache.Instance.Set("DeviceListCache", devList);
                    }
                    else devList = new List<YunxStoreDevices>();

                }
            }
            //LablePrintTmp 标签打印模板信息处理
            if (devList != null)
            {
                // Runs on both the cached and the freshly queried list.
                devList.ForEach(o =>
                {
                    if (o.Is_LablePrint == 1)
                    {
                        // Devices flagged for label printing with no template get the serialized
                        // default template. Devices that already have one, or whose flag is not 1,
                        // are left unchanged.
                        if (string.IsNullOrEmpty(o.LablePrintTmp))
                        {
                            o.LablePrintTmp = JsonConvert.SerializeObject(ComponentCache.Instance.GetDefaultLablePrintTmp());
                        }
                    }
                });


            }
            return devList;

        }

        #endregion
    }
}
