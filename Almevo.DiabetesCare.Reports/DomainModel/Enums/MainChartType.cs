namespace Almevo.DiabetesCare.Reports.DomainModel.Enums
{
    /// <summary>
    /// Available chart types
    /// </summary>
    public enum MainChartType
    {
        /// <summary>
        /// Trend chart
        /// </summary>
        TrendChart = 0,
        
        /// <summary>
        /// Day clock chart
        /// </summary>
        DayChart = 1,
        
        /// <summary>
        /// Week chart
        /// </summary>
        WeekChart = 2
    }
}
