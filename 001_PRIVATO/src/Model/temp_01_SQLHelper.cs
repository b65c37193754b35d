using System;
using EVMETOR.Core;

namespace PRIVATO.Model
{
    /// <summary>
    /// Data holds the typed result, and ErrMessage carries a failure description alongside it.
    /// Data2 is an untyped object, so callers must cast it to whatever type the producing query put
    /// there.
    /// </summary>
    public class SQLResult<T>
    {
        public T Data { get; set; }
        public string ErrMessage { get; set; }
        public object Data2 { get; set; }
    }

    public class DcbData
    {
        /// <summary>
        /// BaseID is a long and LoginDate a non-nullable DateTime, so an unset login reads as
        /// DateTime.MinValue, not null.
        /// </summary>
        public long BaseID { get; set; }
        public string DcbNo { get; set; }
        public string OperCode { get; set; }
        public string OperId { get; set; }
        public string OperName { get; set; }
        public DateTime LoginDate { get; set; }
    }


    [Serializable]
    public class DcbDishData
    {
        /// <summary>
        /// 台位编号
        /// </summary>
        public string TableNo { get; set; }

        /// <summary>
        /// 菜品编号
        /// </summary>
        public string DishNo { get; set; }

        /// <summary>
        /// 点菜数量
        /// </summary>
        public decimal Qty { get; set; }

        /// <summary>
        /// 口味做法
        /// </summary>
        public string Taste { get; set; }

        /// <summary>
        /// 菜品对应的套餐编号
        /// </summary>
        public string PackageNo { get; set; }

        /// <summary>
        /// 是否等菜
        /// </summary>
        public string WaitFlag { get; set; }

        /// <summary>
        /// 流水编号
        /// </summary>
        public string FlowNo { get; set; }

        /// <summary>
        /// 菜品数量
        /// </summary>
        public decimal Count { get; set; }

        /// <summary>
        /// 开台人数
        /// </summary>
        public int Persons { get; set; }

        /// <summary>
        /// 菜品是否套菜
        /// </summary>
        public string SuitFlag { get; set; }

        /// <summary>
        /// IsOk defaults to false until something sets it.
        /// </summary>
        public bool IsOk { get; set; }
    }

    /// <summary>
    /// 中间表
    /// </summary>
    public class DCBTxtIDs
    {
        //单据类型：DCB_ORDER 点菜宝订单
        public string TxtType { get; set; }
        //新ID
        public long NewID { get; set; }
        //原ID--指在系统中的ID
        public string SourceID { get; set; }
    }
}
