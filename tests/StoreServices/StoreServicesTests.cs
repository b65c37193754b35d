using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using Dapper;
using Enterprise.Tests.Common;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Entities;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Middleware.Models.Request;
using JalviNo.Dinner.Store.Services.Business;
using JalviNo.Dinner.Store.Services.Common;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Enterprise.Tests.StoreServices
{
    /// <summary>The cloud store database of tests/App.config, made fresh from db/cloud.sql once for these tests.</summary>
    public class StoreServicesDatabase
    {
        public static readonly string Name = InitialCatalog();

        private static string InitialCatalog()
        {
            TestConfig.KeepAppConfig();
            return new SqlConnectionStringBuilder(ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString).InitialCatalog;
        }

        public StoreServicesDatabase()
        {
            TestDatabases.CreateFresh(Name, "db/cloud.sql");
            TestDatabases.Psql(Name, "-c", "insert into t_bd_branch_info values ('7001', '总店', 0)");
            // the payments a committed bill of tenant 9002 names: member savings, 思迅pay WeChat
            TestDatabases.Psql(Name, "-c", "insert into \"Payments\" (\"TenantId\", \"Code\", \"Name\", \"CurrencyId\", \"PaymentType\") values (9002, 'sav', '储值卡', 1, 3), (9002, 'SXP_WX', '思迅pay微信', 1, 5)");
            SqlConnection.ClearAllPools();
        }
    }

    /// <summary>The store services' tests share their database and the services' process-wide caches: they run one after another, alone.</summary>
    [CollectionDefinition("StoreServices", DisableParallelization = true)]
    public class StoreServicesCollection : ICollectionFixture<StoreServicesDatabase>
    {
    }

    /// <summary>
    /// The store services' printer jobs as the back office calls them: printers on the XinYe, label and JiaBo clouds of
    /// the cloud stand-in, the print scheduler, and the WeChat operators told of the printers' state.
    /// </summary>
    [Collection("StoreServices")]
    public class StoreServicesTests
    {
        private const string Tenant = "9001";
        private static readonly Random Random = new Random();

        /// <summary>A printer number of the given length and prefix that no other test uses.</summary>
        private static string NewSn(string prefix, int length)
        {
            lock (Random)
                return prefix + string.Concat(Enumerable.Range(0, length - prefix.Length).Select(_ => Random.Next(10)));
        }

        private static string NewBranch()
        {
            lock (Random) return Random.Next(100, 7000).ToString();
        }

        private static PrinterRequest Printer(string sn, string branch, string name = "前台")
        {
            return new PrinterRequest { tenantId = Tenant, branchNo = branch, Sn = sn, Name = name, PrintNum = 1, Pagesize = "page58" };
        }

        private static List<PrintDataModel> Printers(string branch)
        {
            var result = (WebResponseModel)new PrintServices().QueryPrinterList(branch, Tenant, "", "");
            Assert.True(result.Success, result.Message);
            return ((List<PrintDataModel>)result.Data);
        }

        private static JArray Messages()
        {
            using (var client = new System.Net.Http.HttpClient())
                return JArray.Parse(client.GetStringAsync(ConfigurationManager.AppSettings["MessageServer"]).Result);
        }

        [Fact]
        public void XinYePrinterIsAddedChangedAndDeletedInTheCloudAndTheStore()
        {
            var print = new PrintServices();
            var sn = NewSn("XY", 15);
            var branch = NewBranch();

            Assert.True(((WebResponseModel)print.AddPrinter(Printer(sn, branch))).Success);
            var again = (WebResponseModel)print.AddPrinter(Printer(sn, branch));
            Assert.False(again.Success);
            Assert.Contains("已存在", again.Message);
            var empty = (WebResponseModel)print.AddPrinter(Printer("", branch));
            Assert.False(empty.Success);
            Assert.Contains("1009".GetError(), empty.Message);

            Assert.True(((WebResponseModel)print.SetPrintName(new PrinterRequest { Sn = sn, Name = "厨房", PrintNum = 2, branchNo = branch, Pagesize = "page80" })).Success);
            Assert.True(((WebResponseModel)print.SetPrintVoice(new PrinterRequest { Sn = sn, VoiceType = 1 })).Success);
            Assert.True(((WebResponseModel)print.SetKitchenParam(new PrinterRequest { Sn = sn, KitchenSettingParam = new KitchenSetting { KitchenPrintType = "2", PrintTitle = true } })).Success);
            Assert.True(((WebResponseModel)print.ClearPrintQueue(new PrinterRequest { Sn = sn })).Success);

            var added = Printers(branch).Single(p => p.PrintNo == sn);
            Assert.Equal("厨房", added.PrintName);
            Assert.Equal("2", added.Copies);
            Assert.Equal("page80", added.Pagesize);
            Assert.Equal("1", added.VoiceType);
            Assert.Contains("\"KitchenPrintType\":\"2\"", added.KitchenSetting);
            Assert.Equal("在线", added.DriveStatue);

            Assert.True(((WebResponseModel)print.DeletePrinter(new PrinterRequest { Sn = sn })).Success);
            Assert.DoesNotContain(Printers(branch), p => p.PrintNo == sn);
            // the cloud no longer knows it either: a change is refused there
            Assert.False(((WebResponseModel)print.SetPrintName(new PrinterRequest { Sn = sn, Name = "x", branchNo = branch })).Success);
        }

        [Fact]
        public void ReceiptsPrintOnTheBranchsOnlinePrinterAndAreCounted()
        {
            var print = new PrintServices();
            var sn = NewSn("XY", 15);
            var branch = NewBranch();
            var receipt = new PrintString { Title = "测试单", PrintItem = new List<PrintStringItem> { new PrintStringItem { Name = "奶茶", quantity = 2, price = 12 } }, SumContent = "24.00" };

            var none = (WebResponseModel)print.Print("8" + branch, branch, receipt);
            Assert.False(none.Success);
            Assert.Contains("未找到已注册的打印机", none.Message);

            print.AddPrinter(Printer(sn, branch));
            Assert.Equal("打印完成", ((WebResponseModel)print.Print(Tenant, branch, receipt)).Message);
            Assert.Equal("打印完成", ((WebResponseModel)print.PrintNew(Tenant, branch, new CloudPrintTempleteData { sheet_no = "S1", item_name = "蛋糕", sale_qnty = 1, order_amt = 168 })).Message);

            Assert.Equal(2, print.GetPrinterNum(sn).TodayPrintNum);
            var listed = print.GetPrinterList(branch, Tenant, "", "", "openid", "1", "总店");
            Assert.Equal("在线", listed.PrinterList.Single(p => p.PrintNo == sn).DriveStatue);
            Assert.Equal("openid|1|总店", ComponentCache.Instance.Get<string>(Tenant + "-" + branch));
            Assert.False(print.GetOrderState("no-such-order").Data);
        }

        [Fact]
        public void LabelPrinterKeepsItsTemplateAndPrintsLabels()
        {
            var print = new PrintServices();
            var sn = NewSn("30", 15);
            var branch = NewBranch();
            print.AddPrinter(Printer(sn, branch));
            var template = ComponentCache.Instance.GetDefaultLablePrintTmp();
            template[0].pages_w = 60;

            Assert.True(((WebResponseModel)print.SaveLabelPrintTmp(new PrinterRequest { Sn = sn, LaeblPrintTmp = template })).Success);
            var printer = Printers(branch).Single(p => p.PrintNo == sn);
            Assert.Equal(1, printer.Is_LablePrint);
            Assert.Equal(60, printer.LaeblPrintTmpList.Single().pages_w);

            var sent = (ObjectRestResponse<string>)((WebResponseModel)new LabelPrintServices().Print(Tenant, branch, sn, template[0])).Data;
            Assert.Equal(0, sent.Code);
            Assert.True(print.GetOrderState(sent.Data).Data);
            // a receipt for a branch whose printer prints labels goes out as a label
            Assert.Equal("打印完成", ((WebResponseModel)print.Print(Tenant, branch, new PrintString { Title = "t" })).Message);
            Assert.Equal(2, print.GetPrinterNum(sn).TodayPrintNum);
        }

        [Fact]
        public void JiaBoPrinterIsManagedAndPrintsTemplates()
        {
            var jb = new JbPrintServices();
            var sn = NewSn("JB", 15);
            var branch = NewBranch();

            Assert.True(((WebResponseModel)jb.AddPrinter(Printer(sn, branch))).Success);
            Assert.False(((WebResponseModel)jb.AddPrinter(Printer(sn, branch))).Success);
            Assert.True(((WebResponseModel)jb.SetPrintName(new PrinterRequest { Sn = sn, Name = "吧台", PrintNum = 1, branchNo = branch })).Success);
            Assert.True(((WebResponseModel)jb.SetPrintVoice(new PrinterRequest { Sn = sn, VoiceType = 2, VoiceLarge = 50 })).Success);
            Assert.True(((WebResponseModel)jb.ClearPrintQueue(new PrinterRequest { Sn = sn })).Success);
            Assert.NotEqual("离线", jb.GetPrinterStatus(new PrintDataModel { PrintNo = sn }).DriveStatue);

            Assert.Equal("打印完成", ((WebResponseModel)jb.TestTempletPrint(sn, "测试")).Message);
            Assert.Equal("打印完成", ((WebResponseModel)jb.Print(Tenant, branch, new PrintString { Title = "测试", PrintItem = new List<PrintStringItem>() })).Message);

            Assert.True(((WebResponseModel)jb.DeletePrinter(new PrinterRequest { Sn = sn })).Success);
            Assert.Equal("离线", jb.GetPrinterStatus(new PrintDataModel { PrintNo = sn }).DriveStatue);
        }

        [Fact]
        public void SchedulerPrintsOnEachPlatformByNumberAndRetriesAFailedPrint()
        {
            var branch = NewBranch();
            var xinYe = NewSn("XY", 17);
            var jiaBo = NewSn("JB", 15);
            Assert.True(CloutPrintExcute.AddTask(new PrintClientRequest { TmpTenantId = Tenant, TmpBranchno = branch, PrintNo = xinYe, PrintName = "外卖", Pagesize = "page58" }).Success);
            Assert.True(CloutPrintExcute.AddTask(new PrintClientRequest { TmpTenantId = Tenant, TmpBranchno = branch, PrintNo = jiaBo, PrintName = "外卖", Pagesize = "page58" }).Success);

            var jobs = new CloutPrintExcute().GetDevices(branch);
            Assert.Equal(new[] { jiaBo, xinYe }, jobs.Select(j => j.p_no).OrderBy(s => s));
            foreach (var job in jobs)
            {
                job.data = new ReceiptEntity { Title = Field("外卖单"), OrderNumber = Field("W" + branch), StoreName = Field("总店") };
                CloutPrintExcute.PrintTask(job);
            }
            var connection = ConfigurationManager.ConnectionStrings["DefaultConnection"].ConnectionString;
            Func<int> logged = () =>
            {
                using (var db = new SqlConnection(connection))
                    return db.ExecuteScalar<int>("select count(1) from yunx_store_logs where orderId = @order and status = 0", new { order = "W" + branch });
            };
            Assert.True(SpinWait.SpinUntil(() => logged() == 2, 10000));
            Assert.Equal(1, new PrintServices().GetPrinterNum(xinYe).TodayPrintNum);

            // a printer the cloud doesn't know fails the first print, and the retry runs at once
            var unknown = new PrintJob { p_no = NewSn("XY", 17), extendData = jobs[0].extendData, data = jobs[0].data };
            CloutPrintExcute.PrintTask(unknown);
            Assert.True(SpinWait.SpinUntil(() => unknown.re_print >= 1, 10000));

            Assert.True(CloutPrintExcute.SetPrintNameTask(new PrinterRequest { Sn = jiaBo, Name = "外卖2", PrintNum = 1, branchNo = branch }).Success);
            Assert.True(CloutPrintExcute.SetPrintVoiceTask(new PrinterRequest { Sn = xinYe, VoiceType = 1 }).Success);
            Assert.False(CloutPrintExcute.GetOrderStateTask("no-such-order", CloudPlatform.Feieyun).Data);
            Assert.True(CloutPrintExcute.DeleteTask(new PrintClientRequest { TmpTenantId = Tenant, TmpBranchno = branch, PrintNo = xinYe }).Success);
            Assert.Equal(jiaBo, new CloutPrintExcute().GetDevices(branch).Single().p_no);
        }

        private static ReceiptEntity.ReceiptField<string> Field(string content)
        {
            return new ReceiptEntity.ReceiptField<string> { Content = content };
        }

        [Fact]
        public void BoundOperatorsAreToldOfTheirStoresXinYePrinters()
        {
            var branch = NewBranch();
            var sn = NewSn("XY", 15);
            var sxid = "sx" + branch;
            new PrintServices().AddPrinter(Printer(sn, branch));

            Assert.True(new CallbackServices().BindCallBack(sxid, Tenant, branch, "open" + branch).State);
            Assert.False(new CallbackServices().BindCallBack(sxid, Tenant, branch, "open" + branch).State);
            Assert.Equal("账号已绑定，请勿重复操作", new CallbackServices().GetBindOperStatus("open" + branch, Tenant, branch).Msg);

            new CallbackServices().JalvinoCloudStoreCallBack(new PrintCallBackRequest { statuslist = new List<status> { new status { sn = sn, val = "2" } } }).Wait();
            var message = Messages().Single(m => (string)m["jalvinoId"] == sxid);
            Assert.Equal("53", (string)message["templateNo"]);
            Assert.Equal(sn, (string)message["keyword1"]);
            Assert.Equal("您的设备已缺纸，请及时处理", (string)message["first"]);
            Assert.NotNull(ComponentCache.Instance.Get<string>("DeviceStatusErrorLastTime_" + sn));

            Assert.True(new CallbackServices().OperUnbind("open" + branch, Tenant, branch).State);
            new CallbackServices().JalvinoCloudStoreCallBack(new PrintCallBackRequest { statuslist = new List<status> { new status { sn = sn, val = "1" } } }).Wait();
            Assert.Single(Messages(), m => (string)m["jalvinoId"] == sxid);
        }

        [Fact]
        public void BoundOperatorsAreToldOfTheirStoresJiaBoPrinters()
        {
            var branch = NewBranch();
            var sn = NewSn("JB", 15);
            var sxid = "jb" + branch;
            new JbPrintServices().AddPrinter(Printer(sn, branch, "吧台"));
            Assert.True(new JbCallbackServices().BindCallBack(sxid, Tenant, branch, "open" + branch).State);

            new JbCallbackServices().JalvinoCloudStoreCallBack(new JbPrintCallBackRequest { deviceID = sn, status = "1" }).Wait();
            var message = Messages().Single(m => (string)m["jalvinoId"] == sxid);
            Assert.Equal("55", (string)message["templateNo"]);
            Assert.Contains(sn, message.ToString());
        }
    }
}
