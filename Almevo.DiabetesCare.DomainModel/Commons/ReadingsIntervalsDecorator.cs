/*
 * Sorts the times of a day into named intervals and groups each day's readings by the interval
 * they fall in. AddInterval keeps the intervals in start order, rejecting ones that would overlap
 * and trimming one second where two intervals meet. GetIntervalFor maps a time to the interval
 * containing it, or else to the interval with the nearest start or end. ForDay uses that lookup to
 * group a day's readings and caches the result per date until the intervals change. One lock
 * object guards the intervals and the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;
using Almevo.DiabetesCare.DomainModel.Intervals.PresentationModels;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;

namespace Almevo.DiabetesCare.Commons
{
    /// <summary>
    /// Represents a collection of generated SingleDayReading items with some additional options.
    /// </summary>
    public class ReadingsIntervalsDecorator : IEnumerable<DayInterval>
    {
 
        /// <summary>
        /// Keyed by each interval's Start, so iteration runs in ascending start order.
        /// </summary>
        private readonly SortedList<TimeSpan, DayInterval> _intervals = new SortedList<TimeSpan, DayInterval>();
        /// <summary>
        /// Keyed by the date of a SingleDayReadings, and cleared whenever the intervals are added
        /// or cleared.
        /// </summary>
        private readonly Dictionary<DateTime, IDictionary<DayIntervalViewModel, IEnumerable<SingleReading>>> _cache = new Dictionary<DateTime, IDictionary<DayIntervalViewModel, IEnumerable<SingleReading>>>();
        private readonly Object _sync = new Object();




        /// <summary>
        /// Adds an target interval.
        /// </summary>
        public void AddInterval(DayInterval interval)
        {
            lock (_sync)
            {
                // Cleared before any checks, so the cache is emptied even when the interval is
                // then rejected.
                ClearCache();

                //See if it's possible to add this, e.g. that the interval hasn't been defined before.
                for (int i = 0; i < _intervals.Count; i++)
                {
                    // Every rejection throws inside this try, and the catch returns without
                    // adding, so a rejected interval is dropped silently.
                    try
                    {
                        //Check if the new interval is already contained in another interval, in that case this new interval is useless.
                        if (IsContainedIn(interval, _intervals.Values[i])) 
                            throw new ArgumentOutOfRangeException();

                        //Check if the new interval overlabs an existing interval.
                        //If so there's a one second overlap, tkae a second ut of the new interval, otherwise throw an exception.
                        if (((interval.End - _intervals.Values[i].Start).TotalSeconds > 1) && (interval.Start < _intervals.Values[i].Start))
                            throw new ArgumentOutOfRangeException();

                        //Check if the new interval overlabs an existing interval.
                        //If so there's a one second overlap, tkae a second ut of the new interval, otherwise throw an exception.
                        if ((_intervals.Values[i].End - interval.Start).TotalSeconds > 1 && (interval.End > _intervals.Values[i].End))
                            throw new ArgumentOutOfRangeException();

                        // Touching ends are parted by one second. For example, a new 06:00–12:00
                        // next to an existing 12:00–18:00 is stored as 06:00–11:59:59.
                        if(_intervals.Values[i].Start == interval.End)
                            interval = new DayInterval(interval.Name, interval.Start, interval.End.Subtract(new TimeSpan(0,0,1)));
                        // When the new interval starts where an existing one ends, the existing
                        // one is shortened instead. For example, with 06:00–12:00 stored, adding
                        // 12:00–18:00 stores the older one as 06:00–11:59:59.
                        if (_intervals.Values[i].End == interval.Start)
                        {
                            var newExisting = new DayInterval(_intervals.Values[i].Name,
                                                              _intervals.Values[i].Start,
                                                              _intervals.Values[i].End.Subtract(new TimeSpan(0, 0, 1)));
                            // The rebuilt interval keeps the same Start, so it goes back under the
                            // same key and index i still points at it.
                            _intervals.Remove(_intervals.Keys[i]);
                            _intervals.Add(newExisting.Start, newExisting);
                        }
                    }
                    catch
                    {
                        //The new interval cannot be added.
                        return;
                    }
                }
     
                _intervals.Add(interval.Start, interval);
            }

        }


        public DayInterval GetIntervalFor(TimeSpan time)
        {
            // With no intervals, every time maps to a full-day "Default" interval from 00:00:00 to
            // 23:59:59.
            if (IntervalsCount == 0)
                return new DayInterval("Default", new TimeSpan(0, 0, 0), new TimeSpan(23, 59, 59));

            // Starts above any possible gap within one day (at most 86399 seconds), so the first
            // interval always replaces the empty default.
            double dif = Int32.MaxValue;
            DayInterval smallest=new DayInterval();
            lock (_sync)
            {
         
                foreach (var interval in _intervals.Values)
                {
                    if (IsContainedIn(time, interval))
                        return interval;
                    // A time outside every interval goes to the interval whose start or end is
                    // nearest in seconds. Ties keep the earlier one. For example, with
                    // 06:00–11:59:59 and 18:00–22:00, the time 14:00 is 7201 s from the first end
                    // and 14400 s from the second start, so the first interval is returned.
                    if (Math.Abs((interval.Start - time).TotalSeconds) < dif)
                    {
                        smallest = interval;
                        dif = Math.Abs((interval.Start - time).TotalSeconds);
                    }
                    if (Math.Abs((interval.End - time).TotalSeconds) < dif)
                    {
                        smallest = interval;
                        dif = Math.Abs((interval.End - time).TotalSeconds);
                    }
                }
            }
            return smallest;
        }


        public DayInterval GetIntervalFor(SingleReading reading)
        {
            return GetIntervalFor(reading.Timestamp.TimeOfDay);
        }

        public int IntervalsCount
        {
            get {
                lock (_sync)
                {
                    return _intervals.Count;
                }
            }
        }

        protected bool IsContainedIn(TimeSpan time, DayInterval interval)
        {
            // Bounds are inclusive. An End earlier than Start means the interval wraps past
            // midnight. For example, 22:00–02:00 contains 23:00 and 01:00 but not 12:00.
            if (interval.End >= interval.Start)
            {
                if (time >= interval.Start && time <= interval.End)
                    return true;
                else
                    return false;
            }
            else
            {
                if (time >= interval.Start && time <= new TimeSpan(23, 59, 59))
                    return true;

                if (time <= interval.End)
                    return true;

                return false;
            }
        }

        protected bool IsContainedIn(DayInterval a, DayInterval b)
        {
            // An interval counts as contained when both its endpoints lie inside b.
            return IsContainedIn(a.Start, b) && IsContainedIn(a.End, b);
        }


        public IEnumerator<DayInterval> GetEnumerator()
        {
            lock (_sync)
            {
                // The lock covers only getting the enumerator. Intervals come out in start order.
                return _intervals.Values.GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        public IDictionary<DayIntervalViewModel, IEnumerable<SingleReading>> ForDay(SingleDayReadings day)
        {
            lock (_sync)
            {
                if (_cache.ContainsKey(day.Day))
                    return _cache[day.Day];

                var result = new Dictionary<DayIntervalViewModel, IEnumerable<SingleReading>>();
                foreach (var interval in _intervals.Values)
                {
                    // Each defined interval gets an entry up front, so intervals with no readings
                    // still appear with empty lists.
                    result.Add(new DayIntervalViewModel(interval), new List<SingleReading>());
                }


                foreach (var reading in day)
                {
                    // A new view model is built for each reading. With no intervals defined, this
                    // is the Default interval, which is added by the check below.
                    var relatedInterval = new DayIntervalViewModel(GetIntervalFor(reading));
                    if (!result.ContainsKey(relatedInterval))
                        result.Add(relatedInterval, new List<SingleReading>());
                    ((List<SingleReading>)result[relatedInterval]).Add(reading);
                }

                // The same dictionary instance is returned on later calls for this date until
                // ClearCache runs.
                _cache[day.Day] = result;
                return result;
            }
        }

        public void ClearCache()
        {
            _cache.Clear();
        }

        public void ClearIntervals()
        {
            // The cache is cleared first, so groupings built from the removed intervals are not
            // served again.
            ClearCache();
            _intervals.Clear();
        }
    }
}
