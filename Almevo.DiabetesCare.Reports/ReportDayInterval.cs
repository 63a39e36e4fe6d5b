/*
 * Holds one day-interval name; up to seven become DayIntervalNName report parameters.
 */
namespace Almevo.DiabetesCare.Reports
{
    public class ReportDayInterval
    {
        public string IntervalName { get; set; }
    }
}
