using System;
using System.Collections;

namespace PRIVATO.ServiceModel
{
    [Serializable]
    public class DCBDishSeries
    {
        public string SeriesNo { get; set; }

        public string SeriesName { get; set; }

        /// <summary>
        /// IsChoose is a string rather than a bool, so callers compare text values.
        /// </summary>
        public string IsChoose { get; set; }
    }

    [Serializable]
    public class DCBDishType
    {
        public string TypeNo { get; set; }

        public string TypeName { get; set; }

        public string SeriesNo { get; set; }
    }

    [Serializable]
    public class DCBDishUnit
    {
        public string UnitNo { get; set; }
        public string UnitName { get; set; }
    }

    /// <summary>
    /// CP项目表
    /// </summary>
    [Serializable]
    public class DCBCPProject
    {
        /// <summary>
        ///主键
        /// </summary>
        public int ProjectId { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string ProjectName { get; set; }
    }

    /// <summary>
    /// Unlike the other shapes here, this class carries no [Serializable] attribute, and its
    /// properties are virtual so a subclass can override them.
    /// </summary>
    public class DCBParameter
    {
        public DCBParameter()
        {
            // Every new instance starts with VchType set to "PRIVATO"; a caller that leaves it
            // alone keeps that value, and one that sets it overrides it after construction.
            VchType = "PRIVATO";
        }

        public virtual string VchParameter { get; set; }

        public virtual string VchValue { get; set; }

        public virtual string VchExplain { get; set; }

        public virtual string VchType { get; set; }
    }

    /// <summary>
    /// 折扣管理
    /// </summary>
    [Serializable]
    public class DiscountManageInfo : TableManageTable
    {
        /// <summary>
        /// 折扣或者抹零标志
        /// </summary>
        public int DiscountType { get; set; }

        /// <summary>
        /// 折扣或者抹零比例
        /// </summary>
        public string DiscountRatio { get; set; }

        /// <summary>
        /// 折扣方案
        /// </summary>
        public string DiscountPlan { get; set; }
    }

    [Serializable]
    public class MemberManageInfo
    {
        public string MemberNo { get; set; }
        /// <summary>
        /// 收银员ID
        /// </summary>
        public string OperId { get; set; }
    }

    /// <summary>
    /// 收银员模型
    /// </summary>
    [Serializable]
    public class OperatorModel
    {
        public string FactoryNo { get; set; }
        public string MachineNo { get; set; }
        public string OperId { get; set; }
        public string Password { get; set; }
    }

    /// <summary>
    /// 修改收银员密码模型
    /// </summary>
    [Serializable]
    public class OperChangePasswordModel
    {
        public string OperId { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }

    /// <summary>
    /// This class is internal and declares no members.
    /// </summary>
    internal class OrderActionCallDish
    {
    }

    /// <summary>
    /// 操作菜品
    /// </summary>
    [Serializable]
    public class OrderActionDish : TableManageTable
    {
        /// <summary>
        /// 菜品编号
        /// </summary>
        public string DishNo { get; set; }

        /// <summary>
        /// Flowno is a string, matching how the flow number is typed elsewhere in these shapes.
        /// </summary>
        public string Flowno { get; set; }
    }

    /// <summary>
    /// 操作类型
    /// </summary>
    [Serializable]
    public class OrderActionType : TableManageTable
    {
        public string TypeNo { get; set; }
    }

    /// <summary>
    /// 退菜模型
    /// </summary>
    public class OrderRetuenDish : OrderActionDish
    {
        /// <summary>
        /// 退菜数量
        /// </summary>
        public decimal ReturnQty { get; set; }

        /// <summary>
        /// 退菜原因
        /// </summary>
        public string Reason { get; set; }
    }

    /// <summary>
    /// 确认重量模型
    /// </summary>
    [Serializable]
    public class OrderActionConfirmWeight : OrderActionDish
    {
        /// <summary>
        /// 重量
        /// </summary>
        public decimal Weight { get; set; }
    }

    /// <summary>
    /// 确认订单
    /// </summary>
    [Serializable]
    public class OrderActionConfirmOrder : TableManageTable
    {
        public string Remark { get; set; }

        public decimal RemarkAddPrice { get; set; }

        public string FastFoodFlag { get; set; }

        public DateTime OperTime { get; set; }

        public string MachineCode { get; set; }

        /// <summary>
        /// DishCount and Amount are set independently of Dishes; nothing in this class keeps them
        /// in step with the list contents.
        /// </summary>
        public int DishCount { get; set; }

        public decimal Amount { get; set; }

        /// <summary>
        /// Dishes is never initialised here, so it is null until a caller assigns a list; code
        /// reading it must handle null as well as an empty list.
        /// </summary>
        public System.Collections.Generic.IList<OrderDish> Dishes { get; set; }

    }

    /// <summary>
    /// 订单菜品模型
    /// </summary>
    [Serializable]
    public class OrderDish {

        /// <summary>
        /// 流水号
        /// </summary>
        public string FLowId { get; set; }

        /// <summary>
        /// 菜品编码
        /// </summary>
        public string DishNo { get; set; }

        /// <summary>
        /// 菜品名称
        /// </summary>
        public string DishName { get; set; }

        /// <summary>
        /// 单位
        /// </summary>
        public string Unit { get; set; }

        /// <summary>
        /// 规格
        /// </summary>
        public string Spec { get; set; }

        /// <summary>
        /// 实际菜品数量
        /// </summary>
        public decimal Num { get; set; }

        /// <summary>
        /// 实际辅助数量
        /// </summary>
        public decimal Num2 { get; set; }

        /// <summary>
        /// 实际价格
        /// </summary>
        public decimal Price { get; set; }

        /// <summary>
        /// 菜品类型
        /// </summary>
        public string DishType { get; set; }

        /// <summary>
        /// 赠菜标志
        /// </summary>
        public string PresentFlag { get; set; }

        /// <summary>
        /// 菜品状态
        /// </summary>
        public string DishStatus { get; set; }

        /// <summary>
        ///厨打标志
        /// </summary>
        public string TemporaryFlag { get; set; }

        /// <summary>
        ///辅助单位
        /// </summary>
        public string DoubleUnit { get; set; }

        /// <summary>
        /// 对应的整单菜品关系编号
        /// </summary>
        public int IntId { get; set; }

        public string ChSpecialflag { get; set; }
    }


    [Serializable]
    public class PayModel : TableManageTable
    {
        /// <summary>
        /// 打折方式
        /// </summary>
        public string DiscountsType { get; set; }

        /// <summary>
        /// 结算方式
        /// </summary>
        public string PayType { get; set; }
    }

    /// <summary>
    /// PayCodeModel and PayResultModel key on OrderId rather than TableNo and do not derive from
    /// TableManageTable.
    /// </summary>
    public class PayCodeModel
    { 
        public string OrderId { get; set; }
        public string Code { get; set; }
        public string OperId { get; set; }
    }
    public class PayResultModel
    {
        public string OrderId { get; set; }
        public string OperId { get; set; }
    }
    /// <summary>
    /// 台位操作单位
    /// </summary>
    [Serializable]
    public class TableManageTable
    {
        /// <summary>
        /// 餐台号码编号
        /// </summary>
        public string TableNo { get; set; }

        /// <summary>
        /// 操作员
        /// </summary>
        public string OperId { get; set; }
    }

    /// <summary>
    /// 开台模型
    /// </summary>
    [Serializable]
    public class TableManageOpenTable : TableManageTable
    {
        /// <summary>
        /// 开台人数
        /// </summary>
        public string PersonCount { get; set; }

        /// <summary>
        /// 开台说明
        /// </summary>
        public string Memo { get; set; }

        public string BookNo { get; set; }

        /// <summary>
        /// IsRealtimeCheckout is a string rather than a bool.
        /// </summary>
        public string IsRealtimeCheckout { get; set; }

        /// <summary>
        /// 服务员ID
        /// </summary>
        public string Waiter { get; set; }

    }

    /// <summary>
    /// 开台修改台位单位
    /// </summary>
    [Serializable]
    public class TableManageModifyOpenedTable : TableManageTable
    {
        /// <summary>
        /// 消费人数
        /// </summary>
        public int PersonCount { get; set; }

        /// <summary>
        /// 服务员或者工号
        /// </summary>
        public string WaiterOrWorkNo { get; set; }

        /// <summary>
        /// 开台or修改备注
        /// </summary>
        public string Memo { get; set; }
    }

    /// <summary>
    /// 并台操作单位
    /// </summary>
    [Serializable]
    public class TableManageMergeTable
    {
        /// <summary>
        /// 原台号 原来的台号
        /// </summary>
        public string MainTableNo { get; set; }

        /// <summary>
        /// 目标台号 后分配的台号
        /// </summary>
        public string SubTableNo { get; set; }

        public string OperId { get; set; }
    }

    /// <summary>
    /// 转台操作单位
    /// </summary>
    [Serializable]
    public class TableManageChangeTable
    {
        /// <summary>
        /// 原台号 原来的台号
        /// </summary>
        public string OriginalTableNo { get; set; }

        /// <summary>
        /// 目标台号 后分配的台号
        /// </summary>
        public string NewTableNo { get; set; }

        public string OperId { get; set; }
    }

    /// <summary>
    /// 台位类型
    /// </summary>
    [Serializable]
    public class TableManageType
    {
        /// <summary>
        /// 台位类型
        /// </summary>
        public string TableTypeNo { get; set; }

        public string OperId { get; set; }

        public string TableTypeName { get; set; }
    }

}
