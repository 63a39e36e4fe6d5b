namespace Almevo.DiabetesCare.Shell.Presenters.Enums
{
    /// <summary>
    /// The tabs of the patient's charts: the readings over the date range, and over the hours of the day
    /// </summary>
    public enum SelectedTab
    {
        TrendChart,
        DayChart
    }
}
