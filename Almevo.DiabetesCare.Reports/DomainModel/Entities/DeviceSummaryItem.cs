using System;

namespace Almevo.DiabetesCare.Reports.DomainModel.Entities
{
    /// <summary>
    /// For the time of Synchronization.
    /// 
    /// A part of message "Synchronized by <deviceName> and <deviceSN>"
    /// </summary>
    public class DeviceSummaryItem
    {
        public string DeviceSn { get; set; }

        public string DeviceName { get; set; }

        public int ResultsCount { get; set; }

        public int VisitsCount { get; set; }

        public string DateTimeFrom
        {
            get { return DateTimeFromObj.ToString("yyyy-MM-dd"); }
        }

        public string DateTimeTo
        {
            get { return DateTimeToObj.ToString("yyyy-MM-dd"); }
        }

        public DateTime DateTimeFromObj { get; set; }

        public DateTime DateTimeToObj { get; set; }
    }
}
