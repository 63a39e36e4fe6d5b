using System;
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;

namespace Almevo.DiabetesCare.Commons.Collections
{
    public class ReadingsCollection :ICollection<SingleDayReadings>, IEnumerable<SingleReading>
    {
        private readonly SortedList<DateTime, SingleDayReadings> _days =
            new SortedList<DateTime, SingleDayReadings>(new DateDescendingComparer());

        private readonly object _sync = new object();

        #region ICollection<SingleDayReadings> Members

        /// <summary>
        /// Returns an enumerator that iterates through all the days in a collection.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        public IEnumerator<SingleDayReadings> GetEnumerator()
        {
            lock (_sync)
            {
                return _days.Values.ToList().GetEnumerator();
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through readings in all days.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Generic.IEnumerator`1"/> that can be used to iterate through the collection.
        /// </returns>
        IEnumerator<SingleReading> IEnumerable<SingleReading>.GetEnumerator()
        {
            lock (_sync)
            {
                return _days.Values.SelectMany(day => day).ToList().GetEnumerator();
            }
        }

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>
        /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
        /// </returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Adds the specified reading to the end of the collection, if reading is present for the same day
        /// readings will be added to existing day.
        /// </summary>
        /// <param name="item">Reading to add.</param>
        /// <exception cref="ArgumentNullException">The reading to add is null.</exception>
        public void Add(SingleDayReadings item)
        {
            if (item == null)
                throw new ArgumentNullException();

            lock (_sync)
            {
                if (!_days.ContainsKey(item.Day))
                    _days.Add(item.Day, item);
                else
                {
                    foreach (var reading in item)
                        _days[item.Day].Add(reading);
                }
            }
        }

        /// <summary>
        /// Adds the specified reading to a single day readings new or existing, 
        /// readings are added inside the single day in a sorted order.
        /// </summary>
        /// <param name="item">The single reading to add,ignored when null.</param>
        public void Add(SingleReading item)
        {
            if (item == null)
                return;
            lock (_sync)
            {
                if (_days.ContainsKey(item.Timestamp.Date))
                    _days[item.Timestamp.Date].Add(item);
                else
                {
                    var d = new SingleDayReadings(item.Timestamp.Date){item};
                    _days.Add(d.Day, d);
                }
            }
        }

        /// <summary>
        /// Removes all items from the collection.
        /// </summary>
        public void Clear()
        {
            lock (_sync)
            {
                _days.Clear();
            }
        }

        /// <summary>
        /// Determines whether a specified day is in collection
        /// </summary>
        /// <returns>
        /// true if item is found in the collection; otherwise, false.
        /// </returns>
        /// <param name="item">The day to locate in the collection.</param>
        public bool Contains(SingleDayReadings item)
        {
            return _days.ContainsValue(item);
        }

        /// <summary>
        /// Determines whether a specified reading could be in collection.
        /// </summary>
        /// <returns>
        /// true if item could be found in the collection; otherwise, false.
        /// </returns>
        /// <param name="item">The reading to locate in the collection.</param>
        public bool Contains(SingleReading item)
        {
            lock (_sync)
            {
                return _days.Values.SelectMany(day => day).Any(reading => reading == item);
            }
        }


        /// <summary>
        /// Copies the days of an existing <see cref="ReadingsCollection"/> to a
        /// <see cref="SingleDayReadings"/>-array, starting at element index arrayIndex
        /// of the target array.
        /// </summary>
        /// <param name="array">The one-dimensional <see cref="SingleDayReadings"/>-array that is
        /// the destination of the elements copied from this ReadingsCollection.
        /// </param>
        /// <param name="arrayIndex">Index in the array to start at</param>
        public void CopyTo(SingleDayReadings[] array, int arrayIndex)
        {
            if (arrayIndex <= -1 || arrayIndex > array.Length - Count)
                throw new ArgumentOutOfRangeException();

            lock (_sync)
            {
                _days.Values.CopyTo(array, arrayIndex);
            }
        }

        /// <summary>
        /// Removes a day from the collection.
        /// </summary>
        /// <returns>
        /// true if item was successfully removed from the collection; otherwise,
        /// false. This method also returns false 
        /// if item is not found in the original collection.
        /// </returns>
        /// <param name="item">The day to remove from the collection, ignored if null.</param>
        public bool Remove(SingleDayReadings item)
        {
            if (item == null)
                return false;
            lock (_sync)
            {
                if (_days.ContainsKey(item.Day))
                    return (_days.Remove(item.Day));
            }
            return false;
        }

        /// <summary>
        /// Removes a reading from the collection.
        /// </summary>
        /// <returns>
        /// true if item was successfully removed from the collection; otherwise,
        /// false. This method also returns false 
        /// if item is not found in the original collection.
        /// </returns>
        /// <param name="reading">The reading to remove from the collection, ignored if null.</param>
        public bool Remove(SingleReading reading)
        {
            if (reading == null)
                return false;
            lock (_sync)
            {
                if (_days.ContainsKey(reading.Timestamp.Date))
                {
                    for (int j = 0; j < _days[reading.Timestamp.Date].Count; j++)
                    {
                        if (_days[reading.Timestamp.Date][j].Timestamp == reading.Timestamp)
                        {
                            _days[reading.Timestamp.Date].Remove(_days[reading.Timestamp.Date][j]);
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Gets the number of days in collection.
        /// </summary>
        /// <returns>
        /// The number of days in the collection. 
        /// </returns>
        public int Count
        {
            get { return _days.Count; }
        }

        /// <summary>
        /// Gets a value indicating whether the collection is read-only.
        /// </summary>
        /// <returns>
        /// true if the collection is read-only; otherwise, false.
        /// This property always returns false.
        /// </returns>
        public bool IsReadOnly
        {
            get { return false; }
        }

        /// <summary>Gets a particular day from the collection.</summary>
        /// <param name="index">Index of the day.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when index is out of range [0..Count-1].</exception>
        public SingleDayReadings this[int index]
        {
            get
            {
                lock (_sync)
                {
                    if (index < Count && index > -1)
                    {
                        var result = _days.ElementAt(index);
                        return result.Value;
                    }
                }
                throw new ArgumentOutOfRangeException();
            }
        }


        #endregion

        /// <summary>Gets a value by day</summary>
        /// <param name="day">The day.</param>
        /// <exception cref="ArgumentOutOfRangeException">Thrown when day is not present
        /// in the collection</exception>
        public SingleDayReadings this[DateTime day]
        {
            get
            {
                if (_days.ContainsKey(day))
                    return (_days[day]);
                else
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Merges an other collection into this collection.
        /// </summary>
        /// <param name="other">The other collection.</param>
        /// <exception cref="ArgumentNullException">The other collection is null.</exception>
        public void Merge(ReadingsCollection other)
        {
            if (other == null)
                throw new ArgumentNullException("other");

            foreach (var r in other._days.Values)
                Add(r);
        }

        /// <summary>
        /// Gets the minimum date of readings
        /// </summary>
        /// <value>The minimum date.</value>
        public DateTime MinDate
        {
            get { return ((IEnumerable<SingleDayReadings>)this).Min(sd => sd.Day); }
        }

        /// <summary>
        /// Gets the maximum reading in all readings.
        /// </summary>
        public decimal MaxReading
        {
            get { return ((IEnumerable<SingleReading>)this).Max(sd => sd.Value); }
        }

        /// <summary>
        /// Gets the maximum date of readings.
        /// </summary>
        /// <value>The maximum date.</value>
        public DateTime MaxDate
        {
            get { return ((IEnumerable<SingleDayReadings>)this).Max(sd => sd.Day); }
        }
    }
}
