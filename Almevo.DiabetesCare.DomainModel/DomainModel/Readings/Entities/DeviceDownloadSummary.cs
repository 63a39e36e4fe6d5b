/*
 * Plain carrier of totals for one device download: device type and mode, reading count, high and
 * low norms, and counts and averages before meals, after meals and fasting, plus unmarked and
 * logbook counts; it computes nothing itself.
 */
#region Using Directives


using Almevo.DiabetesCare.DomainModel.Readings.Enums;

#endregion

namespace Almevo.DiabetesCare.DomainModel.Readings.Entities
{
    public class DeviceDownloadSummary
    {
        public DeviceType DeviceType { get; set; }

        public DeviceMode DeviceMode { get; set; }

        public int ReadingsCount { get; set; }

        /// <summary>
        /// Nullable, so a missing norm or category reads as null rather than zero.
        /// </summary>
        public int? HighNorm { get; set; }

        public int? LowNorm { get; set; }

        public int? PreMealHighNorm { get; set; }

        public int? PreMealLowNorm { get; set; }

        public int? BeforeMealCount { get; set; }

        public decimal? BeforeMealAvg { get; set; }

        public int? AfterMealCount { get; set; }

        public decimal? AfterMealAvg { get; set; }

        public int? FastingCount { get; set; }

        public decimal? FastingAvg { get; set; }

        public int? NoMarkCount { get; set; }

        public int? LogbookCount { get; set; }
    }
}
