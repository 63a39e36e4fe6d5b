namespace Almevo.DiabetesCare.Reports.DomainModel.Enums
{
    /// <summary>
    /// Available reports types
    /// </summary>
    public enum ReportType
    {
        /// <summary>
        /// Pie chart report
        /// </summary>
        PieChartReport,

        /// <summary>
        /// Column chart report
        /// </summary>
        ColumnChartReport,

        /// <summary>
        /// Economic report
        /// </summary>
        EconomicReport,

        /// <summary>
        /// Visits report
        /// </summary>
        VisitsReport,

        /// <summary>
        /// Readings by visits report
        /// </summary>
        ReadingsByVisitsReport
    }
}
