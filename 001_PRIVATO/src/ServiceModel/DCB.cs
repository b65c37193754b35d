using System;

namespace PRIVATO.ServiceModel
{
    /// <summary>
    /// One ordered dish line on a bill, covering its quantities, prices, discount flags, package
    /// membership, and print state.
    /// </summary>
    [Serializable]
    public class DCBDish
    {
        /// <summary>
        /// 菜谱流水号
        /// </summary>
        public virtual long IntFlowID { get; set; }

        /// <summary>
        /// 账单单号
        /// </summary>
        public virtual string ChBillno { get; set; }

        /// <summary>
        /// 台号
        /// </summary>
        public virtual string ChTableno { get; set; }

        /// <summary>
        /// 点菜单号
        /// </summary>
        public virtual int IntId { get; set; }

        /// <summary>
        /// 菜品编号
        /// </summary>
        public virtual string ChDishno { get; set; }

        /// <summary>
        /// 菜品规格
        /// </summary>
        public virtual string VchSpec { get; set; }

        /// <summary>
        /// 消费数量
        /// </summary>
        public virtual decimal NumNum { get; set; }

        /// <summary>
        /// 退菜数量
        /// </summary>
        public virtual decimal NumBack { get; set; }

        /// <summary>
        /// 菜品价格
        /// </summary>
        public virtual decimal NumPrice { get; set; }

        /// <summary>
        /// 菜品原价格
        /// </summary>
        public virtual decimal NumPriceOrg { get; set; }

        /// <summary>
        /// 加价之和（做法调价之和）
        /// </summary>
        public virtual decimal NumPriceAdd { get; set; }

        /// <summary>
        /// 菜的折扣百分比（废弃）
        /// </summary>
        public virtual int? IntDiscount { get; set; }

        /// <summary>
        /// 会员卡优惠优惠时的会员卡编号
        /// </summary>
        public virtual string VchMemberno { get; set; }

        /// <summary>
        /// 暂定：0：不传 1：打折菜 2：时价菜
        /// </summary>
        public virtual string ChConsult { get; set; }

        /// <summary>
        /// 是否套餐标志 Y 套菜
        /// </summary>
        public virtual string ChSuitflag { get; set; }

        /// <summary>
        /// 套餐编号
        /// </summary>
        public virtual string ChSuitno { get; set; }

        /// <summary>
        /// 会员折扣标记（Y,N）
        /// </summary>
        public virtual string ChSpecialflag { get; set; }

        /// <summary>
        /// 优惠菜品标志（Y, N）
        /// </summary>
        public virtual string ChFaviurable { get; set; }

        /// <summary>
        /// 是否赠菜(Y,N)
        /// </summary>
        public virtual string ChPresentflag { get; set; }

        /// <summary>
        /// 是否特价（Y,N）
        /// </summary>
        public virtual string ChHungflag { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public virtual string VchOperID { get; set; }

        /// <summary>
        /// 操作时间
        /// </summary>
        public virtual DateTime DtOperdate { get; set; }

        /// <summary>
        /// 计算机名
        /// </summary>
        public virtual string VchComputer { get; set; }

        /// <summary>
        /// 买单单号
        /// </summary>
        public virtual string ChPayno { get; set; }

        /// <summary>
        /// 无线点菜单号
        /// </summary>
        public virtual string WirlessNo { get; set; }

        /// <summary>
        /// 其他规格
        /// </summary>
        public virtual string VchOrspe { get; set; }

        /// <summary>
        /// 点菜菜编号
        /// </summary>
        public virtual string ChOrdishno { get; set; }

        /// <summary>
        /// 是否菜谱保存(Y, N)
        /// </summary>
        public virtual string ChSaveflag { get; set; }

        /// <summary>
        /// N
        /// </summary>
        public virtual string ChAlreadypay { get; set; }

        /// <summary>
        /// 父流水号
        /// </summary>
        public virtual int? ParentFlowid { get; set; }

        /// <summary>
        /// 是否临时标识
        /// </summary>
        public virtual string ChUpflag { get; set; }

        /// <summary>
        /// 套菜数量
        /// </summary>
        public virtual int? IntSuititem { get; set; }

        /// <summary>
        /// 套菜附加价格
        /// </summary>
        public virtual decimal NumPriceAddSuit { get; set; }

        /// <summary>
        /// 菜品类型1/0
        /// </summary>
        public virtual string ChDishflag { get; set; }

        /// <summary>
        /// 打印标志
        /// </summary>
        public virtual string VchTablePrint { get; set; }

        /// <summary>
        /// 点菜标志{1 本机 2 别的机器}
        /// </summary>
        public virtual string ChHand { get; set; }

        /// <summary>
        /// 点菜状态{1 已点菜 2 下单} 暂时不用该字段
        /// </summary>
        public virtual string ChOrderstate { get; set; }

        /// <summary>
        /// 点菜时间
        /// </summary>
        public virtual DateTime? DtOrderdate { get; set; }

        /// <summary>
        /// 备注（暂时不用此字段）
        /// </summary>
        public virtual string VchChktext { get; set; }

        /// <summary>
        /// 金额
        /// </summary>
        public virtual decimal NumAmount { get; set; }

        /// <summary>
        /// 特殊菜运行，会员折扣
        /// </summary>
        public virtual string ChSpecialflagM { get; set; }

        /// <summary>
        /// 扩展折扣
        /// </summary>
        public virtual string ChMcountflag { get; set; }

        /// <summary>
        /// 扩展折扣比
        /// </summary>
        public virtual decimal NumMcount { get; set; }

        /// <summary>
        /// 允折标志
        /// </summary>
        public virtual string ChAllowanceflag { get; set; }

        /// <summary>
        /// 允折卡号
        /// </summary>
        public virtual string ChAllowanceno { get; set; }

        /// <summary>
        /// 允折附加费
        /// </summary>
        public virtual decimal NumAllowance { get; set; }

        /// <summary>
        /// 老ID
        /// </summary>
        public virtual int IntOldid { get; set; }

        /// <summary>
        /// 1.00转换的系数
        /// </summary>
        public virtual decimal NumChangamt { get; set; }

        /// <summary>
        /// 原始价格
        /// </summary>
        public virtual decimal? NumPriceOrg1 { get; set; }

        /// <summary>
        /// 打印标志
        /// </summary>
        public virtual string ChPageflag { get; set; }

        /// <summary>
        /// POS流水号
        /// </summary>
        public virtual string PosNo { get; set; }

        /// <summary>
        /// 退菜理由
        /// </summary>
        public virtual string vch_reason { get; set; }

        /// <summary>
        /// 是否打印厨房标志 Y：表示已打印，N:表示未打印
        /// </summary>
        public virtual string ChKitchenPrintFlag { get; set; }


        /// <summary>
        /// 是否新菜
        /// </summary>
        public virtual bool IsNew { get; set; }

        /// <summary>
        /// 菜名
        /// </summary>
        public virtual string VchDishName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public virtual string ChUnitno { get; set; }

        /// <summary>
        /// 折扣
        /// </summary>
        public virtual string ChDiscount { get; set; }

        public virtual string ChCurflag { get; set; }

        public virtual string ChTypeNo { get; set; }

        /// <summary>
        /// The name is read from the linked Dish and is an empty string when no Dish is attached.
        /// Values assigned to this property are discarded.
        /// </summary>
        public virtual string ChDishName
        {
            get
            {
                if (Dish != null)
                    return this.Dish.VchDishname;
                return "";
            }
            set
            {

            }
        }
        /// <summary>
        /// Produces the name alone, or "name(spec)" when a spec is set. For example, "Fish" with
        /// spec "large" gives "Fish(large)".
        /// </summary>
        public string DishNameAndSpec
        {
            get
            {
                if (string.IsNullOrEmpty(VchSpec))
                {
                    return ChDishName.Trim();
                }
                return ChDishName.Trim() + "(" + VchSpec.Trim() + ")";
            }
        }
        /// <summary>
        /// Not virtual, unlike the other members. ChDishName depends on it being set to return a
        /// name.
        /// </summary>
        public Dish Dish { get; set; }

    }

    /// <summary>
    /// 做法
    /// </summary>
    [Serializable]
    public class DCBDishMemo
    {
        /// <summary>
        /// 菜谱单号
        /// </summary>
        public virtual string ChBillno { get; set; }

        /// <summary>
        /// 台号
        /// </summary>
        public virtual string ChTableno { get; set; }

        /// <summary>
        /// 菜谱流水号（关联菜品ID）
        /// </summary>
        public virtual int IntId { get; set; }

        /// <summary>
        /// 做法 ID
        /// </summary>
        public virtual int IntPmId { get; set; }

        /// <summary>
        /// 要求
        /// </summary>
        public virtual string VchPrintMemo { get; set; }

        /// <summary>
        /// 价格
        /// </summary>
        public virtual decimal NumPriceAdd { get; set; }

        /// <summary>
        /// 数量
        /// </summary>
        public virtual decimal NumNum { get; set; }

        /// <summary>
        /// 退菜数
        /// </summary>
        public virtual decimal NumBack { get; set; }

        public virtual string ChHand { get; set; }

        public virtual string ChQtyflag { get; set; }

        public virtual string ChNo { get; set; }

        public virtual string ChUpflag { get; set; }

        public virtual string ChType { get; set; }

        public virtual string ChMaterialflag { get; set; }

        /// <summary>
        /// 是否新建
        /// </summary>
        public virtual bool IsNew { get; set; }
    }

    /// <summary>
    /// 字典类
    /// </summary>
    [Serializable]
    public class Dish
    {
        /// <summary>
        /// DishNo and DCBNo are plain properties, separate from the virtual dictionary fields
        /// below.
        /// </summary>
        public string DishNo { get; set; }
        public string DCBNo { get; set; }
        /// <summary>
		/// 菜品编号
		/// </summary>
		public virtual string ChDishno { get; set; }
        /// <summary>
        /// 菜品名称
        /// </summary>
        public virtual string VchDishname { get; set; }
        /// <summary>
        /// 菜品简称
        /// </summary>
        public virtual string VchSpec { get; set; }
        /// <summary>
        /// 子菜名称
        /// </summary>
        public virtual string VchSubno { get; set; }
        /// <summary>
        /// 菜品系列
        /// </summary>
        public virtual string ChSeriesno { get; set; }
        /// <summary>
        /// 菜品类型
        /// </summary>
        public virtual string ChTypeno { get; set; }
        /// <summary>
        /// 计量单位
        /// </summary>
        public virtual string ChUnitno { get; set; }
        /// <summary>
        /// 英文菜名
        /// </summary>
        public virtual string VchEnglish { get; set; }
        public virtual string ChSeriesName { get; set; }
        public virtual string ChTypeName { get; set; }
    }
}
