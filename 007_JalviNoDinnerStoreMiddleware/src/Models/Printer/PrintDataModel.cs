/*
 * Plain data classes for a printer and its label templates. PrintDataModel is one printer's row
 * with tenant, branch, settings and today's counts. LaeblPrintClientRequest carries one template
 * for a tenant, branch and printer, and LaeblPrintModel is a template with its page size and a
 * list of PrintLabe elements. No logic runs here; each value is whatever the filler sets.
 */
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    /// <summary>
    /// Settings such as Statue, Copies, Voice and Mode are strings here, while PrintSendRequest
    /// holds copies, mode and voice as numbers, so moving values between the two needs a
    /// conversion.
    /// </summary>
    public class PrintDataModel
    {
        public int DeviceId { get; set; }

        public string TenantId { get; set; }

        public string TenantName { get; set; }

        public string BranchNo { get; set; }

        public string BranchName { get; set; }

        public string PrintNo { get; set; }

        public string PrintName { get; set; }

        public string Created { get; set; }

        public string Statue { get; set; }

        public string Copies { get; set; }

        public string Voice { get; set; }

        public string Mode { get; set; }

        public string DriveStatue { get; set; }

        public int TodayPrintNum { get; set; } //今日打印单数

        public int WaWaitingPrintNum { get; set; } //等待打印单数

        public string VoiceType { get; set; }

        public int VoiceTypeLarge { get; set; }

        public string LastErrorTime { get; set; }  //最后错误时间

        public string KitchenSetting { get; set; }  //设置

        public int DevicesType { get; set; } //设备 类型

        /// <summary>
        /// Here Is_LablePrint is a plain settable int, unlike the read-only value that
        /// PrinterRequest derives from the first two characters of Sn.
        /// </summary>
        public int Is_LablePrint { get; set; }  

        public string LablePrintTmp { get; set; }

        public string branch_code { get; set; }

        public string Pagesize { get; set; }

        public string PagesizeName { get; set; }

        public string receviving_mode { get; set; }

        /// <summary>
        /// Null unless assigned, because no constructor creates the list.
        /// </summary>
        public List<LaeblPrintModel> LaeblPrintTmpList { get; set; }
    }

    /// <summary>
    /// 标签打印模板
    /// </summary>
    public class LaeblPrintClientRequest
    {
        /// <summary>
        /// 租户
        /// </summary>
        public string TmpTenantId { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        public string TmpBranchno { get; set; }

        /// <summary>
        /// 打印机编号
        /// </summary>
        public string PrintNo { get; set; }

        /// <summary>
        /// 标签模板
        /// </summary>
        public LaeblPrintModel LaeblPrintTmp { get; set; }
    }


    /// <summary>
    /// 标签打印模板
    /// </summary>
    public class LaeblPrintModel
    {
        /// <summary>
        /// 租户
        /// </summary>
        public string TmpTenantId { get; set; }

        /// <summary>
        /// 门店
        /// </summary>
        public string TmpBranchno { get; set; }

        /// <summary>
        /// 打印页面宽度
        /// </summary>
        public int pages_w { get; set; }

        /// <summary>
        /// 打印页面高度
        /// </summary>
        public int pages_h { get; set; }

        /// <summary>
        /// 模板id
        /// </summary>
        public int tid { get; set; }

        /// <summary>
        /// 模板标题
        /// </summary>
        public string title { get; set; }

        /// <summary>
        /// 是否设置为选中模板
        /// </summary>
        public bool is_select_use { get; set; }

        /// <summary>
        /// 模板内容列表
        /// </summary>
        public List<PrintLabe> printLabelList { get; set; }
    }

    /// <summary>
    /// One element of a label template. x and y are float coordinates, and the element carries its
    /// own pages_w and pages_h alongside the template's.
    /// </summary>
    public class PrintLabe
    {
        public string demo { get; set; }

        public string id { get; set; }

        public string title { get; set; }

        public int pages_w { get; set; }

        public int pages_h { get; set; }

        /// <summary>
        /// 字体打印大小
        /// </summary>
        public int scale { get; set; }

        /// <summary>
        /// 横坐标
        /// </summary>
        public float x { get; set; }

        /// <summary>
        /// 纵坐标
        /// </summary>
        public float y { get; set; }

        /// <summary>
        /// select is a per-element flag, separate from LaeblPrintModel.is_select_use, which marks a
        /// whole template as chosen.
        /// </summary>
        public bool select { get; set; }
    }
}
