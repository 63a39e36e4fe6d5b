using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
namespace Almevo.DiabetesCare.Commons
{
    /// <summary>
    /// Represents a collection of readings that occurred on one particular day.
    /// </summary>
    public class SingleDayReadings : ICollection<SingleReading>
    {


        #region Fields

        private DateTime? _day;
        private readonly SortedList<DateTime, SingleReading> _readings = new SortedList<DateTime, SingleReading>();
        private readonly Object _sync = new Object();

        #endregion Fields




        #region Constructors

        /// <summary>
        /// Creates a new instance of this class and sets the day it should contain readings for. This, or a readings timestamp,  cannot be changed afterwards.
        /// </summary>
        /// <param name="day">Thhhe date of this collection.</param>
        public SingleDayReadings(DateTime day)
        {
            _day = day.Date;
        }



        /// <summary>
        /// Creates a new instance of this class. The first readings timestamp in the collection will set the day this collection describes; after that it cannot be changed.
        /// </summary>
        public SingleDayReadings()
        {

        }

        #endregion Constructors


        #region Implementation of IEnumerable<out SingleReading>

        public IEnumerator<SingleReading> GetEnumerator()
        {
            lock (_sync)
            {
                return
                _readings.Select(singleReading => singleReading.Value).ToList().GetEnumerator();
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion


        #region Implementation of ICollection<SingleReading>

        public void Add(SingleReading item)
        {
            lock (_sync)
            {
                if (!_day.HasValue) this._day = item.Timestamp.Date;

                if (item.Timestamp.Date != _day.Value) throw new ArgumentOutOfRangeException("This reading is not for the same day as the collection.");

                if (!_readings.ContainsKey(item.Timestamp))
                    _readings.Add(item.Timestamp, item);
                else
                    _readings[item.Timestamp] = item;
            }
        }

        public void Clear()
        {
            lock (_sync)
            {
                _readings.Clear();
            }
        }

        public bool Contains(SingleReading item)
        {
            lock (_sync)
            {
                return _readings.ContainsValue(item);
            }
        }

        public void CopyTo(SingleReading[] array, int arrayIndex)
        {
            if (arrayIndex > array.Length - Count) throw new ArgumentException();
            if (arrayIndex < 0) throw new ArgumentOutOfRangeException();
            lock (_sync)
            {
                _readings.Values.CopyTo(array, arrayIndex);
            }
        }

        public bool Remove(SingleReading item)
        {
            lock (_sync)
            {
                return _readings.Remove(item.Timestamp);
            }
        }


        public int Count
        {
            get {
                lock (_sync)
                {
                    return _readings.Count;
                }
            }
        }


        public bool IsReadOnly
        {
            get { return false; }
        }

        #endregion


        #region Properties

        /// <summary>
        /// The date that this collection describes.
        /// </summary>
        /// <exception cref="ArgumentNullException">Indicates that there are no readings stored in the collection and so the day is indeterminate.</exception>
        public DateTime Day
        {
            get
            {
                if (_day.HasValue) return _day.Value;
                throw new ArgumentNullException("The collection of reading of this day is empty and not initilized.");
            }
        }


        /// <summary>
        /// Gets the reading on a particular index.
        /// </summary>
        /// <param name="i">The index to return reading for.</param>
        /// <exception cref="ArgumentOutOfRangeException">Throws an exception when the number is out of range.</exception>
        public SingleReading this[int i]
        {
            get {
                lock (_sync)
                {
                    if (i < Count && i > -1)
                    {
                        var r = _readings.ElementAt(i);
                        return r.Value;
                    }
                }
                throw new ArgumentOutOfRangeException();
            }

        }


        /// <summary>
        /// Gets the reading for a point in time.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">Throws an exception when the time is out of range.</exception>
        public SingleReading this[DateTime timestamp]
        {
            get {
                lock (_sync)
                {
                    if (_readings.ContainsKey(timestamp)) return _readings[timestamp];
                }
                throw new ArgumentOutOfRangeException();
            }

        }
        #endregion
    }
}
