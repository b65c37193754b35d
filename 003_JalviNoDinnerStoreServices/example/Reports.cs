using System;
using System.Configuration;
using System.Net;
using JalviNo.Dinner.Store.Middleware.Models;
using JalviNo.Dinner.Store.Middleware.Models.Reprot;
using JalviNo.Dinner.Store.Services.Business;

namespace JalviNo.Dinner.Store.Services.Example
{
    /// <summary>The back office's reports over yesterday's sales of backoffice.sql; the pay platform (the cloud
    /// stand-in) is first told of the store's 思迅pay WeChat payment of 29.50 (once, by its trade number, however often
    /// the example runs).</summary>
    public static class Reports
    {
        const string Tenant = "1001", Branch = "1";

        public static void Run()
        {
            string day = DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"), begin = day + " 00:00:00", end = day + " 23:59:59";
            using (var client = new WebClient())
                client.UploadString(ConfigurationManager.AppSettings["JalvinoPayUrl"] + "/record",
                    "{\"out_trade_no\":\"SX" + day.Replace("-", "") + "0001\",\"merc_id\":\"M1001\",\"store\":\"0001\",\"employee\":\"\",\"payway\":\"WX\",\"amount\":2950,\"date\":\"" + day.Replace("-", "") + "\"}");

            Program.Show("TimeStatistics", new ReportServices().TimeStatistics(Tenant, Branch, begin, end));
            Program.Show("OrderStatisticalDetail page 1", new ReportServices().OrderStatisticalDetail(new OrderStatisticalDetailRequest { tenantId = Tenant, branchno = Branch, StartDate = begin, EndDate = end, PageIndex = 1, PageSize = 2 }));
            Program.Show("OrderStatisticalDetail page 2", new ReportServices().OrderStatisticalDetail(new OrderStatisticalDetailRequest { tenantId = Tenant, branchno = Branch, StartDate = begin, EndDate = end, PageIndex = 2, PageSize = 2 }));
            Program.Show("SaleMonitoring", new ReportServices().SaleMonitoring(Tenant, Branch, begin, end));
            Program.Show("BusinessDay", new ReportServices().BusinessDay(Tenant, Branch, begin, end));
            var shifts = new ReportServices().JiaoBanReport(Tenant, Branch, begin, end);
            Program.Show("JiaoBanReport", shifts);
            Program.Show("JiaoBanDetialReport", new ReportServices().JiaoBanDetialReport(Tenant, Branch, "901"));
            Program.Show("GetMember", new ReportServices().GetMember());
            Program.Show("PaySummary", new ReportServices().PaySummary(new PaySummaryRequest { tenantId = Tenant, branchno = Branch, StartDate = day, EndDate = day }));
            Program.Show("OrderChannel", new ReportServices().OrderChannel(new BillTypeNumRequest { tenantId = Tenant, branchno = Branch, StartDate = day, EndDate = day }));
            Program.Show("SpecLogActionCount", new ReportServices().SpecLogActionCount(new SpecLogTypeCountRequest { tenantId = Tenant, branchno = Branch, StartDate = day, EndDate = day }));
            Program.Show("SpecLogList", new ReportServices().SpecLogList(new SpecLogListRequest { tenantId = Tenant, branchno = Branch, StartDate = day, EndDate = day, LogAction = "0" }));
        }
    }
}
