/*
 * Retries a failed print job through the given printer as a scheduled FluentScheduler job,
 * removing that job once printing succeeds or the retry count reaches three.
 */
using FluentScheduler;
using Serilog;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Entities;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using System;

namespace JalviNo.Dinner.Store.Services.Business
{
    public class JiaBoRetryStrategy:IRetryStrategy
    {
        public void Retry(PrintJob job, IPrintDeviceFactory printer)
        {
            // The name must match the one the job was scheduled under, or RemoveJob will not stop
            // it.
            string name = "cloud_print_reprint_" + job.scheduler_id;
            // Counted before printing, so a throw still uses an attempt; entering with 2 makes 3
            // and ends retrying.
            job.re_print++;
            try
            {
                Log.Warning("佳博打印调度失败重试,订单号{OrderNumber},第{re_print}次重试", job.data.OrderNumber.Content, job.re_print);

                ObjectRestResponse<string> result = printer.Print(job);
                // A nonzero Code means failure; the job is left scheduled for its next run.
                if (result.Code != 0)
                {
                    Log.Warning("订单号{OrderNumber}第{re_print}次重试打印失败，状态码: " + result.Code + ", 错误信息: " + result.Msg, job.data.OrderNumber.Content, job.re_print);
                }
                else
                {
                    JobManager.RemoveJob(name);
                    Log.Warning("佳博调度失败重试完成,订单号{OrderNumber}", job.data.OrderNumber.Content);
                }
            }
            catch (Exception e)
            {
                if (job.re_print >= 3)
                {
                    JobManager.RemoveJob(name);
                }
                Log.Error(e, "佳博打印任务-重试-报错", job);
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
