using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v13.Entities
{
    /// <summary>
    /// Represents a class of readings taken on a day-time/date-time basis. 
    /// </summary>
    [Serializable]
    public class DayIntervalExportModel
    {
        /// <summary>
        /// ID of the patient this day interval belongs to.
        /// </summary>
        public Guid PatientId { get; set; }

        /// <summary>
        /// Database identifier.
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Interval name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Beginning of interval.
        /// </summary>
        public string Start { get; set; }

        /// <summary>
        /// End of interval.
        /// </summary>
        public string End { get; set; }
    }
}
