/*
 * Request data for a printer at a tenant's branch, with its kitchen print switches and label
 * templates. The only logic is Is_LablePrint, which is recomputed from Sn on every read.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Printer
{
    public class PrinterRequest
    {
        public string branchNo { get; set; }

        public string tenantId { get; set; }

        public string Sn { get; set; }

        public string Name { get; set; }

        public int VoiceType { get; set; }

        public int VoiceLarge { get; set; }

        public int PrintNum { get; set; }

        public int IsSundAmt { get; set; }

        /// <summary>
        /// Holds the switches of the KitchenSetting class below and is null unless assigned.
        /// </summary>
        public KitchenSetting KitchenSettingParam { get; set; }


        /// <summary>
        /// 是否属于标签打印机（SN前两位在29到34之间为1，否则为0）
        /// </summary>
        public int Is_LablePrint
        {
            get
            {
                // There is no setter and no cached value, so the flag always reflects the current
                // Sn.
                return CheckIsLablePrint();
            }
        }

        private int CheckIsLablePrint()
        {
            try
            {
                // A null or empty Sn gives an empty prefix and 0. A one-character Sn makes
                // Substring throw, and the catch turns that into 0.
                String prefix = string.IsNullOrEmpty(Sn) ? "" : Sn.Substring(0, 2);
                //判断sn是否空
                if(string.IsNullOrEmpty(prefix))
                {
                    return 0;
                }
                //判断sn前两位是否在29到34之间
                if (Convert.ToInt32(prefix) >= 29 && Convert.ToInt32(prefix) <= 34)
                {
                    // E.g. an Sn starting with "31" parses to 31 and gives 1, while one starting
                    // with "28" gives 0.
                    return 1;
                }
                return 0;
            }
            catch
            {
                // A non-numeric prefix such as "AB" makes Convert.ToInt32 throw FormatException.
                // Every exception here maps to 0, so reading the property does not throw.
                return 0;
            }
        }

        /// <summary>
        /// 打印模板编号
        /// </summary>
        public string Pagesize { get; set; }

        /// <summary>
        /// 标签设置集合
        /// </summary>
        public List<LaeblPrintModel> LaeblPrintTmp { get; set; }
    }

    /// <summary>
    /// 后厨配置参数
    /// </summary>
    public class KitchenSetting
    {

        /// <summary>
        /// 打印类型
        /// </summary>
        public string KitchenPrintType { get; set; }
        /// <summary>
        /// 打印厨打单
        /// </summary>
        public bool PrintMastSheet { get; set; }
        /// <summary>
        /// 打印厨打单抬头
        /// </summary>
        public bool PrintTitle { get; set; }
        /// <summary>
        /// 打印台号
        /// </summary>
        public bool PrintTaleNoOrGoodsNo { get; set; }
        /// <summary>
        /// 打印单号
        /// </summary>
        public bool PrintSheetNo { get; set; }
        /// <summary>
        /// 打印菜品金额
        /// </summary>
        public bool PrintItemPrice { get; set; }
        /// <summary>
        /// 打印外卖费总计
        /// </summary>
        public bool PrintTotal { get; set; }
        /// <summary>
        /// 打印会员信息
        /// </summary>
        public bool PrintVipInfo { get; set; }
    }
}
