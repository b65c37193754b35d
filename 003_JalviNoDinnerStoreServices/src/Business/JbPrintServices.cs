/*
 * Registers, configures, removes and prints to cloud receipt printers by posting JSON requests to
 * the remote service at BASE_URL, and mirrors each device in the yunx_store_devices table.
 * Management calls contact the remote endpoint first and touch the local row only when the
 * response code reports success. Add and delete always evict the DeviceListCache entry; rename
 * evicts it only on success. The three print entry points read the cached device list from
 * CallbackServices and filter it. They then query each candidate's status with one remote call per
 * device and send the job only to the first device whose status text is "在线". Most public methods
 * catch errors and return them in a WebResponseModel, but SetPrintVoiceLarge and GetOrderState let
 * exceptions propagate.
 */
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using Newtonsoft.Json;
using Serilog;
using System;
using System.Data;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Models.JbDevices;
using JalviNo.Dinner.Store.Services.Common;
using JalviNo.Dinner.Store.Services.Business.Common;
using Dapper;
using Dapper.Contrib.Extensions;

namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// 佳博打印服务
    /// </summary>
    public class JbPrintServices : BaseService, IPrintServices_Jb
    {
        /// <summary>
        /// Read once when the type is initialised, so later changes to the setting are not seen by
        /// this class; every endpoint below is this value with a path appended.
        /// </summary>
        private static readonly string BASE_URL = ServerSetting.JiaBoServer;

        /// <summary>
        /// Supplies the cached device list that Print, TempletPrint and TestTempletPrint filter;
        /// the constructor gives each service instance its own CallbackServices.
        /// </summary>
        private CallbackServices _iCallbackServices = null;

        public JbPrintServices()
        {
            _iCallbackServices = new CallbackServices();
        }
        /// <summary>
        /// 添加打印机
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public object AddPrinter(PrinterRequest printer)
        {
            // Rejects a serial that is already active locally, then registers it remotely through
            // adddev, and inserts the local row only after a response Code of 1; every path
            // returns the result object instead of throwing.
            WebResponseModel result = new WebResponseModel();
            try
            {
                using (IDbConnection conn = ConnectionFactory())
                {
                    conn.Open();
                    #region 校验打印机编码是否已存在
                    // Only rows with statue 0 and devices_type 2 count as duplicates, and a null
                    // devices_type is read as 1; a serial soft-deleted by DeletePrinter (statue
                    // -1) can therefore be added again.
                    string sqlCheck = "select * From yunx_store_devices where p_no=@printNo and statue='0' and isnull(devices_type,1)=2";
                    object dyn = new
                    {
                        printNo = printer.Sn
                    };
                    YunxStoreDevices deviceCheck = conn.QueryFirstOrDefault<YunxStoreDevices>(sqlCheck, dyn);
                    if (deviceCheck != null)
                    {
                        result.Success = false;
                        result.Message = "添加打印机异常：已存在该打印机";
                        return result;
                    }
                    #endregion

                    #region 添加打印机
                    // Only an exactly empty string gets the "page58" default; a null Pagesize is
                    // stored as null, and the template selection then treats it like any size
                    // other than "page80".
                    if (printer.Pagesize == "")
                    {
                        printer.Pagesize = "page58";
                    }
                    AddPrinterRequestJb jbPrinter = new AddPrinterRequestJb();
                    jbPrinter.Sn = printer.Sn;
                    jbPrinter.Name = printer.Name;
                    // The serial is passed in, so Sn must be assigned before this call; Name is
                    // set beforehand as well.
                    JbPrinterConfig.CreateRequestSecurityData(jbPrinter, jbPrinter.Sn, false);
                    string url = BASE_URL + "/apisc/adddev";
                    string addPrinterRequest = Newtonsoft.Json.JsonConvert.SerializeObject(jbPrinter);
                    Serilog.Log.Information("添加打印机请求参数:" + addPrinterRequest);
                    string addPrinterRespStr = HttpHelper.JbHttpPostJsonByForm(url, addPrinterRequest);
                    Log.Information("添加打印机返回结果:" + addPrinterRespStr);
                    ObjectRestResponse<string> addPrinterResponse = addPrinterRespStr.ToObject<ObjectRestResponse<string>>();
                    // adddev reports success with Code 1, while setVoiceType, sendVolume, sendMsg
                    // and templetPrint are checked against 0 elsewhere in this class.
                    if (addPrinterResponse.Code == 1)
                    {
                        // Empty tenant or branch text becomes 0; non-numeric or out-of-range text
                        // makes Convert throw, and the catch returns that message before any row
                        // is written. New rows start active (statue 0) with devices_type 2, which
                        // both the duplicate check and TempletPrint's filter depend on.
                        YunxStoreDevices device = new YunxStoreDevices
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
                            devices_type = 2,
                            Is_LablePrint = printer.Is_LablePrint,
                            branch_code = printer.branchNo,
                            PageSize = printer.Pagesize
                        };
                        // The insert runs after the remote registration and is not paired with a
                        // remote undo, so if it throws, the caller gets the exception message
                        // while the device stays registered remotely without a local row.
                        conn.Insert<YunxStoreDevices>(device);
                        result.Success = true;
                        result.Message = "添加打印机完成";
                    }
                    else
                    {
                        string message = addPrinterResponse.Msg;
                        result.Success = false;
                        result.Message = "添加打印机失败：" + message;
                    }
                    #endregion
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
                Log.Error("添加打印机和相关设置", ex);
            }
            finally
            {
                // Runs on every exit, including the early duplicate return and exceptions, so the
                // cache entry is evicted even when nothing changed.
                ComponentCache.Instance.Remove("DeviceListCache");
            }
            string printlog = string.Format("添加打印机:请求参数:{0},结果:{1}", printer.ToJson(), result.ToJson());
            return result;
        }
        /// <summary>
        /// 设置声音
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public object SetPrintVoice(PrinterRequest printer)
        {
            // VoiceLarge -1 selects the full path: change the voice type remotely, record it, then
            // also send the volume. Any other level skips the type change, sends only the volume,
            // and needs a nonzero VoiceType.
            if (printer.VoiceLarge == -1)
            {
                WebResponseModel result = new WebResponseModel();
                long id = 0;
                try
                {

                    SetPrinterRequestJb jbPrinter = new SetPrinterRequestJb();
                    jbPrinter.Sn = printer.Sn;
                    JbPrinterConfig.CreateRequestSecurityData(jbPrinter, jbPrinter.Sn, false);
                    // The incoming VoiceType is inverted for the remote API: 1 is sent as 0 and
                    // every other value as 1.
                    if (printer.VoiceType == 1)
                    {
                        jbPrinter.VoiceType = 0;
                    }
                    else
                    {
                        jbPrinter.VoiceType = 1;
                    }
                    string url = BASE_URL + "/apisc/setVoiceType";
                    string setPrinterRequest = Newtonsoft.Json.JsonConvert.SerializeObject(jbPrinter);
                    Serilog.Log.Information("打印机声音设置请求参数:" + setPrinterRequest);
                    string setPrinterRespStr = HttpHelper.JbHttpPostJsonByForm(url, setPrinterRequest);
                    Log.Information("打印机声音设置返回结果:" + setPrinterRespStr);
                    ObjectRestResponse<string> setPrinterResponse = setPrinterRespStr.ToObject<ObjectRestResponse<string>>();
                    // setVoiceType counts Code 0 as success; on any other code nothing is written
                    // locally and the remote message is returned.
                    if (setPrinterResponse.Code == 0)
                    {
                        using (IDbConnection conn = ConnectionFactory())
                        {
                            conn.Open();
                            var device = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0'", new { printNo = printer.Sn });
                            if (device != null)
                            {
                                id = device.Id;
                                // Stores 5 when the remote type is 1 and 2 otherwise (incoming 1 →
                                // remote 0 → stored 2). The SetPrintVoiceLarge call that follows
                                // reloads the row and overwrites voice_type with -1 for incoming
                                // VoiceType 1, or 6 otherwise, whenever its own remote call
                                // succeeds.
                                device.voice_type = jbPrinter.VoiceType == 1 ? 5 : 2;
                                conn.Update(device);
                            }
                            // The returned value is discarded, so the overall result reflects only
                            // the voice-type call; exceptions thrown here land in the catch below.
                            var setlargeresult = SetPrintVoiceLarge(printer);
                            result.Success = true;
                            result.Message = "设置成功";
                        }
                    }
                    else
                    {
                        result.Success = false;
                        result.Message = setPrinterResponse.Msg;
                    }
                }
                catch (Exception ex)
                {
                    result.Success = false;
                    result.Message = ex.Message;
                    Log.Error("打印机声音设置", ex);
                }
                string printlog = string.Format("设置打印机声音:请求参数:{0},结果:{1}", printer.ToJson(), result.ToJson());
                return result;
            }
            else
            {
                if (printer.VoiceType == 0)
                {
                    // VoiceType 0 is rejected before any remote call when a specific volume level
                    // is requested.
                    return new WebResponseModel() { Success = false, Message = "请先设置语音类型" };
                }
                else
                    return SetPrintVoiceLarge(printer);
            }
        }
        private object SetPrintVoiceLarge(PrinterRequest printer)
        {
            // Turns the voice type and level into a remote volume percentage plus one stored
            // voice_type code, posts the volume to sendVolume, and on Code 0 writes that code to
            // the active local row.
            WebResponseModel result = new WebResponseModel();
            long id = 0;
            SetPrinterRequestJb jbPrinter = new SetPrinterRequestJb();
            jbPrinter.Sn = printer.Sn;
            JbPrinterConfig.CreateRequestSecurityData(jbPrinter, jbPrinter.Sn, false);
            int voiceTypeApp = 0;
            int voiceLargeApp = 0;
            // The stored code combines type group and level. With VoiceType 1, levels 0, 1, 2 and
            // -1 give codes 0, 1, 2 and -1; with any other VoiceType they give 3, 4, 5 and 6. The
            // volume is 100, 50, 25 or 0 in both groups. For example, VoiceType 2 with VoiceLarge
            // 1 sends Volume 50 and stores 4. A level outside these four leaves both values at 0.
            if (printer.VoiceType == 1)
            {
                if (printer.VoiceLarge == 0)
                {
                    voiceTypeApp = 0;
                    voiceLargeApp = 100;
                }
                else if (printer.VoiceLarge == 1)
                {
                    voiceTypeApp = 1;
                    voiceLargeApp = 50;
                }
                else if (printer.VoiceLarge == 2)
                {
                    voiceTypeApp = 2;
                    voiceLargeApp = 25;
                }
                else if (printer.VoiceLarge == -1)
                {
                    voiceTypeApp = -1;
                    voiceLargeApp = 0;
                }
            }
            else
            {
                if (printer.VoiceLarge == 0)
                {
                    voiceTypeApp = 3;
                    voiceLargeApp = 100;
                }
                else if (printer.VoiceLarge == 1)
                {
                    voiceTypeApp = 4;
                    voiceLargeApp = 50;
                }
                else if (printer.VoiceLarge == 2)
                {
                    voiceTypeApp = 5;
                    voiceLargeApp = 25;
                }
                else if (printer.VoiceLarge == -1)
                {
                    voiceTypeApp = 6;
                    voiceLargeApp = 0;
                }
            }
            jbPrinter.Volume = voiceLargeApp;
            string url = BASE_URL + "/apisc/sendVolume";
            string setPrinterRequest = Newtonsoft.Json.JsonConvert.SerializeObject(jbPrinter);
            Serilog.Log.Information("打印机声音大小设置请求参数:" + setPrinterRequest);
            string setPrinterRespStr = HttpHelper.JbHttpPostJsonByForm(url, setPrinterRequest);
            Log.Information("打印机声音大小设置返回结果:" + setPrinterRespStr);
            ObjectRestResponse<string> setPrinterResponse = setPrinterRespStr.ToObject<ObjectRestResponse<string>>();
            // sendVolume counts Code 0 as success; when no active row matches the serial, success
            // is still returned with no local write.
            if (setPrinterResponse.Code == 0)
            {
                using (IDbConnection conn = ConnectionFactory())
                {
                    conn.Open();
                    var device = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0'", new { printNo = printer.Sn });
                    if (device != null)
                    {
                        id = device.Id;
                        device.voice_type = voiceTypeApp;
                        conn.Update(device);
                    }
                    result.Success = true;
                    result.Message = "设置成功";
                }
            }
            else
            {
                result.Success = false;
                result.Message = setPrinterResponse.Msg;
            }

            return result;
        }
        /// <summary>
        /// 设置打印名称和打印份数
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public object SetPrintName(PrinterRequest printer)
        {
            // Renames the device remotely through editdev and, on Code 1, copies the name, copy
            // count, branch code and page size onto the active local row.
            WebResponseModel result = new WebResponseModel();
            long id = 0;
            try
            {

                SetPrinterRequestJb jbPrinter = new SetPrinterRequestJb();
                jbPrinter.Sn = printer.Sn;
                jbPrinter.Name = printer.Name;
                JbPrinterConfig.CreateRequestSecurityData(jbPrinter, jbPrinter.Sn, false);

                string url = BASE_URL + "/apisc/editdev";
                string setPrinterRequest = Newtonsoft.Json.JsonConvert.SerializeObject(jbPrinter);
                Serilog.Log.Information("设置打印机名称请求参数:" + setPrinterRequest);
                string setPrinterRespStr = HttpHelper.JbHttpPostJsonByForm(url, setPrinterRequest);
                Log.Information("设置打印机名称返回结果:" + setPrinterRespStr);
                ObjectRestResponse<string> setPrinterResponse = setPrinterRespStr.ToObject<ObjectRestResponse<string>>();
                if (setPrinterResponse.Code == 1)
                {
                    using (IDbConnection conn = ConnectionFactory())
                    {
                        conn.Open();
                        var device = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0'", new { printNo = printer.Sn });
                        if (device != null)
                        {
                            id = device.Id;
                            device.copies = printer.PrintNum;
                            device.p_name = printer.Name;
                            device.branch_code = printer.branchNo;
                            // Pagesize is copied exactly as given; the "page58" default that
                            // AddPrinter applies to an empty value is not applied here.
                            device.PageSize = printer.Pagesize;
                            conn.Update(device);
                        }
                    }
                    // The cache is evicted only on this success path, whereas AddPrinter and
                    // DeletePrinter evict it in a finally block.
                    ComponentCache.Instance.Remove("DeviceListCache");
                    result.Success = true;
                    result.Message = "设置成功";
                }
                else
                {
                    result.Success = false;
                    result.Message = setPrinterResponse.Msg;
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
                Log.Error("设置打印机名称", ex);
            }
            string printlog = string.Format("设置打印名称和打印份数:请求参数:{0},结果:{1}", printer.ToJson(), result.ToJson());
            return result;
        }
        /// <summary>
        /// 删除打印机
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public object DeletePrinter(PrinterRequest printer)
        {
            // Removes the device remotely through deldev and, on Code 1, marks the local row
            // deleted. The inner catch turns failures into the result, so the outer finally only
            // has to evict the cache.
            WebResponseModel result = new WebResponseModel();
            long id = 0;
            try
            {
                try
                {
                    SetPrinterRequestJb jbPrinter = new SetPrinterRequestJb();
                    jbPrinter.Sn = printer.Sn;
                    JbPrinterConfig.CreateRequestSecurityData(jbPrinter, jbPrinter.Sn, false);
                    string url = BASE_URL + "/apisc/deldev";
                    string setPrinterRequest = Newtonsoft.Json.JsonConvert.SerializeObject(jbPrinter);
                    Serilog.Log.Information("删除打印机请求参数:" + setPrinterRequest);
                    string deviceResp = HttpHelper.JbHttpPostJsonByForm(url, setPrinterRequest);
                    Serilog.Log.Information("删除打印机返回结果:" + deviceResp);
                    ObjectRestResponse<string> setPrinterResponse = deviceResp.ToObject<ObjectRestResponse<string>>();
                    using (IDbConnection conn = ConnectionFactory())
                    {
                        conn.Open();
                        if (setPrinterResponse.Code == 1)
                        {
                            var device = conn.QueryFirstOrDefault<YunxStoreDevices>("select * From yunx_store_devices where p_no=@printNo and statue='0'", new { printNo = printer.Sn });
                            if (device != null)
                            {
                                id = device.Id;
                                // This is a soft delete: statue -1 hides the row from every statue
                                // 0 query in this class and keeps the row and its Id, while the
                                // serial can be added again.
                                device.statue = -1;
                                conn.Update(device);
                            }
                            result.Success = true;
                            result.Message = "删除成功";
                        }
                        else
                        {
                            result.Success = false;
                            // The numeric code is joined directly to the remote text, e.g. Code
                            // 1002 gives "接口调用异常：1002" followed by the message.
                            result.Message = "接口调用异常：" + setPrinterResponse.Code + setPrinterResponse.Msg;
                        }
                    }
                }
                catch (Exception ex)
                {
                    result.Success = false;
                    result.Message = ex.Message;
                    Log.Error("删除打印机", ex);
                }
            }
            finally
            {
                // Evicts the cache on every exit, whether the remote call succeeded, failed or
                // threw.
                ComponentCache.Instance.Remove("DeviceListCache");
            }
            string printlog = string.Format("删除打印机:请求参数:{0},结果:{1}", printer.ToJson(), result.ToJson());
            return result;
        }
        /// <summary>
        /// 清除打印队列
        /// </summary>
        /// <param name="printer"></param>
        /// <returns></returns>
        public object ClearPrintQueue(PrinterRequest printer)
        {
            // Sends a cancelPrint request for one serial; Code 1 counts as success and no local
            // data changes.
            WebResponseModel result = new WebResponseModel();
            try
            {
                SetPrinterRequestJb jbPrinter = new SetPrinterRequestJb();
                jbPrinter.Sn = printer.Sn;
                jbPrinter.All = 1;
                JbPrinterConfig.CreateRequestSecurityData(jbPrinter, jbPrinter.Sn, false);
                string url = BASE_URL + "/apisc/cancelPrint";
                string setPrinterRequest = Newtonsoft.Json.JsonConvert.SerializeObject(jbPrinter);
                Serilog.Log.Information("清空打印机队列请求参数:" + setPrinterRequest);
                string deviceResp = HttpHelper.JbHttpPostJsonByForm(url, setPrinterRequest);
                Serilog.Log.Information("清空打印机队列返回结果:" + deviceResp);
                ObjectRestResponse<string> setPrinterResponse = deviceResp.ToObject<ObjectRestResponse<string>>();
                if (setPrinterResponse.Code == 1)
                {
                    result.Success = true;
                    result.Message = "删除成功";
                }
                else
                {
                    result.Success = false;
                    result.Message = setPrinterResponse.Msg;
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
                Log.Error("清空打印机队列", ex);
            }
            string printlog = string.Format("清空打印机队列:请求参数:{0},结果:{1}", printer.ToJson(), result.ToJson());
            return result;
        }

        /// <summary>
        /// 打印
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="branchno"></param>
        /// <param name="printStringModel"></param>
        /// <returns></returns>
        public object Print(string tenantId, string branchno, PrintString printStringModel)
        {
            // Prints the fixed test receipt from GetPrintContent on the first online printer
            // registered to the given tenant and branch.
            WebResponseModel result = new WebResponseModel();
            try
            {
                //查询所有在线打印机
                List<PrintDataModel> printList = new List<PrintDataModel>();
                //注册打印机列表
                List<YunxStoreDevices> devices = _iCallbackServices.GetCacheDeviceList();
                if (devices != null)
                {
                    // Tenant and branch are compared as text against the numeric Ids, so "007"
                    // never matches 7 and an empty branchno never matches. devices_type is not
                    // checked here, unlike in TempletPrint.
                    devices = devices.Where(o => o.statue == 0 && o.TenantId.ToString() == tenantId && o.BranchId.ToString() == branchno).ToList();
                    //转化为打印对象
                    devices.ForEach(item =>
                    {
                        // Each candidate costs one synchronous getStatus call, made in list order;
                        // a device whose status call fails or returns no match keeps the
                        // DriveStatue the model started with.
                        var d = new PrintDataModel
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
                        };
                        //获取打印机状态
                        var printInfo = GetPrinterStatus(d);
                        if (printInfo != null)
                            d.DriveStatue = printInfo.DriveStatue;
                        printList.Add(d);
                    });
                }
                //当获取的可用打印机等于0的时候
                if (printList.Count() == 0)
                {
                    result.Success = false;
                    result.Message = "未找到已注册的打印机,请重新注册后再打印！";
                    return result;
                }
                //过滤非在线状态的打印机
                var printerOnlies = printList.Where(o => o.DriveStatue == "在线").ToList();
                if (printerOnlies.Count == 0)
                {
                    result.Success = false;
                    result.Message = "打印机不在线,请连接打印机后再打印";
                    return result;
                }
                // With several online printers, only the first in cached-list order gets the job,
                // and no other printer is tried if that send fails.
                var printerSetting = printerOnlies.FirstOrDefault();

                #region 设置打印内容
                StringBuilder printContent = GetPrintContent(printStringModel);
                // The receipt markup is percent-encoded before it goes into the JSON body, e.g. a
                // space becomes %20 and each UTF-8 byte of a Chinese character becomes a %XX
                // triple.
                string encodePrintContent = Uri.EscapeDataString(printContent.ToString());//通过URL编码
                #endregion

                var resJB = SendPrint(encodePrintContent, printerSetting);
                // sendMsg reports success with Code 0; any other code returns the remote message
                // unchanged.
                if (resJB.Code == 0)
                {
                    result.Success = true;
                    result.Message = "打印完成";
                }
                else
                {
                    result.Success = false;
                    result.Message = resJB.Msg;
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
                Log.Error("打印", ex);
            }
            return result;
        }

        /// <summary>
        /// 模板打印
        /// </summary>
        /// <param name="branchno"></param>
        /// <param name="printContent"></param>
        /// <param name="hasQrcode"></param>
        /// <param name="isReturn"></param>
        /// <param name="printOrderBranch"></param>
        /// <returns></returns>
        public object TempletPrint(string branchno, string printContent, bool hasQrcode = false, bool isReturn = false, bool printOrderBranch = false)
        {
            // Sends caller-supplied template data to the first online printer whose branch_code
            // equals branchno and whose devices_type is 2; the three flags only choose the
            // template ID.
            WebResponseModel result = new WebResponseModel();
            try
            {
                //查询所有在线打印机
                List<PrintDataModel> printList = new List<PrintDataModel>();

                //注册打印机列表
                List<YunxStoreDevices> devices = _iCallbackServices.GetCacheDeviceList();
                if (devices != null)
                {
                    // Matches branch_code text rather than BranchId, and requires devices_type 2,
                    // the value AddPrinter writes.
                    devices = devices.Where(o => o.statue == 0 && o.branch_code == branchno && o.devices_type == 2).ToList();
                    //转化为打印对象
                    devices.ForEach(item =>
                    {
                        var d = new PrintDataModel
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
                        };
                        //获取打印机状态
                        var printInfo = GetPrinterStatus(d);
                        if (printInfo != null)
                            d.DriveStatue = printInfo.DriveStatue;
                        printList.Add(d);
                    });
                }
                //当获取的可用打印机等于0的时候
                if (printList.Count() == 0)
                {
                    result.Success = false;
                    result.Message = "未找到已注册的打印机,请重新注册后再打印！";
                    // Only the no-registered-printer case sets Code 407; the offline case returns
                    // without assigning Code.
                    result.Code = 407;
                    return result;
                }
                //过滤非在线状态的打印机
                var printerOnlies = printList.Where(o => o.DriveStatue == "在线").ToList();
                if (printerOnlies.Count == 0)
                {
                    result.Success = false;
                    result.Message = "打印机不在线,请连接打印机后再打印";
                    return result;
                }

                var printerSetting = printerOnlies.FirstOrDefault();
                // printContent is percent-encoded here, so callers pass raw template data. These
                // models carry no Pagesize from the device row, unlike those built in
                // TestTempletPrint.
                var resJB = SendTempletPrintPrint(Uri.EscapeDataString(printContent), printerSetting, hasQrcode, isReturn, printOrderBranch);
                if (resJB.Code == 0)
                {
                    result.Success = true;
                    result.Message = "打印完成";
                }
                else
                {
                    result.Success = false;
                    result.Message = resJB.Msg;
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
                Log.Error("打印", ex);
            }
            return result;
        }

        /// <summary>
        /// 模板打印
        /// </summary>
        /// <param name="printNo">打印机编码</param>
        /// <param name="printContent"></param>
        /// <returns></returns>
        public object TestTempletPrint(string printNo, string printContent)
        {
            // Prints template data to one specific serial, ignoring tenant and branch, with all
            // three template flags left false.
            WebResponseModel result = new WebResponseModel();
            try
            {
                //查询所有在线打印机
                List<PrintDataModel> printList = new List<PrintDataModel>();

                //注册打印机列表
                List<YunxStoreDevices> devices = _iCallbackServices.GetCacheDeviceList();
                if (devices != null)
                {
                    devices = devices.Where(o => o.statue == 0 && o.p_no.ToString() == printNo).ToList();
                    //转化为打印对象
                    devices.ForEach(item =>
                    {
                        // This is the only model builder here that copies PageSize, which
                        // SendTempletPrintPrint compares with "page80" to choose a template.
                        var d = new PrintDataModel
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
                            DeviceId = Convert.ToInt32(item.Id),
                            Pagesize=item.PageSize
                        };
                        //获取打印机状态
                        var printInfo = GetPrinterStatus(d);
                        if (printInfo != null)
                            d.DriveStatue = printInfo.DriveStatue;
                        printList.Add(d);
                    });
                }
                //当获取的可用打印机等于0的时候
                if (printList.Count() == 0)
                {
                    result.Success = false;
                    result.Message = "未找到已注册的打印机,请重新注册后再打印！";
                    return result;
                }
                //过滤非在线状态的打印机
                var printerOnlies = printList.Where(o => o.DriveStatue == "在线").ToList();
                if (printerOnlies.Count == 0)
                {
                    result.Success = false;
                    result.Message = "打印机不在线,请连接打印机后再打印";
                    return result;
                }

                var printerSetting = printerOnlies.FirstOrDefault();
                // With the flags at their defaults, only the page size affects which template ID
                // is chosen.
                var resJB = SendTempletPrintPrint(Uri.EscapeDataString(printContent), printerSetting);
                if (resJB.Code == 0)
                {
                    result.Success = true;
                    result.Message = "打印完成";
                }
                else
                {
                    result.Success = false;
                    result.Message = resJB.Msg;
                }
            }
            catch (Exception ex)
            {
                result.Success = false;
                result.Message = ex.Message;
                Log.Error("打印", ex);
            }
            return result;
        }
        /// <summary>
        /// 获取打印机状态
        /// </summary>
        /// <param name="printModel"></param>
        /// <returns></returns>
        public PrintDataModel GetPrinterStatus(PrintDataModel printModel)
        {
            try
            {
                // Queries getStatus for one serial. When Code is 1 and the returned list holds
                // that serial, it sets DriveStatue; otherwise, and on any exception, the same
                // model comes back unchanged.
                SetPrinterRequestJb req = new SetPrinterRequestJb();
                req.Sn = printModel.PrintNo;
                // Uses the status-specific builder, which takes only the request, rather than the
                // serial-based one used by the management calls.
                JbPrinterConfig.CreateRequestSecurityDataByStatus(req);
                string url = BASE_URL + "/apisc/getStatus";
                string postReq = Newtonsoft.Json.JsonConvert.SerializeObject(req);
                Log.Information("打印机状态查询请求参数:" + postReq);

                string result = HttpHelper.JbHttpPostJsonByForm(url, postReq);
                Log.Information("打印机状态查询返回结果:" + result);
                ObjectRestResponse<string> rest = result.ToObject<ObjectRestResponse<string>>();
                if (rest.Code == 1)
                {
                    if (rest.StatusList != null)
                    {
                        var onlineStatusInfo = rest.StatusList.FirstOrDefault(o => o.DeviceID == printModel.PrintNo);
                        // An Online value other than 1 gives "离线" whatever the Status; when
                        // online, Status is translated by GetDriveStatueText, e.g. Online 1 with
                        // Status 2 gives "缺纸".
                        if (onlineStatusInfo != null)
                        {
                            //DeviceID	设备编号		
                            //DeviceName	设备名称		
                            //Online	设备在线状态		1：在线 0：离线 
                            //Status	打印机状态	int	0   1   2/5   4   8   9
                            printModel.DriveStatue = onlineStatusInfo.Online == 1 ? GetDriveStatueText(onlineStatusInfo.Status) : "离线";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("获取打印机状态", ex);
            }
            return printModel;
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
                // Batch lookup through a different endpoint and header builder: all serials go in
                // one HttpPostJSON request, and the integer results are applied back to printList
                // by position.
                if (printList != null)
                {
                    if (printList.Count > 0)
                    {
                        string url = BASE_URL + "/api/openapi/xprinter/queryPrintersStatus";
                        PrintersCommonRequest req = new PrintersCommonRequest();
                        PrinterConfig.CreateRequestHeader(req);
                        List<string> snlist = new List<string>();
                        printList.ForEach(item =>
                        {
                            snlist.Add(item.PrintNo);
                        });
                        req.Snlist = snlist;
                        string postReq = Newtonsoft.Json.JsonConvert.SerializeObject(req);
                        Log.Information("获取打印状态请求参数:" + postReq);

                        string result = HttpHelper.HttpPostJSON(url, postReq);
                        Log.Information("获取打印状态返回结果:" + result);
                        ObjectRestResponse<List<int>> rest = result.ToObject<ObjectRestResponse<List<int>>>();
                        string driveStauesContent = "";
                        // Results are matched by index, so the response must list statuses in
                        // request order. If it returns fewer entries, the remaining models keep
                        // their old DriveStatue. If it returns more, or Data is null, the
                        // exception is logged by the catch, and assignments already made stay in
                        // place.
                        for (int i = 0; i < rest.Data.Count; i++)
                        {
                            driveStauesContent = "";
                            if (rest.Data[i] == 0)//设备离线：该设备目前处于离线状态
                                driveStauesContent = "离线";
                            else if (rest.Data[i] == 1)//设备在线：该设备目前处于在线状态，在线情况下仍然可以发送打印请求
                                driveStauesContent = "在线";
                            else if (rest.Data[i] == 2)//设备异常:该设备存在异常，如打印机缺纸等，具体信息请查看对应变量的信息
                                driveStauesContent = "异常(缺纸)";
                            else
                                driveStauesContent = "未知";
                            printList[i].DriveStatue = driveStauesContent;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Error("获取打印机状态", ex);
            }
            return printList;
        }

        /// <summary>
        /// 订单打印状态查询 
        /// </summary>
        /// <param name="pirntOredrNo"></param>
        /// <returns></returns>
        public ObjectRestResponse<bool> GetOrderState(string pirntOredrNo)
        {
            // Queries a print job's state with a GET whose query string comes from
            // CreateRequestSecurityDataByPrintOrderStatus; nothing here catches exceptions, so
            // network or parse failures reach the caller.
            string url = BASE_URL + "/apisc/queryState";
            string sendData = "";
            RestRequestJb req = new RestRequestJb();
            sendData = JbPrinterConfig.CreateRequestSecurityDataByPrintOrderStatus(req, pirntOredrNo);
            url += sendData;
            int httpCode = 0;
            string result = HttpHelper.GetHttpResponse(url, out httpCode);
            // Any non-200 status, whatever the body, becomes Code -1 with "网络错误" and Data false.
            if (httpCode == 200)
            {
                ObjectRestResponse<string> resp = result.ToObject<ObjectRestResponse<string>>();
                // Completion is detected from the message text: a Msg containing "打印任务已完成" gives
                // Data true with Code 0; otherwise Data is true only when the remote Code is 0. A
                // null Msg makes Contains throw.
                if (resp.Msg.Contains("打印任务已完成"))
                {
                    return new ObjectRestResponse<bool> { Code = 0, Msg = resp.Msg, Data = true };
                }
                else
                {
                    return new ObjectRestResponse<bool> { Code = resp.Code, Msg = resp.Msg, Data = resp.Code == 0 };
                }
            }
            else
            {
                return new ObjectRestResponse<bool> { Code = -1, Msg = "网络错误", Data = false };
            }
        }

        public void AddYunxStoreLog(long device_id, string sn, string memo, string order_id, int status)
        {
            try
            {
                // Writes a log row with opt_type fixed at 0 and no printId; any failure, including
                // a failed connection, is swallowed without logging, so callers never learn
                // whether the row was written.
                using (IDbConnection conn = ConnectionFactory())
                {
                    conn.Open();
                    YunxStoreLogs log = new YunxStoreLogs
                    {
                        created = DateTime.Now,
                        device_id = device_id,
                        opt_type = 0,
                        memo = memo,
                        orderId = order_id,
                        status = status
                    };
                    conn.Insert<YunxStoreLogs>(log);
                }
            }
            catch
            {

            }
        }

        #region 私有方法
        /// <summary>
        /// 获取打印的内容XML
        /// </summary>
        /// <param name="printStringModel"></param>
        /// <returns></returns>
        private StringBuilder GetPrintContent(PrintString printStringModel)
        {
            // Builds a test receipt in the printer's markup tags: the title, store, table and
            // order number are fixed, and only the items, SumContent, Address, Mobile,
            // CreateOrderTime and Remark come from the model.
            StringBuilder printContent = new StringBuilder();
            // Overwrites the caller's Title, so the passed model is changed as a side effect.
            printStringModel.Title = "佳博小票测试";
            printContent.Append("<gpWord Align=1 Bold=0 Wsize=1 Hsize=1 Reverse=0 Underline=0>").Append(printStringModel.Title).Append("</gpWord>");
            printContent.Append("<gpWord Align=1 Bold=1 Wsize=0 Hsize=0 Reverse=0 Underline=0>").Append("测试门店").Append("</gpWord>");
            printContent.Append("餐台号：<gpSize Width=1 Height=1>").Append("Q0000").Append("</gpSize>").Append("\r\n");
            printContent.Append("单号：WCT012111091549070031" + "\r\n");
            printContent.Append("时间：").Append(DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss")).Append("\r\n");
            // The 32-dash separator matches the 32-column line that the padding arithmetic below
            // assumes.
            printContent.Append(NoteFormatter.repeat("-", 32)).Append("\r\n");
            printContent.Append("<gpTR3 Type=0><td>菜名</td><td>数量</td><td>金额</td></gpTR3>\r\n");
            printContent.Append(NoteFormatter.repeat("-", 32)).Append("\r\n");

            decimal payPrice = default(decimal);
            // A null PrintItem list throws here, and Print's catch returns the exception message.
            printStringModel.PrintItem.ForEach(item =>
            {
                printContent.Append("<gpSize Width=0 Height=1>").Append(item.Name).Append("</gpSize>");
                // Padding counts each name character as two columns, e.g. a four-character name
                // gives 18 − 8 = 10 spaces before the X; names of ten or more characters produce a
                // negative count.
                printContent.Append(NoteFormatter.repeat(" ", 18 - item.Name.Length * 2)).Append("X").Append("<gpSize Width=0 Height=1>");
                printContent.Append(item.quantity.ToString()).Append("</gpSize>");
                // Quantity and price digits are also counted as two columns each, e.g. quantity 2
                // and price 12.5 give 18 − 2 − 8 = 8 spaces.
                printContent.Append("<gpSize Width=0 Height=1>").Append(NoteFormatter.repeat(" ", 18 - item.quantity.ToString().Length * 2 - item.price.ToString().Length * 2));
                printContent.Append(item.price).Append("</gpSize>\r\n");
                // The total adds each item's price once, without multiplying by quantity.
                payPrice += item.price;
            });

            printContent.Append(NoteFormatter.repeat("-", 32)).Append("\r\n");
            if (!string.IsNullOrEmpty(printStringModel.SumContent))
            {
                printContent.Append("<gpWord Align=2 Bold=0 Wsize=0 Hsize=0 Reverse=0 Underline=0>").Append(printStringModel.SumContent).Append("</gpWord>\r\n");
            }
            string trailer = "支付：";
            // Right-aligns the total: with payPrice 25.5, the spaces are 32 − 3 − 4 × 2 = 21,
            // because "支付：" is three characters and each digit is counted double.
            printContent.Append(trailer).Append(NoteFormatter.repeat(" ", 32 - trailer.Length - payPrice.ToString().Length * 2)).Append(payPrice.ToString()).Append("\r\n");
            printContent.Append("\r\n");
            if (!string.IsNullOrEmpty(printStringModel.Address))
            {
                printContent.Append("客户地址：").Append(printStringModel.Address).Append("\r\n");
            }
            if (!string.IsNullOrEmpty(printStringModel.Mobile))
            {
                printContent.Append("客户电话：").Append(printStringModel.Mobile).Append("\r\n");
            }
            if (!string.IsNullOrEmpty(printStringModel.CreateOrderTime))
            {
                printContent.Append("下单时间：").Append(printStringModel.CreateOrderTime).Append("\r\n");
            }
            if (!string.IsNullOrEmpty(printStringModel.Remark))
            {
                printContent.Append("备注：").Append(printStringModel.Remark).Append("\r\n");
            }
            printContent.Append("\r\n");
            printContent.Append("<gpCut/>\r\n");

            return printContent;
        }

        /// <summary>
        /// 发送打印数据
        /// </summary>
        /// <param name="printContent"></param>
        /// <param name="printingModel"></param>
        /// <returns></returns>
        private ObjectRestResponse<string> SendPrint(string printContent, PrintDataModel printingModel)
        {
            // Posts one sendMsg job for the chosen printer; the message number built below is also
            // passed to CreateRequestSecurityData together with the serial, so it must exist
            // before that call.
            PrinterSendRequestJb requestJB = new PrinterSendRequestJb();
            requestJB.Sn = printingModel.PrintNo;
            // The message number is day-of-month through milliseconds plus a random suffix from
            // 10000 to 99998, since Next's upper bound is exclusive. For example, the 5th at
            // 14:30:12.345 with suffix 48213 gives 0514301234548213.
            string code = DateTime.Now.ToString("ddHHmmssfff");
            Random rnd = new Random();
            code += rnd.Next(10000, 99999);
            requestJB.MsgNo = code;
            JbPrinterConfig.CreateRequestSecurityData(requestJB, requestJB.Sn + code, true);
            requestJB.MsgDetail = printContent;
            // The copy count reaches this point as text, because the device's stored count was
            // turned into a string when the model was built, and it is parsed back here.
            requestJB.Copies = Convert.ToInt32(printingModel.Copies);
            requestJB.Mode = "2";
            string url = BASE_URL + "/apisc/sendMsg";
            string postReq = requestJB.ToJson();
            string postResult = HttpHelper.JbHttpPostJsonByForm(url, postReq, null, 0, null);
            //0,"打印任务发送成功" 2000
            //1001 打印机编号和用户不匹配
            //1002 打印机未注册
            //1003 打印机不在线
            //1004 添加订单失败
            //1005 未找到订单信息
            //1006 订单日期格式或大小不正确
            //1007 打印内容不能超过12K
            //1008 用户修改打印机记录失败
            //1009 用户添加打印机时，打印机编号或名称不能为空
            //1010 打印机设备编号无效
            //1011 打印机已存在，若当前开放平台无法查询到打印机信息，请联系售后技术支持人员核实
            //1012 添加打印设备失败，请稍后再试或联系售后技术支持人员
            ObjectRestResponse<string> ik_resultModel = postResult.ToObject<ObjectRestResponse<string>>();
            return ik_resultModel;
        }

        /// <summary>
        /// 模板打印
        /// </summary>
        /// <param name="printContent"></param>
        /// <param name="printingModel"></param>
        /// <returns></returns>
        private ObjectRestResponse<string> SendTempletPrintPrint(string printContent, PrintDataModel printingModel, bool hasQrcode = false, bool isReturn = false, bool printOrderBranch = false)
        {
            // Uses the same message-number and request setup as SendPrint, but posts to
            // templetPrint with a template ID chosen from the three flags and the page size.
            TempletPrinterSendRequestJb requestJB = new TempletPrinterSendRequestJb();
            requestJB.Sn = printingModel.PrintNo;
            string code = DateTime.Now.ToString("ddHHmmssfff");
            Random rnd = new Random();
            code += rnd.Next(10000, 99999);
            requestJB.MsgNo = code;
            JbPrinterConfig.CreateRequestSecurityData(requestJB, requestJB.Sn + code, true);

            // printOrderBranch picks one of two groups of six IDs. Within a group, isReturn takes
            // precedence over hasQrcode. Pagesize exactly "page80" then takes the first ID of each
            // pair, and any other value, including null or "page58", takes the second. For
            // example, printOrderBranch false, isReturn false, hasQrcode true and "page58" select
            // the second ID of the QR-code pair in the later group.
            if (printOrderBranch)
            {
                if (isReturn)
                {
                    if (printingModel.Pagesize == "page80")
                        requestJB.TempletID = "ae6484a15500498798cf1ec8196eee28";
                    else
                        requestJB.TempletID = "44f61ba81f7e454193338af4bcc154ad";
                }
                else
                {
                    if (hasQrcode)
                    {
                        if (printingModel.Pagesize == "page80")
                            requestJB.TempletID = "9c204221b1db4cac99eca5dbad7cb33c";
                        else
                            requestJB.TempletID = "8618b21e628147369b020c5a66231af8";
                    }
                    else
                    {
                        if (printingModel.Pagesize == "page80")
                            requestJB.TempletID = "03a3bbae61654c41bdebd5a9192d63d5";
                        else
                            requestJB.TempletID = "24761768dafb4fb7a472ec13d174f3d5";
                    }
                }
            }
            else
            {
                if (isReturn)
                {
                    if (printingModel.Pagesize == "page80")
                        requestJB.TempletID = "a71a113c65824936b3f8b1a64b627a2e";
                    else
                        requestJB.TempletID = "8c24562b18d0498792b78a9d3d68aca2";
                }
                else
                {
                    if (hasQrcode)
                    {
                        if (printingModel.Pagesize == "page80")
                            requestJB.TempletID = "9167aa8288e7465d82b85c5f5a93ec22";
                        else
                            requestJB.TempletID = "53882413506f439fbc6ba6ca699a0dab";
                    }
                    else
                    {
                        if (printingModel.Pagesize == "page80")
                            requestJB.TempletID = "4f9becc9abd549e1bbd0fad50efef4b7";
                        else
                            requestJB.TempletID = "5bf4810728f9410d92b95f4fb2600dd7";
                    }
                }
            }

            // TData carries the caller's data, already percent-encoded by the public methods,
            // unchanged.
            requestJB.TData = printContent;
            requestJB.Copies = Convert.ToInt32(printingModel.Copies);

            string url = BASE_URL + "/apisc/templetPrint";
            string postReq = requestJB.ToJson();
            string postResult = HttpHelper.JbHttpPostJsonByForm(url, postReq, null, 0, null);
            ObjectRestResponse<string> ik_resultModel = postResult.ToObject<ObjectRestResponse<string>>();
            return ik_resultModel;
        }

        /// <summary>
        /// 获取打印错误内容
        /// </summary>
        /// <param name="errorcode"></param>
        /// <returns></returns>
        private string GetError(string errorcode)
        {
            // Maps a service error code string to its message; codes outside 1001–1012, and null,
            // return an empty string, and several messages end in a tab character.
            string message = "";
            // 1001 打印机编号和用户不匹配
            //1002 打印机未注册
            //1003 打印机不在线
            //1004 添加订单失败
            //1005 未找到订单信息
            //1006 订单日期格式或大小不正确
            //1007 打印内容不能超过12K
            //1008 用户修改打印机记录失败
            //1009 用户添加打印机时，打印机编号或名称不能为空
            //1010 打印机设备编号无效
            //1011 打印机已存在，若当前开放平台无法查询到打印机信息，请联系售后技术支持人员核实
            //1012 添加打印设备失败，请稍后再试或联系售后技术支持人员
            switch (errorcode)
            {
                case "1001":
                    message = "打印机编号和用户不匹配";
                    break;
                case "1002":
                    message = "打印机未注册\t";
                    break;
                case "1003":
                    message = "打印机不在线\t";
                    break;
                case "1004":
                    message = "添加订单失败\t";
                    break;
                case "1005":
                    message = "未找到订单信息";
                    break;
                case "1006":
                    message = "订单日期格式或大小不正确\t";
                    break;
                case "1007":
                    message = "打印内容不能超过12K\t";
                    break;
                case "1008":
                    message = "用户修改打印机记录失败\t";
                    break;
                case "1009":
                    message = "用户添加打印机时，打印机编号或名称不能为空\t";
                    break;
                case "1010":
                    message = "打印机设备编号无效\t";
                    break;
                case "1011":
                    message = "打印机已存在，若当前开放平台无法查询到打印机信息，请联系售后技术支持人员核实\t";
                    break;
                case "1012":
                    message = "添加打印设备失败，请稍后再试或联系售后技术支持人员\t";
                    break;
            }
            return message;
        }
        #endregion

        /// <summary>
        /// 添加打印机消息
        /// </summary>
        /// <param name="logDto">消息对象</param>
        public void AddYunxStoreLog(YunxStoreLogDto logDto)
        {
            try
            {
                // Unlike the positional overload, this one takes opt_type and printId from the DTO
                // and logs write failures rather than discarding them silently; exceptions still
                // never reach the caller.
                using (IDbConnection conn = ConnectionFactory())
                {
                    conn.Open();
                    YunxStoreLogs log = new YunxStoreLogs
                    {
                        created = DateTime.Now,
                        device_id = logDto.DeviceId,
                        opt_type = logDto.OptType,
                        memo = logDto.Memo,
                        orderId = logDto.OrderId,
                        printId = logDto.PrintId,
                        status = logDto.Status
                    };
                    conn.Insert<YunxStoreLogs>(log);
                }
            }
            catch (Exception ex)
            {
                Log.Error(ex, "日志写入异常");
            }
        }

        /// <summary>
        /// 获取打印机状态描述
        /// </summary>
        /// <param name="driveStatue"></param>
        /// <returns></returns>
        private string GetDriveStatueText(int driveStatue)
        {
            /*
             * 0：在线
1：在线(无纸张)(不可打印)
2/5：开盖
4：无头盒
8：等待结果
9：即在线又开盖
             */
            switch (driveStatue.ToString())
            {
                // Codes 0, 1, 4, 5, 8 and 9 all map to "在线", the text the print methods require; 2
                // maps to "缺纸", 3 to "其他异常", and any other value to "未知".
                case "0":
                    return "在线";
                case "1":
                    return "在线";
                case "2":
                    return "缺纸";
                case "3":
                    return "其他异常";
                case "4":
                    return "在线";
                case "5":
                    return "在线";
                case "8":
                    return "在线";
                case "9":
                    return "在线";
                default:
                    return "未知";
            }
        }
    }
}
