/*
 * Manages cloud receipt printers for store branches. It registers, renames, configures, clears and
 * soft-deletes printers, both at the remote print service under BASE_URL and in the
 * yunx_store_devices table. It lists printers with live status and print counts, and it builds and
 * sends receipt content. Each remote call builds a request object, stamps it with
 * PrinterConfig.CreateRequestHeader, posts it as JSON and reads an ObjectRestResponse in which
 * Code 0 means accepted. Operations that touch both sides change the table only after that
 * acceptance, and writes drop the "DeviceListCache" entry of ComponentCache. Printing goes
 * QueryPrinterList or QueryPrinterListNew, then GetPrinterStatus and GetPrinterNum to pick an
 * online printer with the shortest queue, then a content builder and SendPrint.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Services.Common;
using JalviNo.Dinner.Store.Services.Business.Common;
using Dapper;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Serilog;
using System.Data;
using JalviNo.Dinner.Store.Middleware.Business;
using Dapper.Contrib.Extensions;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// 云打印服务
    /// </summary>
    public class PrintServices : BaseService, IPrintServices
    {
        /// <summary>
        /// Base address of the remote print service, read once when the type is first used. Every
        /// endpoint in this class is this value plus a path, for example BASE_URL +
        /// "/api/openapi/xprinter/print".
        /// </summary>
        private static readonly string BASE_URL = ServerSetting.XinYeServer;
        /// <summary>
        /// Supplies the device list that GetPrinterList filters, so the dashboard does not query
        /// yunx_store_devices on each call.
        /// </summary>
        CallbackServices _iCallbackServices = null;
        /// <summary>
        /// Gives status for devices whose DevicesType is not 1. Those devices skip the remote
        /// statistics call and take their queue figures from the local order map instead.
        /// </summary>
        JbPrintServices _jbprintServices = null;
        /// <summary>
        /// Only the two helper services are created here. Database connections are not held by the
        /// instance; each method opens its own through ConnectionFactory and disposes it.
        /// </summary>
        public PrintServices()
        {
            _iCallbackServices = new CallbackServices();
            _jbprintServices = new JbPrintServices();
        }
       
        /// <summary>
        /// Saves a printer's label template list on its active device row. No remote call is made.
        /// The lookup matches only statue '0' rows whose devices_type is 1 or null, so a device
        /// stored with another type gets the "not found" failure.
        /// </summary>
        public object SaveLabelPrintTmp(PrinterRequest printer)
        {
            WebResponseModel model = new WebResponseModel();
            try
            {
                using (var conn = ConnectionFactory())
                {
                    conn.Open();
                    // QueryFirstOrDefault returns null when no active row has this serial, and the
                    // first row when several do. Only that row is updated.
                    var m = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0' and isnull(devices_type,1)=1", new { printNo = printer.Sn });
                    if (m == null)
                    {
                        model.Success = false;
                        model.Message = "未能检查到打印机数据";
                        // This return skips the cache removal below, which is harmless because
                        // nothing was written.
                        return model;
                    }
                    else
                    {
                        // The whole template list is stored as one JSON string. QueryPrinterList
                        // later turns it back into a List<LaeblPrintModel> for label printers.
                        m.LablePrintTmp = printer.LaeblPrintTmp.ToJson();
                        // Dapper.Contrib's Update writes every mapped property of m back to the
                        // row identified by its key. Other columns are therefore rewritten with
                        // the values just read.
                        conn.Update(m);
                    }
                }
                model.Success = true;
                // Dropped after the update so that the next read of the cached device list reloads
                // the row with its new template.
                ComponentCache.Instance.Remove("DeviceListCache");
                model.Message = "操作成功";
            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("保存标签模板", ex);
            }
            return model;
        }

        /// <summary>
        /// 添加打印机
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public object AddPrinter(PrinterRequest printer)
        {
            WebResponseModel model = new WebResponseModel();
            var logContent = "";
            try
            {
                using (var conn = ConnectionFactory())
                {
                    conn.Open();
                    // The duplicate check runs locally before the remote call. It only sees active
                    // rows of type 1 or null, so a soft-deleted row (statue -1) with the same
                    // serial does not block adding the printer again.
                    var m = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0' and isnull(devices_type,1)=1", new { printNo = printer.Sn });
                    if (m != null)
                    {
                        model.Success = false;
                        model.Message = "添加打印机异常：已存在该打印机";
                        return model;
                    }
                    //判断纸张大小页面
                    string pagesize = "page58";
                    // Serial prefixes that select the wider paper. Print and PrintNew repeat the
                    // same list. If one copy changes without the others, the stored PageSize and
                    // the layout chosen at print time can disagree.
                    string[] bigSn = new string[] { "14", "15", "41", "42", "43", "47" };
                    // This is a prefix test on the serial. "4300123" starts with "43" and becomes
                    // "page80"; "5800123" matches no prefix and stays "page58". A null Sn throws
                    // here, and the catch below reports the failure.
                    if (bigSn.Where(s => printer.Sn.StartsWith(s)).Count() > 0) pagesize = "page80";
                    // The derived size replaces any page size the caller sent. It is saved on the
                    // new row below.
                    printer.Pagesize = pagesize;
                    var model1 = new PrinterModel();
                    // Fills the shared header fields that the service expects on every request.
                    // Every request object in this class passes through this call before it is
                    // serialized.
                    PrinterConfig.CreateRequestHeader(model1);
                    var items = new List<PrinterItemModel>();
                    items.Add(new PrinterItemModel()
                    {
                        Sn = printer.Sn,
                        Name = printer.Name
                    }
                    );
                    PrinterItemModel[] itemm = new PrinterItemModel[items.Count];
                    // The batch endpoint receives a one-element list holding just this printer.
                    model1.Items = items.ToArray();
                    var uri = BASE_URL + "/api/openapi/xprinter/addPrinters";
                    var content = Newtonsoft.Json.JsonConvert.SerializeObject(model1);
                    Log.Information("添加打印机请求参数:" + content);
                    // This is a synchronous POST. The thread waits for the remote service while
                    // the database connection opened above stays open.
                    var resultStr = HttpHelper.HttpPostJSON(uri, content);
                    Log.Information("添加打印机返回结果:" + resultStr);
                    // The reply is read into the generic envelope. Code and Msg describe the whole
                    // call, and Data.Success, Data.Fail and Data.FailMsg describe individual
                    // serials.
                    var result = resultStr.ToObject<ObjectRestResponse<PrinterResult>>();
                    // Code 0 only means the request was accepted. Individual serials can still
                    // appear in the Fail list inside Data.
                    if (result.Code == 0)
                    {
                        // The local row is inserted only when the service reports a success. As a
                        // result, the table gains only printers the service accepted.
                        if (result.Data.Success.Count() > 0)
                        {
                            // TenantId and BranchId fall back to 0 when the request strings are
                            // empty, while branch_code keeps the raw branchNo. A non-numeric
                            // tenantId or branchNo makes Convert throw, and the catch reports it.
                            // Voice 2 and mode 0 are the starting values that SendPrint later
                            // forwards. devices_type 1 puts the row on the remote-statistics path
                            // of the listing methods.
                            YunxStoreDevices storeDevices = new YunxStoreDevices()
                            {
                                TenantId = Convert.ToInt64(string.IsNullOrEmpty(printer.tenantId) ? "0" : printer.tenantId),
                                p_no = printer.Sn,
                                p_name = printer.Name,
                                created = DateTime.Now,
                                BranchId = Convert.ToInt32(string.IsNullOrEmpty(printer.branchNo) ? "0" : printer.branchNo),
                                statue = 0,
                                copies = printer.PrintNum,
                                voice = 2,
                                mode = 0,
                                devices_type = 1,
                                Is_LablePrint = printer.Is_LablePrint,
                                branch_code = printer.branchNo,
                                PageSize = printer.Pagesize
                            };
                            conn.Insert(storeDevices);
                            // Drops the cached device list, so that the next print finds the new printer.
                            ComponentCache.Instance.Remove("DeviceListCache");
                            model.Success = true;
                            model.Message = "添加打印机完成";
                        }
                        // This test runs after the success branch. Any failure entry therefore
                        // overrides the success flag and message set above.
                        if (result.Data.Fail.Count() > 0)
                        {
                            var extend = "";
                            foreach (var item in result.Data.FailMsg)
                            {
                                // Each failure entry has the form "serial:code". For example,
                                // "4300123:1010" becomes "4300123:" followed by GetError("1010").
                                // An entry without a colon throws IndexOutOfRangeException, which
                                // the catch turns into the message.
                                extend += item.Split(':')[0] + ":" + GetError(item.Split(':')[1]);
                            }
                            model.Success = false;
                            model.Message = "添加打印机失败：" + extend;
                        }
                    }
                    else
                    {
                        model.Success = false;
                        // A non-zero top-level code is shown raw and is not translated through
                        // GetError. For example, Code 1001 with Msg "x" gives "添加打印机异常：1001x".
                        model.Message = "添加打印机异常：" + result.Code + result.Msg;
                    }
                }
            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("获取打印机", ex);
            }
            finally {
                // The finally block runs on every exit, including the early duplicate return. The
                // cache is therefore dropped even when nothing was written.
                ComponentCache.Instance.Remove("DeviceListCache");
            }
            logContent = string.Format("添加打印机:请求参数:{0},结果:{1}", printer.ToJson(), model.ToJson());
            return model;
        }

        /// <summary>
        /// 获取已绑定的打印机列表
        /// </summary>
        /// <returns></returns>
        public List<YunxStoreDevices> GetBinPrinter(string branchCode)
        {
            WebResponseModel model = new WebResponseModel();
            List<YunxStoreDevices> newList = new List<YunxStoreDevices>();
            using (var conn = ConnectionFactory())
            {
                conn.Open();
                // Returns every active device of the branch, of any device type, matched on the
                // branch_code text rather than the numeric BranchId. An unknown branch gives an
                // empty list. Database errors are not caught here and reach the caller.
                newList = conn.Query<YunxStoreDevices>("select * From yunx_store_devices where branch_code=@branch and statue='0' ", new { branch = branchCode }).ToList();
            }
            return newList;
        }

        /// <summary>
        /// 设置打印机声音
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public object SetPrintVoice(PrinterRequest printer)
        {
            WebResponseModel model = new WebResponseModel();
            long Id = 0;
            try
            {
                var model1 = new SetVoiceTypeModel();
                PrinterConfig.CreateRequestHeader(model1);
                model1.Sn = printer.Sn;
                // VoiceType 1 carries a level in VoiceLarge. Only "0", "1" and "2" are copied; any
                // other level leaves model1.VoiceType at the value the new SetVoiceTypeModel
                // starts with.
                if (printer.VoiceType == 1)
                {
                    switch (printer.VoiceLarge.ToString())
                    {
                        case "0":
                            model1.VoiceType = 0;
                            break;
                        case "1":
                            model1.VoiceType = 1;
                            break;
                        case "2":
                            model1.VoiceType = 2;
                            break;
                    }
                }
                else {
                    // Every other VoiceType is forwarded unchanged, and VoiceLarge is ignored.
                    model1.VoiceType = printer.VoiceType;
                }
                var uri = BASE_URL + "/api/openapi/xprinter/setVoiceType";
                var content = Newtonsoft.Json.JsonConvert.SerializeObject(model1);
                Log.Information("打印机声音设置请求参数:" + content);
                var resultStr = HttpHelper.HttpPostJSON(uri, content);
                Log.Information("打印机声音设置返回结果:" + resultStr);
                var result = resultStr.ToObject<ObjectRestResponse<bool>>();
                // The remote setting is applied first. The local row is touched only when the
                // service answers with Code 0.
                if (result.Code != 0)
                {
                    model.Success = false;
                    // GetError returns an empty string for codes it does not list. Such failures
                    // therefore read as "-" followed by the service's message.
                    model.Message = GetError(result.Code.ToString()) + "-" + result.Msg;
                }
                else
                {
                    using (var conn = ConnectionFactory())
                    {
                        conn.Open();
                        // Unlike AddPrinter, this lookup ignores devices_type, so any active
                        // device with the serial is updated. A missing row still ends in success,
                        // because the remote change already went through.
                        var m = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0'", new { printNo = printer.Sn });
                        if (m != null)
                        {
                            Id = m.Id;
                            // Stores the requested VoiceType, not the VoiceLarge level, so after a
                            // VoiceType 1 request the row holds 1. This method does not drop the
                            // device list cache.
                            m.voice_type = printer.VoiceType;
                            conn.Update(m);
                        }
                    }
                    model.Success = true;
                    model.Message = "设置成功";
                }

            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("打印机声音设置", ex);
            }
            var logContent = string.Format("设置打印机声音:请求参数:{0},结果:{1}", printer.ToJson(), model.ToJson());
            return model;
        }

        /// <summary>
        /// 设置打印机名称
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public object SetPrintName(PrinterRequest printer)
        {
            WebResponseModel model = new WebResponseModel();
            var Id = 0L;
            try
            {
                var model1 = new UpdPrinterModel();
                PrinterConfig.CreateRequestHeader(model1);
                model1.Sn = printer.Sn;
                model1.Name = printer.Name;
                // The updPrinter endpoint receives only the serial and the new name. The copy
                // count, branch and page size written below are local settings only.
                var uri = BASE_URL + "/api/openapi/xprinter/updPrinter";
                var content = Newtonsoft.Json.JsonConvert.SerializeObject(model1);
                Log.Information("设置打印机名称请求参数:" + content);
                var resultStr = HttpHelper.HttpPostJSON(uri, content);
                Log.Information("设置打印机名称返回结果:" + resultStr);
                var result = resultStr.ToObject<ObjectRestResponse<bool>>();
                if (result.Code != 0)
                {
                    model.Success = false;
                    model.Message = GetError(result.Code.ToString()) + "-" + result.Msg;
                }
                else
                {
                    using (var conn = ConnectionFactory())
                    {
                        conn.Open();
                        var m = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0'", new { printNo = printer.Sn });
                        if (m != null)
                        {
                            Id = m.Id;
                            // All four fields are overwritten from the request. A caller that only
                            // renames must still send the current PrintNum, branchNo and Pagesize,
                            // or those columns change. Unlike AddPrinter, the page size is stored
                            // as sent and is not derived from the serial.
                            m.copies = printer.PrintNum;
                            m.p_name = printer.Name;
                            m.branch_code = printer.branchNo;
                            m.PageSize = printer.Pagesize;
                            conn.Update(m);
                        }
                    }
                    // The cache is cleared only on this success path. A remote failure leaves the
                    // table and the cache untouched.
                    ComponentCache.Instance.Remove("DeviceListCache");
                    model.Success = true;
                    model.Message = "设置成功";
                }

            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("设置打印机名称", ex);
            }
            var logContent = string.Format("设置打印名称和打印份数:请求参数:{0},结果:{1}", printer.ToJson(), model.ToJson());
            return model;

        }

        /// <summary>
        /// 设置厨打参数
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public object SetKitchenParam(PrinterRequest printer)
        {
            WebResponseModel model = new WebResponseModel();
            var Id = 0L;
            try
            {
                // Kitchen settings are local only, so no remote call is made.
                using (var conn = ConnectionFactory())
                {
                    conn.Open();
                    var m = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0'", new { printNo = printer.Sn });
                    if (m != null)
                    {
                        Id = m.Id;
                        // A missing settings object becomes a new KitchenSetting. The column then
                        // receives that object's JSON rather than null.
                        if (printer.KitchenSettingParam == null) printer.KitchenSettingParam = new KitchenSetting();
                        m.kitchen_setting = printer.KitchenSettingParam.ToJson();
                        conn.Update(m);
                    }
                }
                // This point is reached whether or not a row matched. An unknown serial therefore
                // still reports success.
                ComponentCache.Instance.Remove("DeviceListCache");
                model.Success = true;
                model.Message = "设置成功";
            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("设置打印机厨打设置", ex);
            }
            var logContent = string.Format("设置打印厨打设置:请求参数:{0},结果:{1}", printer.ToJson(), model.ToJson());
            return model;
        }

        /// <summary>
        /// 删除打印机
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public object DeletePrinter(PrinterRequest printer)
        {
            WebResponseModel model = new WebResponseModel();
            long iD = 0;
            try
            {
                // Deletion happens remotely first and is soft locally. The row is kept with statue
                // -1, and every lookup here that filters on statue '0' then skips it.
                var model1 = new DelPrinterModel();
                PrinterConfig.CreateRequestHeader(model1);
                model1.Snlist = new string[] { printer.Sn };
                var uri = BASE_URL + "/api/openapi/xprinter/delPrinters";
                var content = Newtonsoft.Json.JsonConvert.SerializeObject(model1);
                Log.Information("删除打印机请求参数:" + content);
                var resultStr = HttpHelper.HttpPostJSON(uri, content);
                Log.Information("删除打印机返回结果:" + resultStr);
                // The reply is parsed before the connection is opened. A failed POST or an
                // unreadable reply ends in the catch without touching the table.
                var result = resultStr.ToObject<ObjectRestResponse<PrinterResult>>();

                using (var conn = ConnectionFactory())
                {
                    conn.Open();
                    if (result.Code == 0)
                    {
                        // Success and Fail are treated as alternatives. When the service lists a
                        // success, failure entries are not examined.
                        if (result.Data.Success.Count() > 0)
                        {
                            var m = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0'", new { printNo = printer.Sn });
                            if (m != null)
                            {
                                iD = m.Id;
                                m.statue = -1;
                                conn.Update(m);
                            }
                            model.Success = true;
                            model.Message = "删除成功";
                        }
                        else if (result.Data.Fail.Count() > 0)
                        {
                            var extend = "";
                            model.Success = false;
                            model.Message = "操作失败：";
                            foreach (var item in result.Data.FailMsg)
                            {
                                // GetError describes 1010 as an invalid device serial. The service
                                // no longer knowing the printer is taken as already deleted there,
                                // so the local row is soft-deleted and the result turned into
                                // success. For example, "4300123:1010" soft-deletes the row;
                                // "4300123:1001" appends "4300123:" and the 1001 text to the
                                // message.
                                if (item.Split(':')[1] == "1010")
                                {
                                    var m = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0'", new { printNo = printer.Sn });
                                    if (m != null)
                                    {
                                        iD = m.Id;
                                        m.statue = -1;
                                        conn.Update(m);
                                        // Success is set only when an active row was found. With
                                        // no such row, a 1010 entry leaves Success false and the
                                        // message at "操作失败：".
                                        model.Success = true;
                                        model.Message = "删除成功";
                                    }
                                }
                                else
                                {
                                    extend += item.Split(':')[0] + ":" + GetError(item.Split(':')[1]);
                                    model.Message += extend;
                                }
                            }

                        }
                    }
                    else if (result.Code == 1010)
                    {
                        //打印机不存在
                        var m = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0'", new { printNo = printer.Sn });
                        // This follows the same rule as a 1010 failure entry. When the whole call
                        // returns 1010, the printer is removed locally, and success is reported
                        // even when no active row existed.
                        if (m != null)
                        {
                            iD = m.Id;
                            m.statue = -1;
                            conn.Update(m);
                        }
                        model.Success = true;
                        model.Message = "删除成功";
                    }
                    else
                    {
                        // Any other code leaves the row untouched and shows the code and message
                        // raw.
                        model.Success = false;
                        model.Message = "接口调用异常：" + result.Code + result.Msg;
                    }
                }
                
            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("删除打印机", ex);
            }
            finally {
                // The cache is dropped on every path, including failures. The next read of the
                // device list then reloads from the table.
                ComponentCache.Instance.Remove("DeviceListCache");
            }
            var logContent = string.Format("删除打印机:请求参数:{0},结果:{1}", printer.ToJson(), model.ToJson());
            return model;
        }

        /// <summary>
        /// Asks the service to drop the jobs waiting in one printer's queue. Only the remote queue
        /// changes; no table or cache is touched. Success depends only on Code 0, and a failure
        /// reads GetError(code) + "-" + Msg.
        /// </summary>
        public object ClearPrintQueue(PrinterRequest printer)
        {
            WebResponseModel model = new WebResponseModel();
            try
            {
                var model1 = new ClearPrinterQueueModel();
                PrinterConfig.CreateRequestHeader(model1);
                model1.Sn = printer.Sn;
                var uri = BASE_URL + "/api/openapi/xprinter/delPrinterQueue";
                var content = Newtonsoft.Json.JsonConvert.SerializeObject(model1);
                Log.Information("清空打印机队列请求参数:" + content);
                var resultStr = HttpHelper.HttpPostJSON(uri, content);
                Log.Information("清空打印机队列返回结果:" + resultStr);
                var result = resultStr.ToObject<ObjectRestResponse<bool>>();
                if (result.Code != 0)
                {
                    model.Success = false;
                    model.Message = GetError(result.Code.ToString()) + "-" + result.Msg;
                }
                else
                {
                    model.Success = true;
                    model.Message = "删除成功";
                }
            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("清空打印机队列", ex);
            }
            var logContent = string.Format("清空打印机队列:请求参数:{0},结果:{1}", printer.ToJson(), model.ToJson());
           

            return model;
        }

        /// <summary>
        /// Returns branch_no and branch_name for branches whose trade_type is 0, 1, 2, 3 or 8. The
        /// rows come back in a DataTable, so callers read them by column name. Any error is logged
        /// and gives null.
        /// </summary>
        public object QueryBranchList()
        {
            try
            {
                using (var conn = ConnectionFactory())
                {
                    conn.Open();
                    var items = conn.ExecuteReader("select branch_no,branch_name from t_bd_branch_info  where  trade_type=3 or trade_type=8 or trade_type=0 or trade_type=2 or trade_type=1", new { trade1 = "0", trade2 = "0" });
                    DataTable dtNews = new DataTable();
                    // DataTable.Load reads the whole result set while the connection is still
                    // open. The table stays usable after the using block disposes the connection.
                    dtNews.Load(items);
                    return dtNews;
                }
            }
            catch (Exception ex)
            {
                Log.Error("查询门店列表", ex);
                return null;
            }
        }

        /// <summary>
        /// 获取已添加打印机列表
        /// </summary>
        /// <returns></returns>
        public object QueryPrinterList(string branchno, string tenantId, string printNo, string printName)
        {
            WebResponseModel model = new WebResponseModel();
            List<PrintDataModel> printList;
            try
            {
                using (var conn = ConnectionFactory())
                {
                    // The query lists active devices of the tenant across all branches and device
                    // types. isnull supplies defaults: type 1, not a label printer, empty
                    // templates, page58. BranchName comes from the first matching branch row.
                    // PagesizeName is '80mm纸' only for 'page80', so a null Pagesize shows as 58mm.
                    conn.Open();
                    // The serial and name filters below run in memory.
                    printList = conn.Query<PrintDataModel>(@"select
                                             Id as DeviceId,
                                             TenantId as TenantId,
                                             BranchId as BranchNo,
                                             p_no as PrintNo,
                                             p_name as PrintName,
                                             created as Created,
                                             statue as Statue,
                                             copies as Copies,
                                             voice as Voice,
                                             mode as Mode,
                                             voice_type as VoiceType,
                                             isnull(kitchen_setting,'') as KitchenSetting,
                                             isnull(devices_type,1) as DevicesType,
                                             isnull(Is_LablePrint,0) as Is_LablePrint,
                                             isnull(LablePrintTmp,'') as LablePrintTmp,branch_code,
(select top 1 branch_name from t_bd_branch_info where branch_no=branch_code) as BranchName,
isnull(Pagesize,'page58') as Pagesize,case when Pagesize='page80' then '80mm纸' else '58mm纸' end as PagesizeName ,receviving_mode
                                             From 
                                             yunx_store_devices 
                                             where statue='0'  and TenantId=@TenantId  ", new { TenantId = tenantId }).ToList();
                    if (!string.IsNullOrEmpty(printNo))
                    {
                        // Contains is an ordinal, case-sensitive substring match. For example,
                        // printNo "0012" keeps serial "4300123".
                        printList = printList.Where(o => o.PrintNo.Contains(printNo)).ToList();
                    }
                    if (!string.IsNullOrEmpty(printName))
                    {
                        printList = printList.Where(o => o.PrintName.Contains(printName)).ToList();
                    }
                    // Fills DriveStatue in place through one batched remote call for serials of up
                    // to 15 characters. Longer serials depend on the per-device status step below.
                    GetPrinterStatus(printList);
                    printList.ForEach(o =>
                    {
                        // The last error time of each printer is kept in ComponentCache under
                        // "DeviceStatusErrorLastTime_" plus its serial.
                        var last_error_time = ComponentCache.Instance.Get<string>("DeviceStatusErrorLastTime_" + o.PrintNo);
                        // Type 1 devices take their counts from the remote statistics call. That
                        // is one HTTP request per device, made while the database connection stays
                        // open.
                        if (o.DevicesType == 1)
                        {

                            var data = GetPrinterNum(o.PrintNo);
                            if(data!=null)
                            {
                                o.WaWaitingPrintNum = data.WaWaitingPrintNum;
                                o.TodayPrintNum = data.TodayPrintNum;
                                // LastErrorTime is set only when the statistics call returned
                                // data. When it fails, the counts and the error time stay unset
                                // for that device.
                                o.LastErrorTime = last_error_time;
                            }
                        }
                        else
                        {

                            // Other device types store one voice_type code that is split here into
                            // VoiceType and a level in VoiceTypeLarge. Codes -1..2 become
                            // VoiceType "1" with levels -1→0, 0→100, 1→66, 2→33. Codes 3..6 become
                            // VoiceType "3" with 3→100, 4→66, 5→33, 6→0. Codes outside -1..6 stay
                            // as stored. A null code converts to 0 but matches no string, so it
                            // gives VoiceType "1" with level 0.
                            if (Convert.ToInt32(o.VoiceType) >= -1 && Convert.ToInt32(o.VoiceType) < 3)
                            {
                                o.VoiceTypeLarge = 0;
                                if (o.VoiceType == "-1")
                                {
                                    o.VoiceTypeLarge = 0;
                                }
                                if (o.VoiceType == "0")
                                {
                                    o.VoiceTypeLarge = 100;
                                }
                                if (o.VoiceType == "1")
                                {
                                    o.VoiceTypeLarge = 66;
                                }
                                if (o.VoiceType == "2")
                                {
                                    o.VoiceTypeLarge = 33;
                                }
                                // Assigned last, so the comparisons above still see the stored
                                // code.
                                o.VoiceType = "1";
                            }
                            else if (Convert.ToInt32(o.VoiceType) >= 3 && Convert.ToInt32(o.VoiceType) <= 6)
                            {
                                o.VoiceTypeLarge = 0;
                                if (o.VoiceType == "3")
                                {
                                    o.VoiceTypeLarge = 100;
                                }
                                if (o.VoiceType == "4")
                                {
                                    o.VoiceTypeLarge = 66;
                                }
                                if (o.VoiceType == "5")
                                {
                                    o.VoiceTypeLarge = 33;
                                }
                                if (o.VoiceType == "6")
                                {
                                    o.VoiceTypeLarge = 0;
                                }
                                o.VoiceType = "3";
                            }

                            // Counts every row in yunx_store_orders_map for this device id. The
                            // query has no date condition, so the count covers all mapped orders
                            // of the device. These devices report no waiting jobs.
                            var todayPrintNum = conn.ExecuteScalar<int>("select COUNT(1) From yunx_store_orders_map where device_id=@device_id", new { device_id = o.DeviceId });
                            o.WaWaitingPrintNum = 0;
                            o.TodayPrintNum = todayPrintNum;
                            o.LastErrorTime = last_error_time;
                            // Status for these devices comes from the other printer service. A
                            // null reply keeps whatever status GetPrinterStatus set.
                            var dm = _jbprintServices.GetPrinterStatus(o);
                            if (dm != null) o.DriveStatue = dm.DriveStatue;
                        }
                    });
                    if (printList != null)
                    {
                        printList.ForEach(item =>
                        {
                            // Label printers get a parsed template list. An empty stored template
                            // falls back to the cached default list; otherwise the stored JSON is
                            // deserialized. Malformed JSON throws, and the whole listing fails
                            // through the catch.
                            if (item.Is_LablePrint == 1)
                            {
                                if (string.IsNullOrEmpty(item.LablePrintTmp))
                                {
                                    item.LaeblPrintTmpList = ComponentCache.Instance.GetDefaultLablePrintTmp();
                                }
                                else
                                {
                                    item.LaeblPrintTmpList = item.LablePrintTmp.ToObject<List<LaeblPrintModel>>();
                                }
                            }
                        });

                    }
                    model.Success = true;
                    // Data holds the List<PrintDataModel> itself. Print serializes it and reads it
                    // back as a typed list.
                    model.Data = printList;
                }
            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("查询打印机列表", ex);
            }
            return model;
        }

        /// <summary>
        /// 获取已添加打印机列表
        /// </summary>
        /// <returns></returns>
        public object QueryPrinterListNew(string branchno, string tenantId, string printNo, string printName)
        {
            WebResponseModel model = new WebResponseModel();
            List<PrintDataModel> printList;
            try
            {
                using (var conn = ConnectionFactory())
                {
                    conn.Open();
                    // Uses the same projection as QueryPrinterList without receviving_mode. It is
                    // limited to one branch by branch_code and to devices_type exactly 1, so a
                    // null devices_type no longer passes the filter.
                    printList = conn.Query<PrintDataModel>(@"select
                                             Id as DeviceId,
                                             TenantId as TenantId,
                                             BranchId as BranchNo,
                                             p_no as PrintNo,
                                             p_name as PrintName,
                                             created as Created,
                                             statue as Statue,
                                             copies as Copies,
                                             voice as Voice,
                                             mode as Mode,
                                             voice_type as VoiceType,
                                             isnull(kitchen_setting,'') as KitchenSetting,
                                             isnull(devices_type,1) as DevicesType,
                                             isnull(Is_LablePrint,0) as Is_LablePrint,
                                             isnull(LablePrintTmp,'') as LablePrintTmp,branch_code,
(select top 1 branch_name from t_bd_branch_info where branch_no=branch_code) as BranchName,
isnull(Pagesize,'page58') as Pagesize,case when Pagesize='page80' then '80mm纸' else '58mm纸' end as PagesizeName 
                                             From 
                                             yunx_store_devices 
                                             where statue='0'  and  branch_code=@branch and devices_type=1", new { branch = branchno }).ToList();
                    if (!string.IsNullOrEmpty(printNo))
                    {
                        printList = printList.Where(o => o.PrintNo.Contains(printNo)).ToList();
                    }
                    if (!string.IsNullOrEmpty(printName))
                    {
                        printList = printList.Where(o => o.PrintName.Contains(printName)).ToList();
                    }
                    // Statuses are filled in place, as in QueryPrinterList. PrintNew later keeps
                    // only the rows marked online here.
                    GetPrinterStatus(printList);
                    printList.ForEach(o =>
                    {
                        var last_error_time = ComponentCache.Instance.Get<string>("DeviceStatusErrorLastTime_" + o.PrintNo);
                        // Every row of this query has DevicesType 1, so each device takes this
                        // remote statistics path.
                        if (o.DevicesType == 1)
                        {
                            var data = GetPrinterNum(o.PrintNo);
                            if (data != null)
                            {
                                o.WaWaitingPrintNum = data.WaWaitingPrintNum;
                                o.TodayPrintNum = data.TodayPrintNum;
                                // As in QueryPrinterList, the error time is attached only when the
                                // statistics call returned data.
                                o.LastErrorTime = last_error_time;
                            }
                        }
                        else
                        {

                            if (Convert.ToInt32(o.VoiceType) >= -1 && Convert.ToInt32(o.VoiceType) < 3)
                            {
                                o.VoiceTypeLarge = 0;
                                if (o.VoiceType == "-1")
                                {
                                    o.VoiceTypeLarge = 0;
                                }
                                if (o.VoiceType == "0")
                                {
                                    o.VoiceTypeLarge = 100;
                                }
                                if (o.VoiceType == "1")
                                {
                                    o.VoiceTypeLarge = 66;
                                }
                                if (o.VoiceType == "2")
                                {
                                    o.VoiceTypeLarge = 33;
                                }
                                o.VoiceType = "1";
                            }
                            else if (Convert.ToInt32(o.VoiceType) >= 3 && Convert.ToInt32(o.VoiceType) <= 6)
                            {
                                o.VoiceTypeLarge = 0;
                                if (o.VoiceType == "3")
                                {
                                    o.VoiceTypeLarge = 100;
                                }
                                if (o.VoiceType == "4")
                                {
                                    o.VoiceTypeLarge = 66;
                                }
                                if (o.VoiceType == "5")
                                {
                                    o.VoiceTypeLarge = 33;
                                }
                                if (o.VoiceType == "6")
                                {
                                    o.VoiceTypeLarge = 0;
                                }
                                o.VoiceType = "3";
                            }

                            var todayPrintNum = conn.ExecuteScalar<int>("select COUNT(1) From yunx_store_orders_map where device_id=@device_id", new { device_id = o.DeviceId });
                            o.WaWaitingPrintNum = 0;
                            o.TodayPrintNum = todayPrintNum;
                            o.LastErrorTime = last_error_time;
                            var dm = _jbprintServices.GetPrinterStatus(o);
                            if (dm != null) o.DriveStatue = dm.DriveStatue;
                        }
                    });
                    if (printList != null)
                    {
                        printList.ForEach(item =>
                        {
                            if (item.Is_LablePrint == 1)
                            {
                                if (string.IsNullOrEmpty(item.LablePrintTmp))
                                {
                                    item.LaeblPrintTmpList = ComponentCache.Instance.GetDefaultLablePrintTmp();
                                }
                                else
                                {
                                    item.LaeblPrintTmpList = item.LablePrintTmp.ToObject<List<LaeblPrintModel>>();
                                }
                            }
                        });

                    }
                    model.Success = true;
                    model.Data = printList;
                }
            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("查询打印机列表", ex);
            }
            return model;
        }

        /// <summary>
        /// Builds the dashboard for one tenant branch. It records the calling operator in cache,
        /// lists the branch's active devices from the cached device list with status and print
        /// counts, and counts today's orders by their latest log state. Errors are only logged, so
        /// a partly filled model can be returned.
        /// </summary>
        public PrintReportDataModel GetPrinterList(string branchno, string tenantId, string printNo, string printName, string openId,string operid,string branchName)
        {
            PrintReportDataModel model = new PrintReportDataModel();
            try
            {
                #region 操作员缓存
                // Operator cache: the key is "tenantId-branchno" and the value is
                // "openId|operid|branchName". For example, tenant 12 and branch 3 give key "12-3".
                // The entry is written when absent and replaced only when the value differs, so
                // the latest caller for a branch is the one kept.
                var cachekey = string.Format("{0}-{1}", tenantId, branchno);
                Log.Information("设置操作员缓存1:" + cachekey + "---value:" + string.Format("{0}|{1}|{2}", openId, operid, branchName));
                if (!ComponentCache.Instance.Contains(cachekey))
                {
                    Log.Information("设置操作员缓存2:" + cachekey + "---value:" + string.Format("{0}|{1}|{2}", openId, operid, branchName));
                    ComponentCache.Instance.Set(cachekey, string.Format("{0}|{1}|{2}", openId, operid, branchName));
                }
                else
                {
                    var oldvaluestr = ComponentCache.Instance.Get<string>(cachekey);
                    var newvaluestr = string.Format("{0}|{1}|{2}", openId, operid, branchName);
                    if (oldvaluestr != newvaluestr)
                    {
                        ComponentCache.Instance.Remove(cachekey);
                        ComponentCache.Instance.Set(cachekey, newvaluestr);
                    }
                }
                #endregion

                List<PrintDataModel> printList = new List<PrintDataModel>();
                // Reads the cached device list instead of the table. A null list leaves printList
                // empty, and the counts below are still computed.
                var list = _iCallbackServices.GetCacheDeviceList();
                if (list != null)
                {
                    // Tenant and branch are compared as strings against the numeric TenantId and
                    // BranchId. branchno must therefore match BranchId's text exactly, for example
                    // "3" and not "003". Rows added with an empty branch have BranchId 0.
                    list = list.Where(o => o.statue == 0 && o.TenantId.ToString() == tenantId && o.BranchId.ToString() == branchno).ToList();
                    list.ForEach(item =>
                    {
                        printList.Add(new PrintDataModel()
                        {
                            TenantId = item.TenantId.ToString(),
                            BranchName = "",
                            BranchNo = item.BranchId.ToString(),
                            PrintName = item.p_name,
                            PrintNo = item.p_no,
                            Statue = item.statue.ToString(),
                            Copies = item.copies.ToString(),
                            Voice = item.voice.ToString(),
                            Mode = item.mode.ToString(),
                            VoiceType = item.voice_type.ToString(),
                            DevicesType = item.devices_type,
                            DeviceId = Convert.ToInt32(item.Id)
                        });
                    }
                    );

                }
                if (!string.IsNullOrEmpty(printNo))
                {
                    // Same ordinal, case-sensitive substring filters as the list methods.
                    printList = printList.Where(o => o.PrintNo.Contains(printNo)).ToList();
                }
                if (!string.IsNullOrEmpty(printName))
                {
                    printList = printList.Where(o => o.PrintName.Contains(printName)).ToList();
                }
                // Same batched status step as the list methods. Serials longer than 15 characters
                // are not queried.
                GetPrinterStatus(printList);
                printList.ForEach(o =>
                {
                    if (o.DevicesType == 1)
                    {
                        // One remote statistics call per type 1 device. A null reply leaves that
                        // device's counts unset.
                        var data = GetPrinterNum(o.PrintNo);
                        if (data != null)
                        {
                            o.WaWaitingPrintNum = data.WaWaitingPrintNum;
                            o.TodayPrintNum = data.TodayPrintNum;
                        }
                    }
                    else
                    {

                        // No connection is open at this point, so one is opened for each device of
                        // another type.
                        using (var conn = ConnectionFactory())
                        {
                            conn.Open();
                            var todayPrintNum = conn.ExecuteScalar<int>("select COUNT(1) From yunx_store_orders_map where device_id=@device_id", new { device_id = o.DeviceId });
                            o.WaWaitingPrintNum = 0;
                            o.TodayPrintNum = todayPrintNum;
                            var dm = _jbprintServices.GetPrinterStatus(o);
                            if (dm != null) o.DriveStatue = dm.DriveStatue;
                        }
                    }
                });
                model.PrinterList = printList;
                using (var conn = ConnectionFactory())
                {
                    conn.Open();

                    // The three counts share one pattern. For each order only its latest log row
                    // is kept (MAX(Id) grouped by orderId). Its creted date, formatted with
                    // CONVERT style 121 and cut to 10 characters, must equal today's. The order
                    // must belong to the tenant as shopId and to the branch. This count takes
                    // latest state '1'.
                    model.TodayOrderNum = conn.QuerySingle<int>(@"select COUNT(1)
                                                                         From yunx_store_orders_log ol
                                                                          inner join (select MAX(Id) as Id From yunx_store_orders_log  group by orderId) mm on ol.Id=mm.id
                                                                         where isnull(ol.state,'0')='1' and  CONVERT(varchar(10),ol.creted,121)=CONVERT(varchar(10),GETDATE(),121)
                                                                         and  ol.orderId in(select orderId From yunx_store_orders where shopId=@shopId and branchId=@branchId)", new { shopId = tenantId, branchId = branchno });
                    // Counts orders whose latest log state today is '0', or null, since isnull
                    // maps a missing state to '0'.
                    model.ExceptionOrderNum = conn.QuerySingle<int>(@"select COUNT(1)
                                                                         From yunx_store_orders_log ol
                                                                          inner join (select MAX(Id) as Id From yunx_store_orders_log  group by orderId) mm on ol.Id=mm.id
                                                                         where isnull(ol.state,'0')='0' and  CONVERT(varchar(10),ol.creted,121)=CONVERT(varchar(10),GETDATE(),121)
                                                                         and  ol.orderId in(select orderId From yunx_store_orders where shopId=@shopId and branchId=@branchId) ", new { shopId = tenantId, branchId = branchno });

                    // Counts orders whose latest log state today is '-1'. States other than '1',
                    // '0' and '-1' fall into none of the three counts.
                    model.ReturnOrderNum = conn.QuerySingle<int>(@"select COUNT(1)
                                                                         From yunx_store_orders_log ol
                                                                          inner join (select MAX(Id) as Id From yunx_store_orders_log  group by orderId) mm on ol.Id=mm.id
                                                                         where isnull(ol.state,'0')='-1' and  CONVERT(varchar(10),ol.creted,121)=CONVERT(varchar(10),GETDATE(),121)
                                                                         and  ol.orderId in(select orderId From yunx_store_orders where shopId=@shopId and branchId=@branchId) ", new { shopId = tenantId, branchId = branchno });

                }
            }
            catch (Exception ex)
            {
                // Nothing is rethrown. Fields already assigned keep their values and the rest keep
                // their defaults.
                Log.Error("获取打印机状态和打印数量", ex);
            }
            return model;
        }

        /// <summary>
        /// 查询打印数量
        /// </summary>
        /// <param name="printSn"></param>
        /// <returns></returns>
        public PrintDataModel GetPrinterNum(string printSn,string datefilter="")
        {
            PrintDataModel resultModel = null;
            try
            {
                // Requests remote daily statistics for one serial. datefilter uses the
                // "yyyy-MM-dd" form, and an empty value means today.
                QueryOrderStatisRequest model = new QueryOrderStatisRequest();
                PrinterConfig.CreateRequestHeader(model);
                model.Sn = printSn;
                if (datefilter=="") datefilter= DateTime.Today.ToString("yyyy-MM-dd");
                model.Date = datefilter;
                var uri = BASE_URL + "/api/openapi/xprinter/queryOrderStatis";
                var content = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                Log.Information("获取打印数量请求参数:" + content);
                var resultStr = HttpHelper.HttpPostJSON(uri, content);
                Log.Information("获取打印数量返回结果:" + resultStr);
                // The counts are read from Data. When Data is missing, the access throws, the
                // catch logs it, and null is returned; every caller here checks for null.
                var result = resultStr.ToObject<ObjectRestResponse<OrderStatisResult>>();
                resultModel= new PrintDataModel();
                // Printed becomes TodayPrintNum and Waiting becomes WaWaitingPrintNum. Print and
                // PrintNew use the waiting count to choose the least busy printer.
                resultModel.TodayPrintNum = result.Data.Printed;
                resultModel.WaWaitingPrintNum = result.Data.Waiting;
                resultModel.PrintNo = printSn;
            }
            catch (Exception ex)
            {
                Log.Error("获取打印数量", ex);
            }
            return resultModel;
        }
        /// <summary>
        /// 查询订单是否打印成功
        /// </summary>
        /// <param name="pirntOredrNo"></param>
        /// <returns></returns>
        public ObjectRestResponse<bool> GetOrderState(string pirntOredrNo)
        {
            try
            {
                // Asks the service about one print job id and returns the envelope as received, so
                // the caller reads Code and Data. On any exception the caller gets a new
                // ObjectRestResponse<bool> with default values.
                QueryOrderStateRequest model = new QueryOrderStateRequest();
                PrinterConfig.CreateRequestHeader(model);
                model.OrderId = pirntOredrNo;
                var uri = BASE_URL + "/api/openapi/xprinter/queryOrderState";
                var content = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                var resultStr = HttpHelper.HttpPostJSON(uri, content);
                var result = resultStr.ToObject<ObjectRestResponse<bool>>();
                return result;
            }
            catch (Exception ex)
            {
                Log.Error("查询订单是否打印成功", ex);
                return new ObjectRestResponse<bool>();
            }
        }
        /// <summary>
        /// 标签打印
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <param name="printStringModel"></param>
        /// <returns></returns>
        public object Print(string tenantId, string branchno, PrintString printStringModel)
        {
            WebResponseModel model = new WebResponseModel();
            try
            {
                // Uses the tenant's printer list, with live status already filled in.
                var result1 = QueryPrinterList(branchno, tenantId, "", "");
                // The listing returns object. When the listing failed, Success is false and this
                // method returns its own initial model.
                var result2 = result1 as WebResponseModel;
                if (result2.Success)
                {
                    // Serializing and deserializing Data turns the untyped result into a typed
                    // List<PrintDataModel>, held as a separate copy of the listing.
                    var printlist = result2.Data.ToJson();
                    var list = printlist.ToObject<List<PrintDataModel>>();
                    if (list.Count() == 0)
                    {
                        model.Success = false;
                        model.Message = "未找到已注册的打印机,请重新注册后再打印！";
                        return model;
                    }
                    //打印机数量少的优先
                    var showlist = list.Where(o => o.DriveStatue == "在线").ToList();
                    // Only printers whose DriveStatue is "在线" remain. That is the label
                    // GetPrinterStatus writes for status code 1.
                    if (showlist.Count == 0)
                    {
                        model.Success = false;
                        model.Message = "打印机不在线,请连接打印机后再打印";
                        return model;
                    }
                    // Waiting counts are fetched again for each online printer just before the
                    // choice, so the queue lengths are current. A failed fetch counts as 0
                    // waiting, which puts that printer first.
                    showlist.ForEach(o =>
                    {
                        var num = GetPrinterNum(o.PrintNo);
                        if (num != null)
                        {
                            o.WaWaitingPrintNum = num.WaWaitingPrintNum;
                        }
                        else
                        {
                            o.WaWaitingPrintNum = 0;
                        }
                    });
                    //厨打选择顺序：优先判断等待打印数量并且优先使用本店打印机打印
                    var lstShow = showlist.Where(w => w.DevicesType == 1 && w.branch_code == branchno).OrderBy(o => o.WaWaitingPrintNum).ToList();
                    // Candidates are type 1 printers whose branch_code equals branchno, shortest
                    // queue first. OrderBy is stable, so ties keep listing order. For example,
                    // with waiting counts 3 and 0, the printer with 0 is used.
                    var printingModel = lstShow.FirstOrDefault();
                    #region 标签打印
                    // A label printer takes the label path. It uses the cached default template
                    // marked is_select_use, not the printer's stored one, and reports success once
                    // LabelPrintServices.Print returns.
                    if (printingModel.Is_LablePrint == 1)
                    {
                        var lp = new LabelPrintServices();
                        var selectPrintTmp = ComponentCache.Instance.GetDefaultLablePrintTmp().FirstOrDefault(o=>o.is_select_use==true);
                        lp.Print(tenantId, branchno, printingModel.PrintNo, selectPrintTmp);
                        model.Success = true;
                        model.Message = "打印完成";
                        return model;
                    }
                    #endregion
                    var pagesize = "58";
                    string[] bigSn = new string[] { "14", "15", "41", "42", "43", "47" };
                    // Applies the same prefix rule as AddPrinter, derived again from the serial
                    // rather than read from the stored PageSize. For example, "1500042" gets the
                    // 48-column layout, and a serial with no listed prefix gets the 32-column
                    // layout.
                    if (bigSn.Where(s => printingModel.PrintNo.StartsWith(s)).Count() > 0) pagesize = "80";
                    var content = pagesize == "80" ? GetPrintContent80(printStringModel) : GetPrintContent(printStringModel);
                    // SendPrint forwards the printer's stored copies, voice and mode with the
                    // content.
                    var result = SendPrint(content.ToString(), printingModel);
                    if (result.Code == 0)
                    {
                        model.Success = true;
                        model.Message = "打印完成";
                    }
                    else
                    {
                        model.Success = false;
                        // A rejected print reads GetError(code) + "-" + Msg. Unlisted codes
                        // therefore show only "-" and the service's text.
                        model.Message = GetError(result.Code.ToString()) + "-" + result.Msg;
                    }
                }
            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("打印", ex);
            }
            return model;
        }
        /// <summary>
        /// 云打印
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <param name="printStringModel"></param>
        /// <param name="isReturn"></param>
        /// <returns></returns>
        public object PrintNew(string tenantId, string branchno, CloudPrintTempleteData printStringModel, bool isReturn = false)
        {
            WebResponseModel model = new WebResponseModel();
            try
            {
                // This listing is already limited to the branch and to type 1 devices, so the
                // selection below needs no branch filter.
                var result1 = QueryPrinterListNew(branchno, tenantId, "", "");
                var result2 = result1 as WebResponseModel;
                if (result2.Success)
                {
                    var printlist = result2.Data.ToJson();
                    var list = printlist.ToObject<List<PrintDataModel>>();
                    if (list.Count() == 0)
                    {
                        model.Success = false;
                        model.Message = "未找到已注册的打印机,请重新注册后再打印！";
                        // Code 407 marks the "no printers registered" case. The other failures
                        // leave Code at its initial value.
                        model.Code = 407;
                        return model;
                    }
                    //打印机数量少的优先
                    var showlist = list.Where(o => o.DriveStatue == "在线").ToList();
                    if (showlist.Count == 0)
                    {
                        model.Success = false;
                        model.Message = "打印机不在线,请连接打印机后再打印";
                        return model;
                    }
                    showlist.ForEach(o =>
                    {
                        var num = GetPrinterNum(o.PrintNo);
                        if (num != null)
                        {
                            o.WaWaitingPrintNum = num.WaWaitingPrintNum;
                        }
                        else
                        {
                            o.WaWaitingPrintNum = 0;
                        }
                    });
                    //厨打选择顺序：优先判断等待打印数量
                    var lstShow = showlist.OrderBy(o => o.WaWaitingPrintNum).ToList();

                    // Takes the online printer with the shortest waiting queue in the branch. Ties
                    // keep listing order.
                    var printingModel = lstShow.FirstOrDefault();
                    #region 标签打印
                    if (printingModel.Is_LablePrint == 1)
                    {
                        var lp = new LabelPrintServices();
                        var selectPrintTmp = ComponentCache.Instance.GetDefaultLablePrintTmp().FirstOrDefault(o => o.is_select_use == true); 
                        lp.Print(tenantId, branchno, printingModel.PrintNo, selectPrintTmp);
                        model.Success = true;
                        model.Message = "打印完成";
                        return model;
                    }
                    #endregion
                    var pagesize = "58";
                    string[] bigSn = new string[] { "14", "15", "41", "42", "43", "47" };
                    if (bigSn.Where(s => printingModel.PrintNo.StartsWith(s)).Count() > 0) pagesize = "80";
                    // Both layouts read sale_qnty.Value and order_amt.Value. Those fields must be
                    // set, or InvalidOperationException ends in the catch.
                    var content = pagesize == "80" ? GetPrintContent80New(printStringModel) : GetPrintContentNew(printStringModel);
                    // With isReturn the cancellation layout of the same width replaces the content
                    // just built, and the first build is discarded.
                    if (isReturn)
                    {
                        content = pagesize == "80" ? GetPrintContent80ReturnNew(printStringModel) : GetPrintContentReturnNew(printStringModel);
                    }
                    var result = SendPrint(content.ToString(), printingModel);
                    if (result.Code == 0)
                    {
                        model.Success = true;
                        model.Message = "打印完成";
                    }
                    else
                    {
                        model.Success = false;
                        model.Message = GetError(result.Code.ToString()) + "-" + result.Msg;
                    }
                }
            }
            catch (Exception ex)
            {
                model.Success = false;
                model.Message = ex.Message;
                Log.Error("打印", ex);
            }

            return model;
        }

        /// <summary>
        /// Builds the 80mm production slip for a single item. It has a title, a header row and
        /// separator 48 columns wide, the item row from NoteFormatter.formatPrintOrderItem80 and
        /// the total. Each non-empty detail follows on its own line, and img_picture, when present,
        /// goes in a QR block. Counting each Chinese character as two columns, the header spans
        /// 4+28+4+4+4+4 = 48, the same as the separator.
        /// </summary>
        private System.Text.StringBuilder GetPrintContent80New(CloudPrintTempleteData printStringModel)
        {
            var printContent = new StringBuilder();
            //标题
            printContent.Append("<C>").Append(string.Format("<B>{0}</B>","蛋糕制作单")).Append("<BR></C>");
            printContent.Append("<BR>");
            //首行
            printContent.Append("品名").Append(NoteFormatter.repeat(" ", 28)).Append("数量").Append(NoteFormatter.repeat(" ", 4)).Append("金额").Append(NoteFormatter.repeat(" ", 4)).Append("<BR>");
            printContent.Append(NoteFormatter.repeat("-", 48)).Append("<BR>");
            //菜品
            printContent.Append(NoteFormatter.formatPrintOrderItem80(printStringModel.item_name+" "+printStringModel.maf_price_memo, printStringModel.sale_qnty.Value, printStringModel.order_amt.Value));
            printContent.Append(NoteFormatter.repeat("-", 48)).Append("<BR>");
            //合计
            printContent.Append("<R>").Append(string.Format("合计：{0}元", printStringModel.order_amt)).Append("<BR></R>");
            printContent.Append("<BR>");
            printContent.Append("<L>");
            // The daily sequence number prints only when positive. This 80mm builder casts it to
            // int, while GetPrintContentNew appends the value as it is.
            if(printStringModel.flow_id > 0)
            {
                printContent.Append("当日序号：").Append("<B>" + (int)printStringModel.flow_id + "</B>").Append("<BR>");
            }
            //追加打印显示
            if (printStringModel.cloudprint_num>0)
            {
                // The print count line appears only when cloudprint_num is positive.
                printContent.Append("打印次数：").Append(printStringModel.cloudprint_num).Append("<BR>");
            }
            // From here on, each line appears only for a non-empty field, in fixed order. An empty
            // field leaves no blank line.
            if (!string.IsNullOrEmpty(printStringModel.sheet_no))
            {
                printContent.Append("订单号：").Append(printStringModel.sheet_no).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.branch_name))
            {
                printContent.Append("预订门店：").Append(printStringModel.branch_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.d_branch_name))
            {
                printContent.Append("制作门店：").Append(printStringModel.d_branch_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.cust_name))
            {
                printContent.Append("客户姓名：").Append(printStringModel.cust_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.cust_tel))
            {
                printContent.Append("客户电话：").Append(printStringModel.cust_tel).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.cust_addr))
            {
                // The address and the daily sequence number are the only details wrapped in <B>
                // tags.
                printContent.Append("客户地址：").Append("<B>" + printStringModel.cust_addr + "</B>").Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.deal_type))
            {
                printContent.Append("提货方式：").Append(printStringModel.deal_type).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.g_branch_name))
            {
                printContent.Append("提货门店：").Append(printStringModel.g_branch_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.delevery_name))
            {
                printContent.Append("配送员：").Append(printStringModel.delevery_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.out_date))
            {
                printContent.Append("提货日期：").Append(printStringModel.out_date).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.memo))
            {
                printContent.Append("备注：").Append(printStringModel.memo).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.img_picture))
            {
                // img_picture is wrapped in <QR170>…</QR> inside <C> and followed by a line break.
                // The PrintString builders use a plain <QR> tag with no trailing break.
                printContent.Append("<C>").Append("<QR170>").Append(printStringModel.img_picture).Append("</QR>").Append("</C>").Append("<BR>");
            }
            
            return printContent;
        }
        /// <summary>
        /// Builds the cancellation slip in the 80mm layout. The table and total match the
        /// production slip, but the title is "订单已取消". The detail list leaves out the daily
        /// sequence, print count, making branch, address, pickup method and courier.
        /// </summary>
        private System.Text.StringBuilder GetPrintContent80ReturnNew(CloudPrintTempleteData printStringModel)
        {
            var printContent = new StringBuilder();
            //标题
            printContent.Append("<C>").Append(string.Format("<B>{0}</B>", "订单已取消")).Append("<BR></C>");
            printContent.Append("<BR>");
            //首行
            printContent.Append("品名").Append(NoteFormatter.repeat(" ", 28)).Append("数量").Append(NoteFormatter.repeat(" ", 4)).Append("金额").Append(NoteFormatter.repeat(" ", 4)).Append("<BR>");
            printContent.Append(NoteFormatter.repeat("-", 48)).Append("<BR>");
            //菜品
            printContent.Append(NoteFormatter.formatPrintOrderItem80(printStringModel.item_name + " " + printStringModel.maf_price_memo, printStringModel.sale_qnty.Value, printStringModel.order_amt.Value));
            printContent.Append(NoteFormatter.repeat("-", 48)).Append("<BR>");
            //合计
            printContent.Append("<R>").Append(string.Format("合计：{0}元", printStringModel.order_amt)).Append("<BR></R>");
            printContent.Append("<BR>");
            printContent.Append("<L>");
            if (!string.IsNullOrEmpty(printStringModel.sheet_no))
            {
                printContent.Append("订单号：").Append(printStringModel.sheet_no).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.branch_name))
            {
                printContent.Append("预订门店：").Append(printStringModel.branch_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.cust_name))
            {
                printContent.Append("客户姓名：").Append(printStringModel.cust_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.cust_tel))
            {
                printContent.Append("客户电话：").Append(printStringModel.cust_tel).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.g_branch_name))
            {
                printContent.Append("提货门店：").Append(printStringModel.g_branch_name).Append("<BR>");
            }

            if (!string.IsNullOrEmpty(printStringModel.out_date))
            {
                printContent.Append("提货日期：").Append(printStringModel.out_date).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.memo))
            {
                printContent.Append("备注：").Append(printStringModel.memo).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.img_picture))
            {
                printContent.Append("<C>").Append("<QR170>").Append(printStringModel.img_picture).Append("</QR>").Append("</C>").Append("<BR>");
            }
            return printContent;
        }

        /// <summary>
        /// Builds the 58mm production slip with the same details and order as GetPrintContent80New.
        /// The header is labelled "菜名", the rows use NoteFormatter.formatPrintOrderItem, and the
        /// separators are 32 wide, matching the header's 4+16+4+2+4+2 = 32 columns.
        /// </summary>
        private System.Text.StringBuilder GetPrintContentNew(CloudPrintTempleteData printStringModel)
        {
            var printContent = new StringBuilder();
            //标题
            printContent.Append("<C>").Append(string.Format("<B>{0}</B>", "蛋糕制作单")).Append("<BR></C>");
            printContent.Append("<BR>");
            //首行
            printContent.Append("菜名").Append(NoteFormatter.repeat(" ", 16)).Append("数量").Append(NoteFormatter.repeat(" ", 2)).Append("金额").Append(NoteFormatter.repeat(" ", 2)).Append("<BR>");
            printContent.Append(NoteFormatter.repeat("-", 32)).Append("<BR>");
            //菜品
            printContent.Append(NoteFormatter.formatPrintOrderItem(printStringModel.item_name + " " + printStringModel.maf_price_memo, printStringModel.sale_qnty.Value, printStringModel.order_amt.Value));
            printContent.Append(NoteFormatter.repeat("-", 32)).Append("<BR>");
            //合计
            printContent.Append("<R>").Append(string.Format("合计：{0}元", printStringModel.order_amt)).Append("<BR></R>");
            printContent.Append("<BR>");
            printContent.Append("<L>");
            if (printStringModel.flow_id > 0)
            {
                printContent.Append("当日序号：").Append("<B>" + printStringModel.flow_id + "</B>").Append("<BR>");
            }
            //追加打印显示
            if (printStringModel.cloudprint_num > 0)
            {
                printContent.Append("打印次数：").Append(printStringModel.cloudprint_num).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.sheet_no))
            {
                printContent.Append("订单号：").Append(printStringModel.sheet_no).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.branch_name))
            {
                printContent.Append("预订门店：").Append(printStringModel.branch_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.d_branch_name))
            {
                printContent.Append("制作门店：").Append(printStringModel.d_branch_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.cust_name))
            {
                printContent.Append("客户姓名：").Append(printStringModel.cust_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.cust_tel))
            {
                printContent.Append("客户电话：").Append(printStringModel.cust_tel).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.cust_addr))
            {
                printContent.Append("客户地址：").Append("<B>" + printStringModel.cust_addr + "</B>").Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.deal_type))
            {
                printContent.Append("提货方式：").Append(printStringModel.deal_type).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.g_branch_name))
            {
                printContent.Append("提货门店：").Append(printStringModel.g_branch_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.delevery_name))
            {
                printContent.Append("配送员：").Append(printStringModel.delevery_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.out_date))
            {
                printContent.Append("提货日期：").Append(printStringModel.out_date).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.memo))
            {
                printContent.Append("备注：").Append(printStringModel.memo).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.img_picture))
            {
                printContent.Append("<C>").Append("<QR170>").Append(printStringModel.img_picture).Append("</QR>").Append("</C>").Append("<BR>");
            }
            return printContent;
        }
        /// <summary>
        /// Builds the 58mm cancellation slip. Unlike the 80mm cancellation slip it keeps the pickup
        /// method line. It leaves out the daily sequence, print count, making branch, address and
        /// courier.
        /// </summary>
        private System.Text.StringBuilder GetPrintContentReturnNew(CloudPrintTempleteData printStringModel)
        {
            var printContent = new StringBuilder();
            //标题
            printContent.Append("<C>").Append(string.Format("<B>{0}</B>", "订单已取消")).Append("<BR></C>");
            printContent.Append("<BR>");
            //首行
            printContent.Append("菜名").Append(NoteFormatter.repeat(" ", 16)).Append("数量").Append(NoteFormatter.repeat(" ", 2)).Append("金额").Append(NoteFormatter.repeat(" ", 2)).Append("<BR>");
            printContent.Append(NoteFormatter.repeat("-", 32)).Append("<BR>");
            //菜品
            printContent.Append(NoteFormatter.formatPrintOrderItem(printStringModel.item_name + " " + printStringModel.maf_price_memo, printStringModel.sale_qnty.Value, printStringModel.order_amt.Value));
            printContent.Append(NoteFormatter.repeat("-", 32)).Append("<BR>");
            //合计
            printContent.Append("<R>").Append(string.Format("合计：{0}元", printStringModel.order_amt)).Append("<BR></R>");
            printContent.Append("<BR>");
            printContent.Append("<L>");
            if (!string.IsNullOrEmpty(printStringModel.sheet_no))
            {
                printContent.Append("订单号：").Append(printStringModel.sheet_no).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.branch_name))
            {
                printContent.Append("预订门店：").Append(printStringModel.branch_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.cust_name))
            {
                printContent.Append("客户姓名：").Append(printStringModel.cust_name).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.cust_tel))
            {
                printContent.Append("客户电话：").Append(printStringModel.cust_tel).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.deal_type))
            {
                printContent.Append("提货方式：").Append(printStringModel.deal_type).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.g_branch_name))
            {
                printContent.Append("提货门店：").Append(printStringModel.g_branch_name).Append("<BR>");
            }

            if (!string.IsNullOrEmpty(printStringModel.out_date))
            {
                printContent.Append("提货日期：").Append(printStringModel.out_date).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.memo))
            {
                printContent.Append("备注：").Append(printStringModel.memo).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.img_picture))
            {
                printContent.Append("<C>").Append("<QR170>").Append(printStringModel.img_picture).Append("</QR>").Append("</C>").Append("<BR>");
            }
            return printContent;
        }
        /// <summary>
        /// 获取小票内容
        /// </summary>
        /// <param name="printStringModel"></param>
        /// <returns></returns>
        private System.Text.StringBuilder GetPrintContent80(PrintString printStringModel)
        {
            // Builds the layout for the older PrintString model. It has the model's title, one row
            // per PrintItem with quantity and unit price ("单价") in a 48-column grid, and an
            // optional SumContent line. Address, mobile, order time and remark follow when
            // present, and FootContent goes last as a <QR> block. PrintItem must not be null, or
            // ForEach throws.
            var printContent = new StringBuilder();
            //标题
            printContent.Append("<C>").Append(string.Format("<B>{0}</B>", printStringModel.Title)).Append("<BR></C>");
            printContent.Append("<BR>");
            //首行
            printContent.Append("菜名").Append(NoteFormatter.repeat(" ", 28)).Append("数量").Append(NoteFormatter.repeat(" ", 4)).Append("单价").Append(NoteFormatter.repeat(" ", 4)).Append("<BR>");
            printContent.Append(NoteFormatter.repeat("-", 48)).Append("<BR>");
            //菜品
            printStringModel.PrintItem.ForEach(item =>
            {
                printContent.Append(NoteFormatter.formatPrintOrderItem80(item.Name, item.quantity, item.price));

            });
            printContent.Append(NoteFormatter.repeat("-", 48)).Append("<BR>");
            //合计
            if (!string.IsNullOrEmpty(printStringModel.SumContent))
            {
                printContent.Append("<R>").Append(printStringModel.SumContent).Append("<BR></R>");
            }
            printContent.Append("<BR>");
            printContent.Append("<L>");
            if (!string.IsNullOrEmpty(printStringModel.Address))
            {
                printContent.Append("客户地址：").Append(printStringModel.Address).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.Mobile))
            {
                printContent.Append("客户电话：").Append(printStringModel.Mobile).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.CreateOrderTime))
            {
                printContent.Append("下单时间：").Append(printStringModel.CreateOrderTime).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.Remark))
            {
                printContent.Append("备注：").Append(printStringModel.Remark).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.FootContent))
            {
                printContent.Append("<C>").Append("<QR>").Append(printStringModel.FootContent).Append("</QR>").Append("</C>");
            }
            return printContent;

        }
        /// <summary>
        /// Builds the 32-column version of GetPrintContent80. It uses
        /// NoteFormatter.formatPrintOrderItem for the rows, with the same optional lines in the
        /// same order.
        /// </summary>
        private System.Text.StringBuilder GetPrintContent(PrintString printStringModel)
        {
            var printContent = new StringBuilder();
            //标题
            printContent.Append("<C>").Append(string.Format("<B>{0}</B>", printStringModel.Title)).Append("<BR></C>");
            printContent.Append("<BR>");
            //首行
            printContent.Append("菜名").Append(NoteFormatter.repeat(" ", 16)).Append("数量").Append(NoteFormatter.repeat(" ", 2)).Append("单价").Append(NoteFormatter.repeat(" ", 2)).Append("<BR>");
            printContent.Append(NoteFormatter.repeat("-", 32)).Append("<BR>");
            //菜品
            printStringModel.PrintItem.ForEach(item =>
            {
                printContent.Append(NoteFormatter.formatPrintOrderItem(item.Name, item.quantity, item.price));

            });
            printContent.Append(NoteFormatter.repeat("-", 32)).Append("<BR>");
            //合计
            if (!string.IsNullOrEmpty(printStringModel.SumContent))
            {
                printContent.Append("<R>").Append(printStringModel.SumContent).Append("<BR></R>");
            }
            printContent.Append("<BR>");
            printContent.Append("<L>");
            if (!string.IsNullOrEmpty(printStringModel.Address))
            {
                printContent.Append("客户地址：").Append(printStringModel.Address).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.Mobile))
            {
                printContent.Append("客户电话：").Append(printStringModel.Mobile).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.CreateOrderTime))
            {
                printContent.Append("下单时间：").Append(printStringModel.CreateOrderTime).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.Remark))
            {
                printContent.Append("备注：").Append(printStringModel.Remark).Append("<BR>");
            }
            if (!string.IsNullOrEmpty(printStringModel.FootContent))
            {
                printContent.Append("<C>").Append("<QR>").Append(printStringModel.FootContent).Append("</QR>").Append("</C>");
            }
            return printContent;

        }

        /// <summary>
        /// 发送打印内容到指定打印机
        /// </summary>
        /// <param name="printContent"></param>
        /// <param name="printingModel"></param>
        /// <returns></returns>
        private ObjectRestResponse<string> SendPrint(string printContent, PrintDataModel printingModel)
        {
            // Builds the print job for the chosen printer. Copies, Voice and Mode arrive as
            // strings and go through Convert.ToInt32, so null becomes 0 and a non-numeric value
            // throws into the caller's catch. Unlike the other remote calls here, neither request
            // nor reply is logged. The raw envelope is returned, and callers treat Code 0 as
            // printed.
            var model = new PrintSendRequest();
            PrinterConfig.CreateRequestHeader(model);
            model.Sn = printingModel.PrintNo;
            model.Content = printContent.ToString();
            model.Copies = Convert.ToInt32(printingModel.Copies);
            model.Voice = Convert.ToInt32(printingModel.Voice);
            model.Mode = Convert.ToInt32(printingModel.Mode);
            var uri = BASE_URL + "/api/openapi/xprinter/print";
            var content = model.ToJson();
            var resultStr = HttpHelper.HttpPostJSON(uri, content);
            var result = resultStr.ToObject<ObjectRestResponse<string>>();

            return result;
        }

        /// <summary>
        /// 获取打印机状态
        /// </summary>
        /// <param name="printList"></param>
        /// <returns></returns>
        public List<PrintDataModel> GetPrinterStatus(List<PrintDataModel> printList)
        {
            try
            {
                // The list is updated in place and also returned. A null or empty list comes back
                // unchanged without a remote call.
                if (printList != null)
                {
                    if (printList.Count > 0)
                    {
                        var model = new PrintersCommonRequest();
                        PrinterConfig.CreateRequestHeader(model);
                        List<string> snlist = new List<string>();
                        printList.ForEach(item =>
                        {
                            // Only serials of up to 15 characters are sent, and the others keep
                            // their current DriveStatue. The order of snlist matters because the
                            // reply is a list of codes aligned with it by index.
                            if (item.PrintNo.Length <= 15)
                            {
                                snlist.Add(item.PrintNo);
                            }
                        });
                        // When no serial qualifies, the remote call is skipped entirely.
                        if (snlist.Count == 0) return printList;
                        model.Snlist = snlist;
                        var uri = BASE_URL + "/api/openapi/xprinter/queryPrintersStatus";
                        var content = Newtonsoft.Json.JsonConvert.SerializeObject(model);
                        Log.Information("获取打印状态请求参数:" + content);
                        var resultStr = HttpHelper.HttpPostJSON(uri, content);
                        Log.Information("获取打印状态返回结果:" + resultStr);
                        var result = resultStr.ToObject<ObjectRestResponse<List<int>>>();
                        var status = "";
                        // Each code maps to a label: 0 "离线", 1 "在线", 2 "异常(缺纸)", anything else
                        // "未知". For example, snlist ["A","B"] with Data [1,0] marks A online and B
                        // offline. If printList holds a serial twice, only its first entry is
                        // updated.
                        for (int i = 0; i < result.Data.Count; i++)
                        {
                            status = "";
                            if (result.Data[i] == 0) status = "离线";
                            else if (result.Data[i] == 1) status = "在线";
                            else if (result.Data[i] == 2) status = "异常(缺纸)";
                            else status = "未知";
                            var rPrintNo = snlist[i];
                            var m = printList.First(f => f.PrintNo == rPrintNo);
                            if (m != null)
                            {
                                m.DriveStatue = status;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a reply without Data, is logged. The list is returned
                // with whatever statuses were set before the failure.
                Log.Error("查询打印机状态", ex);
            }
            return printList;
        }

        /// <summary>
        /// 记录日志
        /// </summary>
        /// <param name="logDto"></param>
        public void AddYunxStoreLog(YunxStoreLogDto logDto)
        {
            try
            {
                using (var conn = ConnectionFactory())
                {
                    conn.Open();
                    // Inserts one log row stamped with the server's local time. Failures are
                    // logged and not rethrown, so a logging error never interrupts the caller.
                    var model = new YunxStoreLogs()
                    {
                        created = DateTime.Now,
                        device_id = logDto.DeviceId,
                        opt_type = logDto.OptType,
                        memo = logDto.Memo,
                        orderId = logDto.OrderId,
                        printId = logDto.PrintId,
                        status = logDto.Status
                    };
                    conn.Insert(model);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "日志写入异常");
            }
        }

        #region ======错误码,根据错误码给出提示消息======

        /// <summary>
        /// 错误码转换
        /// </summary>
        /// <param name="errorcode"></param>
        /// <returns></returns>
        private string GetError(string errorcode)
        {
            // Translates the service's error codes, passed as strings, into messages; for example,
            // "1003" gives "打印机不在线". Codes not listed return an empty string, so the callers'
            // "code-message" formats reduce to "-" followed by the service's own text.
            var result = "";
            switch (errorcode)
            {
                case "1001": result = "打印机编号和用户不匹配"; break;
                case "1002": result = "打印机未注册	"; break;
                case "1003": result = "打印机不在线	"; break;
                case "1004": result = "添加订单失败	"; break;
                case "1005": result = "未找到订单信息"; break;
                case "1006": result = "订单日期格式或大小不正确	"; break;
                case "1007": result = "打印内容不能超过12K	"; break;
                case "1008": result = "用户修改打印机记录失败	"; break;
                case "1009": result = "用户添加打印机时，打印机编号或名称不能为空	"; break;
                case "1010": result = "打印机设备编号无效	"; break;
                case "1011": result = "打印机已存在，若当前开放平台无法查询到打印机信息，请联系售后技术支持人员核实	"; break;
                case "1012": result = "添加打印设备失败，请稍后再试或联系售后技术支持人员	"; break;
            }
            return result;
        }

        #endregion
    }
}
