/*
 * Retries a failed print job through the given printer under a scheduled FluentScheduler job,
 * removing the job after a successful print or once three attempts are counted.
 */
using FluentScheduler;
using Serilog;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Entities;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using System;

namespace JalviNo.Dinner.Store.Services.Business
{

    /// <summary>
    /// 芯烨打印机重试模块
    /// </summary>
    public class XinYeRetryStrategy : IRetryStrategy
    {
        public void Retry(PrintJob job, IPrintDeviceFactory printer)
        {
            string name = "cloud_print_reprint_" + job.scheduler_id;
            // Incremented before the print call, so failures and exceptions both count toward the
            // limit of three.
            job.re_print++;
            try
            {
                Log.Information("芯烨打印调度失败重试,订单号{OrderNumber},第{re_print}次重试", job.data.OrderNumber.Content, job.re_print);

                ObjectRestResponse<string> result = printer.Print(job);
                if (result.Code != 0)
                {
                    // The status code's text is also passed through GetError, and its result is
                    // logged before Msg.
                    Log.Information("订单号{OrderNumber}第{re_print}次重试打印失败，状态码: " + result.Code + ", 错误信息: " + result.Code.ToString().GetError() + "-" + result.Msg, job.data.OrderNumber.Content, job.re_print);
                }
                else
                {
                    JobManager.RemoveJob(name);
                    Log.Warning("芯烨重试调度成功,订单号{OrderNumber},第{re_print}次重试", job.data.OrderNumber.Content, job.re_print);
                 }
            }
            catch (Exception e)
            {
                // Unlike JiaBoRetryStrategy's catch, this removes nothing itself; stopping at
                // three is left to the finally block.
                Log.Error(e, "芯烨打印任务-重试-报错", job);
            }
            finally
            {
                if (job.re_print >= 3)
                {
                    JobManager.RemoveJob(name);
                    Log.Warning("重试超过3次，停止重试,订单号{OrderNumber}", job.data.OrderNumber.Content);
                }
            }
        }
    }
}
