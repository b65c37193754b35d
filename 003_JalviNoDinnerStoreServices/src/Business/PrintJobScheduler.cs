/*
 * Runs print jobs through FluentScheduler. ScheduleJob queues a one-off immediate attempt on the
 * printer it is given, and a non-zero result code or an exception hands the job to ScheduleRetry.
 * ScheduleRetry registers a named recurring job that calls the retry strategy with the printer
 * from the constructor, which may differ from the one used for the first attempt.
 */
using FluentScheduler;
using Newtonsoft.Json;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Business;
using JalviNo.Dinner.Store.Middleware.Entities;
using JalviNo.Dinner.Store.Middleware.Models.Printer;
using JalviNo.Dinner.Store.Services.Business.Common;
using JalviNo.Dinner.Store.Services.Common;
using System;

namespace JalviNo.Dinner.Store.Services.Business
{
    public class PrintJobScheduler
    {
        private readonly IPrintDeviceFactory _printer;
        private readonly IRetryStrategy _retryStrategy;

        public PrintJobScheduler(IPrintDeviceFactory printer, IRetryStrategy retryStrategy)
        {
            _printer = printer;
            _retryStrategy = retryStrategy;
        }

        public void ScheduleJob(PrintJob job, IPrintDeviceFactory printer)
        {
            JobManager.AddJob(
                () =>
                {
                    // Logging the order number reads job.data.OrderNumber.Content, so a missing
                    // order number throws here and the job goes to retry before any print is
                    // tried.
                    try
                    {
                        Serilog.Log.Warning("开始首次打印调度,订单号{OrderNumber}.{@job}", job.data.OrderNumber.Content, job);
                        var success = printer.Print(job);
                        if (success.Code != 0)
                        {
                            Serilog.Log.Warning($"首次打印失败，请求参数{{@sendRequest}},返回状态码: {success.Code}, 错误信息: {success.Code.ToString().GetError()}-{success.Msg}", job.print_request);
                            ScheduleRetry(job);
                        }
                        else
                        {
                            Serilog.Log.Warning("首次打印调度完成,订单号{OrderNumber},请求参数{@sendRequest},返回值{@resp}", job.data.OrderNumber.Content, job.print_request, success);
                        }
                    }
                    catch (Exception ex)
                    {
                        Serilog.Log.Error(ex, "首次打印失败{@job}", job);
                        ScheduleRetry(job); // 标记需要重试
                    }
                },
                s => s.ToRunNow()
            );
        }

        private void ScheduleRetry(PrintJob job)
        {
            // A fresh GUID on each call makes every retry schedule name unique and overwrites any
            // earlier scheduler_id on the job. The schedule starts now and repeats every 45
            // seconds until it is removed by that name.
            job.scheduler_id = Guid.NewGuid().ToString();
            JobManager.AddJob(
                () => _retryStrategy.Retry(job, _printer),
                s => s.WithName($"cloud_print_reprint_{job.scheduler_id}")
                    .ToRunNow().AndEvery(45).Seconds()
            );
        }

        private void LogError(PrintJob job, string message, Exception ex)
        {
            Serilog.Log.Error(ex, message, job);
        }
    }
}
