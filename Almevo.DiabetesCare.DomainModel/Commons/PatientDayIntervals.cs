using System;
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;

namespace Almevo.DiabetesCare.Commons
{
    /// <summary>
    /// A list of day intervals associated to a single patient (currently for treatment targets only)
    /// </summary>
    public class PatientDayIntervals : IEnumerable<DayInterval>
    {
        /// <summary>
        /// The patient.
        /// </summary>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// The list of intervals that make up the day.
        /// </summary>
        public virtual IList<DayInterval> Intervals { get; set; }

        /// <summary>
        /// The IEnumerator interface to enumerate through the day.
        /// </summary>
        /// <returns>A <see cref="IEnumerator{DayInterval}"/> object.</returns>
        public IEnumerator<DayInterval> GetEnumerator()
        {
            return Intervals.GetEnumerator();
        }

        /// <summary>
        /// Validates a set of day intervals against the following rules:
        /// 
        /// a) no two intervals share the same start time
        /// b) no two intervals share the same end time
        /// c) an interval's end must not be before its own start
        /// d) all intervals must fit within the time of day (i.e. within a 24 hour day)
        /// </summary>
        /// <returns>Flags whether none of the intervals fail any of the above rules.</returns>
        public bool Validate()
        {
            foreach (DayInterval i in Intervals)
            {
                if ((i.Start > i.End) || (i.Start < new TimeSpan(0, 0, 0)) || (i.Start > new TimeSpan(23, 59, 59)) || 
                    (i.End < new TimeSpan(0, 0, 0)) || (i.End > new TimeSpan(23, 59, 59)))
                {
                    return false;
                }

                if (Intervals.Any(n => !ReferenceEquals(n, i) && (n.Start == i.Start || n.End == i.End )) )
                {
                    return false;
                }
            }

            return true;
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
