/*
 * Sends merchant receipt-printer work to a cloud print platform and returns that platform's
 * response. Each static method reads a device number, picks a CloudPlatform from the number's
 * length, and gets a device factory and retry strategy from CloudPrinterFactory. It then forwards
 * a request to that factory. GetDevices is the only instance method. It loads a branch's active
 * devices through CommonServices and wraps each one as a PrintJob. GetPrinterStatusTask splits a
 * device list by platform, queries each platform separately and joins the two results.
 */
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Entities;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using System;
using System.Collections.Generic;
using System.Linq;


namespace JalviNo.Dinner.Store.Services.Business
{
    /// <summary>
    /// 云小票商户端打印控制调用中心
    /// </summary>
    public class CloutPrintExcute : BaseService
    {
        /// <summary>
        /// Built in the constructor and used only by GetDevices; none of the static methods touch
        /// it.
        /// </summary>
        CommonServices _commonServices = null;
        public CloutPrintExcute()
        {
            _commonServices = new CommonServices();
        }

        /// <summary>
        /// 获取商户端对应的打印设备信息
        /// </summary>
        /// <returns></returns>
        public List<PrintJob> GetDevices(string area_no)
        {
            // Yields only devices whose statue is '0' and whose branch_code equals area_no; see
            // CommonServices.GetPrintData.
            var _alldevices = _commonServices.GetPrintData(area_no);

               // An empty query result gives an empty list, not null.
               var devices = new List<PrintJob> { }; //检查是否存在设备为添加
                foreach (var m in _alldevices)
                {
                    // extendData keeps the whole device row, because printing later reads PrintNo,
                    // Pagesize, Copies and DeviceId from it rather than from p_no.
                    var x = new PrintJob();
                    x.p_no = m.PrintNo;
                    x.area_no = m.branch_code;
                    x.extendData = m;

                    devices.Add(x);
                }
                return devices;
            
        }

        /// <summary>
        /// 云打印入口方法信息
        /// </summary>
        /// <param name="job"></param>
        public static void PrintTask(PrintJob job)
        {
            // A null job is replaced with a default PrintJob, so everything after this line works
            // on a non-null object.
            if (job == null) job = new PrintJob();
              CloudPlatform _platform = CloudPlatform.Jiabo; // 默认平台
                // Platform rule shared by every method here: 15 characters or fewer means Jiabo,
                // 17 or more means Feieyun. A length of exactly 16 matches neither branch and
                // keeps the Jiabo default. For example, a 12-character number goes to Jiabo and a
                // 20-character number goes to Feieyun.
                if (job.p_no.Length <= 15) // 判断平台类型
                {
                    _platform = CloudPlatform.Jiabo;
                }
                else if (job.p_no.Length >= 17)
                {
                    _platform = CloudPlatform.Feieyun;
                }
                // 获取打印设备工厂和重试策略
                var factoryAndRetryStrategy = CloudPrinterFactory.CreatePrinter(_platform);
                // CreatePrinter returns a pair: Item1 is the platform's device factory and Item2
                // is its retry strategy.
                var factory = factoryAndRetryStrategy.Item1;
                var retryStrategy = factoryAndRetryStrategy.Item2;
                // 创建打印作业调度器
                PrintJobScheduler _scheduler = new PrintJobScheduler(factory, retryStrategy);
                // 调度并打印作业
                _scheduler.ScheduleJob(job, factory);
            
        }

        /// <summary>
        /// 添加打印机任务
        /// </summary>
        /// <param name="request"></param>
        public static WebResponseModel AddTask(PrintClientRequest request)
        {
            // Null or empty is checked first, because the Length test below would throw on a null
            // PrintNo.
            if (String.IsNullOrEmpty(request.PrintNo))
            {
                return new WebResponseModel
                {
                    Code = 404,
                    Message = "打印设备号不能为空",
                    Success = false
                };
            }
            else
            {
                #region 大平台相关
                // Same length rule as PrintTask; a 16-character PrintNo is sent to Jiabo.
                CloudPlatform _platform = CloudPlatform.Jiabo; // 默认平台
                if (request.PrintNo.Length <= 15) // 判断平台类型
                {
                    _platform = CloudPlatform.Jiabo;
                }
                else if (request.PrintNo.Length >= 17)
                {
                    _platform = CloudPlatform.Feieyun;
                }
                // 获取打印设备工厂和重试策略
                var factoryAndRetryStrategy = CloudPrinterFactory.CreatePrinter(_platform);
                var factory = factoryAndRetryStrategy.Item1;
                var retryStrategy = factoryAndRetryStrategy.Item2;
                #endregion

                // Tenant and branch come from the request's Tmp fields. PrintNum is fixed at 1 and
                // IsSundAmt at 0. Name, Sn and Pagesize are copied from the client request.
                PrinterRequest _printerparam = new PrinterRequest()
                {
                    tenantId = request.TmpTenantId,
                    branchNo = request.TmpBranchno,
                    PrintNum = 1,
                    IsSundAmt = 0,
                    Name = request.PrintName,
                    Sn = request.PrintNo,
                    Pagesize = request.Pagesize
                };
                object result = factory.AddPrinter(_printerparam);
                // If the factory returns anything other than a WebResponseModel, the as-cast
                // yields null and that null is what the caller receives.
                WebResponseModel obj = result as WebResponseModel;
                return obj;
            }
        }

        /// <summary>
        /// 删除打印机任务
        /// </summary>
        /// <param name="request"></param>
        public static WebResponseModel DeleteTask(PrintClientRequest request)
        {
            // Same guard as AddTask: an empty device number is rejected with code 404 before any
            // platform is chosen.
            if (String.IsNullOrEmpty(request.PrintNo))
            {
                return new WebResponseModel
                {
                    Code = 404,
                    Message = "打印设备号不能为空",
                    Success = false
                };
            }
            else
            {
                CloudPlatform _platform = CloudPlatform.Jiabo; // 默认平台
                if (request.PrintNo.Length <= 15) // 判断平台类型
                {
                    _platform = CloudPlatform.Jiabo;
                }
                else if (request.PrintNo.Length >= 17)
                {
                    _platform = CloudPlatform.Feieyun;
                }
                // 获取打印设备工厂和重试策略
                var factoryAndRetryStrategy = CloudPrinterFactory.CreatePrinter(_platform);
                var factory = factoryAndRetryStrategy.Item1;
                var retryStrategy = factoryAndRetryStrategy.Item2;
                // Deleting needs only tenant, branch and device number. The other PrinterRequest
                // fields are left at their defaults.
                PrinterRequest _printerparam = new PrinterRequest()
                {
                    tenantId = request.TmpTenantId,
                    branchNo = request.TmpBranchno,
                    Sn = request.PrintNo
                };
                object result = factory.DeletePrinter(_printerparam);
                WebResponseModel obj = result as WebResponseModel;
                return obj;
            }
        }

        /// <summary>
        /// 设置打印机声音任务
        /// </summary>
        /// <param name="request"></param>
        public static WebResponseModel SetPrintVoiceTask(PrinterRequest request)
        {
            // Here the device number is read from Sn, because the caller passes a PrinterRequest
            // directly rather than a PrintClientRequest.
            if (String.IsNullOrEmpty(request.Sn))
            {
                return new WebResponseModel
                {
                    Code = 404,
                    Message = "打印设备号不能为空",
                    Success = false
                };
            }
            else
            {
                CloudPlatform _platform = CloudPlatform.Jiabo; // 默认平台
                if (request.Sn.Length <= 15) // 判断平台类型
                {
                    _platform = CloudPlatform.Jiabo;
                }
                else if (request.Sn.Length >= 17)
                {
                    _platform = CloudPlatform.Feieyun;
                }
                // 获取打印设备工厂和重试策略
                var factoryAndRetryStrategy = CloudPrinterFactory.CreatePrinter(_platform);
                var factory = factoryAndRetryStrategy.Item1;
                var retryStrategy = factoryAndRetryStrategy.Item2;

                // The incoming request is forwarded as is, with no fields rebuilt.
                object result = factory.SetPrintVoice(request);
                WebResponseModel obj = result as WebResponseModel;
                return obj;
            }
        }

        /// <summary>
        /// Renames a device. It uses the same Sn guard, the same length rule and the same
        /// pass-through to the factory as SetPrintVoiceTask.
        /// </summary>
        public static WebResponseModel SetPrintNameTask(PrinterRequest request)
        {
            if (String.IsNullOrEmpty(request.Sn))
            {
                return new WebResponseModel
                {
                    Code = 404,
                    Message = "打印设备号不能为空",
                    Success = false
                };
            }
            else
            {

                CloudPlatform _platform = CloudPlatform.Jiabo; // 默认平台
                if (request.Sn.Length <= 15) // 判断平台类型
                {
                    _platform = CloudPlatform.Jiabo;
                }
                else if (request.Sn.Length >= 17)
                {
                    _platform = CloudPlatform.Feieyun;
                }
                // 获取打印设备工厂和重试策略
                var factoryAndRetryStrategy = CloudPrinterFactory.CreatePrinter(_platform);
                var factory = factoryAndRetryStrategy.Item1;
                var retryStrategy = factoryAndRetryStrategy.Item2;

                object result = factory.SetPrintName(request);
                WebResponseModel obj = result as WebResponseModel;
                return obj;
            }
        }

        /// <summary>
        /// 获取打印机状态
        /// </summary>
        /// <param name="printList"></param>
        public static List<PrintDataModel> GetPrinterStatusTask(List<PrintDataModel> printList)
        {
            // 创建源字典
            var sourceDictionary = new Dictionary<CloudPlatform, List<PrintDataModel>>
        {
            { CloudPlatform.Jiabo, new List<PrintDataModel>() },
            { CloudPlatform.Feieyun, new List<PrintDataModel>() }
        };

            // 遍历输入列表
            foreach (var printData in printList)
            {
                // 根据 PrintNo 的长度分类
                if (printData.PrintNo.Length <= 15)
                {
                    // Both keys were added when the dictionary was created, so this check always
                    // finds them. Entries whose PrintNo is exactly 16 characters match neither
                    // branch and are never sent to a platform.
                    if (!sourceDictionary.ContainsKey(CloudPlatform.Jiabo))
                    {
                        sourceDictionary[CloudPlatform.Jiabo] = new List<PrintDataModel>();
                    }
                    sourceDictionary[CloudPlatform.Jiabo].Add(printData);
                }
                else if (printData.PrintNo.Length >= 17)
                {
                    if (!sourceDictionary.ContainsKey(CloudPlatform.Feieyun))
                    {
                        sourceDictionary[CloudPlatform.Feieyun] = new List<PrintDataModel>();
                    }
                    sourceDictionary[CloudPlatform.Feieyun].Add(printData);
                }
            }

            // 处理Jiabo平台
            var factoryAndRetryStrategyjb = CloudPrinterFactory.CreatePrinter(CloudPlatform.Jiabo);
            var factoryjb = factoryAndRetryStrategyjb.Item1;
            var retryStrategyjb = factoryAndRetryStrategyjb.Item2;
            // Each platform is called even when its list is empty. The Jiabo implementation
            // answers an empty list with an empty list.
            var resultjb = factoryjb.GetPrinterStatus(sourceDictionary[CloudPlatform.Jiabo]);

            // 处理Feieyun平台
            var factoryAndRetryStrategyfey = CloudPrinterFactory.CreatePrinter(CloudPlatform.Feieyun);
            var factoryfey = factoryAndRetryStrategyfey.Item1;
            var retryStrategyfey = factoryAndRetryStrategyfey.Item2;
            // The joined result lists the Jiabo entries first, then the Feieyun entries.
            var resultfey = factoryfey.GetPrinterStatus(sourceDictionary[CloudPlatform.Feieyun]);

            // 合并结果
            return resultjb.Concat(resultfey).ToList();
        }

        /// <summary>
        /// 获取商户端打印订单状态
        /// </summary>
        public static ObjectRestResponse<bool> GetOrderStateTask(string pirntOredrNo, CloudPlatform _cloudPlatform)
        {
            // Unlike the other methods, the platform comes from the caller rather than from a
            // length rule. An empty order number returns code 404 with Data set to false.
            if (String.IsNullOrEmpty(pirntOredrNo))
            {
                return new ObjectRestResponse<bool>
                {
                    Code = 404,
                    Data = false,
                    Msg = "打印订单号不能为空"
                };
            }
            else
            {
                var factoryAndRetryStrategy = CloudPrinterFactory.CreatePrinter(_cloudPlatform);
                var factory = factoryAndRetryStrategy.Item1;
                var retryStrategy = factoryAndRetryStrategy.Item2;
                // The platform's response is returned unchanged.
                return factory.GetOrderState(pirntOredrNo);
            }
        }

    }
}
