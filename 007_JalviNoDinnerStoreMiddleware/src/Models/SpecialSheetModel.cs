using System;
using System.Collections.Generic;

namespace JalviNo.Dinner.Store.Middleware.Models
{
    /// <summary>
    /// A single-item special-offer sheet: its validity dates, daily time window, weekdays ("N" leaves a day
    /// out) and the dishes with their special prices.
    /// </summary>
    public class SpecialSheetModel
    {
        public string Name { get; set; }
        public DateTime DateBegin { get; set; }
        public DateTime DateEnd { get; set; }
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
        public string Memo { get; set; }
        public string Mon { get; set; }
        public string Tues { get; set; }
        public string Wed { get; set; }
        public string Thurs { get; set; }
        public string Friday { get; set; }
        public string Sat { get; set; }
        public string Sun { get; set; }
        public List<SpecialSheetDetial> Detials { get; set; }
    }
}
