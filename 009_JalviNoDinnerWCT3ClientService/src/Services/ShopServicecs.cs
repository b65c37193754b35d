using Dapper;
using Newtonsoft.Json;
using JalviNo.Dinner.SocketMiddleware.Interface;
using JalviNo.Dinner.SocketMiddleware.Model;
using JalviNo.Dinner.WCT3.ClientService.Common;
using JALVINO.BCP;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Net;

namespace JalviNo.Dinner.WCT3.ClientService.Services
{
    /// <summary>
    /// Answers shop-side requests, mostly by calling stored procedures on the Conn inherited from
    /// BaseService. The methods with a try block turn any exception into an APIResult with State
    /// false and the exception message, and close Conn in a finally block. GetDogId and
    /// GetMeiTuanDishes have no try block.
    /// </summary>
    public class ShopServicecs : BaseService, IShopConfigService, ISocketServiceBase
    {
        /// <summary>
        /// Version string built once by ShopCheck and reused afterwards. For each row of
        /// pr_wxsf_get_prod_ver it appends column 3, then "@", then column 2. Two rows therefore
        /// give something like "A@BC@D", with no separator between rows.
        /// </summary>
        string clientVersion = "";

        /// <summary>
        /// Static, so one lock is shared by every instance, even though each instance has its own
        /// clientVersion.
        /// </summary>
        private static object LOCK_ITEM = new object();

        /// <summary>
        /// 查询版本信息，可选验证订单
        /// </summary>
        /// <returns></returns>
        public APIResult ShopCheck(string billno = null, string tableno = null)
        {
            try
            {
                // Double-checked test. The outer check skips the lock once the cache is filled.
                // The inner check stops a thread that waited on the lock from querying again. If
                // the procedure returns no rows, clientVersion stays empty and the next call
                // queries again.
                if (string.IsNullOrEmpty(clientVersion))
                {
                    lock (LOCK_ITEM)
                    {
                        if (string.IsNullOrEmpty(clientVersion))
                        {
                            // Starts the concatenation from an empty string so the row loop below
                            // builds the whole value.
                            clientVersion = "";
                            DynamicParameters dynamicParameters = new DynamicParameters();
                            this.ClientLogger.Info("call pr_wxsf_get_prod_ver");
                            IDataReader reader = Conn.ExecuteReader("pr_wxsf_get_prod_ver", dynamicParameters, commandType: CommandType.StoredProcedure);
                            while (reader.Read())
                            {
                                clientVersion += reader.GetString(3);
                                clientVersion += "@";
                                clientVersion += reader.GetString(2);
                            }
                            reader.Close();
                        }
                    }
                }
                //验证订单  不传 不验证
                if (!string.IsNullOrEmpty(billno))
                {
                    // Failures of the bill check are caught here, so the caller still gets the
                    // version with State true. Only failures of the version query reach the outer
                    // catch and produce State false.
                    try
                    {
                        DynamicParameters dynamicParameter = new DynamicParameters();
                        dynamicParameter.Add("tableno", tableno.ToStr(""));
                        dynamicParameter.Add("billno", billno.ToStr(""));
                        this.ClientLogger.Info(string.Format("pr_wct_billcheck '{0}','{1}'", tableno, billno));
                        IDataReader reader = Conn.ExecuteReader("pr_wct_billcheck", dynamicParameter, commandType: CommandType.StoredProcedure);
                        string bkstaff = "";
                        string message = "";
                        // Each row overwrites the previous values, so only the last row's columns
                        // are kept.
                        while (reader.Read())
                        {
                            bkstaff = reader.GetString(0);
                            message = reader.GetString(1);
                        }
                        // Code carries column 0 parsed as an integer. If the procedure returned no
                        // rows, bkstaff is still empty, int.Parse throws, and the inner catch
                        // returns the version without a Code.
                        return new APIResult { State = true, Data = clientVersion, Code = int.Parse(bkstaff) };
                    }
                    catch (Exception ex)
                    {
                        this.ClientLogger.Error("pr_wct_queue_query", ex);
                        return new APIResult { State = true, Data = clientVersion };
                    }
                }
                else
                {
                    // Without a bill number no check is made, and only the version is returned.
                    return new APIResult { State = true, Data = clientVersion };
                }
            }
            catch (Exception ex)
            {
                this.ClientLogger.Error("pr_wxsf_get_prod_ver", ex);
                return new APIResult { State = false, Msg = ex.Message };
            }
            finally
            {
                // Runs on every path, including the early returns inside the try blocks, so the
                // shared connection is closed after each call.
                Conn.Close();
            }
        }
       



        /// <summary>
        /// 查询排号
        /// </summary>
        public APIResult PaiHaoQuery(string typeno, string number)
        {
            try
            {
                DynamicParameters dynamicParameter = new DynamicParameters();
                dynamicParameter.Add("tabletype", typeno.ToStr(""));
                dynamicParameter.Add("queueno", number.ToStr(""));
                // Dapper maps each row to PaiHaoQuery. The list is returned as Data and is empty
                // when nothing matches.
                List<PaiHaoQuery> reader = Conn.Query<PaiHaoQuery>("pr_wct_queue_query", dynamicParameter, commandType: CommandType.StoredProcedure).ToList();
                // Logged only after the query succeeds; a failure is logged by the catch instead.
                ClientLogger.Info(string.Format("pr_wct_queue_query '{0}','{1}'", typeno, number));
                return new APIResult { State = true, Data = reader };
            }
            catch (Exception ex)
            {
                this.ClientLogger.Error("pr_wct_queue_query", ex);
                return new APIResult { State = false, Msg = ex.Message };
            }
            finally
            {
                Conn.Close();
            }
        }

        /// <summary>
        /// Takes a queue number through pr_wct_queue_send. Status "N" becomes a failure carrying
        /// the procedure's message. Any other status becomes a success whose Data is the number. If
        /// the procedure returns no row at all, the status is empty, so the call also succeeds,
        /// with an empty number.
        /// </summary>
        public  APIResult PaiHao(string typeno,string sxid,string memberno,string moblie,int persernum)
        {
            try
            {
                DynamicParameters dynamicParameter = new DynamicParameters();
                dynamicParameter.Add("@sxid", sxid);
                dynamicParameter.Add("@MemberNo", memberno);
                dynamicParameter.Add("@mobile", moblie);
                dynamicParameter.Add("@tabletype", typeno);
                dynamicParameter.Add("@person", persernum);
                IDataReader reader =Conn.ExecuteReader("pr_wct_queue_send", dynamicParameter, commandType: CommandType.StoredProcedure);
                string bkstaff = "";
                string number = "";
                string message = "";
                // Columns are read as status, number and message. When several rows come back, the
                // last one wins.
                while (reader.Read())
                {
                    bkstaff = reader.GetString(0);
                    number = reader.GetString(1);
                    message = reader.GetString(2);
                }
                reader.Close();
                // Placeholder {7} is persernum; it sits after the inputs in the text although its
                // argument is passed last.
                this.ClientLogger.Info(string.Format("pr_wct_queue_send '{0}','{1}','{2}','{3}',{7} 结果：{4}:message:{5},number:{6}", sxid, memberno, moblie, typeno, bkstaff, message, number,persernum));
                if (bkstaff == "N")
                {
                    return new APIResult { State = false, Msg = message };
                }
                return new APIResult { State = true, Data = number };
            }
            catch (Exception ex)
            {
                this.ClientLogger.Error("pr_wct_queue_send", ex);
                return new APIResult { State = false, Msg = ex.Message };
            }
            finally
            {
                Conn.Close();
            }
        }
        /// <summary>
        /// 等位二维码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public APIResult AddWMFixedAddressQrcode(t_wm_fixed_address_qrcode model)
        {
            try
            {
                DynamicParameters dynamicParameter = new DynamicParameters();
                dynamicParameter.Add("@code", model.code);
                dynamicParameter.Add("@address", model.address);
                dynamicParameter.Add("@shortname", model.shortname);
                // Execute discards any rows; success only means the procedure ran without
                // throwing.
                Conn.Execute("pr_wct_add_wm_fixed_address", dynamicParameter, commandType: CommandType.StoredProcedure);
                ClientLogger.Info(string.Format("pr_wct_add_wm_fixed_address '{0}','{1}','{2}'", model.code, model.address, model.shortname));
                return new APIResult { State=true};
            }
            catch (Exception ex)
            {
                this.ClientLogger.Error("pr_wct_add_wm_fixed_address", ex);
                return new APIResult { State = false, Msg = ex.Message };
            }
            finally
            {
                Conn.Close();
            }
        }
        public APIResult StopWMFixedAddressQrcode(string code, bool stopflag)
        {
            try
            {
                DynamicParameters dynamicParameter = new DynamicParameters();
                dynamicParameter.Add("@code", code);
                // The procedure receives the flag as "Y" or "N", the same text that is written to
                // the log.
                dynamicParameter.Add("@stopflag", stopflag?"Y":"N");
                Conn.Execute("pr_wct_stop_wm_fixed_address", dynamicParameter, commandType: CommandType.StoredProcedure);
                ClientLogger.Info(string.Format("pr_wct_stop_wm_fixed_address '{0}','{1}'", code, stopflag ? "Y" : "N"));
                return new APIResult { State = true };
            }
            catch (Exception ex)
            {
                this.ClientLogger.Error("pr_wct_stop_wm_fixed_address", ex);
                return new APIResult { State = false, Msg = ex.Message };
            }
            finally
            {
                Conn.Close();
            }
        }

        #region 识别加密狗
        public APIResult GetDogId()
        {
            // A non-null value other than "00000000" is returned as Data. Otherwise State is still
            // true but Data stays unset, so callers tell the two cases apart by Data.
            string dongleInfo = IssO2O.GetDongleInfo();
            if (dongleInfo.IsNotNull() && dongleInfo != "00000000")
            {
                return new APIResult { State = true, Data = dongleInfo };
            }
            else
                return new APIResult { State = true };
        }
        #endregion

        #region 获取补充信息
        public APIResult GetInvoiceSupplementRestaurantOrder(string payno)
        {
            try
            {
                DynamicParameters dynamicParameter = new DynamicParameters();
                dynamicParameter.Add("@payno", payno);
                this.ClientLogger.Info("pr_wct_get_invoice_parameter '" + payno + "'");
                // FirstOrDefault yields null when no row comes back. A null result passes the
                // check below and returns State true with Data null.
                SupplementRestaurantOrder reader = Conn.Query<SupplementRestaurantOrder>("pr_wct_get_invoice_parameter", dynamicParameter, commandType: CommandType.StoredProcedure).FirstOrDefault();
                // Only retcode "1" counts as success; any other value returns the procedure's
                // message as the error.
                if (reader.IsNotNull() && reader.retcode != "1")
                {
                    return new APIResult { State = false, Msg = reader.message };
                }
                return new APIResult { State = true, Data = reader };
            }
            catch (Exception ex)
            {
                this.ClientLogger.Error("pr_wct_get_invoice_parameter", ex);
                return new APIResult { State = false, Msg = ex.Message };
            }
            finally
            {
                Conn.Close();
            }
        }

        //美团token
        public APIResult GetMeiTuan(string branchno)
        {
            try
            {
                // The port comes from the system parameter table. ISNULL turns a null value into
                // an empty string, and a missing row makes ExecuteScalar return null. Either way
                // the port part of the URL below ends up empty.
                string sql = "select ISNULL(vch_value, '') from cybr_sys_parameter WHERE vch_parameter = 'sys_web_port'";
                string port= Conn.ExecuteScalar<string>(sql);
                string URL = "http://localhost:"+port+ "/BranchAPI/GetWMToken?branchno=" + branchno;
                HttpWebRequest httpWebRequest = (HttpWebRequest)WebRequest.Create(URL);
                httpWebRequest.Method = "GET";
                // GetResponse throws WebException for error status codes, so those are handled by
                // the catch. The status test below only filters responses that did not throw but
                // are not 200.
                HttpWebResponse httpWebResponse = (HttpWebResponse)httpWebRequest.GetResponse();
                if (httpWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    StreamReader sr = new StreamReader(httpWebResponse.GetResponseStream());
                    string str = sr.ReadToEnd();
                    // The body is read as APIResult JSON. A null result or State false becomes a
                    // failure whose message joins the URL with the remote Msg. Otherwise the
                    // remote result is passed through unchanged.
                    APIResult aPIResult = JsonConvert.DeserializeObject<APIResult>(str);
                    if (aPIResult.IsNull() || !aPIResult.State)
                    {
                        return new APIResult { State = false, Msg = URL + "请求失败" + aPIResult?.Msg };
                    }
                    return aPIResult;
                }
                return new APIResult { State = false, Msg = URL + "请求失败" };
            }
            catch (Exception e)
            {
                ClientLogger.Error("GetMeiTuan", e);
                return new APIResult { State = false, Msg = e.Message };
            }
            finally
            {
                Conn.Close();
            }
        }

        //指定门店的美团菜品
        public APIResult GetMeiTuanDishes(string dealId)
        {
            //memo改成[0,8898656,9030156]的概念了
            var sql = "SELECT * FROM t_hq_dish_mtq_use WHERE memo LIKE @memo";
            // LIKE '%id%' only narrows the candidates. For example, id 8898656 also matches a memo
            // holding 88986561, so the exact comparison below keeps only rows where the id is a
            // whole list entry.
            List<t_hq_dish_mtq_use> data = Conn.Query<t_hq_dish_mtq_use>(sql, new { memo = "%"+dealId+"%" }).ToList();
            List<t_hq_dish_mtq_use> datamodel = new List<t_hq_dish_mtq_use>();
            data.ForEach(t => {
                // Memo holds comma-separated deal ids; a null memo becomes an empty string and
                // matches nothing, the enclosing list brackets are removed first, and an id with
                // surrounding spaces is not equal to dealId.
                string[] arr = t.memo.ToStr("").Trim('[', ']').Split(',');
                // Example: memo "[0,8898656,9030156]" with dealId "8898656" splits into "0",
                // "8898656" and "9030156", and the row is kept.
                if (arr.Any(p => p == dealId))
                {
                    datamodel.Add(t);
                }
            });
            // This method has no try block, so a query exception reaches the caller instead of
            // becoming a failed APIResult.
            return new APIResult { State = true, Data = datamodel };
        }

        #endregion
    }
}
