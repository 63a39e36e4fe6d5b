using System.Collections.Generic;
using Almevo.DiabetesCare.Reports.DomainModel.Entities;

namespace Almevo.DiabetesCare.Reports
{
    /// <summary>
    /// Data Transfer Object representing all data required
    /// for Reports generation.
    /// </summary>
    public class ReportDto
    {
        /// <summary>
        /// Data used to fill Pie Chart
        /// </summary>
        public List<MeasurementPercentageShare> MeasurementsPercentageShare { get; set; }
        /// <summary>
        /// Data used to fill measurements table
        /// </summary>
        public List<MeasurementDataItem> MeasurementDataItems { get; set; }

        /// <summary>
        /// Interval names
        /// </summary>
        public List<ReportDayInterval> ReportDayIntervals { get; set; }

        /// <summary>
        /// Trend about measures and values in time
        /// </summary>
        public List<ReportTrendItem> TrendItems { get; set; }

        /// <summary>
        /// Day Chart(Trends)
        /// </summary>
        public List<DayChartItem> DayChartItems { get; set; }
        /// <summary>
        /// Week Chart(Trends)
        /// </summary>
        public List<WeekChartItem> WeekChartItems { get; set; }

        /// <summary>
        /// Device Summary.
        /// Number of measurements, visits and etc. for each device.
        /// </summary>
        public List<DeviceSummaryItem> DevicesSummary { get; set; }
        /// <summary>
        /// Columns in measurement table.
        /// </summary>
        public int ColumnsCount { get; set; }

        public string PatientFullName { get; set; }

        public int MeasurementsCount { get; set; }
        public decimal MeasurementsAvg { get; set; }
        public decimal MeasurementsMax { get; set; }
        public decimal MeasurementsMin { get; set; }

        public string PatientAddress { get; set; }
        public string Birthdate { get; set; }

        public string NormLow { get; set; }

        public string NormHigh { get; set; }
        public string NormPreMealLow { get; set; }
        public string NormPreMealHigh { get; set; }
        public string FromDate { get; set; }
        public string ToDate { get; set; }

        #region Visibility of sections
        /// <summary>
        /// Column Chart
        /// </summary>
        public bool TrendChartVisible { get; set; }
        /// <summary>
        /// Day Chart(Trends)
        /// </summary>
        public bool DayChartVisible { get; set; }
        /// <summary>
        /// Week Chart(Trends)
        /// </summary>
        public bool WeekChartVisible { get; set; }
        /// <summary>
        /// Statistics table
        /// </summary>
        public bool StatisticsVisible { get; set; }
        /// <summary>
        /// Table which shows data needed for pie chart
        /// </summary>
        public bool TableResultsVisible { get; set; }
        /// <summary>
        /// Trend chart by time of day split into 7 time intervals
        /// </summary>
        public bool ColumnChartVisible { get; set; }
        /// <summary>
        /// Pie Chart
        /// </summary>
        public bool PieChartVisible { get; set; }
        /// <summary>
        /// Summary by devices. Used only for Online Synchronization.
        /// </summary>
        public bool DevicesSummaryVisible { get; set; }
        /// <summary>
        /// Results from ONYX pulsoximeter.
        /// </summary>
        public bool OnyxResultsVisible { get; set; }
        #endregion
    }
}
