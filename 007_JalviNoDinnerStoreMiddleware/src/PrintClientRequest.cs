using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware
{
    /// <summary>
    /// Print job sent from the client tool; the Tmp fields identify tenant and branch before login.
    /// </summary>
    public class PrintClientRequest
    {
        /// <summary>
        /// 申请码对应所属人id(客户端专有参数)
        /// </summary>
        public string TmpTenantId { set; get; }
        /// <summary>
        /// 门店自门店或书签(客户端专有参数)
        /// </summary>
        public string TmpBranchno { set; get; }

        public string BranchName { get; set; }
        /// <summary>
        /// 打印机编码(非非标)
        /// </summary>
        public string PrintNo { set; get; }
        /// <summary>
        /// 打印机名称(非非标)
        /// </summary>
        public string PrintName { set; get; }
        /// <summary>
        /// 打印机打印数量(非非标)
        /// </summary>
        public int PrintNum { set; get; }
        /// <summary>
        /// 语音类型(2表示云播)(非非标)
        /// </summary>
        public string VoiceType { set; get; }
        /// <summary>
        /// 语音打印个数(非非标)
        /// </summary>
        public int VoiceLarge { set; get; }

        /// <summary>
        /// 打印内容
        /// </summary>
        public Models.Printer.PrintString Print { set; get; }
        /// <summary>
        /// 操作工号或者工号id
        /// </summary>
        public string OperId { set; get; }

        public string OpenId { set; get; }
        /// <summary>
        /// 配送或者自提(主要用于标签打印页面显示控制是否显示下单人信息)
        /// </summary>
        public string Pagesize { set; get; }
        /// <summary>
        /// 配送或者自提(主要用于标签打印页面显示控制是否显示下单人信息)
        /// </summary>
        public string KitchenParam { set; get; }
        /// <summary>
        /// 打印参数集合
        /// </summary>
        public List<Models.Printer.LaeblPrintModel> LaeblPrintTmp { set; get; }
    }
    /// <summary>
    /// Adds the resolved tenant and branch to a client print request.
    /// </summary>
    public class PrintClientRequestTmp: PrintClientRequest
    {
        public string TenantId { set; get; }
        public string Branchno { set; get; }
    }

}
