/*
 * Presents a named time-of-day interval with TimeSpan bounds, built directly or from a DayInterval
 * entity, and compares instances through a text key.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;

namespace Almevo.DiabetesCare.DomainModel.Intervals.PresentationModels
{
    public class DayIntervalViewModel
    {
        public String Name { get; set; }
        public TimeSpan Start { get; set; }
        public TimeSpan End { get; set; }

        public DayIntervalViewModel(String name,
                                    TimeSpan start,
                                    TimeSpan end)
        {
            Name = name;
            Start = start;
            End = end;
        }

        public DayIntervalViewModel(DayInterval dayInterval)
        {
            Name = dayInterval.Name;
            Start = dayInterval.Start;
            End = dayInterval.End;
        }

        /// <summary>
        /// The key joins name, hours and minutes, so seconds and days are ignored:
        /// Morning, Start 6:30, End 10:05 gives Morning|6:30-10:5.
        /// </summary>
        private string Key
        {
            get
            {
                return String.Format("{0}|{1}:{2}-{3}:{4}",
                                     Name,
                                     Start.Hours,
                                     Start.Minutes,
                                     End.Hours,
                                     End.Minutes);
            }
        }

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public override bool Equals(Object obj)
        {
            // Two intervals are equal when their keys are, so intervals that differ only in
            // seconds compare equal.
            var other = obj as DayIntervalViewModel;
            return other != null && Key == other.Key;
        }
    }
}
