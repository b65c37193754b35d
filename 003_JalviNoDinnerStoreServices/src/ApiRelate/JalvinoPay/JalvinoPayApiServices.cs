/*
 * Builds a payment-summary query for the pay API and posts it, blocking until the reply arrives.
 * GetPaySummary picks a statistic type from which of branchId and employeeId are empty. It then
 * packs the request dates, merchant code and those IDs into a BizContentRequest and hands it to
 * the Post overload that serializes it to JSON. That overload wraps it in a base request with the
 * static openid and a fixed service name. Any exception becomes an error response carrying its
 * message.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using JalviNo.Dinner.Store.Middleware;
using JalviNo.Dinner.Store.Middleware.Models;

namespace JalviNo.Dinner.Store.Services.ApiRelate.JalvinoPay
{
    public class JalvinoPayApiServices : BaseApi
    {
        public JalvinoPayApiServices()
        {

        }

        /// <summary>
        /// 获取统计
        /// </summary>
        public BaseJalvinoPayResponse GetPaySummary(PaySummaryRequest request, string branchId, string employeeId)
        {
            // Starts as an error, so a null request or a caught exception returns an error code;
            // only a completed post replaces it.
            var baseResponse = new BaseJalvinoPayResponse { return_code = JalvinoPayReturnCode.Error };
            if (request == null)
            {
                baseResponse.return_msg = "参数不能为空";
                return baseResponse;
            }

            try
            {
                //统计方式
                var statType = JalvinoPayStatType.订餐人;
                var branch_code = branchId;
                var employee_code = employeeId;
                // Both empty gives 合作商; only employeeId gives 订餐人, with employeeId moved into the
                // first stat value and the second cleared; only branchId gives 门店; both given
                // gives 门店和订餐人, with branch first and employee second.
                if (string.IsNullOrEmpty(branchId))
                {
                    if (string.IsNullOrEmpty(employeeId))
                    {
                        //合作商
                        statType = JalvinoPayStatType.合作商;
                    }
                    else
                    {
                        //订餐人
                        statType = JalvinoPayStatType.订餐人;
                        branch_code = employeeId;
                        employee_code = "";
                    }

                }
                else
                {
                    if (string.IsNullOrEmpty(employeeId))
                    {
                        //门店
                        statType = JalvinoPayStatType.门店;
                    }
                    else
                    {
                        //门店和订餐人
                        statType = JalvinoPayStatType.门店和订餐人;
                    }
                }
                var bizContent = new BizContentRequest
                {
                    //开启日期
                    StartDate = Convert.ToDateTime(request.StartDate),
                    //结束日期
                    EndDate = Convert.ToDateTime(request.EndDate),
                    //商户号
                    merc_id = request.EvmetorPayCode,
                    //统计方式
                    stat_type = statType,
                    //统计值
                    stat_type_value = branch_code,
                    page_size = 1,
                    //统计值
                    stat_type_value2 = employee_code
                };
                // .Result blocks until the post finishes; a failure in it surfaces as an
                // AggregateException caught below.
                return Task.Run(() => Post(bizContent)).Result;
            }
            catch (Exception ex)
            {
                baseResponse.return_msg = ex.Message;
            }
            return baseResponse;
        }

        /// <summary>
        /// Read once when the type is initialized and shared by every instance.
        /// </summary>
        private static string m_url = ApiConfig.JalvinoPayApiHost;
        private static string m_openid = ApiConfig.JalvinoPayOpenId;
        private static string m_key = ApiConfig.JalvinoPayKey;

        /// <summary>
        /// post
        /// </summary>
        private async Task<BaseJalvinoPayResponse> Post(string data)
        {
            // Takes biz content already serialized; the other overload serializes a
            // BizContentRequest itself, with the same service name and empty headers.
            var _baseRequest = new BaseJalvinoPayApiRequest
            {
                openid = m_openid,
                service = "fin-trans-horstat-query",
                biz_content = data,
                DateTime = DateTime.Now
            };

            var headers = new Dictionary<string, string>();
            var _res = await PostByJson<BaseJalvinoPayResponse>(m_url, _baseRequest, headers);
            return _res;
        }
        /// <summary>
        /// post
        /// </summary>
        private async Task<BaseJalvinoPayResponse> Post(BizContentRequest data)
        {
            var _baseRequest = new BaseJalvinoPayApiRequest
            {
                openid = m_openid,
                service = "fin-trans-horstat-query",
                biz_content = data.ToJson(),
                DateTime = DateTime.Now
            };

            var headers = new Dictionary<string, string>();
            var _res = await PostByJson<BaseJalvinoPayResponse>(m_url, _baseRequest, headers);
            return _res;
        }
    }
}
