namespace Almevo.DiabetesCare.Shell.Presenters.Enums
{
    /// <summary>
    /// The tabs of the patient's charts
    /// </summary>
    public enum SelectedTab
    {
        TrendChart
    }
}
