using System;

namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    /// <summary>
    /// One row of the special-operation log list; LogType, LogAction and BillType are numeric
    /// codes.
    /// </summary>
    public class SpecLogListModel
    {
        /// <summary>
        /// 操作门店
        /// </summary>
        public string BranchName { get; set; }

        /// <summary>
        /// 类型
        /// </summary>
        public int LogType { get; set; }

        /// <summary>
        /// 操作
        /// </summary>
        public int LogAction { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperDate { get; set; }

        /// <summary>
        /// 操作员id
        /// </summary>
        public long OperId { get; set; }


        /// <summary>
        /// 操作员
        /// </summary>
        public string OperCode { get; set; }

        /// <summary>
        /// 验证人
        /// </summary>
        public string VerityCode { get; set; }

        /// <summary>
        /// 机器名
        /// </summary>
        public string MachineName { get; set; }

        /// <summary>
        /// 单据类型
        /// </summary>
        public int BillType { get; set; }

        /// <summary>
        /// 单据编号
        /// </summary>
        public string BillNo { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Message { get; set; }


        /// <summary>
        /// 版本
        /// </summary>
        public string Version { get; set; }
    }
}
