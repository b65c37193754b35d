using Dapper;
using EVMETOR.Core.Utils;
using JalviNo.Dinner.MobileShop.NetworkMiddleware;
using JalviNo.Dinner.MobileShop.NetworkMiddleware.Interface;
using Newtonsoft.Json.Linq;
using System.Collections.Generic;

namespace JalviNo.Dinner.MobileShop.ClientService.Services
{
    /// <summary>
    /// Terminal registration, operator login, the branches a handheld binds to, the list of base data to download
    /// and the order-notice server, on the store database.
    /// </summary>
    public class SystemOperServices : StoreService, ISystemOperServices
    {
        /// <summary>The base data a handheld downloads (DownloadData's data types), in download order.</summary>
        private static readonly string[] DownloadTypes =
        {
            "PrintProject", "TableArea", "TableType", "Tables", "TableWay", "Dishinfos", "EatWays", "Suits", "PayConfig",
            "TeaFee", "publicBehaviors", "ShiBie", "MaterialSeries", "PaihaoTypes", "Permission", "WarehouseInfo",
            "Marketers", "DishTypes"
        };

        /// <summary>
        /// A terminal is admitted against the store's licence for it: the cloud's licence service answers for this
        /// store's client ID and the device.
        /// </summary>
        public APIResult Regist<T>(T param) where T : Request<DefaultRequest>
        {
            return Run("Regist", () =>
            {
                var licence = DeviceLicence(param.DeviceId);
                return licence.State ? licence : Fail("终端[" + param.DeviceId + "]注册失败：" + (licence.Msg ?? "门店未获得移动终端授权！"));
            });
        }

        public APIResult GetBranchList<T>(T param) where T : Request<DefaultRequest>
        {
            return StoreDatabase.Run("GetBranchList", () =>
            {
                using (var conn = StoreDatabase.Open())
                {
                    var branches = conn.Query("SELECT ch_branchno AS branchno, vch_company AS branchname FROM t_hq_branch_info ORDER BY ch_branchno").AsList();
                    return new APIResult { State = true, Data = branches, DataCount = branches.Count };
                }
            });
        }

        /// <summary>Binds the handheld (deviceno) to a branch of t_hq_branch_info, for the operator who asked.</summary>
        public APIResult BindBranch<T>(T param) where T : Request<DefaultRequest>
        {
            return StoreDatabase.Run("BindBranch", () =>
            {
                var content = JObject.Parse(param.Data.Content);
                var bind = new { deviceno = (string)content["deviceno"], branchno = (string)content["branchno"], operid = (string)content["operid"] };
                if (string.IsNullOrEmpty(bind.deviceno))
                {
                    return StoreDatabase.Fail("设备号不能为空！");
                }
                using (var conn = StoreDatabase.Open())
                using (var tran = conn.BeginTransaction())
                {
                    var branchName = conn.ExecuteScalar<string>("SELECT vch_company FROM t_hq_branch_info WHERE ch_branchno = @branchno", bind, tran);
                    if (branchName == null)
                    {
                        return StoreDatabase.Fail("门店[" + bind.branchno + "]不存在！");
                    }
                    conn.Execute("DELETE FROM t_mobile_device WHERE vch_deviceno = @deviceno", bind, tran);
                    conn.Execute("INSERT INTO t_mobile_device (vch_deviceno, ch_branchno, vch_operid) VALUES (@deviceno, @branchno, @operid)", bind, tran);
                    tran.Commit();
                    return new APIResult { State = true, Data = new { bind.branchno, branchname = branchName } };
                }
            });
        }

        /// <summary>
        /// Operator id and password: operator 0000 is the system, whose password is the parameter bl_system_password;
        /// the others are the operators of cybr_sys_operator. Passwords are stored ciphered (SIEncrypt).
        /// </summary>
        public APIResult Login<T>(T param) where T : Request<DefaultRequest>
        {
            return StoreDatabase.Run("Login", () =>
            {
                var content = JObject.Parse(param.Data.Content);
                var login = new { id = ((string)content["id"] ?? "").Trim(), pwd = (string)content["pwd"] ?? "", deviceno = (string)content["deviceno"] };
                using (var conn = StoreDatabase.Open())
                {
                    string name, password;
                    if (login.id == "0000")
                    {
                        name = "system";
                        password = conn.ExecuteScalar<string>("SELECT vch_value FROM cybr_sys_parameter WHERE vch_parameter = 'bl_system_password'");
                        if (password == null)
                        {
                            return StoreDatabase.Fail("管理员账号异常！");
                        }
                    }
                    else
                    {
                        var oper = conn.QueryFirstOrDefault("SELECT vch_operator, vch_password FROM cybr_sys_operator WHERE lower(vch_operid) = lower(@id)", login);
                        if (oper == null)
                        {
                            return StoreDatabase.Fail("操作员不存在，请重新输入！");
                        }
                        name = oper.vch_operator;
                        password = oper.vch_password;
                    }
                    if (SIEncrypt.IsscyDecrypt(password).Trim() != login.pwd)
                    {
                        return StoreDatabase.Fail("密码不正确，请重新输入！");
                    }
                    var branchNo = conn.ExecuteScalar<string>("SELECT ch_branchno FROM t_mobile_device WHERE vch_deviceno = @deviceno", login);
                    return new APIResult { State = true, Data = new { operid = login.id, opername = name, branchno = branchNo } };
                }
            });
        }

        /// <summary>The data types to download, as a List&lt;string&gt;; the caller needs no device.</summary>
        public APIResult CheckDownloadList<T>(T param) where T : Request<DefaultRequest>
        {
            return new APIResult { State = true, Data = new List<string>(DownloadTypes), DataCount = DownloadTypes.Length };
        }

        /// <summary>The address of the order-notice server the handhelds subscribe to: the parameter order_notice_server.</summary>
        public APIResult QueryOrderNoticeServerAddress(string uuid, string operId)
        {
            return StoreDatabase.Run("QueryOrderNoticeServerAddress", () =>
            {
                using (var conn = StoreDatabase.Open())
                {
                    var address = conn.ExecuteScalar<string>("SELECT vch_value FROM cybr_sys_parameter WHERE vch_parameter = 'order_notice_server'");
                    return string.IsNullOrEmpty(address) ? StoreDatabase.Fail("门店未设置通知服务地址！") : new APIResult { State = true, Data = address };
                }
            });
        }
    }
}
