/*
 * EventArgs carrying an optional date range; either bound may be null.
 */
using System;

namespace Almevo.DiabetesCare.Shell.Events
{
    public class DateRangeChangedEvent : EventArgs
    {
        public DateTime? From { get; set; }
        public DateTime? To { get; set; }
    }
}
