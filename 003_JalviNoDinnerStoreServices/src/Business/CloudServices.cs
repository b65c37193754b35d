/*
 * Turns cached orders into cloud printer jobs and POS bills. CloudPrintPush fetches an order from
 * the order-cache server, records it in the local yunx_store_orders tables through Dapper, and
 * sends it to each store printer as a receipt, kitchen ticket or label. For each accepted print it
 * schedules a FluentScheduler job that polls the print state every 4 seconds and commits the bill
 * through BillCommit once printed. Failed prints are parked in ComponentCache hashes named
 * "errorOrderList_" plus the printer number, and DoErrorOrder drains them through ReprintPrint.
 * Other methods list logged and remote exception orders, refund orders and cut text for display.
 */
using Dapper;
using Dapper.Contrib.Extensions;
using FluentScheduler;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Order;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Services.Business.Common;
using JalviNo.Dinner.Store.Services.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// Implements ICloudServices on top of BaseService. Every SQL call in the class goes through
    /// the db member. The scheduled jobs of both CloudPrintPush and ReprintPrint lock on that same
    /// object, so on one instance their polling runs one after another rather than overlapping.
    /// </summary>
    public class CloudServices : BaseService, JalviNo.Dinner.Store.Middleware.Business.ICloudServices
    {
        #region +参数变量定义
        /// <summary>
        /// Base address of the order-cache server, read from ServerSetting. Paths such as
        /// "api/services/..." are joined to it by plain concatenation, so the setting has to end
        /// with a slash for the URLs to be well formed.
        /// </summary>
        private string OrderCache_URL = "";
        /// <summary>
        /// Base address for BillCommitV2 and ReturnItemCommitV2. It is also joined without a
        /// separator.
        /// </summary>
        private string CyProductServer = "";
        /// <summary>
        /// Base address of the printer API. The paths added in XyCloudLablePrint and XyCloudPrint
        /// start with "/".
        /// </summary>
        private string BASE_URL = "";
        /// <summary>
        /// Account name and key used by createRequestHeader. The key itself never goes into a
        /// request; it is only hashed together with the user and the timestamp into Sign.
        /// </summary>
        private string USER_NAME = "";
        private string USER_KEY = "";
        /// <summary>
        /// Base address for the exception-bill endpoints GetErrorBills, ReSendErrorBill,
        /// SetErrorBillSuccess and CheckErrorBill. Each caller joins its path by concatenation.
        /// </summary>
        private string WCTProductServer = "";
        /// <summary>
        /// Shared HTTP helper for most outgoing calls and for GetError code lookups.
        /// XyCloudPrint(PrintRequest) creates its own helper instead.
        /// </summary>
        private Util.HttpHelper httpHelper = new Util.HttpHelper();
        /// <summary>
        /// _iCallbackServices supplies the cached device list and the bound operators, and sends
        /// the merchant and customer messages. _iPrintServices polls and checks devices_type 1
        /// printers. The two Jb services print and poll devices_type 2 printers.
        /// </summary>
        private CallbackServices _iCallbackServices = null;
        private PrintServices _iPrintServices = null;
        private JbCloudServices _jbCloudServices = null;
        private JbPrintServices _jbPrintServices = null;
        /// <summary>
        /// Accumulator used by GetCutStrList. It is created on first use and nothing in this class
        /// clears it, so each call appends to whatever earlier calls left in it.
        /// </summary>
        private List<string> _curStrResultList = null;
        /// <summary>
        /// Builds the helper services and copies the server addresses out of ServerSetting once. A
        /// setting changed later only reaches instances created after the change.
        /// </summary>
        public CloudServices()
        {
            _iCallbackServices = new CallbackServices();
            _iPrintServices = new PrintServices();
            _jbCloudServices = new JbCloudServices();
            _jbPrintServices = new JbPrintServices();

            // The same cache-server address also serves GetTableCachePayOrder, SetOrderState,
            // ClearShopCache and GetBillNo.
            OrderCache_URL = ServerSetting.OrderCacheServer;

            BASE_URL = ServerSetting.XinYeServer;

            USER_NAME = "printer.account@mail.example";

            USER_KEY = "YOUR_XPYUN_USER_KEY";

            CyProductServer = ServerSetting.CyProductServer;

            WCTProductServer = ServerSetting.WCTProductServer;
        }
        #endregion

        #region + 小票打印
        /// <summary>
        /// 小票打印请求
        /// </summary>
        /// <param name="data">打印参数</param>
        /// <returns></returns>
        public System.Threading.Tasks.Task CloudPrintPush(PrintPushRequest data)
        {
            // The whole push runs synchronously and returns an already completed Task carrying
            // "complete" or "ERROR". Anything thrown before the jobs are scheduled ends here as
            // "ERROR". Failures inside the scheduled jobs are handled by each job's own catch
            // block and never reach this method.
            try
            {
                // getCacheOrder posts {orderId} to GetTableCachePayOrder, with the tenant and
                // branch in the query string, and returns the raw response text. This exact text
                // is what the polling job later hands to BillCommit.
                var getjson = getCacheOrder(data.tenantId, data.branchId, new
                {
                    orderId = data.orderId
                });

                Serilog.Log.Information("2、小票打印_获取缓存订单:{@OrderData}", getjson);
                // Deserialized once. rsp and its Data object are shared by every device dispatch
                // and every polling job below, so any change one of them makes to the order is
                // seen by the others.
                WctOrdertResponse<WctOrderModel> rsp = JsonConvert.DeserializeObject<WctOrdertResponse<WctOrderModel>>(getjson);
                var takeNo = rsp.Data.TakeNo;
                // Take numbers that begin with "88" lose those two characters before anything is
                // stored or printed, so "88015" becomes "015". The trimmed value goes into the log
                // snapshot and onto the tickets.
                if (takeNo.StartsWith("88"))
                {
                    rsp.Data.TakeNo = takeNo.Substring(2, takeNo.Length - 2);
                }

                // yunx_store_orders keeps one row per order id. Its print_times column counts how
                // often this push ran for that order.
                var order = db.QueryFirstOrDefault<YunxStoreOrders>("select * from dbo.yunx_store_orders where orderId=@id", new { id = data.orderId });
                Serilog.Log.Information("3、小票打印_检查本地订单:{IsExist}", order == null ? "不存在" : "存在" + data.orderId);
                // On the first push for an order a row is inserted with print_times 1. Any later
                // push for the same orderId increments the existing counter instead, giving 2, 3
                // and so on.
                if (order == null)
                {
                    order = new YunxStoreOrders();
                    order.shopId = data.tenantId;
                    order.branchId = data.branchId;
                    order.source = data.source;
                    order.orderId = data.orderId;
                    order.created = DateTime.Now;
                    order.print_times = 1;
                    db.Insert<YunxStoreOrders>(order);
                }
                else
                {
                    order.print_times += 1;
                    db.Update<YunxStoreOrders>(order);
                }
                // Everything below depends on the cached order being present: the snapshot row,
                // the merchant push, the printing and the polling jobs.
                if (rsp.Data != null)
                {
                    // The whole response, with the trimmed TakeNo, is stored as order_cache.
                    // ReprintPrint, RefundOrder and GetOrderList rebuild the order from this
                    // snapshot instead of asking the cache server again.
                    string orderJson = JsonConvert.SerializeObject(rsp);
                    YunxStoreOrdersLog log = new YunxStoreOrdersLog();
                    log.orderId = data.orderId;
                    log.order_cache = orderJson;
                    log.creted = DateTime.Now;
                    // times mirrors print_times. ReprintPrint orders by it to pick the newest
                    // snapshot of an order.
                    log.times = order.print_times;
                    // Log state 0 means the bill is not yet committed. A successful BillCommit in
                    // the polling job or in ReprintPrint sets 1, RefundOrder sets -1, and
                    // GetOrderList filters on these values.
                    log.state = 0;
                    db.Insert<YunxStoreOrdersLog>(log);

                    Serilog.Log.Information("4、小票打印_写入订单缓存数据:{OrderId}", data.orderId);

                    //推送商家
                    var deviceslist = _iCallbackServices.GetCacheDeviceList().Where(s => s.TenantId.ToString() == data.tenantId && s.BranchId == rsp.Data.branchid).ToList();
                    // Printers come from the cached device list. They are matched on the tenant,
                    // compared as text, and on the branch carried inside the cached order rather
                    // than on data.branchId.
                    Serilog.Log.Information("5、小票打印_获取可打印设备:{@Deviceslist}", deviceslist);
                    // Builds a one-line dish summary for the merchant push. For example, Tea with
                    // quantity 2 and Rice with quantity 1 give "Tea *2,Rice *1".
                    List<string> listDishName = new List<string>();
                    foreach (var itemlist in rsp.Data.OrderDetailed.itemlist)
                    {
                        listDishName.Add(string.Format("{0} *{1}", itemlist.ItemName, itemlist.SaleQuantity));
                    }
                    var dishName = string.Join(",", listDishName.ToArray());

                    // Notifies the merchant before any printing starts. tenantId and branchId go
                    // through long.Parse, so non-numeric ids throw here and the push ends as
                    // "ERROR" with nothing printed, although the snapshot row is already written.
                    var aa = _iCallbackServices.NewOrderPushShagnjia(rsp.Data.billno, rsp.Data.tableno, rsp.Data.TakeNo, long.Parse(data.tenantId), long.Parse(data.branchId), rsp.Data.PushTime, dishName, rsp.Data.OrderDetailed.Memo);

                    Serilog.Log.Information("6、小票打印_推送商家调用完成:{OrderId}", data.orderId);

                    //获取远程打印设备状态
                    foreach (var device in deviceslist)
                    {
                        // Each device gets its own response. A devices_type 1 device prints a
                        // label when Is_LablePrint is 1 and a receipt otherwise, and devices_type
                        // 2 goes through JbCloudServices. Any other type leaves the freshly
                        // created resp untouched.
                        ObjectRestResponse<string> resp = new ObjectRestResponse<string>();
                        if (device.devices_type == 1)
                        {
                            if (device.Is_LablePrint == 1)
                            {
                                resp = XyCloudLablePrint(device, rsp.Data);
                            }
                            else
                            {
                                resp = this.XyCloudPrint(device, rsp.Data);
                            }
                        }
                        else if (device.devices_type == 2)
                        {
                            resp = _jbCloudServices.XyCloudPrint(device, rsp.Data, "");
                        }
                        Serilog.Log.Information("调用打印状态返回:" + JsonConvert.SerializeObject(resp));
                        Serilog.Log.Information("7、小票打印_远程打印调用_状态返回:{@Resp}", resp);
                        //构建打印日志
                        YunxStoreLogs printLog = new YunxStoreLogs();
                        string errormsg = "";
                        // Code 0 means the printer API accepted the job. resp.Data is then the
                        // print id, reused as the map row's printId, as the id for the status
                        // polls and as the scheduler job name.
                        if (resp.Code == 0)
                        {
                            Serilog.Log.Information("8、小票打印_远程打印调用_调用成功:{OrderId}", data.orderId);
                            errormsg = "打印请求发送";
                            //监测打印机状态
                            YunxStoreOrdersMap orderMap = new YunxStoreOrdersMap();
                            // Each accepted print gets one yunx_store_orders_map row that links
                            // device, print id, log row and order. Every run of the polling job
                            // below rewrites its state and get_reason, and GetOrderList reads that
                            // state back as isPrint.
                            orderMap.device_id = device.Id;
                            orderMap.printId = resp.Data;
                            orderMap.logId = log.Id;
                            orderMap.orderId = data.orderId;
                            orderMap.created = DateTime.Now;
                            orderMap.state = 0;
                            db.Insert<YunxStoreOrdersMap>(orderMap);

                            printLog.status = 0;
                            Serilog.Log.Information("9、小票打印_调度检测_开始:{OrderId}", data.orderId);
                            // These locals are captured by the job closure, so they survive from
                            // run to run, and each device's job has its own counter and push flag.
                            // jobtimes is the poll number on which a failure becomes final.
                            int job_times = 0;
                            bool isMsgPush = false;
                            int jobtimes = 3;
                            // The job runs every 4 seconds under the print id's name. Runs 1 to 4
                            // all poll, with job_times becoming 1, 2, 3 and 4, because the "> 3"
                            // check comes before the increment. Run 5 sees 4 > 3 and removes the
                            // job. Final-failure handling fires when job_times equals 3, which is
                            // the third poll.
                            FluentScheduler.JobManager.AddJob(() =>
                            {
                                // the polls of the order's printers run at the same time and share db: one at a time
                                lock (db) try
                                {
                                    Serilog.Log.Information("10、小票打印_调度检测_次数:{Times}_{OrderId}", job_times, data.orderId);

                                    // This return sits inside the try block, so the finally block
                                    // still writes orderMap on this last run.
                                    if (job_times > jobtimes)
                                    {
                                        FluentScheduler.JobManager.RemoveJob(resp.Data);

                                        Serilog.Log.Information("小票打印_调度检测_超过次数:{Times}", job_times);
                                        return;
                                    }
                                    job_times++;

                                    //获取打印机工作状态
                                    ObjectRestResponse<bool> dataState = new ObjectRestResponse<bool>();
                                    // devices_type 1 printers are polled through PrintServices;
                                    // every other type is polled through JbPrintServices.
                                    if (device.devices_type == 1)
                                    {
                                        dataState = _iPrintServices.GetOrderState(resp.Data);
                                    }
                                    else
                                    {
                                        dataState = _jbPrintServices.GetOrderState(resp.Data);
                                    }
                                    // Code 0 only means the status query worked. Data then says
                                    // whether the printer reports the job as printed.
                                    if (dataState.Code == 0)
                                    {
                                        Serilog.Log.Information("11、小票打印_打印订单状态检测_发送成功:{Times}_{OrderId}", job_times, data.orderId);
                                        if (dataState.Data == false)
                                        {
                                            //打印异常
                                            orderMap.state = 1;
                                            orderMap.get_reason = "打印异常";
                                            printLog.status = 7;
                                            // Earlier polls only record the failure. On the third
                                            // poll the error push is sent once, and the map row is
                                            // parked in the device's error hash under "orderId|0",
                                            // where DoErrorOrder finds it. The 5000 is passed to
                                            // SetHash as given.
                                            if (job_times == jobtimes)
                                            {
                                                Serilog.Log.Information("11、小票打印_打印订单状态检测_发送成功:{Times}_{OrderId}_确认未打印", job_times, data.orderId);

                                                if (!isMsgPush)
                                                    OrderReceivingErrorPush("小票打印异常", rsp, data);
                                                isMsgPush = true;

                                                ComponentCache.Instance.SetHash(orderMap.orderId + "|0", "errorOrderList_" + device.p_no, JsonConvert.SerializeObject(orderMap), 5000);
                                            }
                                        }
                                        else
                                        {
                                            // The printer reports the job as printed: the map row
                                            // goes back to state 0 and the bill is committed to
                                            // the POS side. A failed commit leaves the job
                                            // running, so the next poll tries again.
                                            Serilog.Log.Information("12、小票打印_打印订单状态检测_已打印:{Times}_{OrderId}", job_times, data.orderId);
                                            orderMap.state = 0;
                                            orderMap.get_reason = "";
                                            printLog.status = 0;
                                            // The "tenant-branch" cache entry holds
                                            // "operId|openId" with an optional "|branchName". A
                                            // value with no "|" makes strList[1] throw, and that
                                            // exception lands in this job's catch.
                                            string _key = string.Format("{0}-{1}", rsp.Data.tenantid, rsp.Data.branchid);
                                            string operId = "";
                                            string openId = "";
                                            string branchName = "";
                                            if (ComponentCache.Instance.Contains(_key))
                                            {
                                                var operIdBranchName = ComponentCache.Instance.Get<string>(_key);
                                                Serilog.Log.Information("13、小票打印_提交订单获取操作员BillCommit:" + operIdBranchName + "------------" + _key);
                                                if (!string.IsNullOrEmpty(operIdBranchName))
                                                {
                                                    var strList = operIdBranchName.Split('|');
                                                    operId = strList[0];
                                                    openId = strList[1];
                                                    if (strList.Length > 2)
                                                    {
                                                        branchName = strList[2];
                                                    }
                                                }
                                            }
                                            string errorMessage = "";

                                            Serilog.Log.Information("14、小票打印_提交订单:{Times}_{OrderId}", job_times, data.orderId);
                                            // BillCommit receives getjson, the raw cache text. Its
                                            // Lining field therefore carries TakeNo as the cache
                                            // returned it, before the "88" trimming above.
                                            bool isCommit = BillCommit(getjson, "", operId, openId, "Pay", branchName, out errorMessage);
                                            Serilog.Log.Information("15、小票打印_提交订单:{Response}_{Times}_{OrderId}_{errorMesage}", isCommit ? "提交订单成功" : "提交订单失败", job_times, data.orderId, errorMessage);
                                            // A failed commit sets printLog.status to 9 for this
                                            // run and lets the next poll retry. Only on the third
                                            // poll is the failure pushed as an order exception.
                                            if (!isCommit)
                                            {
                                                printLog.status = 9;
                                                errormsg += "-订单提交到云平台接口BillCommit失败";
                                                if (job_times == jobtimes)
                                                {
                                                    Serilog.Log.Information("16、小票打印_提交订单_失败超过调度次数确认失败并推送消息:{Times}_{OrderId}", job_times, data.orderId);

                                                    if (!isMsgPush)
                                                        OrderReceivingErrorPush("发生订单异常", rsp, data);
                                                    isMsgPush = true;
                                                }
                                            }
                                            else
                                            {

                                                // Success stops polling at once by removing the job,
                                                // then marks the log row as committed so that
                                                // ReprintPrint will not commit it a second time.
                                                FluentScheduler.JobManager.RemoveJob(resp.Data);
                                                log.state = 1;
                                                db.Update<YunxStoreOrdersLog>(log);

                                                Serilog.Log.Information("16、小票打印_提交订单_订单提交完成_接单完成:{Times}_{OrderId}", job_times, data.orderId);
                                                if (!isMsgPush)
                                                {
                                                    // productName is the first item's name, then its
                                                    // quantity, then "份等". For example, Tea with
                                                    // quantity 2 gives "Tea2份等".
                                                    string productName = string.Concat(rsp.Data.OrderDetailed.itemlist.FirstOrDefault().ItemName, rsp.Data.OrderDetailed.itemlist.First().SaleQuantity, "份等");
                                                    // The last argument carries the take number only for
                                                    // table "Q000", which this code uses throughout to
                                                    // mark pickup orders. Table orders pass an empty
                                                    // string.
                                                    _iCallbackServices.MsgTemplate_JieDan_Success(rsp.Data.sxid, data.tenantId, branchName, rsp.Data.PushTime, productName, rsp.Data.OrderDetailed.SaleAmount.ToString(), rsp.Data.tableno, rsp.Data.tableno == "Q000" ? rsp.Data.TakeNo : "");
                                                    isMsgPush = true;

                                                    Serilog.Log.Information("16、小票打印_提交订单_订单提交完成_接单完成_推送消息:{Times}_{OrderId}", job_times, data.orderId);
                                                }
                                            }
                                        }

                                    }
                                    else
                                    {
                                        // The status query itself failed. This is handled like a
                                        // print exception, except that the parked entry uses the
                                        // "|1" suffix, which makes DoErrorOrder print again
                                        // instead of only recommitting.
                                        Serilog.Log.Information("11、小票打印_打印订单状态检测_发送失败:{Response}_{Times}_{OrderId}", dataState, job_times, data.orderId);
                                        orderMap.state = 1;
                                        orderMap.get_reason = "打印异常";
                                        printLog.status = 7;
                                        if (job_times == jobtimes)
                                        {
                                            if (!isMsgPush)
                                                OrderReceivingErrorPush("小票打印异常", rsp, data);
                                            isMsgPush = true;

                                            ComponentCache.Instance.SetHash(orderMap.orderId + "|1", "errorOrderList_" + device.p_no, JsonConvert.SerializeObject(orderMap), 5000);
                                        }
                                    }

                                }
                                catch (Exception ex)
                                {
                                    // Any exception during a run, whether from the status call,
                                    // the cache lookup or a push, marks the map row as state 2
                                    // with the timeout text. The error push still only happens
                                    // when the counter stands at 3.
                                    orderMap.state = 2;
                                    orderMap.get_reason = "打印超时";
                                    printLog.status = 7;
                                    errormsg = ex.Message;
                                    if (job_times == jobtimes)
                                    {
                                        if (!isMsgPush)
                                            OrderReceivingErrorPush("小票打印超时", rsp, data);
                                        isMsgPush = true;
                                    }
                                    Serilog.Log.Fatal(ex, "小票打印_打印调度_异常_{Times}_{OrderId}", job_times, data.orderId);
                                }
                                finally
                                {
                                    // Runs after every run, including the early-return run, so the
                                    // database holds the last state the job computed.
                                    db.Update<YunxStoreOrdersMap>(orderMap);

                                }
                            },
                            s => s.WithName(resp.Data).ToRunEvery(4).Seconds());

                        }
                        else
                        {
                            // The printer API refused the job outright. Nothing is polled; the
                            // customer and operators get an immediate push with the mapped error
                            // text, and an empty "|1" entry goes into the device's error hash so
                            // that DoErrorOrder will retry the print.
                            Serilog.Log.Information("8、小票打印_远程打印调用_调用失败:{@Order}", data.orderId);
                            printLog.status = 7;
                            // GetError turns the numeric API code into readable text for the push
                            // and the log memo.
                            errormsg = httpHelper.GetError(resp.Code.ToString());
                            this.OrderReceivingErrorPush(errormsg, rsp, data);
                            ComponentCache.Instance.SetHash(data.orderId + "|1", "errorOrderList_" + device.p_no, "", 5000);
                        }

                        // Each device gets one yunx_store_logs row, written right after dispatch
                        // and before any poll result exists. Its status is 0 for an accepted job
                        // and 7 for a refused one.
                        printLog.device_id = device.Id;
                        printLog.opt_type = 1;
                        printLog.orderId = data.orderId;
                        printLog.created = DateTime.Now;
                        // The memo joins this code's message with the printer API's own Msg in
                        // brackets.
                        printLog.memo = "微餐厅触发云打印：" + errormsg + "(" + resp.Msg + ")";
                        printLog.is_read = 0;
                        db.Insert<YunxStoreLogs>(printLog);
                        Serilog.Log.Information(printLog.memo);
                    }

                }
                else
                {
                    Serilog.Log.Information("3.1、小票打印_缓存内未找到订单:{OrderId}", data.orderId);
                }
                // Also reached when the cache had no order data, so "complete" does not tell a
                // caller whether anything was printed.
                return System.Threading.Tasks.Task.FromResult("complete");
            }
            catch (Exception ex)
            {
                // The exception is logged with the order id. The Task still completes normally
                // with "ERROR" rather than faulting.
                Serilog.Log.Fatal(ex, "小票打印_订单号:{OrderId}", data.orderId);
                return System.Threading.Tasks.Task.FromResult("ERROR");
            }
        }

        /// <summary>
        /// 接单错误消息推送
        /// </summary>
        /// <param name="rsp"></param>
        public void OrderReceivingErrorPush(string errormsg, WctOrdertResponse<WctOrderModel> rsp, PrintPushRequest data)
        {
            //回写订单接单状态
            UpdateWctOrderState(data.tenantId, data.branchId, rsp.Data.billno);
            //推送扫码客户
            _iCallbackServices.MsgTemplate_JieDan_Error(rsp.Data.sxid, data.tenantId, rsp.Data.billno, "商家接单失败，请联系商家确认订单", rsp.Data.PushTime, "门店接单失败，请联系商家确认您的订单！");
            //推送绑定用户
            var bindOperlist = _iCallbackServices.GetBindOperList(long.Parse(data.tenantId), long.Parse(data.branchId), 0); //开单通知
            // Before this loop the order state 6 is written back to the order cache and the
            // customer gets a fixed failure text. Each operator returned for notify type 0 then
            // gets a message carrying errormsg. long.Parse on the ids throws on non-numeric input.
            foreach (var item in bindOperlist)
            {
                _iCallbackServices.MsgTemplate_JieDan_Error(item.sxid, data.tenantId, rsp.Data.billno, errormsg, rsp.Data.PushTime, "门店接单失败");
            }

        }

        /// <summary>
        /// 订单缓存
        /// </summary>
        /// <param name="evmetor_mno"></param>
        /// <param name="evmetor_sno"></param>
        /// <param name="restRequest"></param>
        /// <returns></returns>
        public string getCacheOrder(string evmetor_mno, string evmetor_sno, object restRequest)
        {
            // The tenant and branch go into the query string as evmetor_mno and evmetor_sno. The
            // body is the JSON of restRequest, for example {"orderId":"..."}.
            string url = string.Format(OrderCache_URL + "api/services/IOrderClientService/GetTableCachePayOrder?evmetor_mno={0}&evmetor_sno={1}", evmetor_mno, evmetor_sno);
            string data = JsonConvert.SerializeObject(restRequest);
            // Returns the response text unparsed; every caller deserializes it itself.
            var getResult = this.httpHelper.HttpPost(url, data);
            return getResult;
        }

        /// <summary>
        /// 调用云打印
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        public ObjectRestResponse<string> XyCloudPrint(YunxStoreDevices devices, WctOrderModel order, string title = "")
        {
            // Chooses the ticket layout from the device's kitchen_setting JSON. No setting, or
            // KitchenPrintType "1", prints one full receipt. "2" prints one kitchen ticket per
            // category and "3" one per item id. Any other type sends nothing and returns the new,
            // unsent result.
            ObjectRestResponse<string> result = new ObjectRestResponse<string>();

            if (string.IsNullOrEmpty(devices.kitchen_setting))
            {
                result = SendPrint(devices, order, title, null);
            }
            else
            {
                var kitchenSetting = ExtensionsTool.ToObject<KitchenSetting>(devices.kitchen_setting);
                if (kitchenSetting.KitchenPrintType == "1") //前台打印
                {
                    result = SendPrint(devices, order, title, null);
                }
                else if (kitchenSetting.KitchenPrintType == "2")  //分类打印
                {
                    // The item list is copied to JSON before the loop, because the loop clears and
                    // refills that same list for each group. GroupBy builds all its groups when
                    // enumeration starts, so clearing the list inside the loop does not lose the
                    // later groups.
                    var sourceOrderItems = ExtensionsTool.ToJson(order.OrderDetailed.itemlist);
                    // For example, items A and C in category 1 and item B in category 2 give two
                    // tickets: first [A, C], then [B].
                    var groupDishs = order.OrderDetailed.itemlist.GroupBy(o => o.ItemData.CategoryId);
                    foreach (var groupDish in groupDishs)
                    {
                        order.OrderDetailed.itemlist.Clear();
                        foreach (var dish in groupDish)
                        {
                            order.OrderDetailed.itemlist.Add(dish);
                        }
                        result = SendPrint(devices, order, title, kitchenSetting);
                        // The first rejected ticket stops the loop, and its result is what the
                        // caller sees. Tickets already sent stay sent.
                        if (result.Code != 0)
                            break;
                    }
                    // the whole order again, for the master sheet and for the printers after this one
                    order.OrderDetailed.itemlist = ExtensionsTool.ToObject<List<Itemlist>>(sourceOrderItems);
                    // The master sheet is sent only when every group ticket was accepted. It uses
                    // a full type "1" setting, so SendPrint titles it as a checkout receipt rather
                    // than a kitchen ticket.
                    if (kitchenSetting.PrintMastSheet && result.Code == 0)  //总单打印
                    {
                        result = SendPrint(devices, order, title, new KitchenSetting() { KitchenPrintType = "1", PrintItemPrice = true, PrintSheetNo = true, PrintTaleNoOrGoodsNo = true, PrintTitle = true, PrintTotal = true, PrintVipInfo = true });
                    }
                    if (result.Code != 0)
                        return result;

                }
                else if (kitchenSetting.KitchenPrintType == "3")  //单品打印
                {
                    var sourceOrderItems = ExtensionsTool.ToJson(order.OrderDetailed.itemlist);
                    // Grouping on ItemId puts all lines of one item on a single ticket even when
                    // their specs differ. For example, two lines of item 7 and one line of item 9
                    // give two tickets.
                    var groupItemDishs = order.OrderDetailed.itemlist.GroupBy(o => o.ItemId);
                    foreach (var groupItemDish in groupItemDishs)
                    {
                        order.OrderDetailed.itemlist.Clear();
                        foreach (var itemDish in groupItemDish)
                        {
                            order.OrderDetailed.itemlist.Add(itemDish);
                        }
                        result = SendPrint(devices, order, title, kitchenSetting);
                        if (result.Code != 0)
                            break;
                    }
                    // the whole order again, for the master sheet and for the printers after this one
                    order.OrderDetailed.itemlist = ExtensionsTool.ToObject<List<Itemlist>>(sourceOrderItems);
                    if (kitchenSetting.PrintMastSheet && result.Code == 0)  //总单打印
                    {
                        result = SendPrint(devices, order, title, new KitchenSetting() { KitchenPrintType = "1", PrintItemPrice = true, PrintSheetNo = true, PrintTaleNoOrGoodsNo = true, PrintTitle = true, PrintTotal = true, PrintVipInfo = true });
                    }
                    if (result.Code != 0)
                        return result;
                }
            }

            return result;
        }

        /// <summary>
        /// 标签打印
        /// </summary>
        /// <param name="devices"></param>
        /// <param name="order"></param>
        /// <returns></returns>
        public ObjectRestResponse<string> XyCloudLablePrint(YunxStoreDevices devices, WctOrderModel order)
        {
            // Builds one label per ordered unit from the device's selected template and sends all
            // of them in a single printLabel request.
            ObjectRestResponse<string> result = new ObjectRestResponse<string>();

            //验证模板是否存在并转换模板
            LaeblPrintModel laeblPrint = ExtensionsTool.ToObject<List<LaeblPrintModel>>(devices.LablePrintTmp).FirstOrDefault(o => o.is_select_use);
            // The template is kept as JSON so that each label starts from its own fresh copy when
            // it is deserialized below. Filling one label's fields therefore never changes the
            // next label.
            string laeblJson = ExtensionsTool.ToJson(laeblPrint);
            List<LaeblPrintModel> printlist = new List<LaeblPrintModel>();
            //计算菜品总数
            decimal totle = 0;
            order.OrderDetailed.itemlist.ForEach(item =>
            {
                totle += item.SaleQuantity;
            });
            int index = 1;
            foreach (var item in order.OrderDetailed.itemlist)
            {
                // One label per unit of quantity. Because the whole-number counter i is compared
                // with a decimal, a quantity of 2 gives two labels, and a quantity of 1.5 also
                // gives two (i = 0 and i = 1).
                for (int i = 0; i < item.SaleQuantity; i++)
                {
                    //初始化标签模板
                    LaeblPrintModel labeModel = ExtensionsTool.ToObject<LaeblPrintModel>(laeblJson);
                    labeModel.printLabelList.ForEach(printTmp =>
                    {
                        // Only fields whose template sample is non-empty are filled. The sample is
                        // cleared first unless the title is "自定义", so a custom field keeps its own
                        // text and every other field starts blank.
                        if (!string.IsNullOrEmpty(printTmp.demo))
                        {
                            //去除模板自带的demo
                            if (printTmp.title != "自定义")
                            {
                                printTmp.demo = "";
                            }
                            switch (printTmp.title)
                            {
                                case "序号":
                                    // Running position over all labels of the order. For example,
                                    // the third label of an order with 5 units reads "3/5".
                                    printTmp.demo = index.ToString() + "/" + Convert.ToInt32(totle).ToString();
                                    break;
                                case "品项":
                                    // The item text is "name(spec)" when a spec exists, with a
                                    // "[特]" prefix when the promotion name contains "特价".
                                    string itemStr = string.IsNullOrEmpty(item.SpecName) ? item.ItemName : string.Format(item.ItemName + "({0})", item.SpecName);
                                    if (item.PromotionName.Contains("特价"))
                                    {
                                        itemStr = "[特]" + itemStr;
                                    }
                                    printTmp.demo = itemStr;
                                    break;
                                case "取餐号":
                                    //取餐号为空，打印桌台号
                                    if (order.tableno != "Q000")
                                    {
                                        // Table "Q000" marks a pickup order, which shows the take
                                        // number; any other table shows the table number.
                                        printTmp.demo = "餐桌号:" + order.tableno;
                                    }
                                    else
                                    {
                                        printTmp.demo = "取餐号:" + order.TakeNo;
                                    }
                                    break;
                                case "做法":
                                    // Packing is taken from the first item of the whole order, not
                                    // from the item on this label. When packing applies, "打包;"
                                    // leads the add-on text.
                                    string takeFood = "不打包";
                                    //打包属性存在于菜品的备注外
                                    if (order.OrderDetailed.itemlist.Count > 0)
                                    {
                                        if (order.OrderDetailed.itemlist[0].AttachPropertyItemList != null && order.OrderDetailed.itemlist[0].AttachPropertyItemList.FindIndex(s => s.PropertyItemName == "打包") > -1)
                                            takeFood = "打包";
                                    }
                                    //打包需优先放在第一个位置，所以需单独处理
                                    var addItem = takeFood == "打包" ? "打包;" : "";
                                    var tasteMemo = "";
                                    //加料属性
                                    if (item.AttachPropertyItemList != null)
                                    {
                                        if (item.AttachPropertyItemList.Count > 0)
                                        {
                                            item.AttachPropertyItemList.ForEach(ap =>
                                            {
                                                // Add-ons are attach properties whose code is
                                                // neither "spec" nor "taste". Priced add-ons read
                                                // "name:￥price*qty;" and free ones "name*qty;".
                                                if (ap.PropertyCode != "spec" && ap.PropertyCode != "taste")
                                                {
                                                    if (ap.PropertyItemName != "打包")
                                                    {
                                                        if (ap.Price == 0)
                                                        {
                                                            addItem += string.Format("{0}*{1};", ap.PropertyItemName, ap.Quantity);
                                                        }
                                                        else
                                                        {
                                                            addItem += string.Format("{0}:￥{1}*{2};", ap.PropertyItemName, ap.Price, ap.Quantity);
                                                        }
                                                    }
                                                }
                                                //菜品口味属性PropertyCode=="taste"
                                                if (ap.PropertyCode == "taste")
                                                {
                                                    if (ap.PropertyItemName != "打包")
                                                    {
                                                        if (ap.Price == 0)
                                                        {
                                                            // Tastes are the "taste" properties. Priced tastes
                                                            // carry their price with two decimals; packing is
                                                            // skipped in both lists.
                                                            tasteMemo = tasteMemo + ap.PropertyItemName + ";";
                                                        }
                                                        else
                                                        {
                                                            tasteMemo = tasteMemo + ap.PropertyItemName + ":￥" + ap.Price.ToString("0.00") + ";";
                                                        }
                                                    }
                                                }
                                            });
                                        }
                                    }
                                    //菜品口味属性放在菜品接口memo，需处理
                                    if (!string.IsNullOrEmpty(tasteMemo))
                                    {
                                        printTmp.demo = printTmp.demo + tasteMemo;
                                    }
                                    //加料属性放在菜品AttachPropertyItemList
                                    if (!string.IsNullOrEmpty(addItem))
                                    {
                                        // Because the field started blank, the result is the
                                        // tastes, then ";", then the add-ons. For example, taste
                                        // "mild;" with packing and a free add-on egg x1 gives
                                        // "mild;;打包;egg*1;".
                                        printTmp.demo = string.IsNullOrEmpty(printTmp.demo) ? addItem : printTmp.demo + ";" + addItem;
                                    }
                                    break;
                                case "备注":
                                    printTmp.demo = string.IsNullOrEmpty(order.OrderDetailed.Memo) ? "" : "备注:" + order.OrderDetailed.Memo;
                                    break;
                                case "时间":
                                    // PushTime is parsed as a date and shown as "yyyy/MM/dd
                                    // HH:mm". An unparsable value throws out of this method.
                                    printTmp.demo = Convert.ToDateTime(order.PushTime).ToString("yyyy/MM/dd HH:mm");
                                    break;
                                case "售价":
                                    // Unit sale price with two decimals after a "￥" sign.
                                    printTmp.demo = "￥" + item.SalePrice.ToString("0.00");
                                    break;
                                default:
                                    break;
                            }
                        }
                    });
                    //初始化完成的每份标签模板
                    printlist.Add(labeModel);
                    index += 1;
                }
            }
            // Copies and voice pass through PrintDataModel as strings and are converted back to
            // int when the request is filled.
            PrintDataModel printDataModel = new PrintDataModel();
            printDataModel.PrintNo = devices.p_no;
            printDataModel.Copies = devices.copies.ToString();
            printDataModel.Voice = devices.voice.ToString();
            //计算PrintContent
            StringBuilder printContent = new StringBuilder();
            printlist.ForEach(printStringModel =>
            {
                // distance is reset for every label page and is set only when the "品项" field is
                // laid out. It is how far fields below the item line move down when the item text
                // wraps.
                int distance = 0;
                //标签页面宽度
                printContent.Append("<PAGE>").Append("<SIZE>" + printStringModel.pages_w + "," + printStringModel.pages_h + "</SIZE>");
                foreach (PrintLabe item in printStringModel.printLabelList)
                {
                    // Item names wrap after 5 characters on 40-wide pages and after 9 on any other
                    // width. A wrapped name takes two TEXT lines, the second one scale*10 lower.
                    if (item.title == "品项")
                    {
                        int dishWordNum = 9;
                        if (printStringModel.pages_w == 40)
                        {
                            dishWordNum = 5;
                        }
                        else if (printStringModel.pages_w == 60)
                        {
                            dishWordNum = 9;
                        }
                        //品项字符较多，需换行
                        if (item.demo.Length > dishWordNum)
                        {
                            distance = item.scale * 10;
                            var line1Item = item.demo.Substring(0, dishWordNum);
                            // Template coordinates are doubled and rounded. For example, x 12.4
                            // becomes 24.8 and prints as 25.
                            var text_ = $"<TEXT x=\"{Math.Round(item.x * 2) }\" y=\"{Math.Round(item.y * 2) }\" w=\"{item.scale}\" h=\"{item.scale}\" r=\"0\">";
                            printContent.Append(text_);
                            if (!string.IsNullOrEmpty(line1Item))
                                printContent.Append(line1Item).Append(NoteFormatter.repeat(" ", 4));
                            printContent.Append("</TEXT>");

                            // The second line takes the text from index dishWordNum - 1 onward and
                            // is drawn distance lower than the first.
                            var line2Item = item.demo.Substring(dishWordNum - 1);
                            var text2_ = $"<TEXT x=\"{Math.Round(item.x * 2)}\" y=\"{Math.Round((item.y + distance) * 2) }\" w=\"{item.scale}\" h=\"{item.scale}\" r=\"0\">";
                            printContent.Append(text2_);
                            if (!string.IsNullOrEmpty(line2Item))
                                printContent.Append(line2Item).Append(NoteFormatter.repeat(" ", 4));
                            printContent.Append("</TEXT>");

                        }
                        else
                        {
                            // A name that fits keeps its position and sets distance to 0, so
                            // nothing below it moves.
                            distance = 0;
                            var text_ = $"<TEXT x=\"{Math.Round(item.x * 2) }\" y=\"{Math.Round(item.y * 2) }\" w=\"{item.scale}\" h=\"{item.scale}\" r=\"0\">";
                            printContent.Append(text_);
                            if (!string.IsNullOrEmpty(item.demo))
                                printContent.Append(item.demo).Append(NoteFormatter.repeat(" ", 4));
                            printContent.Append("</TEXT>");
                        }
                    }
                    else
                    {
                        //标签字体高度大于品项则按顺时下移
                        if (item.y > printStringModel.printLabelList.FirstOrDefault(mm => mm.title == "品项").y)
                        {
                            // Fields lying lower than the item field move down by distance; fields
                            // at or above it stay where they are. A field listed before the item
                            // field sees the page's distance so far, which is 0.
                            var text_ = $"<TEXT x=\"{Math.Round(item.x * 2)}\" y=\"{Math.Round((item.y + distance) * 2) }\" w=\"{item.scale}\" h=\"{item.scale}\" r=\"0\">";
                            printContent.Append(text_);
                            if (!string.IsNullOrEmpty(item.demo))
                                printContent.Append(item.demo).Append(NoteFormatter.repeat(" ", 4));
                            printContent.Append("</TEXT>");
                        }
                        else
                        {
                            var text_ = $"<TEXT x=\"{Math.Round(item.x * 2)}\" y=\"{Math.Round(item.y * 2) }\" w=\"{item.scale}\" h=\"{item.scale}\" r=\"0\">";
                            printContent.Append(text_);
                            if (!string.IsNullOrEmpty(item.demo))
                                printContent.Append(item.demo).Append(NoteFormatter.repeat(" ", 4));
                            printContent.Append("</TEXT>");
                        }
                    }
                }
                // Each label closes its own PAGE block, and all pages go into one Content string.
                printContent.Append("</PAGE>");
            });
            //拼接打印请求体
            PrintSendRequest request = new PrintSendRequest();

            // The headers come from PrinterConfig.CreateRequestHeader, not from this class's
            // createRequestHeader.
            Services.Business.Common.PrinterConfig.CreateRequestHeader(request);
            request.Sn = printDataModel.PrintNo;
            request.Content = printContent.ToString();
            request.Copies = Convert.ToInt32(printDataModel.Copies);
            request.Voice = Convert.ToInt32(printDataModel.Voice);
            string url = BASE_URL + "/api/openapi/xprinter/printLabel";
            var paramBody = ExtensionsTool.ToJson(request);//定义对象转为json字符串
            var httpResult = Services.Common.HttpHelper.HttpPostJSON(url, paramBody);
            // The raw response is parsed as it is. Callers treat Code 0 as accepted and Data as
            // the print id to poll.
            result = ExtensionsTool.ToObject<ObjectRestResponse<string>>(httpResult);
            return result;

        }


        /// <summary>
        /// 实际发送打印
        /// </summary>
        /// <returns></returns>
        private ObjectRestResponse<string> SendPrint(YunxStoreDevices devices, WctOrderModel order, string title, KitchenSetting kitchenSetting)
        {
            // Renders one receipt or kitchen ticket as printer markup (<C>, <B>, <R>, <L>, <BR>)
            // and sends it through XyCloudPrint(PrintRequest). Any exception while building or
            // sending is turned into Code 8000 carrying the exception message.
            ObjectRestResponse<string> result = new ObjectRestResponse<string>();
            // With no setting, every section is switched on and KitchenPrintType is "-1". That is
            // the only value that prints the payment block near the end.
            if (kitchenSetting == null)
                kitchenSetting = new KitchenSetting() { KitchenPrintType = "-1", PrintItemPrice = true, PrintSheetNo = true, PrintTaleNoOrGoodsNo = true, PrintTitle = true, PrintTotal = true, PrintVipInfo = true };
            try
            {
                StringBuilder printContent = new StringBuilder();

                // Paper width is chosen from the printer number. Numbers beginning with one of
                // these prefixes get the 80 layout with 48-dash rules; all others get the 58
                // layout with 32 dashes.
                string devicePages = "58";
                string[] list80 = new string[] { "14", "15", "41", "42", "43", "47" };
                if (list80.Where(s => devices.p_no.StartsWith(s)).Count() > 0)
                    devicePages = "80";

                // The packing line depends only on the first item's attach properties.
                var takeFood = "不打包";
                //打包属性存在于菜品的备注外
                if (order.OrderDetailed.itemlist.Count > 0)
                {
                    if (order.OrderDetailed.itemlist[0].AttachPropertyItemList != null && order.OrderDetailed.itemlist[0].AttachPropertyItemList.FindIndex(s => s.PropertyItemName == "打包") > -1)
                        takeFood = "打包";
                }

                // The branch name comes from the same "tenant-branch" cache entry as in
                // CloudPrintPush, and only its third part is used.
                string _key = string.Format("{0}-{1}", order.tenantid, order.branchid);
                var operId = "";
                var openId = "";
                var branchName = "";
                if (ComponentCache.Instance.Contains(_key))
                {

                    var operIdBranchName = ComponentCache.Instance.Get<string>(_key);
                    if (!string.IsNullOrEmpty(operIdBranchName))
                    {
                        var strList = operIdBranchName.Split('|');
                        operId = strList[0];
                        openId = strList[1];
                        if (strList.Length > 2)
                        {
                            branchName = strList[2];
                        }
                    }
                }
                //结账单获取标题
                var log_data_title = "结账单";
                // Type "2" and "3" tickets are titled "厨打单" and never show the branch name. Every
                // other setting prints "结账单".
                if (kitchenSetting.KitchenPrintType == "2" || kitchenSetting.KitchenPrintType == "3")
                {
                    log_data_title = "厨打单";
                }

                //订单内打印标题
                if (string.IsNullOrEmpty(title))
                {
                    //打印小票抬头
                    if (kitchenSetting.PrintTitle)
                    {
                        if (!string.IsNullOrEmpty(branchName) && log_data_title != "厨打单")
                        {
                            printContent.Append("<C>").Append("<B>" + branchName + "</B>").Append("<BR></C>");
                        }
                        // A non-empty title is added in brackets after the heading. For example,
                        // "补打" gives "结账单(补打)".
                        printContent.Append("<C>").Append("<B>" + $"{log_data_title}" + (string.IsNullOrEmpty(title) ? "" : "(" + title + ")") + "</B>").Append("<BR></C>");

                    }
                }
                else
                {
                    //打印小票抬头
                    if (kitchenSetting.PrintTitle)
                    {
                        if (!string.IsNullOrEmpty(branchName) && log_data_title != "厨打单")
                        {
                            printContent.Append("<C>").Append("<B>" + branchName + "</B>").Append("<BR></C>");
                        }
                        printContent.Append("<C>").Append("<B>" + $"{log_data_title}" + (string.IsNullOrEmpty(title) ? "" : "(" + title + ")") + "</B>").Append("<BR></C>");
                    }

                }

                printContent.Append("<BR>");
                // Pickup orders (table "Q000") show the take number instead of the table number.
                if (order.tableno != "Q000")
                {
                    if (kitchenSetting.PrintTaleNoOrGoodsNo)
                    {
                        printContent.Append("桌台号：").Append("<B>" + order.tableno + "</B>").Append("<BR>");
                    }
                }
                else
                {
                    if (kitchenSetting.PrintTaleNoOrGoodsNo)
                    {
                        printContent.Append("取餐号：").Append("<B>" + order.TakeNo + "</B>").Append("<BR>");
                    }
                }
                if (kitchenSetting.PrintSheetNo)
                {
                    printContent.Append("单号：").Append(order.billno).Append("<BR>");
                }
                printContent.Append("时间：").Append(order.PushTime).Append("<BR>");
                if (!string.IsNullOrEmpty(order.OrderDetailed.Memo))
                {
                    printContent.Append("备注：").Append(order.OrderDetailed.Memo).Append("<BR>");
                }
                if (takeFood == "打包")
                {
                    printContent.Append("是否打包：").Append(takeFood).Append("<BR>");
                }
                // Column headers are padded to the paper width. Without prices, the amount column
                // is blanked and the quantity heading moves into its place.
                if (kitchenSetting.PrintItemPrice)
                {
                    if (devicePages == "80")
                        printContent.Append("菜名").Append(NoteFormatter.repeat(" ", 28)).Append("数量").Append(NoteFormatter.repeat(" ", 4)).Append("金额").Append(NoteFormatter.repeat(" ", 4)).Append("<BR>");
                    else
                        printContent.Append("菜名").Append(NoteFormatter.repeat(" ", 16)).Append("数量").Append(NoteFormatter.repeat(" ", 2)).Append("金额").Append(NoteFormatter.repeat(" ", 2)).Append("<BR>");
                }
                else
                {
                    if (devicePages == "80")
                        printContent.Append("菜名").Append(NoteFormatter.repeat(" ", 28)).Append("    ").Append(NoteFormatter.repeat(" ", 4)).Append("数量").Append(NoteFormatter.repeat(" ", 4)).Append("<BR>");
                    else
                        printContent.Append("菜名").Append(NoteFormatter.repeat(" ", 16)).Append("    ").Append(NoteFormatter.repeat(" ", 2)).Append("数量").Append(NoteFormatter.repeat(" ", 2)).Append("<BR>");
                }
                if (devicePages == "80")
                    printContent.Append(NoteFormatter.repeat("-", 48)).Append("<BR>");
                else
                    printContent.Append(NoteFormatter.repeat("-", 32)).Append("<BR>");
                int i = 0;
                // Only a title of exactly "退单" flips the signs. Quantities and amounts are
                // multiplied by -1, so 2 portions for 30.00 print as -2 and -30.
                int isRefundNum = 1;
                if (title == "退单")
                {
                    isRefundNum = -1;
                }
                foreach (var item in order.OrderDetailed.itemlist)
                {
                    i++;
                    // Same item text rule as on labels: "name(spec)", with a "[特]" prefix for
                    // lines whose promotion name contains "特价".
                    var itemStr = string.IsNullOrEmpty(item.SpecName) ? item.ItemName : string.Format(item.ItemName + "({0})", item.SpecName);
                    if (item.PromotionName.Contains("特价"))
                    {
                        itemStr = "[特]" + itemStr;
                    }
                    if (kitchenSetting.PrintItemPrice)
                    {
                        // Lines paid with a coupon (CouponNo set) print an amount of 0. The 80 and
                        // 58 layouts use different formatters.
                        if (devicePages == "80")
                            printContent.Append(NoteFormatter.customFormatPrintOrderItem80(itemStr, isRefundNum * item.SaleQuantity, isRefundNum * (string.IsNullOrEmpty(item.CouponNo) ? item.SaleAmount : 0)));
                        else
                            printContent.Append(NoteFormatter.customFormatPrintOrderItem(itemStr, isRefundNum * item.SaleQuantity, isRefundNum * (string.IsNullOrEmpty(item.CouponNo) ? item.SaleAmount : 0)));
                    }
                    else
                    {
                        if (devicePages == "80")
                            printContent.Append(NoteFormatter.customFormatPrintOrderItemNoPrice80(itemStr, isRefundNum * item.SaleQuantity));
                        else
                            printContent.Append(NoteFormatter.customFormatPrintOrderItemNoPrice(itemStr, isRefundNum * item.SaleQuantity));
                    }


                    //加料属性
                    var jiaLiao = "";
                    // Set-meal children print under their parent, indented by two spaces. With
                    // prices they use formatPrintOrderItem rather than the custom formatter used
                    // for parent lines.
                    if (item.ChildItems != null)
                    {
                        if (item.ChildItems.Count > 0)
                        {
                            item.ChildItems.ForEach(childItem =>
                            {
                                if (kitchenSetting.PrintItemPrice)
                                {
                                    if (devicePages == "80")
                                        printContent.Append(NoteFormatter.formatPrintOrderItem80("  " + childItem.ItemName, isRefundNum * childItem.SaleQuantity, isRefundNum * childItem.SaleAmount));
                                    else
                                        printContent.Append(NoteFormatter.formatPrintOrderItem("  " + childItem.ItemName, isRefundNum * childItem.SaleQuantity, isRefundNum * childItem.SaleAmount));
                                }
                                else
                                {
                                    if (devicePages == "80")
                                        printContent.Append(NoteFormatter.customFormatPrintOrderItemNoPrice80("  " + childItem.ItemName, isRefundNum * childItem.SaleQuantity));
                                    else
                                        printContent.Append(NoteFormatter.customFormatPrintOrderItemNoPrice("  " + childItem.ItemName, isRefundNum * childItem.SaleQuantity));
                                }


                            });
                        }
                    }

                    if (!string.IsNullOrEmpty(jiaLiao))
                    {
                        printContent.Append(jiaLiao).Append("<BR>");
                    }
                    var addItem = "";
                    var tasteMemo = "";
                    //加料属性
                    if (item.AttachPropertyItemList != null)
                    {
                        if (item.AttachPropertyItemList.Count > 0)
                        {
                            // On receipts, add-ons are listed without price as "name*qty;" and
                            // packing is left out. Tastes are gathered separately.
                            item.AttachPropertyItemList.ForEach(ap =>
                            {
                                if (ap.PropertyCode != "spec" && ap.PropertyCode != "taste")
                                {
                                    if (ap.PropertyItemName != "打包")
                                    {
                                        addItem += string.Format("{0}*{1};", ap.PropertyItemName, ap.Quantity);
                                    }
                                }
                                //菜品口味属性PropertyCode=="taste"
                                if (ap.PropertyCode == "taste")
                                {
                                    if (ap.PropertyItemName != "打包")
                                    {
                                        tasteMemo = tasteMemo + ap.PropertyItemName + ";";
                                    }
                                }
                            });
                        }
                    }

                    if (!string.IsNullOrEmpty(addItem))
                    {
                        printContent.Append("加料：").Append(addItem).Append("<BR>");
                    }
                    //菜品口味属性放在菜品接口memo，需处理
                    if (!string.IsNullOrEmpty(tasteMemo))
                    {
                        // Tastes are appended to item.Memo so that they print under "做法". This
                        // writes into the caller's order object: for example, memo "no ice" plus
                        // taste "mild" becomes "no ice;mild;".
                        item.Memo = (string.IsNullOrEmpty(item.Memo) ? "" : item.Memo + ";") + tasteMemo;
                    }
                    if (!string.IsNullOrEmpty(item.Memo))
                    {
                        printContent.Append("做法：").Append(item.Memo).Append("<BR>");
                    }

                }
                if (devicePages == "80")
                    printContent.Append(NoteFormatter.repeat("-", 48)).Append("<BR>");
                else
                    printContent.Append(NoteFormatter.repeat("-", 32)).Append("<BR>");
                if (kitchenSetting.PrintTotal)
                {
                    // Kitchen tickets total only the lines on this ticket: their sale amounts (0
                    // for coupon lines) plus add-on and taste price times quantity. For example,
                    // lines of 20.00 and 10.00 with one add-on at 2.00 x1 give 32.00. Other
                    // settings print the order cost plus the coupon amount.
                    if (kitchenSetting.KitchenPrintType == "2" || kitchenSetting.KitchenPrintType == "3")
                    {
                        var totalCost = 0m;
                        var ingredientAmount = 0m;
                        var tasteAmount = 0m;
                        order.OrderDetailed.itemlist.ForEach(o =>
                        {
                            totalCost += isRefundNum * (string.IsNullOrEmpty(o.CouponNo) ? o.SaleAmount : 0);

                            //加料属性
                            if (o.AttachPropertyItemList != null)
                            {
                                if (o.AttachPropertyItemList.Count > 0)
                                {

                                    o.AttachPropertyItemList.ForEach(ap =>
                                    {
                                        if (ap.PropertyCode != "spec" && ap.PropertyCode != "taste")
                                        {
                                            if (ap.PropertyItemName != "打包")
                                            {
                                                ingredientAmount += ap.Price * ap.Quantity;
                                            }
                                        }
                                        //菜品口味属性PropertyCode=="taste"
                                        if (ap.PropertyCode == "taste")
                                        {
                                            if (ap.PropertyItemName != "打包")
                                            {
                                                tasteAmount += ap.Price * ap.Quantity;
                                            }
                                        }
                                    });
                                }
                            }


                        });
                        totalCost = totalCost + ingredientAmount + tasteAmount;
                        printContent.Append("<R>").Append("合计：").Append(totalCost.ToString("0.00")).Append("元").Append("<BR></R>");
                    }
                    else
                    {
                        printContent.Append("<R>").Append("合计：").Append(isRefundNum * (order.cost + order.ticketamt)).Append("元").Append("<BR></R>");
                    }

                }

                printContent.Append("<BR>");
                printContent.Append("<L>");
                // The discount line appears only when present is above 0, and it is negated on
                // refund tickets.
                if (order.present > 0)
                {
                    printContent.Append("优惠金额：");
                    if (devicePages == "80")
                        printContent.Append(NoteFormatter.repeat(" ", 34));
                    else
                        printContent.Append(NoteFormatter.repeat(" ", 18));
                    printContent.Append(isRefundNum * order.present).Append("<BR>");
                }

                // For paymode "WM" the member block starts from the balance cached in the order.
                // The Members table overrides it when a matching row exists. A failed query is
                // swallowed and the cached values stay.
                if (order.paymode == "WM")
                {
                    string membername = order.membername;
                    string memberno = order.memberno;
                    string balance_remain = order.card_remain.ToString("0.00");
                    string point_remain = order.card_point.ToString("0.00");
                    try
                    {
                        MemberInfo memberInfo = db.QueryFirstOrDefault<MemberInfo>(@" select Id,isnull(Name,'') as MemberName,Code,CategoryId,isnull(Phone,'') as Phone,isnull(RemainScore,0) as RemainScore,isnull(SavingRemainAmt,0) as SavingRemainAmt From [Members] where Id=@memberId and TenantId=@tenantId", new { memberId = order.OrderDetailed.MemberId, tenantId = order.tenantid });
                        if (memberInfo != null)
                        {
                            balance_remain = memberInfo.SavingRemainAmt.ToString("0.00");
                            point_remain = memberInfo.RemainScore.ToString("0.00");
                        }
                    }
                    catch
                    {

                    }

                    if (kitchenSetting.PrintVipInfo)
                    {
                        // Name and member number are masked by PrivacyInfoAction before printing.
                        printContent.Append("会员名称：").Append(PrivacyInfoAction(membername, "S")).Append("<BR>");
                        printContent.Append("会员编号：").Append(PrivacyInfoAction(memberno, "N")).Append("<BR>");
                        printContent.Append("会员余额：").Append(balance_remain).Append("<BR>");
                        printContent.Append("<BR>");
                    }

                }
                // Payment lines print only for the default setting. The paid amount is
                // num_payrealamount, or cost when that is 0, and the label depends on paymode.
                if (kitchenSetting.KitchenPrintType == "-1")
                {
                    if (devicePages == "80")
                        printContent.Append((order.paymode == "WM" ? "会员" : "微信") + "支付：").Append(NoteFormatter.repeat(" ", 32)).Append(isRefundNum * (order.num_payrealamount == 0 ? order.cost : order.num_payrealamount)).Append("<BR>");
                    else
                        printContent.Append((order.paymode == "WM" ? "会员" : "微信") + "支付：").Append(NoteFormatter.repeat(" ", 16)).Append(isRefundNum * (order.num_payrealamount == 0 ? order.cost : order.num_payrealamount)).Append("<BR>");
                    // Coupon lines are left off refund tickets.
                    if (isRefundNum != -1)
                    {
                        if (!string.IsNullOrEmpty(order.ticketno))
                        {
                            printContent.Append("电子券支付:").Append(NoteFormatter.repeat(" ", 16)).Append(order.ticketamt).Append("<BR>");
                        }
                        if (!string.IsNullOrEmpty(order.dish_ticketno))
                        {
                            // The dish-coupon amount is the PayAmount of the PayList entry whose
                            // Memo equals dish_ticketno.
                            var pay_info = order.OrderDetailed.PayList.FirstOrDefault(o => o.Memo == order.dish_ticketno);
                            var dish_coupontAmt = pay_info.PayAmount;
                            printContent.Append("菜品券支付:").Append(NoteFormatter.repeat(" ", 16)).Append(dish_coupontAmt).Append("<BR>");
                        }
                    }
                }
                printContent.Append("<BR>");
                printContent.Append("<BR>");

                PrintRequest request = new PrintRequest();
                createRequestHeader(request);
                request.Sn = devices.p_no;
                request.Content = printContent.ToString();
                request.Copies = devices.copies;
                request.Voice = devices.voice;
                // Mode 0, with copies and voice taken from the device row. createRequestHeader has
                // already added the user, timestamp and signature.
                request.Mode = 0;

                Serilog.Log.Information("打印机请求:" + ExtensionsTool.ToJson(request));

                result = XyCloudPrint(request);
            }
            catch (Exception ex)
            {
                // Code 8000 marks a local build or send failure. Callers treat any non-zero code
                // as a failed print.
                result.Code = 8000;
                result.Msg = ex.Message;
                Serilog.Log.Fatal(ex, "生成打印模板错误");

            }
            return result;
        }

        /// <summary>
        /// 调用云打印
        /// </summary>
        /// <returns></returns>
        public ObjectRestResponse<string> XyCloudPrint(PrintRequest restRequest)
        {
            // Posts the prepared request to the receipt endpoint and parses the answer. There is
            // no retry; HTTP or JSON errors propagate to SendPrint's catch.
            string url = BASE_URL + "/api/openapi/xprinter/print";
            var paramBody = JsonConvert.SerializeObject(restRequest);//定义对象转为json字符串
            Util.HttpHelper httpHelper = new Util.HttpHelper();
            var httpResult = httpHelper.HttpPostJSON(url, paramBody);
            var obj = JsonConvert.DeserializeObject<ObjectRestResponse<string>>(httpResult);
            return obj;
        }

        /// <summary>
        /// 请求头
        /// </summary>
        /// <returns></returns>
        public void createRequestHeader(RestRequest request)
        {

            request.User = USER_NAME;
            // Unix time in seconds: .NET ticks since year 1, minus 621355968000000000 (the tick
            // count of the Unix epoch), divided by 10,000,000 ticks per second.
            request.Timestamp = ((DateTime.Now.ToUniversalTime().Ticks - 621355968000000000) / 10000000).ToString();

            // Sign is HashSignUtil.sign applied to user, key and timestamp concatenated in that
            // order.
            request.Sign = JalviNo.Dinner.Store.Services.Business.Common.HashSignUtil.sign(request.User + USER_KEY + request.Timestamp);
            request.Debug = "0";
        }

        #endregion

        #region + 异常订单
        /// <summary>
        /// 获取订单列表
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="serachFilter"></param>
        /// <param name="orderState"></param>
        /// <param name="SerchType"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <returns></returns>
        public List<QueryOrderListMoel> GetOrderList(string tenantId, string branchId, string serachFilter, string orderState, string SerchType, int pageIndex, int pageSize, string beginDate, string endDate)
        {
            // Returns one page of locally logged orders, plus the remote exception orders when
            // orderState is "2" or "-1".
            List<ClientOrderModel> resultList = new List<ClientOrderModel>();
            List<QueryOrderListMoel> resultOrderList = new List<QueryOrderListMoel>();

            //获取打印记录
            try
            {
                // Page values of zero fall back to page 1 with 10 rows.
                if (pageIndex == 0)
                    pageIndex = 1;
                if (pageSize == 0)
                    pageSize = 10;
                string wherestr = "";
                // orderState "0" selects committed logs (state 1), "1" refunded ones (-1) and "2"
                // uncommitted ones (0). A NULL state counts as "0", and any other orderState
                // applies no state filter.
                if (orderState == "0")
                {
                    wherestr = string.Format("  and isnull(ol.state,'0')='1' ");
                }
                else if (orderState == "1")
                {
                    wherestr = string.Format(" and isnull(ol.state,'0')='-1'");
                }
                else if (orderState == "2")
                {
                    wherestr = string.Format("   and isnull(ol.state,'0')='0'");
                }
                // The search text is bound as a parameter wrapped in % wildcards below, so it
                // matches anywhere in orderId.
                if (!string.IsNullOrEmpty(serachFilter))
                {
                    wherestr = wherestr + "  and ol.orderId like @serachFilter";
                }

                #region 计算时间
                // Dates become yyyy-MM-dd strings. For "today" both ends are today. Otherwise a
                // missing end defaults to today, and a missing begin defaults to today too, except
                // with state "0", where it reaches back 7 days.
                if (SerchType != "today")
                {
                    if (!string.IsNullOrEmpty(beginDate))
                    {
                        beginDate = Convert.ToDateTime(beginDate).ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        if (orderState == "0")
                        {
                            beginDate = DateTime.Now.AddDays(-7).ToString("yyyy-MM-dd");
                        }
                        else
                        {
                            beginDate = DateTime.Now.ToString("yyyy-MM-dd");
                        }
                    }
                    if (!string.IsNullOrEmpty(endDate))
                    {
                        endDate = Convert.ToDateTime(endDate).ToString("yyyy-MM-dd");
                    }
                    else
                    {
                        endDate = DateTime.Now.ToString("yyyy-MM-dd");
                    }
                }
                else
                {
                    beginDate = DateTime.Now.ToString("yyyy-MM-dd");
                    endDate = DateTime.Now.ToString("yyyy-MM-dd");
                }

                #endregion
                string sql = "";
                // Takes the newest log row per order (MAX Id) and the newest map row per order.
                // The map row's state becomes isPrint, or "-1" when the order was never printed.
                // Dates are compared on the first 10 characters of creted, and only orders
                // recorded for this tenant and branch are included.
                sql = string.Format($@"select ROW_NUMBER()over(order by creted desc) as rowNum,ol.*,isnull(om.state,'-1') as isPrint
                                       From yunx_store_orders_log ol
                                       inner join (select MAX(Id) as Id From yunx_store_orders_log  group by orderId) mm on ol.Id=mm.id
                                       left join (select *From yunx_store_orders_map where id in(select Id From (select max(Id) as Id,MAX(created) as created,orderId From yunx_store_orders_map group by orderId) T))
                                       om on ol.orderId=om.orderId
                                       where CONVERT(varchar(10),ol.creted,121)>=@beginDate and CONVERT(varchar(10),ol.creted,121)<=@endDate  
                                       and  ol.orderId in(select orderId From yunx_store_orders where shopId=@tenantId and branchId=@branchId)  {wherestr}");
                // Pages by row number, newest first. Page 2 with size 10 returns rows 11 to 20.
                sql = string.Format($@"select *from ({sql}) T where rowNum  between (@pageIndex-1)*@pageSize+1  and @pageIndex*@pageSize");
                // Every caller value is bound as a Dapper parameter. wherestr is assembled only
                // from the fixed fragments above.
                var orderlog_list = db.Query<QueryYunXOrderModel>(sql, new { tenantId = tenantId, branchId = branchId, pageIndex = pageIndex, pageSize = pageSize, beginDate = beginDate, endDate = endDate, serachFilter = "%" + serachFilter + "%" }).ToList();
                List<WctOrderModel> wctOrderList = new List<WctOrderModel>();
                // Snapshots that fail to parse are skipped silently, so a page may hold fewer than
                // pageSize orders.
                orderlog_list.ForEach(item =>
                {
                    try
                    {
                        var dataObj = JsonConvert.DeserializeObject<WctOrdertResponse<WctOrderModel>>(item.order_cache);

                        if (dataObj.Data != null)
                        {
                            dataObj.Data.isPrint = item.isPrint;
                            dataObj.Data.state = item.state;
                            wctOrderList.Add(dataObj.Data);
                        }
                    }
                    catch (Exception)
                    {

                    }
                });

                wctOrderList.ForEach(o =>
                {
                    var cliModel = new ClientOrderModel();
                    cliModel.OrderNo = o.billno;
                    // Log state "1" shows as completed, "-1" as refunded and "0" as not taken.
                    // isPrint "1" and "2" show as print error and timeout, "-1" as never printed,
                    // and "0" leaves the print column blank.
                    if (o.state == "1")
                    {
                        cliModel.State = "已完成";
                    }
                    else if (o.state == "-1")
                    {
                        cliModel.State = "已退单";
                    }
                    else if (o.state == "0")
                    {
                        cliModel.State = "未接单";
                    }
                    if (o.isPrint == "1")
                    {
                        cliModel.PrintState = "打印异常";
                    }
                    else if (o.isPrint == "2")
                    {
                        cliModel.PrintState = "打印超时";
                    }
                    else if (o.isPrint == "-1")
                    {
                        cliModel.PrintState = "未打印";
                    }
                    else
                    {
                        cliModel.PrintState = "";
                    }
                    cliModel.OrderMemo = o.OrderDetailed.Memo;
                    // Shows the take number, falling back to the table number when there is none.
                    cliModel.GoodsNum = string.IsNullOrEmpty(o.TakeNo) ? o.tableno : o.TakeNo;
                    cliModel.TableNo = o.tableno;
                    if (!string.IsNullOrEmpty(o.ticketno))
                    {
                        cliModel.TicketNo = o.ticketno;
                        cliModel.TicketAmt = o.ticketamt.ToString("0.00");
                    }
                    else
                    {
                        cliModel.TicketNo = "";
                        cliModel.TicketAmt = "";
                    }
                    //菜品券信息
                    cliModel.DishTicketAmt = "";
                    cliModel.DishTicketNo = "";
                    // The dish-coupon amount comes from the PayList entry whose Memo is the dish
                    // coupon number.
                    if (!string.IsNullOrEmpty(o.dish_ticketno))
                    {
                        if (o.OrderDetailed.PayList != null)
                        {
                            var pay_info = o.OrderDetailed.PayList.FirstOrDefault(dishTicket => dishTicket.Memo == o.dish_ticketno);
                            var dish_coupontAmt = pay_info.PayAmount;
                            cliModel.DishTicketAmt = dish_coupontAmt.ToString("0.00");
                            cliModel.DishTicketNo = o.dish_ticketno;
                        }
                    }

                    cliModel.GoodsItem = new List<ClientGoodsItem>();
                    if (o.OrderDetailed != null)
                    {
                        // The goods total is cost plus coupon amount. Real pay is
                        // num_payrealamount, or cost when that is 0.
                        cliModel.TotalGoodsAmount = o.cost + o.ticketamt;
                        cliModel.TotalGoodsNum = o.OrderDetailed.ItemSaleQty;
                        cliModel.RealPayAmount = o.num_payrealamount == 0 ? o.cost : o.num_payrealamount;
                        cliModel.UsePreson = o.personnum.ToString("0");
                        // paymode "wm", in any letter case, shows as stored-value card payment.
                        cliModel.PayMent = (o.paymode.ToLower() == "wm" ? "储值卡付款" : "思迅Pay微信");
                        cliModel.Member = string.IsNullOrEmpty(o.membername) ? "" : o.membername + "(" + o.memberno + ")";
                        cliModel.OrderTime = o.OrderDetailed.CreateTime;
                        string itemContent = "";
                        if (o.OrderDetailed.itemlist != null)
                        {
                            o.OrderDetailed.itemlist.ForEach(goods =>
                            {
                                //套餐子项
                                List<ClientGoodsItem> subClientGoodsItemList = new List<ClientGoodsItem>();
                                // Set-meal children get their own sub-rows and take the parent's
                                // spec name.
                                if (goods.ChildItems != null)
                                {
                                    if (goods.ChildItems.Count > 0)
                                    {
                                        goods.ChildItems.ForEach(childItem =>
                                        {
                                            subClientGoodsItemList.Add(new ClientGoodsItem()
                                            {
                                                GoodsAmount = childItem.SalePrice.ToString("0.00"),
                                                GoodsAttr = childItem.Memo,
                                                GoodsName = childItem.ItemName + (string.IsNullOrEmpty(goods.SpecName) ? "" : "(" + goods.SpecName + ")"),
                                                GoodsNum = childItem.SaleQuantity
                                            });
                                        });
                                    }
                                }
                                var dishMemo = "";
                                var jiaLiao = "";
                                if (!string.IsNullOrEmpty(goods.Memo))
                                {
                                    dishMemo = goods.Memo + ";";
                                }
                                //附加属性，口味和加料
                                if (goods.AttachPropertyItemList != null)
                                {
                                    if (goods.AttachPropertyItemList.Count > 0)
                                    {
                                        // Add-ons are gathered into "加料:" text and tastes join the
                                        // dish memo; packing is left out of both. For example,
                                        // memo "hot" with taste "mild" and add-on egg gives
                                        // "hot;mild;加料:egg;".
                                        goods.AttachPropertyItemList.ForEach(ap =>
                                        {
                                            if (ap.PropertyCode != "spec" && ap.PropertyCode != "taste")
                                            {
                                                //加料属性
                                                if (ap.PropertyItemName != "打包")
                                                {
                                                    jiaLiao = jiaLiao + ap.PropertyItemName + ";";
                                                }
                                            }
                                            //taste菜品口味属性放在菜品接口memo
                                            else if (ap.PropertyCode == "taste")
                                            {
                                                //打包属性不做界面展示
                                                if (ap.PropertyItemName != "打包")
                                                {
                                                    dishMemo = dishMemo + ap.PropertyItemName + ";";
                                                }
                                            }
                                        });

                                    }
                                }


                                // Coupon-paid lines show an amount of "0".
                                cliModel.GoodsItem.Add(new ClientGoodsItem()
                                {
                                    GoodsAmount = string.IsNullOrEmpty(goods.CouponNo) ? goods.SalePrice.ToString("0.00") : "0",
                                    GoodsAttr = dishMemo + (string.IsNullOrEmpty(jiaLiao) ? "" : "加料:" + jiaLiao),
                                    GoodsName = (goods.PromotionName.Contains("特价") ? "[特]" : "") + goods.ItemName + (string.IsNullOrEmpty(goods.SpecName) ? "" : "(" + goods.SpecName + ")"),
                                    GoodsNum = goods.SaleQuantity,
                                    SubGoodsItem = subClientGoodsItemList
                                });
                                // Builds a summary such as "Tea*2、Rice*1"; the trailing separator
                                // is cut off below.
                                itemContent = itemContent + goods.ItemName + "*" + goods.SaleQuantity.ToString("0") + "、";
                            });
                        }
                        if (itemContent.Length > 0)
                            itemContent = itemContent.Substring(0, itemContent.Length - 1);

                        cliModel.ItemContent = itemContent;
                    }
                    resultOrderList.Add(new QueryOrderListMoel()
                    {
                        BillNo = cliModel.OrderNo,
                        Order = cliModel,
                        OrderTime = cliModel.OrderTime,
                        orderType = "normal"
                    });
                });
                //获取微餐厅异常订单
                if (orderState == "2" || orderState == "-1")
                {
                    // Exception bills come from GetWct3ExceptionOrder, filtered by today or by the
                    // search text. They are tagged "exception", are not paged, and are appended
                    // after the logged orders.
                    var resultJson = this.GetWct3ExceptionOrder(tenantId, branchId, SerchType == "today" ? "today" : serachFilter);
                    if (resultJson.Success)
                    {
                        if (resultJson.Data != null)
                        {
                            // The anonymous rows are round-tripped through JSON into
                            // QueryExceptionOrder so that OrderNo and OrderTime can be read as
                            // typed members.
                            var exceptionOrder = ExtensionsTool.ToObject<List<QueryExceptionOrder>>(ExtensionsTool.ToJson(resultJson.Data));
                            if (exceptionOrder != null)
                            {
                                exceptionOrder.ForEach(exc =>
                                {
                                    resultOrderList.Add(new QueryOrderListMoel()
                                    {
                                        BillNo = exc.OrderNo,
                                        Order = exc,
                                        OrderTime = exc.OrderTime,
                                        orderType = "exception"
                                    });
                                });
                            }
                        }
                    }
                    // Only this branch sorts the combined list, newest OrderTime first. For other
                    // states no sort is applied here.
                    resultOrderList = resultOrderList.OrderByDescending(dex => { return dex.OrderTime; }).ToList();
                }
            }
            catch (Exception ex)
            {
                // Errors are logged, and whatever was collected so far is returned.
                Serilog.Log.Error("获取订单列表", ex);
            }
            return resultOrderList;
        }

        /// <summary>
        /// 回写订单接单状态
        /// </summary>
        /// <returns></returns>
        public void UpdateWctOrderState(string tenantId, string branchid, string orderid)
        {
            // Asks the order cache through a GET to set the order's state to 6. The response is
            // only logged.
            string url3 = string.Format("tenantid={0}&branchid={1}&orderid={2}&state=6", tenantId, branchid, orderid);
            string url2 = string.Format(OrderCache_URL + "api/order/SetOrderState?" + url3);
            var getResult2 = httpHelper.HttpGet(url2);
            Serilog.Log.Information("回写扫码订单状态" + getResult2 + "url:" + url2);

        }

        #endregion

        /// <summary>
        /// 清除微餐厅后台缓存
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchid"></param>
        /// <returns></returns>
        public WebResponseModel GetDataFromBackend(string tenantId, string branchid)
        {
            // Posts {type:15} to ClearShopCache and returns the raw response text in Data without
            // interpreting it.
            string url = string.Format(OrderCache_URL + "api/services/IShopConfigService/ClearShopCache?evmetor_mno={0}&evmetor_sno={1}", tenantId, branchid);
            string data = JsonConvert.SerializeObject(new { type = 15 });
            var getResult = this.httpHelper.HttpPost(url, data);

            var obj = new WebResponseModel();
            obj.Data = getResult;
            return obj;
        }

        /// <summary>
        /// 小票补打
        /// </summary>
        /// <param name="tenantId">租户</param>
        /// <param name="orderId">订单号</param>
        /// <param name="openid"></param>
        /// <param name="operId"></param>
        /// <param name="branchName"></param>
        /// <param name="branchid">分店</param>
        /// <param name="opt">是否打印</param>
        /// <returns></returns>
        public WebResponseModel ReprintPrint(string tenantId, string orderId, string openid, string operId, string branchName, string branchid, string opt = "0")
        {
            // Recommits and optionally reprints an order from its newest local snapshot.
            try
            {
                //初始化多商户组件
                Common.EvmetorTenantContext.Current.Tenant.Id = long.Parse(tenantId);

                // Picks the newest snapshot by times, the print count copied from
                // yunx_store_orders.
                var currlog = db.QueryFirstOrDefault<YunxStoreOrdersLog>("select * From yunx_store_orders_log \r\n                                                    where orderId=@orderId order  by  times desc", new { orderId = orderId });
                // When no snapshot exists, the method falls through to the success response
                // without doing anything.
                if (currlog != null)
                {
                    WctOrdertResponse<WctOrderModel> rsp = JsonConvert.DeserializeObject<WctOrdertResponse<WctOrderModel>>(currlog.order_cache);
                    // Only uncommitted logs (state 0) are committed here. On success the log
                    // becomes 1 and the customer gets the acceptance message, so a second reprint
                    // skips this step.
                    if (currlog.state == 0)
                    {
                        string errorMessage = "";
                        bool isCommit = false;

                        // openid and operId are passed into BillCommit's opernId and operId
                        // positions in that order.
                        isCommit = BillCommit(currlog.order_cache, "", openid, operId, "Pay", branchName, out errorMessage);

                        Serilog.Log.Information("补打提交订单BillCommit：" + isCommit.ToString());

                        if (!isCommit)
                        {
                            return new WebResponseModel()
                            {
                                Success = false,
                                Message = "订单确认失败，请重新尝试!【" + errorMessage + "】"
                            };
                        }
                        else
                        {
                            currlog.state = 1;
                            db.Update<YunxStoreOrdersLog>(currlog);
                            string productName = string.Concat(rsp.Data.OrderDetailed.itemlist.FirstOrDefault().ItemName, rsp.Data.OrderDetailed.itemlist.First().SaleQuantity, "份等");
                            _iCallbackServices.MsgTemplate_JieDan_Success(rsp.Data.sxid, tenantId, branchName, rsp.Data.PushTime, productName, rsp.Data.OrderDetailed.SaleAmount.ToString(), rsp.Data.tableno, rsp.Data.tableno == "Q000" ? rsp.Data.TakeNo : "");
                        }
                    }
                    // opt "1" also prints; any other value stops after the commit step.
                    // DoErrorOrder passes its cache-key suffix here, so "|0" entries only recommit
                    // and "|1" entries print again.
                    if (opt == "1")
                    {
                        //是否打印
                        var device_list = _iCallbackServices.GetCacheDeviceList().Where(s => s.TenantId.ToString() == tenantId && s.BranchId.ToString() == branchid).ToList();
                        // With no printers for the branch the call reports failure, even though
                        // any commit above has already taken place.
                        if (device_list.Count == 0)
                        {
                            return new WebResponseModel()
                            {
                                Success = false,
                                Message = "未检查到打印机，操作失败!"
                            };

                        }
                        else
                        {
                            List<PrintDataModel> printList = new List<PrintDataModel>();
                            device_list.ForEach(pri =>
                            {
                                printList.Add(new PrintDataModel()
                                {
                                    PrintNo = pri.p_no
                                });
                            });
                            string devicesState = "";
                            // The online check uses only the first device's type. For type 1 every
                            // listed printer is queried and the first status is read; for type 2
                            // only the first printer is asked. Any state other than "在线" stops
                            // before printing.
                            if (device_list.FirstOrDefault().devices_type == 1)
                            {
                                var deivceStatusResult = _iPrintServices.GetPrinterStatus(printList);
                                devicesState = deivceStatusResult.FirstOrDefault().DriveStatue;
                            }
                            else if (device_list.FirstOrDefault().devices_type == 2)
                            {
                                var deivceStatusResult = _jbPrintServices.GetPrinterStatus(printList.FirstOrDefault());
                                devicesState = deivceStatusResult.DriveStatue;
                            }

                            if (devicesState != "在线")
                            {
                                return new WebResponseModel()
                                {
                                    Success = false,
                                    Message = "打印机异常【" + devicesState + "】"
                                };
                            }

                            //打印小票
                            if (rsp.Data != null)
                            {
                                string errormsg = "";
                                // errormsg is reset for each device, so the check after the loop
                                // looks only at the last device's outcome.
                                foreach (var device in device_list)
                                {
                                    errormsg = "";
                                    ObjectRestResponse<string> resp = new ObjectRestResponse<string>();
                                    if (device.devices_type == 1)
                                    {
                                        if (device.Is_LablePrint == 1)
                                        {
                                            resp = XyCloudLablePrint(device, rsp.Data);
                                        }
                                        else
                                        {
                                            resp = XyCloudPrint(device, rsp.Data, "补打");
                                        }
                                    }
                                    else if (device.devices_type == 2)
                                    {
                                        resp = _jbCloudServices.XyCloudPrint(device, rsp.Data, "补打");
                                    }
                                    int status = 0;
                                    if (resp.Code == 0)
                                    {
                                        errormsg = "操作成功";
                                        //监测打印机状态
                                        YunxStoreOrdersMap orderMap = new YunxStoreOrdersMap();
                                        // The reprint's map row points at the existing log row,
                                        // giving GetOrderList a newer print state for the order.
                                        orderMap.device_id = device.Id;
                                        orderMap.printId = resp.Data;
                                        orderMap.logId = currlog.Id;
                                        orderMap.orderId = orderId;
                                        orderMap.state = 0;
                                        orderMap.created = DateTime.Now;
                                        db.Insert<YunxStoreOrdersMap>(orderMap);

                                        int job_times = 0;

                                        // Same four-poll schedule as in CloudPrintPush: the job is
                                        // removed once job_times exceeds 3. This job only records
                                        // the print state. A printed result stops it, and nothing
                                        // is committed or pushed.
                                        FluentScheduler.JobManager.AddJob(() =>
                                        {
                                            // as in CloudPrintPush: the polls of the printers share db
                                            lock (db) try
                                            {
                                                if (job_times > 3)
                                                {
                                                    FluentScheduler.JobManager.RemoveJob(resp.Data);
                                                    return;
                                                }
                                                job_times++;
                                                ObjectRestResponse<bool> data = new ObjectRestResponse<bool>();
                                                if (device.devices_type == 1)
                                                {
                                                    data = _iPrintServices.GetOrderState(resp.Data);
                                                }
                                                else if (device.devices_type == 2)
                                                {
                                                    data = _jbPrintServices.GetOrderState(resp.Data);
                                                }
                                                if (data.Code == 0)
                                                {
                                                    if (data.Data == false)
                                                    {
                                                        //打印异常
                                                        orderMap.state = 1;
                                                        orderMap.get_reason = "打印异常";
                                                    }
                                                    else
                                                        FluentScheduler.JobManager.RemoveJob(resp.Data);
                                                }
                                                else
                                                {
                                                    // A failed status query records the error text: the
                                                    // mapped code text for type 1, or the service's own
                                                    // Msg for type 2.
                                                    orderMap.state = 1;
                                                    if (device.devices_type == 1)
                                                    {
                                                        errormsg = httpHelper.GetError(data.Code.ToString());
                                                    }
                                                    else if (device.devices_type == 2)
                                                    {
                                                        errormsg = data.Msg;
                                                    }
                                                    orderMap.get_reason = errormsg;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                orderMap.state = 2;
                                                orderMap.get_reason = "打印超时";
                                                errormsg = "打印超时";
                                                Serilog.Log.Error("订单状态验证查询异常{data}:", resp.Data, ex.StackTrace);
                                            }
                                            finally
                                            {
                                                db.Update<YunxStoreOrdersMap>(orderMap);

                                            }
                                        },
                                             s => s.WithName(resp.Data).ToRunEvery(4).Seconds());

                                    }
                                    else
                                    {
                                        // A refused print is logged with status 7 and the mapped
                                        // error text; accepted prints are logged with status 0.
                                        status = 7;
                                        errormsg = httpHelper.GetError(resp.Code.ToString());
                                    }
                                    YunxStoreLogs printLog = new YunxStoreLogs();
                                    printLog.device_id = device.Id;
                                    printLog.opt_type = 1;
                                    printLog.orderId = orderId;
                                    printLog.created = DateTime.Now;
                                    printLog.memo = "补打触发云打印：" + errormsg + "(" + resp.Msg + ")";
                                    printLog.status = status;
                                    db.Insert<YunxStoreLogs>(printLog);
                                }

                                // Only the last device's result decides the outcome. Unless its
                                // message contains "成功", the call reports failure with that
                                // message.
                                if (!errormsg.Contains("成功"))
                                {
                                    return new WebResponseModel()
                                    {
                                        Success = false,
                                        Message = errormsg
                                    };
                                }
                            }

                        }
                    }
                }

            }
            catch (Exception ex)
            {
                Serilog.Log.Error("小票补打", ex);
                return new WebResponseModel()
                {
                    Success = false,
                    Message = ex.Message
                };
            }
            return new WebResponseModel()
            {
                Success = true,
                Message = "操作成功"
            };
        }

        /// <summary>
        /// 错误订单重新打印
        /// </summary>
        /// <param name="tid">租户</param>
        /// <param name="branchid">分店</param>
        /// <param name="deviceno">设备编号</param>
        public void DoErrorOrder(string tid, string branchid, string deviceno)
        {
            // Works through every parked error entry of one printer. Keys are "orderId|0" or
            // "orderId|1"; "|0" entries carry a serialized map row, and "|1" entries may be empty.
            Dictionary<string, string> dicList = ComponentCache.Instance.GetAll("errorOrderList_" + deviceno);

            string openId = "";
            string operId = "";
            string branchName = "";
            //获取开单人openid
            string _key = string.Format("{0}-{1}", tid, branchid);
            // Unlike the other readers of this cache entry, this one takes the first part as
            // openId and the second as operId, and hands both to ReprintPrint in those positions.
            if (ComponentCache.Instance.Contains(_key))
            {

                var operIdBranchName = ComponentCache.Instance.Get<string>(_key);
                Serilog.Log.Information("提交订单获取操作员BillCommit:" + operIdBranchName + "------------" + _key);
                if (!string.IsNullOrEmpty(operIdBranchName))
                {
                    var strList = operIdBranchName.Split('|');
                    openId = strList[0];
                    operId = strList[1];
                    if (strList.Length > 2)
                    {
                        branchName = strList[2];
                    }
                }
            }
            foreach (var item in dicList)
            {
                // Index 1 of the key is the suffix, named printNo here, and index 0 is the order
                // id.
                string printNo = item.Key.Split('|')[1];
                string orderId = item.Key.Split('|')[0];
                //处理异常订单
                if (!string.IsNullOrEmpty(item.Value) && printNo == "0")
                {
                    // For "|0" entries, a fresh map row copying device, print id and log id is
                    // inserted with state 0. The order list then no longer shows the print
                    // exception for that order.
                    YunxStoreOrdersMap map = Newtonsoft.Json.JsonConvert.DeserializeObject<YunxStoreOrdersMap>(item.Value);
                    YunxStoreOrdersMap orderMap = new YunxStoreOrdersMap();
                    orderMap.device_id = map.device_id;
                    orderMap.printId = map.printId;
                    orderMap.logId = map.logId;
                    orderMap.orderId = map.orderId;
                    orderMap.created = DateTime.Now;
                    orderMap.state = 0;
                    orderMap.get_reason = "5分钟内异常打印重打";
                    db.Insert<YunxStoreOrdersMap>(orderMap);
                }

                // The suffix becomes ReprintPrint's opt: "0" recommits only, and "1" also prints.
                var result = this.ReprintPrint(tid, orderId, openId, operId, branchName, branchid, printNo);
                // An entry is removed only after ReprintPrint succeeds. Failed entries stay for
                // the next call.
                if (result.Success)
                    ComponentCache.Instance.RemoveHash(item.Key, "errorOrderList_" + deviceno);
            }
        }

        #region 打印机队列
        /// <summary>
        /// 退单
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="orderId"></param>
        /// <param name="operId"></param>
        /// <param name="branchName"></param>
        /// <returns></returns>
        public WebResponseModel RefundOrder(string tenantId, string branchId, string orderId, string operId, string openid, string branchName)
        {
            // Refunds an order from its newest log row. Member orders (paymode wm) are only
            // reversed through BillCommit. Other orders first get their payment refunded and then
            // the reversal committed. On success the log becomes -1, and a "退单" ticket is printed
            // when the printers are online.
            string alarmMsg = "";
            var result = new WebResponseModel();
            try
            {
                // Takes the newest log by Id. With no row, reading the snapshot throws and the
                // catch returns the exception message.
                var currlog = db.QueryFirstOrDefault<YunxStoreOrdersLog>("select *From yunx_store_orders_log \r\n                                                    where orderId=@orderId order by Id desc", new { orderId = orderId });
                WctOrdertResponse<WctOrderModel> rsp = JsonConvert.DeserializeObject<WctOrdertResponse<WctOrderModel>>(currlog.order_cache);
                var orderinfo = rsp.Data;

                //会员退单
                if (orderinfo.paymode.ToLower() == "wm")
                {

                    // billno is passed as BillCommit's orderId, which is used only in its log
                    // line.
                    var isCommit = BillCommit(currlog.order_cache, orderinfo.billno, openid, operId, "Refund", branchName, out alarmMsg);
                    if (isCommit)
                    {
                        // Printing problems after this point are only logged; they do not change
                        // the refund result.
                        currlog.state = -1;
                        db.Update<YunxStoreOrdersLog>(currlog);

                        //打印小票
                        Serilog.Log.Information("退单打印开始:" + orderId);
                        //是否打印
                        var device_list = _iCallbackServices.GetCacheDeviceList().Where(s => s.TenantId.ToString() == tenantId && s.BranchId.ToString() == branchId).ToList();
                        if (device_list.Count == 0)
                        {
                            Serilog.Log.Information("退单打印失败：未检查到打印机，操作失败!");
                        }
                        else
                        {
                            List<PrintDataModel> printList = new List<PrintDataModel>();
                            device_list.ForEach(pri =>
                            {
                                printList.Add(new PrintDataModel()
                                {
                                    PrintNo = pri.p_no
                                });
                            });
                            string devicesState = "";
                            // Same online check as in ReprintPrint: only the first device's type
                            // decides how printer status is queried.
                            if (device_list.FirstOrDefault().devices_type == 1)
                            {
                                var deivceStatusResult = _iPrintServices.GetPrinterStatus(printList);
                                devicesState = deivceStatusResult.FirstOrDefault().DriveStatue;
                            }
                            else if (device_list.FirstOrDefault().devices_type == 2)
                            {
                                var deivceStatusResult = _jbPrintServices.GetPrinterStatus(printList.FirstOrDefault());
                                devicesState = deivceStatusResult.DriveStatue;
                            }

                            if (devicesState != "在线")
                            {
                                Serilog.Log.Information("退单打印失败：打印机异常【" + devicesState + "】");
                            }
                            else
                            {
                                foreach (var device in device_list)
                                {
                                    ObjectRestResponse<string> resp = null;
                                    if (device.devices_type == 1)
                                    {
                                        // Every device other than type 1 goes through
                                        // JbCloudServices here.
                                        resp = this.XyCloudPrint(device, orderinfo, "退单");
                                    }
                                    else
                                    {
                                        resp = _jbCloudServices.XyCloudPrint(device, orderinfo, "退单");
                                    }
                                    Serilog.Log.Information("退单打印结果:" + ExtensionsTool.ToJson(resp));
                                }
                            }
                        }

                    }
                    else
                    {
                        // A failed reversal returns the commit's message. For member orders
                        // nothing else was changed.
                        result.Success = false;
                        result.Message = "退单失败:" + alarmMsg;
                        return result;
                    }
                }
                //非会员退单
                else
                {
                    //查询对应支付印支付方式
                    List<Services.Common.EvmetorPayInfo> evmetorPayInfo = db.Query<Services.Common.EvmetorPayInfo>(@"SELECT  Code,Value FROM [dbo].[Settings] where TenantId=@TenantId  and Code in('EvmetorPayCode','wx_app_id')", new { TenantId = tenantId }).ToList();
                    // Reads the tenant's pay merchant code and app id from Settings. Without a
                    // merchant code the refund is refused before anything is sent.
                    var evmetorPayCode = "";
                    var weChatAppId = "";
                    foreach (var item in evmetorPayInfo)
                    {
                        if (item.Code != null)
                        {
                            if (item.Code == "EvmetorPayCode")
                                evmetorPayCode = item.Value == null ? "" : item.Value;
                            if (item.Code == "wx_app_id")
                                weChatAppId = item.Value == null ? "" : item.Value;
                        }
                    }
                    if (string.IsNullOrEmpty(evmetorPayCode))
                    {
                        result.Success = false;
                        result.Message = "未能检查到商户的思迅payID,不允许退单";
                        return result;
                    }

                    // A new bill number for the refund comes from GetBillNo. When its Code is not
                    // 0, the refund request goes out with an empty number.
                    string _url = string.Format(OrderCache_URL + "api/services/IOrderClientService/GetBillNo?evmetor_mno={0}&evmetor_sno={1}", orderinfo.tenantid, orderinfo.branchid);
                    string _data = JsonConvert.SerializeObject(new
                    {
                        type = "0"
                    });
                    var _getResult = this.httpHelper.HttpPostJSON(_url, _data);
                    var _obj = JsonConvert.DeserializeObject<WctOrdertResponse<string>>(_getResult);
                    string refundNo = "";
                    if (_obj.Code == 0)
                    {
                        refundNo = _obj.Data;
                    }
                    //加载退款支付方思迅pay入参信息
                    Serilog.Log.Information("----------------思迅pay退单开始--------------------");
                    // The refund amount is num_payrealamount, or cost when that is 0, with two
                    // decimals. The original trade is the snapshot's out_trade_no.
                    Services.Common.EvmetorPayForJsPay payForJsPay = new Services.Common.EvmetorPayForJsPay
                    {
                        sub_mch_id = evmetorPayCode,
                        body = "条码支付-云小店",
                        out_trade_no = orderinfo.out_trade_no,
                        out_request_trade_no = refundNo,
                        total_fee = ((orderinfo.num_payrealamount == 0 ? orderinfo.cost : orderinfo.num_payrealamount)).ToString("0.00"),
                        sub_appid = weChatAppId,
                        payc_ver = "1.0.0.1",
                        app_ver = "1.0.0.1",
                        app_name = "微餐厅3.0",
                        softdog_id = orderinfo.tenantid.ToString(),
                        branch_no = orderinfo.branchid.ToString(),
                        branch_name = orderinfo.branchid.ToString(),
                        evmetor_posid = "001",
                        evmetor_oper_id = "1001",
                        evmetor_oper_name = "微信小程序退款",
                        trade_time = orderinfo.OrderDetailed.CreateTime
                    };

                    Serilog.Log.Information("思迅pay退单请求参数：" + ExtensionsTool.ToJson(payForJsPay));
                    // The reversal is committed only after the payment refund reports State true.
                    // refundNo is passed along so that BillCommit uses it as billno instead of
                    // fetching another number.
                    Services.Common.EvmetorPayAPIResult msResult = Services.Common.EvmetorJsPayHelp.Refund(payForJsPay);
                    Serilog.Log.Information("思迅pay退单返回结果：" + ExtensionsTool.ToJson(msResult));
                    if (msResult.State)
                    {
                        //提交订单
                        var isCommit = BillCommit(currlog.order_cache, "", openid, operId, "Refund", branchName, out alarmMsg, refundNo);
                        if (isCommit)
                        {
                            currlog.state = -1;
                            db.Update<YunxStoreOrdersLog>(currlog);
                            //打印小票
                            Serilog.Log.Information("退单打印开始:" + refundNo);

                            //是否打印
                            var device_list = _iCallbackServices.GetCacheDeviceList().Where(s => s.TenantId.ToString() == tenantId && s.BranchId.ToString() == branchId).ToList();
                            if (device_list.Count == 0)
                            {
                                Serilog.Log.Information("退单打印失败：未检查到打印机，操作失败!");
                            }
                            else
                            {
                                List<PrintDataModel> printList = new List<PrintDataModel>();
                                device_list.ForEach(pri =>
                                {
                                    printList.Add(new PrintDataModel()
                                    {
                                        PrintNo = pri.p_no
                                    });
                                });
                                string devicesState = "";
                                if (device_list.FirstOrDefault().devices_type == 1)
                                {
                                    var deivceStatusResult = _iPrintServices.GetPrinterStatus(printList);
                                    devicesState = deivceStatusResult.FirstOrDefault().DriveStatue;
                                }
                                else if (device_list.FirstOrDefault().devices_type == 2)
                                {
                                    var deivceStatusResult = _jbPrintServices.GetPrinterStatus(printList.FirstOrDefault());
                                    devicesState = deivceStatusResult.DriveStatue;
                                }

                                if (devicesState != "在线")
                                {
                                    Serilog.Log.Information("退单打印失败：打印机异常【" + devicesState + "】");
                                }
                                else
                                {

                                    foreach (var device in device_list)
                                    {
                                        ObjectRestResponse<string> resp = null;
                                        if (device.devices_type == 1)
                                        {
                                            resp = this.XyCloudPrint(device, orderinfo, "退单");
                                        }
                                        else
                                        {
                                            resp = _jbCloudServices.XyCloudPrint(device, orderinfo, "退单");
                                        }
                                        Serilog.Log.Information("退单打印结果:" + ExtensionsTool.ToJson(resp));
                                    }
                                }
                            }
                        }
                        else
                        {
                            result.Success = false;
                            result.Message = "退单失败:" + alarmMsg;
                            return result;
                        }
                    }
                    else
                    {
                        // If the payment refund fails, its message is returned and nothing is
                        // committed or printed.
                        result.Success = false;
                        result.Message = msResult.Msg;
                    }
                }



            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
                Serilog.Log.Error("会员退款", ex);
            }
            return result;
        }
        #endregion

        #region 微餐厅异常订单
        /// <summary>
        /// 获取微餐厅异常订单
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="serachFilter"></param>
        /// <returns></returns>
        public WebResponseModel GetWct3ExceptionOrder(string tenantId, string branchId, string serachFilter)
        {
            // Fetches the exception bills for a tenant and branch and shapes each into an
            // anonymous row whose time is read from the bill number.
            var webResponse = new WebResponseModel();
            webResponse.Success = true;
            try
            {
                // string.Format with no placeholders returns the path unchanged. The tenant and
                // branch are then appended as path segments.
                var _url = string.Format(WCTProductServer + "api/order/GetErrorBills", "");
                _url = string.Format(_url + "/{0}/{1}", tenantId, branchId);
                Serilog.Log.Information("获取微餐厅异常订单请求:" + _url);
                var _createOrderResult = httpHelper.HttpGet(_url);
                Serilog.Log.Information("获取微餐厅异常订单返回结果:" + (string.IsNullOrEmpty(_createOrderResult) ? "" : _createOrderResult));
                if (!string.IsNullOrEmpty(_createOrderResult))
                {
                    // The body must be a JSON list of Wct3ExceptionOrderFailModel. Anything else
                    // throws, and the response becomes Success false carrying the exception
                    // message.
                    List<Wct3ExceptionOrderFailModel> orderList = JsonConvert.DeserializeObject<List<Wct3ExceptionOrderFailModel>>(_createOrderResult);
                    if (orderList != null)
                    {
                        List<object> tmpOrderList = new List<object>();
                        // A search text other than "today" keeps only bills whose number contains
                        // it.
                        if (!string.IsNullOrEmpty(serachFilter) && serachFilter != "today")
                        {
                            orderList = orderList.Where(o => o.billno.Contains(serachFilter)).ToList();
                        }
                        orderList.ForEach(order =>
                        {
                            string orderTime = GetWct3ExceptionOrderTime(order.billno);
                            var exceptionOrder = new
                            {
                                Key = order.Key,
                                OrderNo = order.billno,
                                PayNo = order.payno,
                                Member = order.vip_name + "(" + order.memberNo + ")",
                                PayMode = order.pay_way,
                                GoodsNum = order.tableno,
                                PayNoForEvmetor = order.out_trade_no,
                                Cost = order.total_amount.ToString("0.00"),
                                OrderTime = orderTime
                            };
                            // With "today", only bills whose parsed time falls on today's date are
                            // kept.
                            if (serachFilter == "today")
                            {
                                if (Convert.ToDateTime(orderTime).ToString("yyyy-MM-dd") == DateTime.Now.ToString("yyyy-MM-dd"))
                                {
                                    Serilog.Log.Information("微餐厅异常订单统计：" + tmpOrderList.Count());
                                    tmpOrderList.Add(exceptionOrder);
                                }
                            }
                            else
                            {
                                tmpOrderList.Add(exceptionOrder);
                            }

                        });
                        // TotalNum counts the rows actually returned after filtering.
                        webResponse.TotalNum = tmpOrderList.Count();
                        webResponse.Data = tmpOrderList;

                    }
                }

            }
            catch (Exception ex)
            {
                webResponse.Success = false;
                webResponse.Message = ex.Message;
                Serilog.Log.Error(JsonConvert.SerializeObject(ex));
            }
            return webResponse;
        }

        /// <summary>
        /// 重新获取微餐厅异常订单
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="key"></param>
        /// <param name="billno"></param>
        /// <param name="payNo"></param>
        /// <returns></returns>
        public WebResponseModel RetryWct3ExceptionOrder(string tenantId, string branchId, string billno, string key, string payNo)
        {
            // Asks the exception service to resend a bill. A response containing "1" anywhere
            // counts as success. The exception is then cleared only when the bill now exists in
            // yunx_store_orders.
            var webResponse = new WebResponseModel();

            try
            {
                var _url = string.Format(WCTProductServer + "api/order/ReSendErrorBill", "");
                // The format placeholders are reused: {0} and {1} fill both the path and
                // evmetor_mno/evmetor_sno, and {2} is payNo. For example, tenant 5, branch 2 and
                // payNo P1 give ".../5/2/P1?evmetor_mno=5&evmetor_sno=2".
                _url = string.Format(_url + "/{0}/{1}/{2}?evmetor_mno={0}&evmetor_sno={1}", tenantId, branchId, payNo);
                Serilog.Log.Information("重新获取微餐厅异常订单请求：" + _url);
                var _createOrderResult = httpHelper.HttpGet(_url);
                Serilog.Log.Information("重新获取微餐厅异常订单返回结果：" + (string.IsNullOrEmpty(_createOrderResult) ? "" : _createOrderResult));

                if (_createOrderResult.Contains("1"))
                {

                    // When no local row exists yet, nothing is cleared and the response keeps its
                    // initial values.
                    var orderLog = db.QueryFirstOrDefault<YunxStoreOrders>("select *From yunx_store_orders where shopId=@shopId and branchId=@branchId and orderId=@orderId", new { shopId = tenantId, branchId = branchId, orderId = billno });
                    if (orderLog != null)
                    {
                        Serilog.Log.Information("重新获取微餐厅异常订单成功后消除异常开始");
                        var removeResult = this.RemoveWct3ExceptionOrder(tenantId, branchId, key);
                        Serilog.Log.Information("重新获取微餐厅异常订单成功后消除异常结束：" + JsonConvert.SerializeObject(removeResult));

                        if (!removeResult.Success)
                        {
                            webResponse.Success = false;
                            webResponse.Message = "推送成功,消除失败:" + removeResult.Message;
                        }

                    }
                }
                else
                {
                    webResponse.Success = false;
                    webResponse.Message = "重新获取失败:" + _createOrderResult;
                }

            }
            catch (Exception ex)
            {
                webResponse.Success = false;
                webResponse.Message = ex.Message;
                Serilog.Log.Error(JsonConvert.SerializeObject(ex));
            }
            return webResponse;
        }

        /// <summary>
        /// 消除微餐厅异常订单
        /// status[0:accept 1:reject 2:printerror 3:remoteorder 4:sendserverfail]
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        public WebResponseModel RemoveWct3ExceptionOrder(string tenantId, string branchId, string key)
        {
            // Marks one exception bill as handled by its key. A response containing "1" counts as
            // success.
            var webResponse = new WebResponseModel();
            try
            {

                var _url = string.Format(WCTProductServer + "api/order/SetErrorBillSuccess", "");
                _url = string.Format(_url + "/{0}/{1}/{2}", tenantId, branchId, key);
                Serilog.Log.Information("消除微餐厅异常订单请求：" + _url);
                var _createOrderResult = httpHelper.HttpGet(_url);
                Serilog.Log.Information("消除微餐厅异常订单返回结果：" + (string.IsNullOrEmpty(_createOrderResult) ? "" : _createOrderResult));

                if (_createOrderResult.Contains("1"))
                {
                    webResponse.Success = true;
                }
                else
                {
                    webResponse.Success = false;
                    webResponse.Message = "消除异常失败:" + _createOrderResult;
                }

            }
            catch (Exception ex)
            {
                webResponse.Success = false;
                webResponse.Message = ex.Message;
                Serilog.Log.Error(JsonConvert.SerializeObject(ex));
            }
            return webResponse;
        }

        /// <summary>
        /// 订单退款
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchId"></param>
        /// <param name="key"></param>
        /// <param name="billno"></param>
        /// <param name="payNo"></param>
        /// <param name="tradeNo"></param>
        /// <param name="cost"></param>
        /// <returns></returns>
        public WebResponseModel ReturnWct3ExceptionOrder(string tenantId, string branchId, string key, string billno, string payNo, string tradeNo, decimal cost)
        {
            // Refunds an exception bill using the trade number and amount supplied by the caller,
            // then clears the exception. The cached order is fetched only for its creation time.
            var webResponse = new WebResponseModel();
            try
            {
                //查询对应支付印支付方式
                List<Services.Common.EvmetorPayInfo> evmetorPayInfo = db.Query<Services.Common.EvmetorPayInfo>(@"SELECT  Code,Value FROM [dbo].[Settings] where TenantId=@TenantId  and Code in('EvmetorPayCode','wx_app_id')", new { TenantId = tenantId }).ToList();
                var evmetorPayCode = "";
                var weChatAppId = "";
                foreach (var item in evmetorPayInfo)
                {
                    if (item.Code != null)
                    {
                        if (item.Code == "EvmetorPayCode")
                            evmetorPayCode = item.Value == null ? "" : item.Value;
                        if (item.Code == "wx_app_id")
                            weChatAppId = item.Value == null ? "" : item.Value;
                    }
                }
                // Same rule as in RefundOrder: without a pay merchant code nothing is refunded.
                if (string.IsNullOrEmpty(evmetorPayCode))
                {
                    webResponse.Success = false;
                    webResponse.Message = "未能检查到商户的思迅payID,不允许退单";
                    return webResponse;
                }

                //获取订单信息
                var getjson = getCacheOrder(tenantId, branchId, new { orderId = billno });
                // When the cache returns nothing, or no order Data, nothing happens and the
                // response keeps its initial values.
                if (!string.IsNullOrEmpty(getjson))
                {
                    WctOrdertResponse<WctOrderModel> rsp = JsonConvert.DeserializeObject<WctOrdertResponse<WctOrderModel>>(getjson);
                    var orderinfo = rsp.Data;
                    if (orderinfo != null)
                    {
                        // The refund bill number comes from GetBillNo. A non-zero Code leaves it
                        // empty.
                        string _url = string.Format(OrderCache_URL + "api/services/IOrderClientService/GetBillNo?evmetor_mno={0}&evmetor_sno={1}", tenantId, branchId);
                        string _data = JsonConvert.SerializeObject(new
                        {
                            type = "0"
                        });
                        var _getResult = this.httpHelper.HttpPostJSON(_url, _data);
                        var _obj = JsonConvert.DeserializeObject<WctOrdertResponse<string>>(_getResult);
                        string refundNo = "";
                        if (_obj.Code == 0)
                        {
                            refundNo = _obj.Data;
                        }

                        //退单
                        Services.Common.EvmetorPayForJsPay payForJsPay = new Services.Common.EvmetorPayForJsPay
                        {
                            sub_mch_id = evmetorPayCode,
                            body = "条码支付-云小店",
                            out_trade_no = tradeNo,  //原订单号，思迅pay流水号
                            out_request_trade_no = refundNo,//退单订单号
                            total_fee = cost.ToString("0.00"),
                            sub_appid = weChatAppId,
                            payc_ver = "1.0.0.1",
                            app_ver = "1.0.0.1",
                            app_name = "微餐厅3.0",
                            softdog_id = tenantId,
                            branch_no = branchId,
                            branch_name = branchId,
                            evmetor_posid = "001",
                            evmetor_oper_id = "1001",
                            evmetor_oper_name = "微信小程序退款",
                            trade_time = orderinfo.OrderDetailed.CreateTime
                        };

                        Services.Common.EvmetorPayAPIResult msResult = Services.Common.EvmetorJsPayHelp.Refund(payForJsPay);
                        Serilog.Log.Information("微餐厅异常退单思迅pay返回结果：" + JsonConvert.SerializeObject(msResult));
                        if (msResult.State)
                        {
                            Serilog.Log.Information("微餐厅异常退单成功消除异常订单开始");
                            // Clearing runs only after the payment refund succeeded. If clearing
                            // then fails, the money is already refunded but the call reports
                            // failure with the clearing message.
                            var removeResult = this.RemoveWct3ExceptionOrder(tenantId, branchId, key);
                            Serilog.Log.Information("微餐厅异常退单成功消除异常订单结束：" + JsonConvert.SerializeObject(removeResult));
                            if (removeResult.Success)
                            {
                                webResponse.Success = true;
                                webResponse.Message = "操作成功";
                            }
                            else
                            {
                                webResponse.Success = false;
                                webResponse.Message = "退单失败：" + removeResult.Message;
                            }
                        }
                        else
                        {
                            webResponse.Success = false;
                            webResponse.Message = msResult.Msg;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                webResponse.Success = false;
                webResponse.Message = ex.Message;
                Serilog.Log.Error(JsonConvert.SerializeObject(ex));
            }
            return webResponse;
        }

        /// <summary>
        /// 查询微餐厅客户支付信息
        /// </summary>
        /// <param name="evmetorPayNo"></param>
        /// <returns></returns>
        public WebResponseModel WCT3PayInfoQuery(string evmetorPayNo)
        {
            var webResponse = new WebResponseModel();
            try
            {
                // The pay number is appended as a path segment.
                var _url = WCTProductServer + "api/order/CheckErrorBill" + string.Format("/{0}", evmetorPayNo);
                Serilog.Log.Information(string.Format("微餐厅3 客户支付信息查询URL:{0}", _url));
                var _getResult = httpHelper.HttpGet(_url);
                Serilog.Log.Information(string.Format("微餐厅3 客户支付信息查询返回结果:{0}", _getResult));
                if (!string.IsNullOrEmpty(_getResult))
                {
                    // The raw text goes into Message. The same text, cut into pieces of at most
                    // 120 bytes, goes into Data.
                    var listData = GetCutStrList(_getResult, 120);
                    string msg = _getResult;
                    webResponse.Success = true;
                    webResponse.Data = listData;
                    webResponse.Message = msg;
                }
            }
            catch (Exception ex)
            {
                webResponse.Success = false;
                webResponse.Message = ex.Message;
                Serilog.Log.Error(JsonConvert.SerializeObject(ex));
            }
            return webResponse;
        }

        /// <summary>
        /// Splits strOrg into display lines of at most cutStrByteLengh bytes, counted with
        /// Encoding.Default, and indents each follow-on line with 16 spaces. For single-byte text
        /// with a limit of 120, 300 characters give a first line of 120, then the remaining 180
        /// plus 16 spaces (196) give another 120, and then 76 plus 16 is 92, which fits.
        /// </summary>
        private List<string> GetCutStrList(string strOrg, int cutStrByteLengh)
        {
            try
            {
                if (this._curStrResultList == null)
                {
                    this._curStrResultList = new List<string>();
                }
                // Lengths are measured in bytes of the platform's default encoding, not in
                // characters, so a wide character counts for more than one.
                int len = System.Text.Encoding.Default.GetBytes(strOrg).Length;
                if (len > cutStrByteLengh)
                {
                    string cutPart = this.CutString(strOrg, cutStrByteLengh, true);
                    string otherPart = strOrg.Substring(cutPart.Length);
                    this._curStrResultList.Add(cutPart);
                    // Recursion continues until a remainder plus its indent fits within the limit.
                    this.GetCutStrList("".PadLeft(16, ' ') + otherPart, cutStrByteLengh);
                }
                else
                {
                    this._curStrResultList.Add(strOrg);
                }
                return this._curStrResultList;
            }
            catch (Exception ex)
            {
                Serilog.Log.Error(JsonConvert.SerializeObject(ex));
                // On error the method returns null rather than the partial list.
                return null;
            }
        }

        /// <summary>
        /// Returns the longest prefix (or, with ascCut false, the longest suffix) whose byte count
        /// under Encoding.Default stays within i. Empty input or i &lt;= 0 gives "". For a limit of
        /// 5 and "ab" followed by two 3-byte characters, the running sums are 1, 2, 5 and 8, so the
        /// result is "ab" plus the first wide character.
        /// </summary>
        private string CutString(string str, int i, bool ascCut = true)
        {
            try
            {
                if (string.IsNullOrEmpty(str) || i <= 0)
                {
                    return "";
                }
                int len = System.Text.Encoding.Default.GetBytes(str).Length;
                if (len <= i)
                {
                    return str;
                }
                string returnStr = "";
                string lineStr = "";
                int strPlaceValue = 0;
                int strCutValue = 0;
                if (ascCut)
                {
                    for (int strPlace = 0; strPlace < str.Length; strPlace++)
                    {
                        lineStr = str[strPlace].ToString();
                        strPlaceValue = System.Text.Encoding.Default.GetBytes(lineStr).Length;
                        if (strPlaceValue > 1)
                        {
                            strCutValue += strPlaceValue;
                            if (strCutValue <= i)
                            {
                                returnStr += lineStr;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            strCutValue++;
                            if (strCutValue <= i)
                            {
                                returnStr += lineStr;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // The suffix is collected from the end backwards.
                    for (int strPlace = str.Length - 1; strPlace >= 0; strPlace--)
                    {
                        lineStr = str[strPlace].ToString();
                        strPlaceValue = System.Text.Encoding.Default.GetBytes(lineStr).Length;
                        if (strPlaceValue > 1)
                        {
                            strCutValue += strPlaceValue;
                            if (strCutValue <= i)
                            {
                                returnStr += lineStr;
                            }
                            else
                            {
                                break;
                            }
                        }
                        else
                        {
                            strCutValue++;
                            if (strCutValue <= i)
                            {
                                returnStr += lineStr;
                            }
                            else
                            {
                                break;
                            }
                        }
                    }
                    // The collected characters are reversed back into reading order.
                    string _curreversedStr = new string((returnStr.ToCharArray() as System.Collections.IEnumerable).Cast<char>().Reverse().ToArray());
                    returnStr = _curreversedStr;
                }
                return returnStr;
            }
            catch
            {
                // Any failure returns an empty string.
                return "";
            }
        }

        #endregion

        #region + 公共服务
        /// <summary>
        /// Rebuilds a cached order into a POS sale bill and posts it to BillCommitV2. For
        /// actionType "Refund" it negates amounts and quantities, gives the bill a new number, and
        /// then posts the returned dishes to ReturnItemCommitV2. It returns false when Code is
        /// above 0, and true when the JSON has no Data, in which case nothing is posted.
        /// </summary>
        private bool BillCommit(string orderJson, string orderId, string opernId, string operId, string actionType, string branchName, out string errorMessage, string returnOrderId = "")
        {
            bool rushStatus = true;
            string alarmMsg = "";
            try
            {

                List<object> returnDishItemList = new List<object>();

                WctOrdertResponse<WctOrderModel> rsp = JsonConvert.DeserializeObject<WctOrdertResponse<WctOrderModel>>(orderJson);

                if (rsp.Data != null)
                {
                    var orderInfo = rsp.Data;

                    // A zero real-pay amount falls back to the order cost. On refund it is then
                    // negated, so cost 35 with real pay 0 gives -35.
                    if (orderInfo.num_payrealamount == 0)
                    {
                        orderInfo.num_payrealamount = orderInfo.cost;
                    }


                    //处理退单
                    if (actionType == "Refund")
                    {
                        orderInfo.OrderDetailed.SourceBillNo = orderInfo.billno;
                        orderInfo.num_payrealamount = orderInfo.num_payrealamount * -1;
                        orderInfo.OrderDetailed.SaleAmount = orderInfo.OrderDetailed.SaleAmount * -1;
                        // Refunds take the bill number from returnOrderId when it is given, and
                        // otherwise a fresh one from GetBillNo. If that call's Code is not 0, the
                        // original billno stays.
                        if (string.IsNullOrEmpty(returnOrderId))
                        {

                            string _url = string.Format(OrderCache_URL + "api/services/IOrderClientService/GetBillNo?evmetor_mno={0}&evmetor_sno={1}", orderInfo.tenantid, orderInfo.branchid);
                            string _data = JsonConvert.SerializeObject(new
                            {
                                type = "0"
                            });
                            var _getResult = this.httpHelper.HttpPostJSON(_url, _data);
                            var _obj = JsonConvert.DeserializeObject<WctOrdertResponse<string>>(_getResult);
                            if (_obj.Code == 0)
                            {
                                orderInfo.billno = _obj.Data;
                            }
                        }
                        else
                        {
                            orderInfo.billno = returnOrderId;
                        }

                        //退菜品明细数据
                        orderInfo.OrderDetailed.itemlist.ForEach(dish =>
                        {
                            // Each dish gets one return row under the new bill number, with its
                            // quantity negated and ItemName in commitid.
                            returnDishItemList.Add(new { orderid = orderInfo.billno, itemid = dish.ItemId, price = dish.SalePrice, qty = -1 * dish.SaleQuantity, returntime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), operid = "", causeid = "Y", commitid = dish.ItemName, settleflag = 0 });
                        });

                    }

                    //菜品的销售流水
                    List<Object> saleFlow = new List<Object>();
                    // These sums live outside the per-dish lambda, so they add up across the
                    // dishes in list order. With add-ons priced 2 on the first dish and 3 on the
                    // second, IngredientAmount is 2 on the first row and 5 on the second.
                    decimal ingredientAmount = 0;
                    decimal tasteAmount = 0;
                    //订单里的菜品
                    orderInfo.OrderDetailed.itemlist.ForEach(dish =>
                    {
                        //菜品口味列表
                        List<Object> flavorList = new List<Object>();
                        //菜品的做法列表
                        List<Object> saleFlowIngredient = new List<Object>();
                        //菜品所属套餐列表
                        List<Object> packageDetailsList = new List<Object>();
                        if (!string.IsNullOrEmpty(dish.Memo))
                        {
                            // A non-empty dish memo becomes the first flavor, its id being RowNo
                            // as 8 hex digits: RowNo 3 gives "00000003".
                            flavorList.Add(new
                            {
                                id = dish.RowNo.ToString("x8"),
                                text = dish.Memo,
                                price = 0,
                                originalPrice = 0
                            });
                        }

                        //加料属性
                        if (dish.AttachPropertyItemList != null)
                        {
                            if (dish.AttachPropertyItemList.Count > 0)
                            {
                                // Taste ids continue after the existing flavors. With a memo
                                // flavor present, the first taste gets id 2, written "00000002".
                                int flavorIndex = flavorList.Count;
                                dish.AttachPropertyItemList.ForEach(ap =>
                                {
                                    // Add-ons become SaleFlowIngredient entries, serialized into a
                                    // JSON string inside the sale row.
                                    if (ap.PropertyCode != "spec" && ap.PropertyCode != "taste")
                                    {
                                        if (ap.PropertyItemName != "打包")
                                        {
                                            saleFlowIngredient.Add(new
                                            {
                                                ingreId = ap.PropertyItemId,
                                                ingreType = 0,
                                                name = ap.PropertyItemName,
                                                price = ap.Price,
                                                qty = ap.PropertyItemId,
                                                ingreQty = ap.Quantity
                                            });
                                            ingredientAmount = ingredientAmount + ap.Price;
                                        }
                                    }
                                    //菜品口味属性PropertyCode=="taste"
                                    if (ap.PropertyCode == "taste")
                                    {
                                        if (ap.PropertyItemName != "打包")
                                        {
                                            flavorIndex = flavorIndex + 1;
                                            flavorList.Add(new
                                            {
                                                id = flavorIndex.ToString("x8"),
                                                text = ap.PropertyItemName,
                                                price = ap.Price,
                                                originalPrice = ap.OriginalPrice
                                            });
                                            tasteAmount = tasteAmount + ap.Price;
                                        }
                                    }
                                });
                            }
                        }
                        //是否套菜
                        if (dish.ChildItems != null)
                        {
                            // Set-meal children are sent as package details, with their quantities
                            // and amounts negated on refund.
                            dish.ChildItems.ForEach(childItem =>
                            {
                                packageDetailsList.Add(new
                                {
                                    RowKey = "",
                                    RowNo = childItem.RowNo,
                                    ItemId = childItem.ItemId.ToString("x8"),
                                    OriginalPrice = childItem.OriginalPrice,
                                    SalePrice = childItem.SalePrice,
                                    Quantity = actionType == "Refund" ? -1 * childItem.SaleQuantity : childItem.SaleQuantity,
                                    PresentQty = actionType == "Refund" ? -1 * childItem.SaleQuantity : childItem.SaleQuantity,
                                    QtyScale = 0,
                                    SaleAmount = actionType == "Refund" ? -1 * childItem.SaleAmount : childItem.SaleAmount,
                                    DiscountType = childItem.DiscountType,
                                    Type = 0,
                                    Mode = 2,
                                    Present = 0,
                                    PresentInfo = new ArrayList(),
                                    OperInfo = new ArrayList(),
                                    SpecName = childItem.SpecName,
                                    PluReturnQty = actionType == "Refund" ? -1 * childItem.SaleQuantity : childItem.ReturnQuantity,
                                    PluGroupId = 0,
                                    OtherInfo = "[]",
                                    OthersDiscountRate = 0d,

                                    plu_code = childItem.ItemData != null ? childItem.ItemData.ItemCode : "",
                                    name = childItem.ItemName,
                                    unit = childItem.UnitName,
                                    plu_categoryid = childItem.ItemNewCategoryId,
                                    pm_tag = childItem.Memo,
                                    specId = childItem.SpecId,
                                    SaleItemsFlowEvmetorId = childItem.sxid,
                                    returninfo = childItem.OperCode,
                                    opertime = orderInfo.OrderDetailed.CreateTime,
                                    AddPriceType = 16
                                });
                            });
                        }
                        // When the same ItemId appears on several lines and one of them has a zero
                        // amount, the row uses DiscountType 26 and fills OriginalPrice2. Its
                        // quantity, price and amount are still this line's own. Otherwise the
                        // dish's DiscountType is kept and OriginalPrice2 is 0.
                        int itemCount = orderInfo.OrderDetailed.itemlist.Where(m => m.ItemId == dish.ItemId).ToList().Count();
                        int itemCountZeroAmount = orderInfo.OrderDetailed.itemlist.Where(m => m.ItemId == dish.ItemId && m.SaleAmount == 0).ToList().Count();
                        if (itemCount > 1 && itemCountZeroAmount > 0)
                        {
                            var itemFlowList = orderInfo.OrderDetailed.itemlist.Where(m => m.ItemId == dish.ItemId).ToList();
                            decimal _curTmpSaleState = 0;
                            decimal _curSaleItemRetailPrice = 0;
                            decimal _curSaleItemAmount = 0;
                            /*订单关纸移除零价商品处理,此时应该苏商家同意未接单取消数据，故关纸和商家接单都弹出微信小票，以下为保险处理*/
                            _curTmpSaleState = _curTmpSaleState + dish.SaleQuantity;
                            _curSaleItemRetailPrice = _curSaleItemRetailPrice + dish.SalePrice;
                            _curSaleItemAmount = _curSaleItemAmount + dish.SaleAmount;
                            // RowKey is empty on refunds and the hex RowNo otherwise.
                            saleFlow.Add(new
                            {
                                RowKey = actionType == "Refund" ? "" : dish.RowNo.ToString("x8"),//dish
                                RowNo = dish.RowNo,
                                ItemId = dish.ItemId.ToString("x8"),
                                OriginalPrice = dish.OriginalPrice,
                                SalePrice = _curSaleItemRetailPrice,
                                Quantity = actionType == "Refund" ? -1 * _curTmpSaleState : _curTmpSaleState,
                                PresentQty = actionType == "Refund" ? -1 * _curTmpSaleState : dish.ReturnSaleQty,
                                TotalDiscountRate = tasteAmount,
                                SaleAmount = actionType == "Refund" ? -1 * _curSaleItemAmount : _curSaleItemAmount,
                                DiscountType = 26,
                                plu_categoryid = dish.ItemNewCategoryId,
                                Type = 0,
                                PluGroupId = packageDetailsList.Count > 0 ? dish.ItemId : 0,
                                PackageDetails = packageDetailsList,
                                FlavorList = flavorList,
                                SpecName = dish.SpecName,
                                PluReturnQty = actionType == "Refund" ? -1 * _curTmpSaleState : dish.ReturnQuantity,
                                UnitName = "",
                                OriginalPrice2 = dish.OriginalPrice,
                                SaleFlowIngredient = ExtensionsTool.ToJson(saleFlowIngredient),
                                IngredientAmount = ingredientAmount,
                                pm_tag = dish.TPPaidMeg,
                                plu_code = dish.ItemData != null ? dish.ItemData.ItemCode : "",
                                name = dish.ItemName,
                                unit = dish.UnitName,
                                plu_categoryid_api = dish.ItemNewCategoryId,
                                memo = dish.Memo,
                                specId = dish.SpecId,
                                SaleItemsFlowEvmetorId = dish.sxid,
                                AddPriceType = 16,
                                opertime = orderInfo.OrderDetailed.CreateTime,
                                returninfo = dish.OperCode
                            });
                        }
                        else
                        {
                            saleFlow.Add(new
                            {
                                RowKey = actionType == "Refund" ? "" : dish.RowNo.ToString("x8"),//dish 
                                RowNo = dish.RowNo,
                                ItemId = dish.ItemId.ToString("x8"),
                                OriginalPrice = dish.OriginalPrice,
                                SalePrice = dish.SalePrice,
                                Quantity = actionType == "Refund" ? -1 * dish.SaleQuantity : dish.SaleQuantity,
                                PresentQty = actionType == "Refund" ? -1 * dish.SaleQuantity : dish.ReturnSaleQty,
                                TotalDiscountRate = tasteAmount,
                                SaleAmount = actionType == "Refund" ? -1 * dish.SaleAmount : dish.SaleAmount,
                                DiscountType = dish.DiscountType,
                                plu_categoryid = dish.ItemNewCategoryId,
                                Type = 0,
                                PluGroupId = packageDetailsList.Count > 0 ? dish.ItemId : 0,
                                PackageDetails = packageDetailsList,
                                FlavorList = flavorList,
                                SpecName = dish.SpecName,
                                PluReturnQty = actionType == "Refund" ? -1 * dish.SaleQuantity : dish.ReturnQuantity,
                                UnitName = "",
                                OriginalPrice2 = 0,
                                SaleFlowIngredient = ExtensionsTool.ToJson(saleFlowIngredient),
                                IngredientAmount = ingredientAmount,
                                pm_tag = dish.TPPaidMeg,
                                plu_code = dish.ItemData != null ? dish.ItemData.ItemCode : "",
                                name = dish.ItemName,
                                unit = dish.UnitName,
                                plu_categoryid_api = dish.ItemNewCategoryId,
                                memo = dish.Memo,
                                specId = dish.SpecId,
                                SaleItemsFlowEvmetorId = dish.sxid,
                                AddPriceType = 16,
                                opertime = orderInfo.OrderDetailed.CreateTime,
                                returninfo = dish.OperCode
                            });
                        }


                    });
                    //支付方式列表
                    var payments = db.Query<PayMentModel>("select Id,TenantId,Code,[Name],CurrencyId,PaymentType From Payments where TenantId=@TenantId", new { TenantId = orderInfo.tenantid }).ToList();
                    // Payment rows: paymode "wm", in any letter case, uses the tenant payment
                    // whose code is "sav", with RowFlag 0; every other paymode uses code "SXP_WX"
                    // with RowFlag 2. When the tenant has no such payment, reading spay throws and
                    // the commit returns false. Amount is num_payrealamount, already negated on
                    // refund.
                    List<object> payWayInfo = new List<object>();
                    if (orderInfo.paymode.ToLower() == "wm")
                    {
                        var spay = payments.FirstOrDefault(o => o.Code.ToLower() == "sav");
                        payWayInfo.Add(new
                        {
                            RowKey = 1,
                            RowNo = 0,
                            PayId = spay.Id,
                            CurrencyId = spay.CurrencyId,
                            Rate = 1,
                            Amount = orderInfo.num_payrealamount,
                            PayName = "",
                            PayType = "",
                            PayStyle = "",
                            PayNameIndex = "",
                            Slave = 0,
                            PayCardNo = orderInfo.payno,
                            Memo = $"微餐厅线上支付[WM],会员[{orderInfo.cardno}/{orderInfo.memberno}]",
                            RowFlag = 0,
                            PayCode = spay.Code,//00现金，ZFB99支付宝微信 CBT存币宝储值卡  OlPayme订币
                            PayName2 = spay.Name,//支付方式名称，可以跟pay相同
                            PayBaseName = spay.Name//选中的支付方式
                        });
                    }
                    else
                    {
                        var spay = payments.FirstOrDefault(o => o.Code == "SXP_WX");
                        payWayInfo.Add(new
                        {
                            RowKey = payWayInfo.Count() + 1,
                            RowNo = 0,
                            PayId = spay.Id,
                            CurrencyId = spay.CurrencyId,
                            Rate = 1,
                            Amount = orderInfo.num_payrealamount,
                            PayName = "",
                            PayType = "",
                            PayStyle = "",
                            PayNameIndex = "",
                            Slave = 0,
                            PayCardNo = orderInfo.payno,
                            Memo = $"微餐厅线上支付[{orderInfo.paymode}],会员[{orderInfo.cardno}/{orderInfo.memberno}]",
                            RowFlag = 2,
                            PayCode = spay.Code,//00现金，ZFB99支付宝微信 CBT存币宝储值卡  OlPayme订币
                            PayName2 = spay.Name,//支付方式名称，可以跟pay相同
                            PayBaseName = spay.Name//选中的支付方式
                        });
                    }
                    //优惠券
                    if (!string.IsNullOrEmpty(orderInfo.ticketno))
                    {
                        // A coupon adds a COU row with PayId 6. Its PayName is the PayCardNo of
                        // the PayList entry whose Memo is the coupon number, and its amount is
                        // negated on refund.
                        var cardNo = "";
                        if (orderInfo.OrderDetailed.PayList != null)
                        {
                            var pay_info = orderInfo.OrderDetailed.PayList.FirstOrDefault(o => o.Memo == orderInfo.ticketno);
                            if (pay_info != null)
                            {
                                cardNo = pay_info.PayCardNo;
                            }
                        }

                        payWayInfo.Add(new
                        {
                            RowKey = payWayInfo.Count() + 1,
                            RowNo = 0,
                            PayId = 6,
                            CurrencyId = 1,
                            Rate = 1,
                            Amount = actionType == "Refund" ? -1 * orderInfo.ticketamt : orderInfo.ticketamt,
                            PayName = cardNo,//优惠券卡密码
                            PayType = "",
                            PayStyle = "",
                            PayNameIndex = "",
                            Slave = 0,
                            PayCardNo = "",
                            Memo = orderInfo.ticketno,
                            RowFlag = 2,
                            PayCode = "COU",//00现金，ZFB99支付宝微信 CBT存币宝储值卡  OlPayme订币
                            PayName2 = "优惠券",//支付方式名称，可以跟pay相同
                            PayBaseName = "人民币"//选中的支付方式
                        });
                    }
                    //菜品券
                    if (!string.IsNullOrEmpty(orderInfo.dish_ticketno))
                    {
                        // A dish coupon adds a second COU row using the PayAmount of the matching
                        // PayList entry. The row is added only when PayList is present.
                        if (orderInfo.OrderDetailed.PayList != null)
                        {
                            var pay_info = orderInfo.OrderDetailed.PayList.FirstOrDefault(o => o.Memo == orderInfo.dish_ticketno);
                            var dish_coupontAmt = pay_info.PayAmount;
                            payWayInfo.Add(new
                            {
                                RowKey = payWayInfo.Count() + 1,
                                RowNo = 0,
                                PayId = 6,
                                CurrencyId = 1,
                                Rate = 1,
                                Amount = actionType == "Refund" ? -1 * dish_coupontAmt : dish_coupontAmt,
                                PayName = pay_info.PayCardNo,
                                PayType = "",
                                PayStyle = "",
                                PayNameIndex = "",
                                Slave = 0,
                                PayCardNo = "",
                                Memo = orderInfo.dish_ticketno,
                                RowFlag = 2,
                                PayCode = "COU",//00现金，ZFB99支付宝微信 CBT存币宝储值卡  OlPayme订币
                                PayName2 = "优惠券",//支付方式名称，可以跟pay相同
                                PayBaseName = "人民币"//选中的支付方式
                            });
                        }
                    }
                    //生成订单数据
                    var massageData =
                    new
                    {
                        SaleBillId = 0,//销售单号
                        BillNo = orderInfo.billno,//销售单号
                        saleFlow = saleFlow,
                        payWayInfo = payWayInfo,
                        SaleStatus = "00",
                        SaleType = actionType == "Refund" ? 1 : orderInfo.OrderDetailed.SaleType,
                        SaleAmount = orderInfo.OrderDetailed.SaleAmount,//销售金额
                        mbrGuid = Convert.ToInt64(orderInfo.OrderDetailed.MemberId).ToString("x8"),//会员guid
                        mbrCards = orderInfo.memberno, //会员卡号
                        mbrName = orderInfo.membername, //会员卡名称
                        mbrNo = "",//会员编号guid
                        DiscountRate = orderInfo.OrderDetailed.DiscountRate, //会员折扣
                        SubPoints = orderInfo.card_point,//扣除的会员积分
                        balance_remain = orderInfo.card_remain,
                        TableNo = orderInfo.tableno,//"餐桌Id"
                        FlowNo = orderInfo.OrderDetailed.FlowNo,// "流水号","order.FlowNo"
                        FlowNo3Th = orderInfo.OrderDetailed.ThirdFlowNo,// "三方订单号","order.ThirdFlowNo"
                        Lining = orderInfo.TakeNo,//取餐号新增字段Lining
                        RufundRNo = orderInfo.OrderDetailed.AreaName,// "区域名称","order.AreaName"
                        is_print = false,
                        DiscountType = orderInfo.OrderDetailed.DiscountType,// "折扣类型","order.DiscountType"
                        PosCashierCode = "0000",// "Pos点结算点编号",""
                        BillDateTime = orderInfo.OrderDetailed.CreateTime,// "订单开单时间", "order.CreateTime"
                        BillCommitTime = DateTime.Now,//"提交订单时间", "DateTime.Now"
                        BillMemo = orderInfo.OrderDetailed.Memo,//"订单备注", "order.Memo"
                        Contact = "",//"联系人",""
                        Tel = "",//"联系人玔话",""
                        Address = "",//"联系人地址",""
                        CusName = orderInfo.OrderDetailed.SaleStatus,//"来源服务员(手机用户)名称",""
                        SourceBillId = orderInfo.OrderDetailed.SourceBillId,//"退单时来源单号(手机用户)",""
                        SourceBillNo = orderInfo.OrderDetailed.SourceBillNo,//"退单时来源单号",""
                        CancelCause = orderInfo.OrderDetailed.ReturnReason, //"退单原因",""
                        Customer = orderInfo.tableno == "Q000" ? 1 : orderInfo.personnum,//"用餐人数","order.PeopleCount"
                        mbr_discount = orderInfo.discount,
                        ReturnInfo = (List<object>)orderInfo.OrderDetailed.ReturnInfoList,//退单时退菜品的信息列表,pOrderReturnStatus
                        BaseMode = 0, //mealMode
                        pay_status = orderInfo.OrderDetailed.PayState,
                        pay_info = new { },
                        pay_flow = "",
                        dish_flow = "",
                        deliveryPlatOrderId = 16,
                        deliveryMode = orderInfo.OrderDetailed.OrderDeliverType,//外送方式
                        mbrType = orderInfo.OrderDetailed.Memberstatus,
                        sxid = orderInfo.OrderDetailed.sxid,
                        adrEntrance = "",
                        payExtraInfo = "",
                        idExtraInfo = "",
                        mbrExtraInfo = ""
                    };
                    // The bill carries SaleType 1 on refunds, the member id as 8 hex digits, and a
                    // customer count of 1 for pickup table "Q000". Operator "1001" is used as it
                    // is. Otherwise the operator comes from the "tenant-operId" cache or the
                    // Operators table; a blank operId falls back to the tenant's operator with
                    // code 1001. When nothing is found, the raw operId is sent with a fixed admin
                    // name.
                    string userid = "";
                    string operName = "";
                    if (operId == "1001")
                    {
                        userid = "1001";
                        operName = "管理员";
                    }
                    else
                    {
                        OperModel operInfo = null;
                        var _key = string.Format("{0}-{1}", orderInfo.tenantid, operId);
                        if (string.IsNullOrWhiteSpace(operId))
                        {
                            operInfo = db.QueryFirstOrDefault<OperModel>("select Id,Code,Name From Operators  where TenantId=@tenantid  and  Code=@code", new { tenantid = orderInfo.tenantid, code = "1001" });
                        }
                        else if (ComponentCache.Instance.Contains(_key))
                        {
                            operInfo = ComponentCache.Instance.Get<OperModel>(_key);
                        }
                        else
                        {
                            operInfo = db.QueryFirstOrDefault<OperModel>("select Id,Code,Name From Operators  where id=@id", new { id = operId });
                            // The operator looked up by id is cached under "tenant-operId" for
                            // later commits.
                            ComponentCache.Instance.Set(_key, operInfo);
                        }

                        if (operInfo != null)
                        {
                            userid = operInfo.Code;
                            operName = operInfo.Name;

                        }
                        else
                        {
                            userid = operId;
                            operName = "管理员";
                        }
                    }
                    // Wraps the bill with store, operator and app identifiers. userId is the raw
                    // operId, and userid is the resolved operator code.
                    var invioceData = new
                    {
                        evmetor_mno = orderInfo.tenantid,
                        evmetor_sno = orderInfo.branchid,
                        posId = "",
                        posName = branchName,
                        userPassword = "",
                        userId = operId,
                        userid = userid,
                        userName = operName,
                        openId = opernId,
                        returnSaleQtyRealResult = new { info = massageData, appInfo = "cloud.pos.cy.yunxiaodian", appVer = "3.0.32.2" }
                    };
                    // string.Format with no placeholders leaves the URL unchanged.
                    string header = string.Format(CyProductServer + "dxb/api/WAppReport/BillCommitV2", "");
                    var paramJson = JsonConvert.SerializeObject(invioceData);
                    Serilog.Log.Information("BillCommit请求参数：" + paramJson);
                    string httpResult = httpHelper.HttpPost(header, paramJson);
                    Serilog.Log.Information("订单{OrderId}，BillCommit返回结果：" + httpResult, orderId);
                    var ressult = JsonConvert.DeserializeObject<WebResponseModel>(httpResult);
                    // A Code above 0 is failure, and its Message is returned through errorMessage.
                    // Code 0 or below counts as success.
                    if (ressult.Code > 0)
                    {
                        rushStatus = false;
                        alarmMsg = ressult.Message;
                    }
                    else
                    {
                        // Returned dishes are posted only after the bill commit succeeded. This
                        // second call's result is only logged and does not change the return
                        // value.
                        if (actionType == "Refund")
                        {
                            var invioceReturnData = new
                            {
                                evmetor_mno = orderInfo.tenantid,
                                evmetor_sno = orderInfo.branchid,
                                posId = "",
                                posName = branchName,
                                userPassword = "",
                                userId = operId,
                                userid = userid,
                                userName = operName,
                                openId = opernId,
                                returnSaleQtyRealResult = new { info = returnDishItemList, appInfo = "cloud.pos.cy.yunxiaodian", appVer = "3.0.32.2" }
                            };
                            string return_header = string.Format(CyProductServer + "dxb/api/WAppReport/ReturnItemCommitV2", "");
                            var paramReturnJson = JsonConvert.SerializeObject(invioceReturnData);
                            Serilog.Log.Information("退单提交退菜品明细请求参数：" + paramReturnJson);
                            string httpReturnResult = httpHelper.HttpPost(return_header, paramReturnJson);
                            Serilog.Log.Information("退单提交退菜品明细返回结果：" + httpReturnResult);

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any exception, such as a missing payment type or malformed JSON, returns false
                // with an empty message.
                rushStatus = false;
                Serilog.Log.Error("订单提交", ex);
                Serilog.Log.Fatal(ex, "订单提交失败");
            }
            // errorMessage is set on every path, empty unless the service reported a failure.
            errorMessage = alarmMsg;

            return rushStatus;
        }

        /// <summary>
        /// 获取微餐厅异常订单时间
        /// </summary>
        /// <param name="orderNo"></param>
        /// <returns></returns>
        private string GetWct3ExceptionOrderTime(string orderNo)
        {
            // Reads the 12 characters after the first 5 of the bill number as yyMMddHHmmss.
            try
            {
                var timeStr = orderNo.Substring(5).Substring(0, 12);
                string year = timeStr.Substring(0, 2);
                string month = timeStr.Substring(2, 2);
                string day = timeStr.Substring(4, 2);
                string hour = timeStr.Substring(6, 2);
                string minute = timeStr.Substring(8, 2);
                string second = timeStr.Substring(10, 2);
                // Returns them as "20yy-MM-dd HH:mm:ss". A bill number shorter than 17 characters
                // throws and returns "" instead.
                return "20" + year + "-" + month + "-" + day + " " + hour + ":" + minute + ":" + second;
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Masks text for printing. With "S", one character becomes "*", two keep the first plus
        /// "*", and longer text keeps only the first and last characters ("abcd" gives "a**d").
        /// With "N", one character becomes "*", up to four keep the first three ("1234" gives
        /// "123*"), and longer text keeps the first and last three ("12345678" gives "123**678"),
        /// so lengths 5 and 6 come back unchanged. Other types give "".
        /// </summary>
        private string PrivacyInfoAction(string content, string type)
        {
            try
            {
                string result = "";
                switch (type)
                {
                    case "S":
                        for (int i = 0; i < content.Length; i++)
                        {
                            if (content.Length == 1)
                            {
                                result = result + "*";
                            }
                            else if (content.Length == 2)
                            {
                                result = result + content[i] + "*";
                                break;
                            }
                            else
                            {
                                if (i == 0)
                                {
                                    result = result + content[i];
                                }
                                else if (i == (content.Length - 1))
                                {
                                    result = result + content[i];
                                }
                                else
                                {
                                    result = result + "*";
                                }
                            }
                        }
                        break;
                    case "N":
                        for (int i = 0; i < content.Length; i++)
                        {
                            if (content.Length == 1)
                            {
                                result = result + "*";
                            }
                            else if (content.Length <= 4)
                            {
                                if (i <= 2)
                                {
                                    result = result + content[i];
                                }
                                else
                                {
                                    result = result + "*";
                                }
                            }
                            else
                            {
                                if (i <= 2)
                                {
                                    result = result + content[i];
                                }
                                else if (i >= content.Length - 3)
                                {
                                    result = result + content[i];
                                }
                                else
                                {
                                    result = result + "*";
                                }
                            }
                        }
                        break;
                    default:
                        break;
                }
                return result;
            }
            catch
            {
                // A null content throws on Length and is returned as it came in.
                return content;
            }

        }
        #endregion
    }
}
