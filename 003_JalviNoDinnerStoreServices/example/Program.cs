using System;
using System.Collections.Generic;
using System.Threading;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Middleware.Models.Request;
using JalviNo.Dinner.Store.Services.Business;
using JalviNo.Dinner.Store.Services.Common;

namespace JalviNo.Dinner.Store.Services.Example
{
    /// <summary>
    /// Does the back office's part: a store (tenant 1001, branch 01) manages its XinYe, label and JiaBo cloud printers,
    /// prints on them directly and through the print scheduler, binds a WeChat operator and takes the printers' status
    /// callbacks; at its end it takes off every printer it added and unbinds the operator, so that it runs again alike.
    /// Each step prints what the service answered.
    /// </summary>
    public static class Program
    {
        const string Tenant = "1001", Branch = "1", SchedulerBranch = "2";
        const string XinYe = "XY0000000000001", Label = "300000000000001", JiaBo = "JB0000000000001";
        // the print scheduler sends numbers of 17 characters or more to XinYe, of 15 or fewer to JiaBo
        const string SchedulerXinYe = "XY000000000000002", SchedulerJiaBo = "JB0000000000002";

        public static void Main(string[] args)
        {
            if (args.Length > 0 && args[0] == "backoffice")
            {
                BackOffice.Run();
                Staff.Run();
                Reports.Run();
                return;
            }
            var print = new PrintServices();
            var jb = new JbPrintServices();
            Func<string, string, PrinterRequest> printer = (sn, branch) => new PrinterRequest { tenantId = Tenant, branchNo = branch, Sn = sn, Name = "前台", PrintNum = 1, Pagesize = "page58" };

            Show("XinYe AddPrinter", print.AddPrinter(printer(XinYe, Branch)));
            Show("label AddPrinter", print.AddPrinter(printer(Label, Branch)));
            Show("XinYe SetPrintName", print.SetPrintName(new PrinterRequest { Sn = XinYe, Name = "厨房", PrintNum = 2, branchNo = Branch, Pagesize = "page80" }));
            Show("XinYe SetPrintVoice", print.SetPrintVoice(new PrinterRequest { Sn = XinYe, VoiceType = 1 }));
            Show("XinYe SetKitchenParam", print.SetKitchenParam(new PrinterRequest { Sn = XinYe, KitchenSettingParam = new KitchenSetting { KitchenPrintType = "1", PrintTitle = true } }));
            Show("label SaveLabelPrintTmp", print.SaveLabelPrintTmp(new PrinterRequest { Sn = Label, LaeblPrintTmp = ComponentCache.Instance.GetDefaultLablePrintTmp() }));
            Show("QueryBranchList", print.QueryBranchList());
            Show("QueryPrinterList", print.QueryPrinterList(Branch, Tenant, "", ""));
            Show("XinYe Print", print.Print(Tenant, Branch, new PrintString { Title = "测试单", PrintItem = new List<PrintStringItem> { new PrintStringItem { Name = "奶茶", quantity = 2, price = 12 } }, SumContent = "合计:24.00" }));
            Show("PrintNew", print.PrintNew(Tenant, Branch, new CloudPrintTempleteData { sheet_no = "S001", item_name = "生日蛋糕", sale_qnty = 1, order_amt = 168, branch_name = "总店", out_date = "2024-01-01" }));
            Show("label Print", new LabelPrintServices().Print(Tenant, Branch, Label, ComponentCache.Instance.GetDefaultLablePrintTmp()[0]));
            Show("GetPrinterList", print.GetPrinterList(Branch, Tenant, "", "", "openid-1", "1001", "总店"));
            Show("XinYe ClearPrintQueue", print.ClearPrintQueue(new PrinterRequest { Sn = XinYe }));

            Show("JiaBo AddPrinter", jb.AddPrinter(printer(JiaBo, Branch)));
            Show("JiaBo SetPrintName", jb.SetPrintName(new PrinterRequest { Sn = JiaBo, Name = "吧台", PrintNum = 1, branchNo = Branch }));
            Show("JiaBo SetPrintVoice", jb.SetPrintVoice(new PrinterRequest { Sn = JiaBo, VoiceType = 2, VoiceLarge = 50 }));
            Show("JiaBo TestTempletPrint", jb.TestTempletPrint(JiaBo, "测试模板"));
            Show("JiaBo GetPrinterStatus", jb.GetPrinterStatus(new PrintDataModel { PrintNo = JiaBo }));

            print.AddPrinter(printer(SchedulerXinYe, SchedulerBranch));
            jb.AddPrinter(printer(SchedulerJiaBo, SchedulerBranch));
            foreach (var job in new CloutPrintExcute().GetDevices(SchedulerBranch))
            {
                job.data = new ReceiptEntity { Title = Field("外卖单"), OrderNumber = Field("W0001"), StoreName = Field("总店") };
                CloutPrintExcute.PrintTask(job);
            }
            Thread.Sleep(2000);
            Show("scheduler printed on XinYe", print.GetPrinterNum(SchedulerXinYe));
            Show("scheduler GetPrinterStatusTask", CloutPrintExcute.GetPrinterStatusTask(new List<PrintDataModel> { new PrintDataModel { PrintNo = SchedulerXinYe }, new PrintDataModel { PrintNo = SchedulerJiaBo } }));

            var callbacks = new CallbackServices();
            Show("BindCallBack", callbacks.BindCallBack("sx-1", Tenant, Branch, "openid-1"));
            Show("GetBindOperStatus", callbacks.GetBindOperStatus("openid-1", Tenant, Branch));
            Show("XinYe status callback", callbacks.JalvinoCloudStoreCallBack(new PrintCallBackRequest { statuslist = new List<status> { new status { sn = XinYe, val = "2" } } }).Result);
            Show("JiaBo status callback", new JbCallbackServices().JalvinoCloudStoreCallBack(new JbPrintCallBackRequest { deviceID = JiaBo, status = "0" }).Result);
            new EventTrackingServices().InsertEventTracking(Tenant, Branch, "1001", "云打印", "打印机列表");
            OnlineOrders.Run(Tenant, Branch, Show);

            Show("JiaBo DeletePrinter", jb.DeletePrinter(new PrinterRequest { Sn = JiaBo }));
            Show("XinYe DeletePrinter", print.DeletePrinter(new PrinterRequest { Sn = XinYe }));
            Show("label DeletePrinter", print.DeletePrinter(new PrinterRequest { Sn = Label }));
            Show("scheduler XinYe DeletePrinter", print.DeletePrinter(new PrinterRequest { Sn = SchedulerXinYe }));
            Show("scheduler JiaBo DeletePrinter", jb.DeletePrinter(new PrinterRequest { Sn = SchedulerJiaBo }));
            Show("OperUnbind", callbacks.OperUnbind("openid-1", Tenant, Branch));
        }

        static ReceiptEntity.ReceiptField<string> Field(string content)
        {
            return new ReceiptEntity.ReceiptField<string> { Content = content };
        }

        internal static void Show(string step, object result)
        {
            Console.WriteLine(step + ": " + result.ToJson());
        }
    }
}
