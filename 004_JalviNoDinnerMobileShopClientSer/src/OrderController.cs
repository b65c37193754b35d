/*
 * Exposes HTTP endpoints for a shop client's ordering, payment, dish-adjustment, printing, refund
 * and voucher operations, each returning an APIResult whose State, Msg and Data report the
 * outcome. The constructor obtains an order service and a member service from ServiceFactory, and
 * the endpoints forward their arguments to them. The order-placing endpoints follow a fixed order
 * of calls: get a bill number, get the starting dish id for that bill, flatten the order into dish
 * rows and memo rows with OnlineModelConvertOffline, serialize both lists to JSON, then call the
 * service. The group-ticket endpoints flatten a JSON dish list the same way through
 * OnlineDishConvertOffline. Several pass-through endpoints substitute a bracketed default message
 * when the service reports failure without one.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.ExceptionHandling;
using JalviNo.Dinner.MobileShop.ClientMiddleware.Common;
using JalviNo.Dinner.MobileShop.ClientService.Util;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.Pad;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.ServiceModel;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.SocketInterface;
using JalviNo.SocketBase;
using Message = JalviNo.Dinner.MobileShop.NetworkMiddleware.Model.Message;

namespace JalviNo.Dinner.MobileShop.ClientService.ClientController
{
    /// <summary>
    /// Web API controller that also implements the socket interfaces; it holds no state besides the
    /// two service references set in the constructor.
    /// </summary>
    public class OrderController : ApiController, ISocketOrder, ISocketServiceBase
    {
        /// <summary>
        /// Set once in the constructor and used by nearly every endpoint; nothing below checks it
        /// for null, so the factory must return an instance.
        /// </summary>
        private IOrderServices orderService = null;
        /// <summary>
        /// Used only by GetOrder to look up a member by number before the order query.
        /// </summary>
        private IMemberServices memberServices = null;

        /// <summary>
        /// Web API creates a controller instance per request, so both services are obtained again
        /// on every call.
        /// </summary>
        public OrderController()
        {
            orderService = ServiceFactory.CreateService<IOrderServices>();
            memberServices = ServiceFactory.CreateService<IMemberServices>();
        }

        /// <summary>
        /// 请求客户端数据
        /// </summary>
        /// <param name="strParam"></param>
        /// <returns></returns>
        public APIResult GetClientData(String strParam)
        {
            // Always succeeds; Data joins the caller's string with the local clock formatted in
            // the current culture's default format, so a caller can compare both sides' times.
            return new APIResult() { State = true, Data = "ServerDate:" + strParam + " and ClientDate:" + System.DateTime.Now.ToString() };
        }
         
        /// <summary>
        /// 获取线下订单
        /// </summary>
        /// <param name="evmetor_uuid"></param>
        /// <param name="billno">查询时可传 tableno|wayno|billno及为三单号规则，<br>目标单也传此规则能查到当前桌，外卖，及流水单合并的订单</param>
        /// <param name="kind">查询类型："list"--返回列表集合,"detail"--返回订单详细信息,"member"--返回订单相关会员信息</param>
        [HttpGet]
        public APIResult GetOrder(string evmetor_uuid, string billno, string evmetor_tno, string kind, string sxid, string phoneno, bool isdiscount)
        {
            // The outer try logs any exception from the order query and falls through to the
            // generic failure result at the end of the method.
            try
            {
                var strMessage = "";
                APIResult Members = new APIResult();
                MemberInfo info = null;
                // Errors during the member lookup are swallowed so that the order query still
                // runs, just without member data.
                try
                {
                    // The member is looked up only when sxid is given, using it as the value for
                    // the "MemberNo" key.
                    if (!string.IsNullOrEmpty(sxid))
                    {
                        Members = memberServices.GetMember(evmetor_uuid, sxid, "MemberNo");
                        if (Members.State)
                        {
                            if (Members.Data != null)
                            {
                                //兼容
                                var lstMembers = JsonConvert.DeserializeObject<List<MemberInfo>>(Members.Data.ToStr());

                                // Data is read as a JSON array of members; only the first one is
                                // kept, and an empty array leaves info null.
                                if (lstMembers.Count > 0)
                                {
                                    info = lstMembers.FirstOrDefault();
                                }
                            }
                        }
                    }
                }
                catch (System.Exception)
                {

                }

               
                // An empty string tells the order service there is no member; otherwise the
                // member's ToStr text is passed on.
                var memberJson = info == null ? "" : info.ToStr();

                // kind selects the shape of the result (list, detail or member, per the parameter
                // notes) and is forwarded unchanged together with the member text and the discount
                // flag.
                var result = orderService.GetOrder(evmetor_uuid, billno, evmetor_tno, kind, memberJson, isdiscount);

               return new APIResult(){State = true, Data = result, Msg = strMessage};

            }
            catch (Exception ex)
            {
                ClientLogger.global_logger.Error("GetOrderError:"+ex.Message, ex);
            }

            // Reached only when the outer try caught an exception.
            return new APIResult() { State = false, Msg = "获取线下订单失败！" };
        }

        /// <summary>
        /// 扫单点餐
        /// </summary>
        /// <param name="param"></param>
        [AcceptVerbs("Get", "Post")]
        public APIResult RequestOfflineData(RequestBase<ScanCodeOrderMasterModel> param)
        {
            // A missing body returns a failure result right away instead of throwing on param.Data
            // below.
            if (param == null)
            {
                ClientLogger.Info($"【###】RequestOfflineData接口的参数为空");
                return new APIResult{State = false,Msg = "【RequestOfflineData】下单失败，可能原因是您的内部网络不稳定，请重试！"};
            }
                

            // Logs the whole request, dishes included, before any service call, so failed orders
            // can still be traced.
            ClientLogger.Info($"【#001】RequestOfflineData 下单数据{param.ToStr()}");

            // sxid and phoneno are used as the two member lookup keys; evmetor_tno is the table
            // number used for the bill and every dish row.
            ScanCodeOrderMasterModel order = param.Data;
            var sxptno = param.sxid;
            var sxGuid = param.phoneno;
            var tableNo = param.evmetor_tno;
            //-2==商用的三单号,外卖号在点餐控制台填写 ， 0是客户端的
            var wayno = "";

            APIResult retMember = null; //兼容目前历史遗留问题
            // Member data is requested only when phoneno is present; otherwise retMember stays
            // null and the order goes out without a member.
            if (!string.IsNullOrEmpty(sxGuid))
            {
                retMember = orderService.GetMemberInfo(sxptno, sxGuid, "", wayno);
            }

            var uuid = Guid.NewGuid().ToString();


            // With no member data an empty string is deserialized, and the null check below
            // substitutes a blank MemberInfo so that the IsTempMember test further down can always
            // read a value.
            MemberInfo MemberInfo = JsonConvert.DeserializeObject<MemberInfo>(retMember != null && retMember.Data != null ? retMember.Data.ToString():"");
            if (MemberInfo == null)
            {
                MemberInfo = new MemberInfo();
            }

            // Asks the service for a bill number for this table, passing "0" as the second
            // argument (Confirm passes "1"); a null result and a false State are both treated as
            // failure.
            var BillNoResult = orderService.GetBillNo(tableNo, "0", "");
            if (BillNoResult == null || !BillNoResult.State)
            {
                // Prefers the service's own message and falls back to a fixed text only when that
                // message is blank.
                var Msg = BillNoResult?.Msg;
                if (string.IsNullOrWhiteSpace(Msg))
                {
                    Msg = "获取线下开单号失败";
                }
                return new APIResult(){State = false, Msg = Msg};
            }

            // The bill number is stamped on every dish row and memo row built below, and is also
            // the last-resort pay number.
            var billno = BillNoResult.Data.ToString();
            var offDishes_list = new List<cybr_u_tmp_orderdish>();
            var offDishes_list_memo = new List<cybr_u_orderdish_memo>();

            // The service supplies the id at which this order's dish rows start;
            // OnlineModelConvertOffline numbers rows upward from it.
            var resultInt = orderService.GetOrderIntId(billno, tableNo);
            if (resultInt == null || !resultInt.State)
            {
                var Msg = resultInt?.Msg;
                if (string.IsNullOrWhiteSpace(Msg))
                {
                    Msg = "获取线下菜品IntId失败";
                }
                return new APIResult(){State = false, Msg = Msg};
            }

            // Convert.ToInt32 throws if Data is not an integer string; this method has no try, so
            // such an error escapes to Web API instead of becoming an APIResult.
            int int_id = Convert.ToInt32(resultInt.Data.ToString());
            // Fills both lists in place; the caller's int_id is not advanced because it is passed
            // by value.
            OnlineModelConvertOffline(order, tableNo, billno, int_id, offDishes_list, offDishes_list_memo);

            var offline_dishes_list_serialize = JsonConvert.SerializeObject(offDishes_list);
            var offline_dishes_memo_list_serialize = JsonConvert.SerializeObject(offDishes_list_memo);
            var memberJson = retMember != null && retMember.Data != null ? retMember.Data.ToStr() : "";

            // A temporary member is sent with empty member data, as if no member had been found.
            if (MemberInfo.IsTempMember == "1")
            {
                memberJson = "";
            }
            // Sends the two serialized lists, the member text, an empty string, the operator id
            // from the order and the table number.
            var result = orderService.RequestOfflineDataV2(param.evmetor_uuid, offline_dishes_list_serialize, offline_dishes_memo_list_serialize, memberJson,  "",  param.Data.operId, tableNo);

            // A null result and a failed result are reported separately; the failed one keeps the
            // service's message when it has one.
            if (result == null)
            {
                return new APIResult(){State = false, Msg = "请求线下数据失败"};
            }

            if (!result.State)
            {
                if (string.IsNullOrWhiteSpace(result.Msg))
                {
                    result.Msg = "[IOrderServices：RequestOfflineDataV2]接口报错";
                }
                return new APIResult(){State = false,Msg = result.Msg};
            }

            // Data is read as a JSON array of order detail entries; null Data is a failure (see
            // the final return).
            if (result.Data != null)
            {
                var returnOrderDetailInfoList = JsonConvert.DeserializeObject<List<ReturnOrderDetailInfo>>(result.Data.ToStr());
                if (returnOrderDetailInfoList.Count > 0)
                {
                    // Only the first entry's payno is checked and filled; other entries are
                    // returned as the service sent them.
                    if (string.IsNullOrEmpty(returnOrderDetailInfoList.First().payno))
                    {
                        MobileCofingContext.Current.WriteLog("获取线下PayNo", null);
                        // A null result aborts the whole request, while a result with null Data
                        // falls back to using the bill number as the pay number.
                        var payNoResult = this.orderService.GetPayNo("0");
                        if (payNoResult == null)
                        {
                            MobileCofingContext.Current.WriteLog("获取线下支付号失败！");
                            return  new APIResult(){State = false, Msg = "获取线下支付号失败"};
                        }

                        if (payNoResult.Data != null)
                        {
                            returnOrderDetailInfoList.First().payno = payNoResult.Data.ToString();
                        }
                        else
                        {
                            returnOrderDetailInfoList.First().payno = billno;
                        }

                        MobileCofingContext.Current.WriteLog($"PayNo:{returnOrderDetailInfoList.First().payno}", null);
                    }

                    MobileCofingContext.Current.WriteLog($"处理可用券金额兼容",null);
                    //线下返回ticket_amt可能为空，需要进行兼容处理，ticket_amt填num_amt的值
                    returnOrderDetailInfoList.ForEach(de=> {
                        if (de.ticket_amt == null)
                        {
                            de.ticket_amt = de.num_amt.ToString();
                        }
                    });

                    MobileCofingContext.Current.WriteLog($"处理可用券金额兼容结束", null);
                }
                // An empty array still succeeds, with an empty list as Data.
                return new APIResult() { State = true, Data = returnOrderDetailInfoList };
            }

                return new APIResult(){State = false, Msg = "请求线下数据失败"};

        }

        /// <summary>
        /// The verb attribute sits above the XML doc comment but still applies to Confirm.
        /// </summary>
        [AcceptVerbs("Get", "Post")]
        /// <summary>
        ///  扫码点餐 确认下单
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public APIResult Confirm(RequestBase<ScanCodeOrderMasterModel> param)
        {
            // The two checks return different codes (#001 for no body, #002 for no order data) so
            // the log line can tell which part was missing.
            if (param == null)
            {
                ClientLogger.Info($"【###】Confirm接口的参数为空");
                return new APIResult{State = false,Msg = "【Confirm #001】下单失败，可能原因是您的内部网络不稳定，请重试！"};
            }
            
            if (param.Data == null)
            {
                ClientLogger.Info($"【###】Confirm接口的参数中的落单菜品信息为空");
                return new APIResult{State = false,Msg = "【Confirm #002】下单失败，可能原因是您的内部网络不稳定，请重试！"};
            }

            ClientLogger.Info($"【#001】Confirm 下单数据{param.ToStr()}");

            ScanCodeOrderMasterModel order = param.Data;
            var sxptno = param.sxid;
            var sxGuid = param.phoneno;
            var tableNo = param.evmetor_tno;
            //参加点餐线下只用0和1两种值 但是商用需要区分是不是0做了临时的处理方式
            var wayno = order.wayno;
            string mergeBillNo = "";
            string memo = "0";

            // A missing UID is replaced with a new GUID before it is passed to the service's
            // Confirm.
            if (string.IsNullOrEmpty(order.UID))
            {
                order.UID = Guid.NewGuid().ToString();
            }

            string billno = "";

            var qrCodeInfo = "";

            MemberInfo MemberInfo = null;

            if (MemberInfo == null)
            {
                MemberInfo = new MemberInfo();
            }

            // Any exception in the steps below, including failed number conversions, becomes a
            // failure result carrying the exception's message.
            try
            {
                // A blank original is normalized to an empty string before it goes to either
                // bill-number call.
                string origina = string.IsNullOrWhiteSpace(order.original) ? "" : order.original;
                APIResult BillNoResult = new APIResult() { State = false };

                // Both branches pass "1" as the flag and the normalized original.
                if (!string.IsNullOrWhiteSpace(wayno))
                {
                    BillNoResult = orderService.ShareGetBillNo(tableNo, wayno, "1", origina);

                }else
                BillNoResult = orderService.GetBillNo(tableNo, "1", origina);

                // Unlike RequestOfflineData, the service's own message is not forwarded here; the
                // fixed text is returned.
                if (BillNoResult == null || !BillNoResult.State)
                    return  new APIResult(){State = false, Msg = "获取线下开单号失败"};

                billno = BillNoResult.Data.ToString();
                ClientLogger.Info("Confirm billno " + billno);

                // The starting dish id is tied to the bill number obtained just above, so this
                // call must come after it.
                var resultInt = orderService.GetOrderIntId(billno, tableNo);
                if (resultInt == null || !resultInt.State)
                    return new APIResult() { State = false, Msg = "获取线下菜品IntId失败" };

                int int_id = Convert.ToInt32(resultInt.Data.ToString());
                ClientLogger.Info(string.Format("Confirm intId {0}", int_id));

                var offDishes_list = new List<cybr_u_tmp_orderdish>();
                var offDishes_list_memo = new List<cybr_u_orderdish_memo>();

                OnlineModelConvertOffline(order, tableNo, billno, int_id, offDishes_list, offDishes_list_memo);

                ClientLogger.Info("下单数据转化成功");

                var offline_dishes_list_serialize = JsonConvert.SerializeObject(offDishes_list);
                var offline_dishes_memo_list_serialize = JsonConvert.SerializeObject(offDishes_list_memo);
                // An order without an employee number is confirmed under "0000".
                if (string.IsNullOrEmpty(order.empno))
                {
                    order.empno = "0000";
                }
                ClientLogger.Info("begin call Confirm");

                // personnum defaults to 1 when the order leaves it empty; UID and
                // is_multi_table_oper come from the order.
                var result = orderService.Confirm(param.evmetor_uuid, offline_dishes_list_serialize, offline_dishes_memo_list_serialize, order.personnum.GetValueOrDefault(1), order.empno,  order.UID,  order.operId,order.is_multi_table_oper);

                // The success log records memo, which is "0" at this point.
                if (result.State == false) ClientLogger.Info(string.Format("Confirm 下单失败{0}_{1}_{2}_{3}:{4}", qrCodeInfo, "", tableNo, billno, result.Msg));
                else ClientLogger.Info(string.Format("Confirm 下单成功{0}_{1}_{2}_{3}:{4}", qrCodeInfo, "", tableNo, billno, memo));
                // Only a failure with a blank message is changed; a success result is returned
                // exactly as the service built it.
                if (result.State == false && string.IsNullOrWhiteSpace(result.Msg))
                {
                    result.Msg = "[IOrderServices：Confirm]接口报错";
                }

                return result;

            }
            catch (Exception ex)
            {
                ClientLogger.Info("Confirm 下单失败 " + ex.Message + " " + ex.Source);
                return new APIResult() { State = false, Msg = ex.Message };
            }
        }

        [AcceptVerbsAttribute("Get", "Post")]
        public APIResult ConfirmPreOrdering(RequestBase<ScanCodeOrderMasterModel> param)
        {
            // No null checks are made on param or its order data before these reads.
            var order = param.Data;
            var sxptno = param.sxid;
            var sxGuid = param.phoneno;
            var tableNo = param.evmetor_tno;
            var reserveId = param.reserveId;

            // Same UID defaulting as in Confirm.
            if (string.IsNullOrEmpty(order.UID))
            {
                order.UID = Guid.NewGuid().ToString();
            }
            var qrCodeInfo = "";
            var wayno = "";
            var mergeBillNo = "";
            var memo = "0";
            string billno;

            APIResult retMember = null; //兼容目前历史遗留问题
            // Member lookup as in RequestOfflineData; the resulting MemberInfo is built but not
            // passed to the service here.
            if (!string.IsNullOrEmpty(sxGuid))
            {
                retMember = orderService.GetMemberInfo(sxptno, sxGuid, "", wayno);
            }

            var uuid = Guid.NewGuid().ToString();


            MemberInfo MemberInfo = JsonConvert.DeserializeObject<MemberInfo>(retMember != null && retMember.Data != null ? retMember.Data.ToString() : "");
            if (MemberInfo == null)
            {
                MemberInfo = new MemberInfo();
            }

            // The reservation id takes the place of a bill number, so no bill-number call is made;
            // the dish id sequence is requested for it directly.
            billno = reserveId;
            var resultInt = orderService.GetOrderIntId(billno, tableNo);
            if (resultInt == null || !resultInt.State)
                return new APIResult() { State = false, Msg = "获取线下菜品IntId失败" };

            int int_id = Convert.ToInt32(resultInt.Data.ToString());

            var offDishes_list = new List<cybr_u_tmp_orderdish>();
            var offDishes_list_memo = new List<cybr_u_orderdish_memo>();

            OnlineModelConvertOffline(order, tableNo, billno, int_id, offDishes_list, offDishes_list_memo);

            var offline_dishes_list_serialize = JsonConvert.SerializeObject(offDishes_list);
            var offline_dishes_memo_list_serialize = JsonConvert.SerializeObject(offDishes_list_memo);
            // Same "0000" employee default as in Confirm.
            if (string.IsNullOrEmpty(order.empno))
            {
                order.empno = "0000";
            }

            // Same service call as in Confirm, with "0" always passed in the last argument where
            // Confirm passes the order's is_multi_table_oper.
            var result = orderService.Confirm(param.evmetor_uuid, offline_dishes_list_serialize, offline_dishes_memo_list_serialize, order.personnum.GetValueOrDefault(1), order.empno,  order.UID, order.operId,"0");

            if (result.State == false) ClientLogger.Info(string.Format("Confirm 下单失败{0}_{1}_{2}_{3}:{4}", qrCodeInfo, tableNo, tableNo, billno, result.Msg));
            // The result is returned without a catch; a failure with a blank message gets the
            // bracketed default.
            if (result.State == false && string.IsNullOrWhiteSpace(result.Msg))
            {
                result.Msg = "[IOrderServices：Confirm]接口报错";
            }

            return result;
        }        
        
        [AcceptVerbsAttribute("Get", "Post")]
        public APIResult MemberPay(MemberPayRequest request)
        {

            // Forwards the request's payment fields unchanged in one call; no null check is made
            // on request.
            var orderResult = orderService.MemberPay(request.sxid, request.phoneno, 
                request.afterpay, request.amount, request.ticketno, request.ticketamt, request.num_buyprice, 
                request.sk, request.intducid, request.intducamt, request.intductype, request.intducnum, request.memberno,
                 request.operId, request.miandanAmount, request.voucherTicketNo, request.voucherTicketAmount, request.Data, request.miandanReason,request.isPrePay);
            // Only a failure with a blank message is rewritten; other results pass through
            // unchanged.
            if (orderResult.State == false && string.IsNullOrWhiteSpace(orderResult.Msg))
            {
                orderResult.Msg = "[IOrderServices：MemberPay]接口报错";
            }
            return orderResult;

        }

        [HttpPost]
        public APIResult CachePayOrder(PayInfo request)
        {
            // A missing body returns a failure result before any service call is made.
            if (request == null)
            {
                ClientLogger.Info($"【###】CachePayOrder接口的参数为空");
                return new APIResult{State = false,Msg = "【CachePayOrder】操作失败，可能原因是您的内部网络不稳定，请重试！"};
            }
            // The whole request is logged as JSON before any field is adjusted.
            ClientLogger.Info(string.Format("[CachePayOrder #001] 缓存结算参数：{0}", JsonConvert.SerializeObject(request)));

            //兼容台牌位号
            if (request.Data != null)
            {
                // Empty table fields in Data are filled from the request's top-level tno and
                // tablewayno, so either place may carry them.
                if (string.IsNullOrEmpty(request.Data.tableno))
                {
                    request.Data.tableno = request.tno;
                }

                //兼容台牌序列号
                if (string.IsNullOrEmpty(request.Data.tablewayno))
                {
                    request.Data.tablewayno = request.tablewayno;
                }
                
                // Removing every double quote turns a pay number such as "\"123\"" into "123"; a
                // pay number without quotes is unchanged.
                if (!string.IsNullOrWhiteSpace(request.Data.payno))
                {
                    //线下打印的payno里面是带"的: "1830061539380001" 这样子，会导致查询时切割加载线下数据失败，setp串也有问题
                    //兼容处理 去掉payno里面的"
                    request.Data.payno = request.Data.payno.Replace("\"", "");
                }

            }

            // Passes the adjusted Data together with the ticket, discount and operator fields to
            // the service's CachePayOrder.
            var orderResult = orderService.CachePayOrder(request.sxid, request.phoneno, request.afterpay,
                request.ticketno, request.ticketamt, request.num_buyprice, request.sk, request.intducid, request.intducamt,
                request.intductype, request.intducnum, request.operId, request.Data);
            if (orderResult.State == false && string.IsNullOrWhiteSpace(orderResult.Msg))
            {
                orderResult.Msg = "[IOrderServices：CachePayOrder]接口报错";
            }
            return orderResult;
        }

        [HttpPost]
        public APIResult PayOrder(PayInfo payRequest)
        {

            // Same guard and logging as CachePayOrder.
            if (payRequest == null)
            {
                ClientLogger.Info($"【###】PayOrder接口的参数为空");
                return new APIResult{State = false,Msg = "【PayOrder】操作失败，可能原因是您的内部网络不稳定，请重试！"};
            }
            ClientLogger.Info(string.Format("[PayOrder #001] 结算参数：{0}", JsonConvert.SerializeObject(payRequest)));

            //兼容台牌位号
            if (payRequest.Data != null)
            {
                // Only tableno is filled from the top-level tno here; tablewayno is not copied as
                // it is in CachePayOrder.
                if (string.IsNullOrEmpty(payRequest.Data.tableno))
                {
                    payRequest.Data.tableno = payRequest.tno;
                }
                // Same quote stripping as in CachePayOrder.
                if (!string.IsNullOrWhiteSpace(payRequest.Data.payno))
                {
                    //线下打印的payno里面是带"的: "1830061539380001" 这样子，会导致查询时切割加载线下数据失败，setp串也有问题
                    //兼容处理 去掉payno里面的"
                    payRequest.Data.payno = payRequest.Data.payno.Replace("\"", "");
                }
            }

            // Payment completion goes through the service's PayCallback with the pay code, totals,
            // pay way, waiver and voucher fields and the adjusted Data.
            var orderResult = orderService.PayCallback(payRequest.sxid, payRequest.phoneno, 
                payRequest.payCode, payRequest.total_cost, payRequest.mlje, 
                payRequest.pay_way, payRequest.afterpay, payRequest.operId, payRequest.miandanAmount, payRequest.voucherTicketNo,
                payRequest.voucherTicketAmount, payRequest.otherPayInfo, payRequest.Data, payRequest.miandanReason,payRequest.isPrePay);
            if (orderResult.State == false && string.IsNullOrWhiteSpace(orderResult.Msg))
            {
                orderResult.Msg = "[IOrderServices：PayCallback]接口报错";
            }
            return orderResult;
        }

        [HttpGet]
        public APIResult ReturnOrderDish(string uuid,string operId, string tableNo, string dishIntId, string dishNo, decimal orderQty, decimal returnQty, string reason)
        {
            // Convert.ToInt32 rounds orderQty half to even, so 2.5 becomes 2 and 3.5 becomes 4;
            // returnQty is forwarded as a decimal.
            var orderResult = orderService.ReturnDish(uuid, operId, tableNo, dishIntId, dishNo,  Convert.ToInt32(orderQty),returnQty,  reason);
            if (orderResult.State == false && string.IsNullOrWhiteSpace(orderResult.Msg))
            {
                orderResult.Msg = "[IOrderServices：ReturnDish]接口报错";
            }
            return orderResult;
        }

        [HttpGet]
        public APIResult ShareReturnOrderDish(string uuid, string operId, string tableNo, string billNo, string wayNo, string dishIntId, string dishNo, decimal orderQty, decimal returnQty, string reason)
        {
            // Like ReturnOrderDish but also identifies the bill and way numbers, with the same
            // rounding of orderQty; its default message also names ReturnDish.
            var orderResult = orderService.ShareReturnOrderDish(uuid, operId, tableNo, billNo, wayNo, dishIntId, dishNo, Convert.ToInt32(orderQty), returnQty, reason);
            if (orderResult.State == false && string.IsNullOrWhiteSpace(orderResult.Msg))
            {
                orderResult.Msg = "[IOrderServices：ReturnDish]接口报错";
            }
            return orderResult;
        }

        [AcceptVerbsAttribute("Get", "Post")]
        public APIResult PresentDish(string uuid, string tableNo, string dishIntId, string dishNo, string presentFlag, string memo, string operId)
        {

            // Returned as is, with no default message added on failure.
            var orderResult = orderService.PresentDish(uuid, tableNo, dishIntId, dishNo, presentFlag, memo, operId);

            return orderResult;
        }

        [AcceptVerbsAttribute("Get", "Post")]
        public APIResult SharePresentDish(string uuid, string tableNo, string billNo, string wayNo, string dishIntId, string dishNo, string presentFlag, string memo, string operId)
        {

            // Variant that also takes the bill and way numbers; returned as is.
            var orderResult = orderService.SharePresentDish(uuid, tableNo, billNo, wayNo, dishIntId, dishNo, presentFlag, memo, operId);

            return orderResult;
        }

        [AcceptVerbsAttribute("Get", "Post")]
        public APIResult DishMakeOut(string uuid, string tableNo, string dishNo, string dishIntId, string operId)
        {
            // Returned as is, with no default message added on failure.
            var orderResult = orderService.DishMakeOut(uuid, tableNo, dishNo, dishIntId,  operId);

            return orderResult;
        }

        [AcceptVerbsAttribute("Get", "Post")]
        public APIResult ShareDishMakeOut(string uuid, string tableNo, string wayNo, string billNo, string dishNo, string dishIntId, string operId)
        {
            // Variant that also takes the way and bill numbers; argument order follows the service
            // signature.
            var orderResult = orderService.ShareDishMakeOut(uuid, tableNo, wayNo, billNo, dishNo, dishIntId,  operId);

            return orderResult;
        }

        [AcceptVerbsAttribute("Get", "Post")]
        public APIResult ChangeDish(string uuid, string originalTableNo, string newTableNo, string dishIntId, string dishNo, string num, string operId)
        {
            // Moves a dish from originalTableNo to newTableNo; num is forwarded as a string.
            var orderResult = orderService.ChangeDish(uuid, originalTableNo, newTableNo, dishIntId, dishNo, num, operId);
            return orderResult;
        }

        [AcceptVerbsAttribute("Get", "Post")]
        public APIResult ShareChangeDish(string uuid, string originalTableNo,string originalWayNo,string originalBillNo, string newTableNo,string newWayNo,string newBillNo, string dishIntId, string dishNo, string num, string operId)
        {
            // As ChangeDish, but both the source and the target are identified by table, way and
            // bill numbers.
            var orderResult = orderService.ShareChangeDish(uuid, originalTableNo, originalWayNo, originalBillNo, newTableNo, newWayNo, newBillNo, dishIntId, dishNo, num, operId);
            return orderResult;
        }

        [HttpPost]
        public APIResult BatchChangeDish(BatchChangeDishModel model)
        {
            // The whole model is passed through; the service result is returned unchanged.
            var orderResult = orderService.BatchChangeDish(model);
            return orderResult;
        }

        /// <summary>
        /// Appends one dish row per order detail to list and memo rows to memos, both owned by the
        /// caller; row ids start at int_id and rise by one per row added. It also writes defaults
        /// back into the order's detail items. Behaviors come in two text formats (a JSON array, or
        /// pipe-separated records of five caret-separated fields), and their surcharges are added
        /// to each row's amt_add.
        /// </summary>
        private static void OnlineModelConvertOffline(ScanCodeOrderMasterModel order, string tableno, string billno, int int_id, List<cybr_u_tmp_orderdish> list, List<cybr_u_orderdish_memo> memos)
        {

            if (order == null)
            {
                ClientLogger.Info("Error:传入Order不能为null");
            }
            // Every dish row gets the order's wayno.
            string wayno = order.wayno;

            // An order-level memo becomes a single memo row with id 0, type "3" and price 0, so it
            // is linked to no dish row.
            if (!string.IsNullOrEmpty(order.memo))
            {
                memos.Add(new cybr_u_orderdish_memo
                {
                    id = 0,
                    billno = billno,
                    tableno = tableno,
                    type = "3",
                    num = 1,
                    int_pm_id = 1,
                    hand = "N",
                    weigh = "N",
                    no = "",
                    print_memo = order.memo,
                    price = 0,
                    qtyflag = "N"
                });
            }

            // The return inside this lambda skips only the current item, not the rest of the loop.
            order.Details.ForEach(item =>
            {
                // Items with this item number produce no row and use up no id.
                if (item.itemno == "Dis0005")
                {
                    return;
                }
                // Missing special flags are set to "N" on the item itself, so the caller's order
                // object changes too.
                if (string.IsNullOrEmpty(item.special))
                {
                    item.special = "N";
                }

                // A null or zero original price takes the sale price: saleprice 18 with
                // saleprice_org 0 gives price_org 18.
                if (item.saleprice_org == null || item.saleprice_org == 0)
                {
                    item.saleprice_org = item.saleprice;
                }

                // id uses post-increment, so with int_id 5 and three items of which the second is
                // skipped, the rows get ids 5 and 6. num defaults to 1 and price to 0. For suit
                // items amt_change is add_suit times the quantity (add_suit 3, quantity 2 gives
                // 6); other items get 0.
                var dis = new cybr_u_tmp_orderdish
                {
                    dy_tgq_no = item.dy_tgq_no,
                    mt_tgq_no = item.mt_tgq_no,
                    is_need_repeat_check = order.is_need_repeat_check,
                    original = order.original,
                    confirm_order_type = order.confirm_order_type,
                    lsc_suit_spec = order.lsc_suit_spec,
                    lsc_suit_price = order.lsc_suit_price,
                    id = int_id++,
                    billno = billno,
                    tableno = tableno,
                    wayno = wayno,
                    dishno = item.itemno,
                    dishname = item.item_name,
                    spec = item.item_spec,
                    ordishno = item.ordishno,
                    ordishspec = item.ordishspec,
                    num = item.ordernum.GetValueOrDefault(1),
                    price = item.saleprice.GetValueOrDefault(),
                    price_org = item.saleprice_org.GetValueOrDefault(),
                    amt_change = item.suitflag == "Y" ? (item.add_suit.GetValueOrDefault() * item.ordernum.GetValueOrDefault(1)) : 0,//这个好像是用来兼容套菜调整价格的 会乘套菜个数
                    change_dish = "",
                    suitflag = string.IsNullOrEmpty(item.suitflag) ? "N" : item.suitflag,
                    suitno = item.suitno,
                    special = item.special,
                    dishflag = "N",
                    operdate = DateTime.Now,
                    hangUp = item.hangUp,
                    isweighing = string.IsNullOrWhiteSpace(item.isweighing) ? "N" : item.isweighing,
                    weigh = string.IsNullOrWhiteSpace(item.weigh) ? "N" : item.weigh,
                    memo = item.memo,
                    memo_price_add = item.memo_price_add,
                    dish_sd_memo = item.dish_sd_memo,
                    dish_sd_memo_price = item.dish_sd_memo_price,
                    seriesNo = item.seriesNo,
                    typeNo = item.typeNo,
                    discount = item.int_discount,
                    ch_consult = item.ch_consult,
                    reason = item.reason,
                    printProjectId = item.printProjectId,
                    isProduced = item.isProduced,
                    fixedYH = item.fixedYH,
                    eat_way_flag = string.IsNullOrWhiteSpace(item.eat_way_flag) ? "" : item.eat_way_flag,
                    eat_way_main_dishno = string.IsNullOrWhiteSpace(item.eat_way_main_dishno) ? "" : item.eat_way_main_dishno,
                    presentFlag = item.presentFlag
                };

                // Running total of behavior surcharges for this item, added to amt_add below.
                decimal memos_money_used = 0;
                // A parse error is logged and the dish row is still added, keeping whatever memo
                // rows and surcharge were collected before the error.
                try
                {
                    // Text whose trimmed form starts with "[" is read as a JSON array; anything
                    // else is read as pipe-separated records.
                    if (!string.IsNullOrEmpty(item.behaviors))
                    {
                        //json格式的做法
                        if (item.behaviors.Trim().StartsWith("["))
                        {
                            var lstBehaviors = JsonConvert.DeserializeObject<List<DishBehavior>>(item.behaviors);

                            string memo = "";
                            foreach (var behavior in lstBehaviors)
                            {
                                // int_pm_id is the behavior's 1-based position in the list; every
                                // memo row also carries the dish row's id to link it to its dish.
                                int current = lstBehaviors.IndexOf(behavior) + 1;
                                // Flag "B" charges per dish: AddPrice 2 with quantity 3 gives a
                                // memo num of 3 and a surcharge of 6.
                                if (behavior.QtyFlag == "B")
                                {
                                    memos.Add(new cybr_u_orderdish_memo()
                                    {
                                        billno = billno,
                                        tableno = tableno,
                                        id = dis.id,
                                        int_pm_id = current,
                                        type = string.IsNullOrEmpty(behavior.ch_type) ? "1" : behavior.ch_type,
                                        no = behavior.BehaviorNo,
                                        print_memo = behavior.BehaviorName,
                                        num = item.ordernum.GetValueOrDefault(1),
                                        price = behavior.AddPrice.GetValueOrDefault(),
                                        qtyflag = behavior.QtyFlag,
                                        hand = "N",
                                        weigh = "N"
                                    });
                                    memos_money_used = memos_money_used + behavior.AddPrice.GetValueOrDefault() * (item.ordernum.GetValueOrDefault(1));//加上备注价格

                                }
                                else if (behavior.QtyFlag == "K")
                                {
                                    // Flag "K" scales Count by the dish quantity and forces the
                                    // result negative when the quantity is negative: quantity -2
                                    // with Count -1 gives 2, which becomes -2.
                                    decimal count = item.ordernum.GetValueOrDefault(1) * behavior.Count;

                                    if (item.ordernum.GetValueOrDefault(0) < 0)
                                    {
                                        count = Math.Abs(count) * -1;
                                    }

                                    memos.Add(new cybr_u_orderdish_memo
                                    {
                                        billno = billno,
                                        tableno = tableno,
                                        id = dis.id,
                                        int_pm_id = current,
                                        type = string.IsNullOrEmpty(behavior.ch_type) ? "1" : behavior.ch_type,
                                        no = behavior.BehaviorNo,
                                        print_memo = behavior.BehaviorName,
                                        num = count,
                                        price = behavior.AddPrice.GetValueOrDefault(),
                                        qtyflag = behavior.QtyFlag,
                                        hand = "N",
                                        weigh = "N"
                                    });
                                    memos_money_used = memos_money_used + behavior.AddPrice.GetValueOrDefault() * (count);//加上备注价格
                                }
                                else
                                {
                                    // Any other flag uses Count alone: AddPrice 1 with Count 2
                                    // adds 2 whatever the dish quantity is.
                                    memos.Add(new cybr_u_orderdish_memo
                                    {
                                        billno = billno,
                                        tableno = tableno,
                                        id = dis.id,
                                        int_pm_id = current,
                                        type = string.IsNullOrEmpty(behavior.ch_type) ? "1" : behavior.ch_type,
                                        no = behavior.BehaviorNo,
                                        print_memo = behavior.BehaviorName,
                                        num = behavior.Count,
                                        price = behavior.AddPrice.GetValueOrDefault(),
                                        qtyflag = behavior.QtyFlag,
                                        hand = "N",
                                        weigh = "N"
                                    });
                                    memos_money_used = memos_money_used + behavior.AddPrice.GetValueOrDefault() * (behavior.Count);//加上备注价格
                                }

                                // Names are joined with a trailing semicolon, e.g. "A;B;", and
                                // stored as the row's print memo.
                                memo = memo + behavior.BehaviorName + ";";
                            }
                            dis.vch_print_memo = memo;
                        }
                        else
                        {
                            // Each record is split into number, name, count, price and flag, in
                            // that order.
                            var behaviors = item.behaviors.Split('|').ToList();
                            string memo = "";
                            foreach (var b in behaviors)
                            {
                                var barry = b.Split('^');
                                // Records without exactly five fields are skipped silently, but
                                // they still count toward later positions because positions come
                                // from the full list.
                                if (barry.Length == 5)
                                {
                                    // IndexOf on strings compares by value, so two identical
                                    // records get the position of the first one.
                                    int current = behaviors.IndexOf(b) + 1;
                                    // A non-integer count throws here, ending the item's remaining
                                    // records through the catch below.
                                    var count = int.Parse(barry[2]);

                                    decimal ch_price = 0;
                                    // An unparsable price is treated as 0 rather than stopping the
                                    // item.
                                    decimal.TryParse(barry[3], out ch_price);//对价格字段进行兼容 

                                    // Records in this format always get memo type "1"; the flag
                                    // rules match the JSON branch, and "B" uses the dish quantity
                                    // as num.
                                    if (barry[4] == "B")
                                    {
                                        memos.Add(new cybr_u_orderdish_memo
                                        {
                                            billno = billno,
                                            tableno = tableno,
                                            id = dis.id,
                                            int_pm_id = current,
                                            type = "1",
                                            no = barry[0],
                                            print_memo = barry[1],
                                            num = item.ordernum.GetValueOrDefault(1),
                                            price = ch_price,
                                            qtyflag = barry[4],
                                            hand = "N",
                                            weigh = "N"
                                        });
                                        memos_money_used = memos_money_used + ch_price * (item.ordernum.GetValueOrDefault(1));//加上备注价格
                                        memo = memo + barry[1] + ";";
                                    }
                                    else if (barry[4] == "K")
                                    {
                                        // Same sign rule as the JSON "K" case, applied to the
                                        // integer count.
                                        decimal count_num = item.ordernum.GetValueOrDefault(1) * count;
                                        if (item.ordernum.GetValueOrDefault(0) < 0)
                                        {
                                            count_num = Math.Abs(count_num) * -1;
                                        }
                                        memos.Add(new cybr_u_orderdish_memo
                                        {
                                            billno = billno,
                                            tableno = tableno,
                                            id = dis.id,
                                            int_pm_id = current,
                                            type = "1",
                                            no = barry[0],
                                            print_memo = barry[1],
                                            num = count_num,
                                            price = ch_price,
                                            qtyflag = barry[4],
                                            hand = "N",
                                            weigh = "N"
                                        });
                                        memos_money_used = memos_money_used + (ch_price * count_num);//加上备注价格
                                        memo = memo + barry[1] + ";";
                                    }
                                    else
                                    {
                                        // Any other flag charges the count alone, not scaled by
                                        // the dish quantity.
                                        memos.Add(new cybr_u_orderdish_memo
                                        {
                                            billno = billno,
                                            tableno = tableno,
                                            id = dis.id,
                                            int_pm_id = current,
                                            type = "1",
                                            no = barry[0],
                                            print_memo = barry[1],
                                            num = count,
                                            price = ch_price,
                                            qtyflag = barry[4],
                                            hand = "N",
                                            weigh = "N"
                                        });
                                        memos_money_used = memos_money_used + (ch_price * count);//加上备注价格
                                        memo = memo + barry[1] + ";";
                                    }
                                }
                            }
                            dis.vch_print_memo = memo;

                        }
                    }
                }
                catch (Exception ex)
                {
                    // Logs the raw behavior text with the exception so the bad input can be found.
                    ClientLogger.Info("item.behaviors Parse Error：" + item.behaviors, ex);
                }

                // amt_add combines the suit adjustment and the behavior surcharges: 6 plus 6 gives
                // 12.
                dis.amt_add = memos_money_used + dis.amt_change;
                // Appended after the behavior step, so a dish row exists for each processed item
                // even when its behaviors failed to parse.
                list.Add(dis);
            });

        }

        /// <summary>
        /// 目前碰到了线下点加菜后接口传过来的菜品信息无法转化的问题 后面变成这种形式兼容下 dishes_json
        /// </summary>
        /// <param name="dishes_json"></param>
        /// <param name="tableno"></param>
        /// <param name="billno"></param>
        /// <param name="int_id"></param>
        /// <param name="list"></param>
        /// <param name="memos"></param>
        private static void OnlineDishConvertOffline(string dishes_json, string tableno, string billno, int int_id, List<cybr_u_tmp_orderdish> list, List<cybr_u_orderdish_memo> memos)
        {

            // Blank input adds nothing to either list.
            if (string.IsNullOrWhiteSpace(dishes_json))
            {
                ClientLogger.Info("OnlineDishConvertOffline :dishes_json 为空 不能转化");
                return;
            }

            // A starting id of zero or below becomes 1, which covers the callers that pass 0 when
            // they have no bill or table.
            if (int_id <= 0)
            {
                int_id = 1;
            }


            // Rows built here always have an empty wayno.
            string wayno = "";


            // A null or empty array adds no rows.
            var order_dishes = JsonConvert.DeserializeObject<List<ScanCodeOrderDetailModel>>(dishes_json);
            if (order_dishes != null && order_dishes.Count > 0)
            {
                order_dishes.ForEach(item =>
                {
                    // Same skipped item number as in OnlineModelConvertOffline; such items use no
                    // id.
                    if (item.itemno == "Dis0005")
                    {
                        return;
                    }
                    // Defaults are written back to the deserialized items, which exist only inside
                    // this method.
                    if (string.IsNullOrEmpty(item.special))
                    {
                        item.special = "N";
                    }

                    // Same original-price fallback as in the order conversion.
                    if (item.saleprice_org == null || item.saleprice_org == 0)
                    {
                        item.saleprice_org = item.saleprice;
                    }

                    // Same mapping as in OnlineModelConvertOffline except the order-level fields,
                    // which are fixed here: no repeat check, original "1", empty confirm type and
                    // suit spec, suit price 0.
                    var dis = new cybr_u_tmp_orderdish
                    {
                        dy_tgq_no = item.dy_tgq_no,
                        mt_tgq_no = item.mt_tgq_no,
                        is_need_repeat_check = "0",//目前临时点加菜不需要
                        original = "1",//目前临时点加菜不需要
                        confirm_order_type = "",
                        lsc_suit_spec = "",
                        lsc_suit_price = 0,
                        id = int_id++,
                        billno = billno,
                        tableno = tableno,
                        wayno = wayno,
                        dishno = item.itemno,
                        dishname = item.item_name,
                        spec = item.item_spec,
                        ordishno = item.ordishno,
                        ordishspec = item.ordishspec,
                        num = item.ordernum.GetValueOrDefault(1),
                        price = item.saleprice.GetValueOrDefault(),
                        price_org = item.saleprice_org.GetValueOrDefault(),
                        amt_change = item.suitflag == "Y" ? (item.add_suit.GetValueOrDefault() * item.ordernum.GetValueOrDefault(1)) : 0,//这个好像是用来兼容套菜调整价格的 会乘套菜个数
                        change_dish = "",
                        suitflag = string.IsNullOrEmpty(item.suitflag) ? "N" : item.suitflag,
                        suitno = item.suitno,
                        special = item.special,
                        dishflag = "N",
                        operdate = DateTime.Now,
                        hangUp = item.hangUp,
                        isweighing = string.IsNullOrWhiteSpace(item.isweighing) ? "N" : item.isweighing,
                        weigh = string.IsNullOrWhiteSpace(item.weigh) ? "N" : item.weigh,
                        memo = item.memo,
                        memo_price_add = item.memo_price_add,
                        dish_sd_memo = item.dish_sd_memo,
                        dish_sd_memo_price = item.dish_sd_memo_price,
                        seriesNo = item.seriesNo,
                        typeNo = item.typeNo,
                        discount = item.int_discount,
                        ch_consult = item.ch_consult,
                        reason = item.reason,
                        printProjectId = item.printProjectId,
                        isProduced = item.isProduced,
                        fixedYH = item.fixedYH,
                        eat_way_flag = string.IsNullOrWhiteSpace(item.eat_way_flag) ? "" : item.eat_way_flag,
                        eat_way_main_dishno = string.IsNullOrWhiteSpace(item.eat_way_main_dishno) ? "" : item.eat_way_main_dishno,
                        presentFlag = item.presentFlag
                    };

                    // Surcharge total for this item, built by the same rules as in the order
                    // conversion.
                    decimal memos_money_used = 0;
                    // A parse error is logged and the row is still added with whatever was
                    // collected before the error.
                    try
                    {
                        if (!string.IsNullOrEmpty(item.behaviors))
                        {
                            //json格式的做法
                            if (item.behaviors.Trim().StartsWith("["))
                            {
                                // JSON behavior list; memo type defaults to "1" when ch_type is
                                // empty.
                                var lstBehaviors = JsonConvert.DeserializeObject<List<DishBehavior>>(item.behaviors);

                                string memo = "";
                                foreach (var behavior in lstBehaviors)
                                {
                                    int current = lstBehaviors.IndexOf(behavior) + 1;
                                    // Flag "B" scales the surcharge by the dish quantity.
                                    if (behavior.QtyFlag == "B")
                                    {
                                        memos.Add(new cybr_u_orderdish_memo()
                                        {
                                            billno = billno,
                                            tableno = tableno,
                                            id = dis.id,
                                            int_pm_id = current,
                                            type = string.IsNullOrEmpty(behavior.ch_type) ? "1" : behavior.ch_type,
                                            no = behavior.BehaviorNo,
                                            print_memo = behavior.BehaviorName,
                                            num = item.ordernum.GetValueOrDefault(1),
                                            price = behavior.AddPrice.GetValueOrDefault(),
                                            qtyflag = behavior.QtyFlag,
                                            hand = "N",
                                            weigh = "N"
                                        });
                                        memos_money_used = memos_money_used + behavior.AddPrice.GetValueOrDefault() * (item.ordernum.GetValueOrDefault(1));//加上备注价格

                                    }
                                    else if (behavior.QtyFlag == "K")
                                    {
                                        // Flag "K" scales Count by the quantity and forces the
                                        // result negative for a negative quantity.
                                        decimal count = item.ordernum.GetValueOrDefault(1) * behavior.Count;

                                        if (item.ordernum.GetValueOrDefault(0) < 0)
                                        {
                                            count = Math.Abs(count) * -1;
                                        }

                                        memos.Add(new cybr_u_orderdish_memo
                                        {
                                            billno = billno,
                                            tableno = tableno,
                                            id = dis.id,
                                            int_pm_id = current,
                                            type = string.IsNullOrEmpty(behavior.ch_type) ? "1" : behavior.ch_type,
                                            no = behavior.BehaviorNo,
                                            print_memo = behavior.BehaviorName,
                                            num = count,
                                            price = behavior.AddPrice.GetValueOrDefault(),
                                            qtyflag = behavior.QtyFlag,
                                            hand = "N",
                                            weigh = "N"
                                        });
                                        memos_money_used = memos_money_used + behavior.AddPrice.GetValueOrDefault() * (count);//加上备注价格
                                    }
                                    else
                                    {
                                        // Any other flag uses Count alone.
                                        memos.Add(new cybr_u_orderdish_memo
                                        {
                                            billno = billno,
                                            tableno = tableno,
                                            id = dis.id,
                                            int_pm_id = current,
                                            type = string.IsNullOrEmpty(behavior.ch_type) ? "1" : behavior.ch_type,
                                            no = behavior.BehaviorNo,
                                            print_memo = behavior.BehaviorName,
                                            num = behavior.Count,
                                            price = behavior.AddPrice.GetValueOrDefault(),
                                            qtyflag = behavior.QtyFlag,
                                            hand = "N",
                                            weigh = "N"
                                        });
                                        memos_money_used = memos_money_used + behavior.AddPrice.GetValueOrDefault() * (behavior.Count);//加上备注价格
                                    }

                                    memo = memo + behavior.BehaviorName + ";";
                                }
                                // Semicolon-joined behavior names become the row's print memo.
                                dis.vch_print_memo = memo;
                            }
                            else
                            {
                                // Pipe-separated records of five caret-separated fields, as in the
                                // order conversion.
                                var behaviors = item.behaviors.Split('|').ToList();
                                string memo = "";
                                foreach (var b in behaviors)
                                {
                                    var barry = b.Split('^');
                                    // Records with any other field count are skipped.
                                    if (barry.Length == 5)
                                    {
                                        int current = behaviors.IndexOf(b) + 1;
                                        // A non-integer count throws and ends the item's behavior
                                        // parsing through the catch.
                                        var count = int.Parse(barry[2]);

                                        decimal ch_price = 0;
                                        // An unparsable price counts as 0.
                                        decimal.TryParse(barry[3], out ch_price);//对价格字段进行兼容 

                                        if (barry[4] == "B")
                                        {
                                            memos.Add(new cybr_u_orderdish_memo
                                            {
                                                billno = billno,
                                                tableno = tableno,
                                                id = dis.id,
                                                int_pm_id = current,
                                                type = "1",
                                                no = barry[0],
                                                print_memo = barry[1],
                                                num = item.ordernum.GetValueOrDefault(1),
                                                price = ch_price,
                                                qtyflag = barry[4],
                                                hand = "N",
                                                weigh = "N"
                                            });
                                            memos_money_used = memos_money_used + ch_price * (item.ordernum.GetValueOrDefault(1));//加上备注价格
                                            memo = memo + barry[1] + ";";
                                        }
                                        else if (barry[4] == "K")
                                        {
                                            // Same sign rule for "K" with the integer count.
                                            decimal count_num = item.ordernum.GetValueOrDefault(1) * count;
                                            if (item.ordernum.GetValueOrDefault(0) < 0)
                                            {
                                                count_num = Math.Abs(count_num) * -1;
                                            }
                                            memos.Add(new cybr_u_orderdish_memo
                                            {
                                                billno = billno,
                                                tableno = tableno,
                                                id = dis.id,
                                                int_pm_id = current,
                                                type = "1",
                                                no = barry[0],
                                                print_memo = barry[1],
                                                num = count_num,
                                                price = ch_price,
                                                qtyflag = barry[4],
                                                hand = "N",
                                                weigh = "N"
                                            });
                                            memos_money_used = memos_money_used + (ch_price * count_num);//加上备注价格
                                            memo = memo + barry[1] + ";";
                                        }
                                        else
                                        {
                                            // Any other flag is charged by its own count.
                                            memos.Add(new cybr_u_orderdish_memo
                                            {
                                                billno = billno,
                                                tableno = tableno,
                                                id = dis.id,
                                                int_pm_id = current,
                                                type = "1",
                                                no = barry[0],
                                                print_memo = barry[1],
                                                num = count,
                                                price = ch_price,
                                                qtyflag = barry[4],
                                                hand = "N",
                                                weigh = "N"
                                            });
                                            memos_money_used = memos_money_used + (ch_price * count);//加上备注价格
                                            memo = memo + barry[1] + ";";
                                        }
                                    }
                                }
                                // Only records with five fields contribute names here.
                                dis.vch_print_memo = memo;

                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ClientLogger.Info("item.behaviors Parse Error：" + item.behaviors, ex);
                    }

                    // Suit adjustment plus behavior surcharges, then the row is appended.
                    dis.amt_add = memos_money_used + dis.amt_change;
                    list.Add(dis);
                });
            }
        }

        /// <summary>
        /// 获取线下销售单详细信息
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="cardno"></param>
        /// <returns></returns>
        [AcceptVerbs("Get", "Post")]
        public APIResult GetSaleInformation(string billno, string tableno, string cardno)
        {
            // Only a failure with a blank message is rewritten; the service result is otherwise
            // returned unchanged.
            var res = orderService.GetSaleInformation(billno, tableno, cardno);
            if (res.State == false && string.IsNullOrWhiteSpace(res.Msg))
            {
                res.Msg = "[IOrderServices：GetSaleInformation]接口报错";
            }
            return res;
        }

        /// <summary>
        /// 获取线下销售单详细信息
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        [AcceptVerbs("Get", "Post")]
        public APIResult GetSaleInformation_UseTicket(RequestBase<QueryPayInfoModel> param)
        {
            // Starts as a fresh result so that the catch has an object to fill in when the service
            // throws before assigning res.
            var res = new APIResult();
            try
            {
                res = orderService.GetSaleInformation_UseTicket(param);
                if (res.State == false && string.IsNullOrWhiteSpace(res.Msg))
                {
                    res.Msg = "[IOrderServices：GetSaleInformation_UseTicket]接口报错";
                }
            }
            catch (Exception ex)
            {
                // The exception's message is returned as Msg with State false.
                ClientLogger.Info("GetSaleInformation_UseTicket", ex);
                res.State = false;
                res.Msg = ex.Message;
            }

            return res;
        }

        /// <summary>
        /// 打印预结单
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        [AcceptVerbs("Get", "Post")]
        public APIResult PreCheckOutPrint(string billno,string tableno,string operId)
        {

            // Returned as is; no default message is added on failure.
            return orderService.PreCheckOutPrint(billno,tableno,operId);

        }

        /// <summary>
        /// 补充结账单
        /// </summary>
        /// <param name="payno"></param>
        /// <returns></returns>
        [AcceptVerbs("Get", "Post")]
        public APIResult RePrintCheckoutOrder(string payno)
        {
            // Reprints by pay number; the service result is returned unchanged.
            return orderService.RePrintCheckoutOrder( payno);

        }

        /// <summary>
        /// 补充结账单
        /// </summary>
        /// <param name="billno"></param>
        /// <param name="tableno"></param>
        /// <param name="operId"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult RePrintZD(string billno, string tableno, string operId)
        {
            // Reprints by bill and table; the service result is returned unchanged.
            return orderService.RePrintZD(billno, tableno, operId);
        }

        /// <summary>
        /// 退款
        /// </summary>
        /// <param name="payno"></param>
        /// <param name="refundType">退款类型 支持batch为整单退款，single为开单退款</param>
        /// <returns></returns>
        [AcceptVerbs("Get", "Post")]
        public APIResult RefundOrder(string payno, string refundType)
        {
            // refundType is forwarded unchanged; the parameter notes name "batch" and "single" as
            // its values.
            return orderService.RefundOrder(payno, refundType);
        }
        [AcceptVerbs("Get", "Post")]
        public APIResult PartRefundOrder(List<PartRefundDishModel> dishList)
        {
            // The list of dishes to refund is passed straight to the service.
            return orderService.PartRefundOrder(dishList);
        }
        /// <summary>
        /// 结账后清台
        /// </summary>
        /// <param name="tableno"></param>
        /// <returns></returns>
        [AcceptVerbs("Get", "Post")]
        public APIResult CheckoutClearTable(string tableno)
        {
            // The service result is returned unchanged.
            return orderService.CheckoutClearTable(tableno);
        }

        /// <summary>
        /// 获取结算二维码 适用于pad
        /// </summary>
        /// <param name="tableno"></param>
        /// <returns></returns>
        [AcceptVerbs("Get", "Post")]
        public APIResult GetPayQrCode(string tableno,string tablename)
        {
            // Starts as a failure so that every early return below reports State false unless it
            // is set otherwise.
            APIResult res = new APIResult();
            res.State = false;
            try
            {
                var shopInfoResult = orderService.GetPadQrCodePayCheck(tableno);
                // A failed shop check is returned to the caller exactly as the service built it.
                if (!shopInfoResult.State)
                {
                    return shopInfoResult;
                }

                // Both values are read by reflection from Data's runtime type; if either property
                // is missing, GetProperty returns null and the call throws, which the catch turns
                // into an error message.
                string wct_shopid = (string)shopInfoResult.Data.GetType().GetProperty("wct_shopid").GetValue(shopInfoResult.Data, null);
                string branchno = (string)shopInfoResult.Data.GetType().GetProperty("branchno").GetValue(shopInfoResult.Data, null);
                // An empty product code takes the final else branch and asks for a store restart.
                var code = GlobalSettings.GetProductCode();
                if (!string.IsNullOrWhiteSpace(code))
                {
                    string str = "";
                    // This product code is compared case-insensitively; in its branch the tno
                    // parameter carries tablename, not tableno.
                    if (code.Equals("issmsj3", StringComparison.CurrentCultureIgnoreCase))
                    {
                        var param = $"mno={wct_shopid}&sno={branchno}&tno={tablename}&tname={tablename}&ispay=1";
                        // The whole query string is URL-encoded so that it travels as the single
                        // value of param in the final URL.
                        var encode = HttpUtility.UrlEncode(param);
                        var clientId = GlobalSettings.GetClientID();

                        // The client id's leading digits choose between the two hosts in this
                        // branch.
                        if (clientId.StartsWith("32"))
                        {
                            str =
                            $"http://test.ordering.example/user/wx/AuthrizeUser?product=WCTYDCPRO&&param={encode}";
                        }
                        else { 
                            str = $"http://user.ordering.example/wx/AuthrizeUser?product=WCTYDCPRO&&param={encode}";
                        }
                    }
                    else 
                    {
                        // All other product codes send the real table number as tno.
                        var param = $"mno={wct_shopid}&sno={branchno}&tno={tableno}&tname={tablename}&ispay=1";
                        var encode = HttpUtility.UrlEncode(param);
                        // ClientContext.IsTest chooses the host for the other products.
                        if (ClientContext.IsTest)
                        {
                            str = $"http://test.ordering.example/user/wx/AuthrizeUser?product=WCTDC&&param={encode}";
                        }
                        else
                        {
                            str = $"https://user.ordering.example//wx/AuthrizeUser?product=WCT3DC&&param={encode}";
                        }
                    }
                  
                    if (string.IsNullOrWhiteSpace(str))
                    {
                        res.State = false;
                        res.Msg = $"产品：【{code}】暂不支持结账功能！";
                        return res;
                    }

                    // The generated URL is logged and returned as Data.
                    ClientLogger.Info($"【pad】GetPayQrCode: 二维码url{str}");
                    res.State = true;
                    res.Data = str;
                    return res;
                }
                else
                {
                    res.State = false;
                    res.Msg = $"识别产品编码失败，请重启门店后重试！";
                    return res;
                }

            }
            catch (Exception ex)
            {
                // Any exception, including the reflection failures above, returns its message with
                // State false.
                res.State = false;
                res.Msg = ex.Message;
                return res;
            }


        }

        [AcceptVerbs("Get", "Post")]
        public APIResult FixDishDiscount(string uuid, string operType, decimal operValue, string isSave, string tableNo, string dishIntId, string DishNoAndSpec, string reason, string operId)
        {
            // operType, operValue and isSave are forwarded unchanged; the service result is
            // returned as is.
            return orderService.FixDishDiscount(uuid, operType, operValue, isSave, tableNo, dishIntId, DishNoAndSpec, reason, operId);
        }

        [AcceptVerbs("Get", "Post")]
        public APIResult ShareFixDishDiscount(string uuid, string operType, decimal operValue, string isSave, string tableNo, string wayNo, string billNo,string dishIntId, string DishNoAndSpec, string reason, string operId)
        {
            // As FixDishDiscount, with the way and bill numbers added.
            return orderService.ShareFixDishDiscount(uuid, operType, operValue, isSave, tableNo, wayNo, billNo, dishIntId,  DishNoAndSpec, reason, operId);
        }

        [AcceptVerbs("Get", "Post")]
        public APIResult GetJalvinoPayHistoryOrder(string uuid)
        {
            // Looks up history by device uuid; returned as is.
            return orderService.GetJalvinoPayHistoryOrder(uuid);
        }
        [AcceptVerbs("Get", "Post")]
        public APIResult GetUnionPayHistoryOrder(string uuid)
        {
            // Looks up history by device uuid; returned as is.
            return orderService.GetUnionPayHistoryOrder(uuid);
        }
        [AcceptVerbs("Get", "Post")]
        public APIResult UploadOfflineOrders(List<OfflineOrderModel> orderList)
        {

            // A missing list fails before any conversion is done.
            if (orderList == null)
            {
                ClientLogger.Info($"【###】UploadOfflineOrders接口的参数为空");
                return new APIResult{State = false,Msg = "【UploadOfflineOrders】操作失败，可能原因是您的内部网络不稳定，请重试！"};
            }

            // Every uploaded order is converted with the same starting id, table "Q000" and an
            // empty bill number; int_id is passed by value, so each order's rows are numbered
            // again from 1.
            int int_id = 1;
            var tableno = "Q000";
            var billno = "";
            var offline_data_list = new List<ConvertOfflineOrderModel>();
            foreach (OfflineOrderModel offlineorder in orderList)
            {
                var offline_dishes_list = new List<cybr_u_tmp_orderdish>();
                var offline_dishes_memo_list = new List<cybr_u_orderdish_memo>();
                // Reads the order from order_info.Data; there is no null check on either level.
                OnlineModelConvertOffline(offlineorder.order_info.Data, tableno, billno, int_id, offline_dishes_list, offline_dishes_memo_list);
                // Branch, payment time and payment info are copied alongside each order's
                // converted rows.
                offline_data_list.Add(new ConvertOfflineOrderModel()
                {
                    branch_no = offlineorder.branch_no,
                    branch_name = offlineorder.branch_name,
                    pay_time = offlineorder.pay_time,
                    pay_info = offlineorder.pay_info,
                    dish_list = offline_dishes_list,
                    dishmemo_list = offline_dishes_memo_list
                });
            }

            // All converted orders are sent in one service call.
            var result = this.orderService.UploadOfflineOrders(offline_data_list);
            return result;

        }

        #region 特惠菜/套餐票

        [AcceptVerbs("Get", "Post")]
        public APIResult QueryTcDishTicket(string ticketBarcode)
        {
            // Looks up a ticket by its barcode; the result is returned as is.
            var result = orderService.QueryTcDishTicket(ticketBarcode);
            return result;
        }

        [HttpPost]
        public APIResult TcDishTicketPay(List<TCTicketModel> dataList)
        {
            // The ticket list is forwarded unchanged.
            var result = orderService.TcDishTicketPay(dataList);
            return result;
        }
        [HttpPost]
        public APIResult TiktokGroupTicketPay(string ticket_code, string table_no, string billno)
        {
            // Single-ticket redemption against a table and bill; returned as is.
            var result = orderService.TiktokGroupTicketPay(ticket_code, table_no, billno);
            return result;
        }

        [HttpPost]
        public APIResult TiktokGroupTicketPayForMultDishes([FromBody]TiktokGroupMultParamModel paramModel)
        {
 
            var offline_dishes_list = new List<cybr_u_tmp_orderdish>();
            var offline_dishes_memo_list = new List<cybr_u_orderdish_memo>();
            int int_id = 0;
            // The starting id is fetched only when both bill and table are given; otherwise it
            // stays 0, which the conversion turns into 1.
            if (!string.IsNullOrWhiteSpace(paramModel.billno) && !string.IsNullOrWhiteSpace(paramModel.table_no))
            {
                var resultInt = orderService.GetOrderIntId(paramModel.billno, paramModel.table_no);
                if (resultInt == null || !resultInt.State)
                    return new APIResult() { State = false, Msg = "获取线下菜品IntId失败" };
                int_id = Convert.ToInt32(resultInt.Data.ToString());
                ClientLogger.Info(string.Format("Confirm intId {0}", int_id));
            }

            // The dish JSON is converted into dish and memo rows using the starting id found
            // above.
            OnlineDishConvertOffline(paramModel.dishes_json, paramModel.table_no, paramModel.billno, int_id, offline_dishes_list, offline_dishes_memo_list);

            // The incoming dish JSON is replaced by the converted rows, so the service receives
            // the flattened form in dishes_json and the memo rows in dishes_memo_json.
            paramModel.dishes_json = JsonConvert.SerializeObject(offline_dishes_list);
            paramModel.dishes_memo_json = JsonConvert.SerializeObject(offline_dishes_memo_list);
            var result = orderService.TiktokGroupTicketPayForMultDishes(paramModel);
            return result;
        }

        [HttpGet]
        public APIResult QueryTiktokVouchers(string ticket_code)
        {
            // Voucher query by code; returned as is.
            var result = orderService.QueryTiktokVouchers(ticket_code);
            return result;
        }

        [HttpPost]
        public APIResult TiktokVouchersVerify(TiktokVoucherParamModel paramModel)
        {
            // The model is forwarded unchanged.
            var result = orderService.TiktokVouchersVerify(paramModel);
            return result;
        }

        [HttpPost]
        public APIResult MeituanGroupTicketPayForMultDishes([FromBody]MTGroupMultParamModel paramModel)
        {

            var offline_dishes_list = new List<cybr_u_tmp_orderdish>();
            var offline_dishes_memo_list = new List<cybr_u_orderdish_memo>();
            // Same starting-id rule as the other multi-dish redemption: 0 when the bill or table
            // is missing.
            int int_id = 0;
            if (!string.IsNullOrWhiteSpace(paramModel.billno) && !string.IsNullOrWhiteSpace(paramModel.table_no))
            {
                var resultInt = orderService.GetOrderIntId(paramModel.billno, paramModel.table_no);
                if (resultInt == null || !resultInt.State)
                    return new APIResult() { State = false, Msg = "获取线下菜品IntId失败" };
                int_id = Convert.ToInt32(resultInt.Data.ToString());
                ClientLogger.Info(string.Format("Confirm intId {0}", int_id));
            }
            // Same conversion and replacement of the model's dish JSON as in the other multi-dish
            // redemption.
            OnlineDishConvertOffline(paramModel.dishes_json, paramModel.table_no, paramModel.billno, int_id, offline_dishes_list, offline_dishes_memo_list);

            paramModel.dishes_json = JsonConvert.SerializeObject(offline_dishes_list);
            paramModel.dishes_memo_json = JsonConvert.SerializeObject(offline_dishes_memo_list);
            var result = orderService.MeituanGroupTicketPayForMultDishes(paramModel);
            return result;
        }


        [HttpGet]
        public APIResult QueryMeiTuanVoucherInfo(string coupon_code, string coupon_type)
        {
            // Both the code and its type are forwarded unchanged.
            var result = orderService.QueryMeiTuanVoucherInfo(coupon_code, coupon_type);
            return result;
        }

        [HttpPost]
        public APIResult MeituanGroupTicketPay(string ticket_code, string table_no, string billno, string dish_no, string dish_spec)
        {
            // Redeems for a single dish identified by number and spec; returned as is.
            var result = orderService.MeituanGroupTicketPay(ticket_code, table_no, billno, dish_no, dish_spec);
            return result;
        }

        #endregion

        #region 个人中心

        [HttpGet]
        public APIResult GetSmsVerificationCode(string member_no, string hand_tel, string oper_id)
        {

            // All three identifiers are forwarded unchanged; the service result is returned as is.
            var result = orderService.GetSmsVerificationCode(member_no, hand_tel, oper_id);
            return result;
        }
        #endregion


        #region 评价/反馈

        [HttpPost]
        public APIResult SaveFeedbackInfo([FromBody]DiningFeedbackInfo paramModel)
        {
            // The feedback model is passed through unchanged.
            var result = orderService.SaveFeedbackInfo(paramModel);
            return result;
        }
        #endregion


        #region 系统常规设置

        /// <summary>
        /// 获取授权过期时间
        /// </summary>
        /// <param name="uuid"></param>
        /// <returns></returns>
        [HttpGet]
        public APIResult CheckDeviceAuthorizationInfo(string uuid)
        {
            // The service result for this uuid is returned unchanged.
            var result = orderService.CheckDeviceAuthorizationInfo(uuid);
            return result;
        }

        #endregion

    }
}
