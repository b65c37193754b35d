using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models.Reprot
{
    /// <summary>
    /// Report totals for the sales monitoring view; the constructor starts every amount at zero and
    /// the pie data at an empty list.
    /// </summary>
    public class SaleMonitoringModel
    {
        public SaleMonitoringModel()
        {
            OperatingIncome = 0.00m;
            SaleIncome = 0.00m;
            Profits = 0.00m;
            ProfitsRate = 0.00m;
            // Starting with an empty list lets callers add slices, or serialize with no slices,
            // without a null check.
            Series = new List<SeriesData>();
        }

        /// <summary>
        /// 营业收入
        /// </summary>
        public decimal OperatingIncome { get; set; }

        /// <summary>
        /// 营业成本
        /// </summary>
        public decimal SaleIncome { get; set; }

        /// <summary>
        /// 毛利润
        /// </summary>
        public decimal Profits { get; set; }

        /// <summary>
        /// 利润率
        /// </summary>
        public decimal ProfitsRate { get; set; }

        /// <summary>
        /// 饼图数据
        /// </summary>
        public List<SeriesData> Series { get; set; }
    }

    /// <summary>
    /// 饼图数据
    /// </summary>
    public class SeriesData
    {
        /// <summary>
        /// 饼图标题
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 饼图数值
        /// </summary>
        public decimal data { get; set; }
    }
}
