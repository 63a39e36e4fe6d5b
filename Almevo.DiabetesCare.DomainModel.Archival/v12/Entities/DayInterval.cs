using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    /// <summary>
    /// Represents a class of readings taken on a day-time/date-time basis. 
    /// </summary>
    public class DayInterval
    {
        /// <summary>
        /// Creates a new instance of DayInterval.
        /// </summary>
        /// <param name="name">Name to assign to the new instace, e.g. "Afternoon".</param>
        /// <param name="start">Starting point of this interval, e.g. 13:00:00.</param>
        /// <param name="end">Ending point of this interval, e.g. 19:00:00.</param>
        /// <remarks>All time is passed in UTC form.</remarks>
        public DayInterval(String name, TimeSpan start, TimeSpan end)
        {
            Name = name;
            Start = start;
            End = end;
        }

        public DayInterval()
        {
        }

        /// <summary>
        /// Database identifier.
        /// </summary>
        protected virtual Guid Id { get; set; }

        /// <summary>
        /// ID of the patient this day interval belongs to.
        /// </summary>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// Interval name.
        /// </summary>
        public virtual String Name { get; set; }

        private TimeSpan _start;
        private TimeSpan _end;

        /// <summary>
        /// Beginning of interval.
        /// </summary>
        public virtual TimeSpan Start
        {
            get { return _start; }
            set { _start = value > new TimeSpan(23, 59, 59) ? new TimeSpan(23, 59, 59) : value; }
        }

        /// <summary>
        /// End of interval.
        /// </summary>
        public virtual TimeSpan End
        {
            get { return _end; }
            set { _end = value > new TimeSpan(23, 59, 59) ? new TimeSpan(23, 59, 59) : value; }
        }
    }
}
