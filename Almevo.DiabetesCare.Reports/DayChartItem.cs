using System;

namespace Almevo.DiabetesCare.Reports
{
    /// <summary>
    /// DTO for holding data of one point in day chart(trends by day vs. month).
    /// </summary>
    public class DayChartItem
    {
        public decimal Value { get; set; }
        /// <summary>
        /// Think this is redundant, but it's necessary for grouping it by day.
        /// ReportViewer control would crash during grouping
        /// if plotting date is coded as "(long)item.Date.Date.Ticks / 600000000".
        /// We need unique values, and including Time (Hours and Minutes) will bring us
        /// to x2-factor between points in grouped series.
        /// We could possibly use other custom-made method of grouping, but it
        /// would take more time.
        /// </summary>
        public DateTime Date { get; set; }
        public TimeSpan Time { get; set; }
        public string TimeLabel
        {
            get
            {
                return string.Format("{0:D2}:{1:D2}", Time.Hours, Time.Minutes);
            }
        }
        public string IntervalName { get; set; }
        public Byte[] Image { get; set; }
        public long Ticks
        {
            get
            {
                return Date.Ticks;
            }
        }
    }
}
