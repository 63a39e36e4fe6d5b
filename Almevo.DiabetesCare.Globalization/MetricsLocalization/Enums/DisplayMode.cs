namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Enums
{
    /// <summary>
    /// Allows to display differently metrics converter
    /// </summary>
    public enum DisplayMode
    {
        None,

        /// <summary>
        /// Shows average value of metric from some period
        /// </summary>
        Average,

        /// <summary>
        /// Shows standard deviation of metric from some period
        /// </summary>
        StdDev,
    }
}
