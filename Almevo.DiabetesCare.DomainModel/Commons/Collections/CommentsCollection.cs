/*
 * Keeps patient comments in a sorted list keyed by their timestamp, and the descending date
 * comparer orders that list so the newest comment comes first. Each timestamp holds at most one
 * comment. Add settles a clash through the DuplicateAction setting, while Insert and the indexer
 * setter write straight to the sorted list. Positions used by the index members are positions in
 * that newest-first order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;

namespace Almevo.DiabetesCare.Commons.Collections
{
    /// <summary>
    /// Holds patient comments ordered by timestamp, newest first
    /// </summary>
    public class CommentsCollection : IList<PatientComment>
    {
        /// <summary>
        /// Merge is the default, so two comments with the same timestamp end up as one stored
        /// comment unless the caller changes DuplicateAction.
        /// </summary>
        private DuplicateEntryAction _duplicateAction = DuplicateEntryAction.Merge;
        private readonly SortedList<DateTime, PatientComment> _comments 
            = new SortedList<DateTime, PatientComment>(new DateDescendingComparer());

        #region IList<PatientComment> Members

        public IEnumerator<PatientComment> GetEnumerator()
        {
            return _comments.Values.GetEnumerator();
        }
        IEnumerator IEnumerable.GetEnumerator()
        {
            return _comments.Values.GetEnumerator();
        }

        /// <summary>
        /// This overriden method prevents from adding duplicate <see cref="PatientComment"/>s 
        /// concerning patient-doctor text interchange - in fact, the original add method will 
        /// throw an ArgumentException in case of duplicates. Among <see cref="DuplicateEntryAction"/>s, 
        /// duplicate entries with different bodies sometimes need to be merged, sometimes - to be left
        /// surviving by oldest/newest criteria. - <seealso cref="DuplicateEntryAction"/> 
        /// </summary>
        /// <param name="item">PatientComment instance to add</param>
        public void Add(PatientComment item)
        {
            if (item == null)
                return;
            // On a clash, any DuplicateAction value other than the two cases below keeps the
            // stored comment and drops the new one.
            if (_comments.ContainsKey(item.Timestamp))
                switch (_duplicateAction)
                {
                    case DuplicateEntryAction.ChooseNewer:
                        _comments[item.Timestamp] = item;
                        break;
                    case DuplicateEntryAction.Merge:
                        // Appends the new body to the stored comment object itself with no
                        // separator, so bodies "Ok" then "Done" give "OkDone".
                        _comments[item.Timestamp].CommentBody += item.CommentBody;
                        break;
                }                    
            else
                _comments.Add(item.Timestamp, item);
        }

        public void Clear()
        {
            _comments.Clear();
        }

        public bool Contains(PatientComment item)
        {
            // Matches by PatientComment's value equality, not by timestamp; the DateTime overload
            // below tests a timestamp instead.
            return _comments.ContainsValue(item);
        }
        public bool Contains(DateTime timestamp)
        {
            return _comments.ContainsKey(timestamp);
        }
        public void CopyTo(PatientComment[] array, int arrayIndex)
        {
            _comments.Values.CopyTo(array, arrayIndex);
        }
        public bool Remove(PatientComment item)
        {
            if (item != null) return _comments.Remove(item.Timestamp);
            else return false;
        }

        public int Count
        {
            get { return _comments.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public DuplicateEntryAction DuplicateAction
        {
            get { return _duplicateAction; }
            set { _duplicateAction = value; }
        }

        public int IndexOf(PatientComment item)
        {
            return _comments.IndexOfValue(item);
        }
        public void Insert(int index, PatientComment item)
        {
            // The index argument plays no part: the item lands where its timestamp sorts, and a
            // timestamp already present makes the sorted list throw ArgumentException.
            _comments.Add(item.Timestamp, item);
        }
        public void RemoveAt(int index)
        {
            _comments.RemoveAt(index);
        }
        public PatientComment this[int index]
        {
            get { return _comments.Values[index]; }
            set
            {
                // The removal runs first, so if another comment already holds the new timestamp,
                // the Add throws and the entry that was at index stays removed.
                _comments.RemoveAt(index);
                _comments.Add(value.Timestamp, value);
            }
        }

        #endregion

    }

    class DateDescendingComparer : IComparer<DateTime>
    {
        #region IComparer<DateTime> Members

        public int Compare(DateTime x, DateTime y)
        {
            // Reverses the natural order: for 10:00 and 09:00 it returns -1, so 10:00 sorts ahead
            // and the list reads newest first.
            if (x > y)
                return -1;
            else if (x < y)
                return 1;
            else return 0;
        }

        #endregion
    }
}
