using System;

namespace Almevo.DiabetesCare.Reports
{
    /// <summary>
    /// DTO for holding data of one point in Trend Chart.
    /// </summary>
    public class ReportTrendItem
    {
        public ReportTrendItem(DateTime date, decimal value)
        {
            Date = date;
            Value = value;
        }
        
        public DateTime Date { get; set; }

        public decimal Value { get; set; }

        public long Tick { get; set; }
    }
}
