/*
 * Persisted named time-of-day interval belonging to a patient, with virtual members for
 * NHibernate.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Intervals.Entities
{
    public class DayInterval
    {
        private TimeSpan _start = new TimeSpan();
        private TimeSpan _end = new TimeSpan();

        /// <summary>
        /// Assigns through the property setters, so the clamp on Start and End applies here too.
        /// </summary>
        public DayInterval(String name,
                   TimeSpan start,
                   TimeSpan end)
        {
            Name = name;
            Start = start;
            End = end;
        }

        public DayInterval()
        {
        }

        public virtual Guid Id { get; set; }
        public virtual Guid PatientId { get; set; }
        public virtual String Name { get; set; }

        public virtual TimeSpan Start
        {
            get { return _start; }
            // Values above 23:59:59 are clamped to it, so 24:00:00 or 1.02:00:00 becomes 23:59:59;
            // smaller values, negatives included, are kept.
            set { _start = value > new TimeSpan(23, 59, 59) ? new TimeSpan(23, 59, 59) : value; }
        }

        public virtual TimeSpan End
        {
            get { return _end; }
            set { _end = value > new TimeSpan(23, 59, 59) ? new TimeSpan(23, 59, 59) : value; }
        }
    }
}
