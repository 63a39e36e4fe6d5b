/*
 * Holds every reading of one patient in memory and answers most repository queries with LINQ over
 * that cached list instead of the database. The cache is filled through a stateless NHibernate
 * session filtered on the patient id given to the constructor. Write operations (append, remove by
 * visit and device) go to the database through a fresh stateless session and then call
 * ReloadReadings, so later queries see the change only after that reload. The patientId arguments
 * of the query methods are not used for filtering: results always come from the patient fixed at
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Extensions;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Repositories.Readings
{
    /// <summary>
    /// Visits are matched through each reading's Comment.Id throughout, so a visit id and a comment
    /// id are compared directly.
    /// </summary>
    public class NetworkReadingsRepository : BaseReadingsRepository, IReadingsRepository
    {
        /// <summary>
        /// Snapshot of the patient's readings, replaced as a whole by ReloadReadings; every
        /// in-memory query reads from it.
        /// </summary>
        private IEnumerable<SingleReading> _readings;
        /// <summary>
        /// Fixed for the repository's lifetime; it scopes both the cache and the rows inserted by
        /// AppendReadings.
        /// </summary>
        private readonly Guid _patientId;

        public NetworkReadingsRepository(Guid patientId, INHibernateFactory sessionFactory) : base(sessionFactory)
        {
            _patientId = patientId;
            // Loading here means the cache is populated before any query method can run.
            ReloadReadings();
        }

        public void ReloadReadings()
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // List materializes the rows before the using block disposes the session, so the
                // cached list stays usable afterwards.
                _readings = session.CreateCriteria(typeof (SingleReading)).Add(Restrictions.Eq("PatientId", _patientId)).List<SingleReading>();
            }
        }

        public ReadingsCollection Load(Guid patientId, int offset, int count)
        {
            throw new NotImplementedException();
        }

        public ReadingsCollection Load(Guid patientId, DateTime from, DateTime to)
        {
            // Every mark and device switch is on and no visit filter is applied, so only the date
            // range narrows the result.
            return Load(patientId, from, to, true, true, true, true, true, true, true, true, true);
        }

        public ReadingsCollection Load(Guid patientId, DateTime @from, DateTime to, bool afterMeal,
            bool beforeMeal, bool logbook, bool noMark, bool fasting, bool showCTS, bool showCL, bool showCP, bool showOnyx, IList<Guid> visits)
        {
            var result = _readings.AsQueryable();
            var flagList = GetFlags(afterMeal, beforeMeal, logbook, noMark, fasting);

            // A reading passes if any enabled device matches its serial prefix; a null serial
            // counts as ContourTS, and showOnyx admits both Onyx and OnyxH prefixes. With every
            // show flag false, nothing passes.
            result = result.Where(r => (showCL && r.DeviceSN != null && r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourLink))) ||
                                       (showCP && r.DeviceSN != null && r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourPlus))) ||
                                       (showCTS && (r.DeviceSN == null || r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourTS)))) ||
                                       (showOnyx && r.DeviceSN != null && r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.Onyx))) ||
                                       (showOnyx && r.DeviceSN != null && r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.OnyxH))));

            // Matches the whole Flags value exactly rather than with HasFlag, so a reading
            // carrying combined flags passes only if that exact combination is in the list.
            result = result.Where(r => flagList.Contains(r.Flags));
            // Widens both ends to whole days: a from of day D at 15:00 becomes D 00:00:00 and a to
            // of day E at 08:00 becomes E 23:59:59, both inclusive.
            result = result.Where(r => r.Timestamp >= from.Date && r.Timestamp <= to.Date.AddDays(1).AddSeconds(-1));

            if (visits != null)
            {
                // A null list skips the visit filter, while an empty list removes every reading.
                result = result.Where(r => visits.Contains(r.Comment.Id));
            }

            // No ordering is applied here, so readings are added in the order of the cached list.
            var collection = new ReadingsCollection();
            foreach (var reading in result.ToList())
            {
                collection.Add(reading);
            }

            return collection;
        }

        public ReadingsCollection Load(Guid patientId, DateTime from, DateTime to, bool afterMeal, bool beforeMeal, bool logbook, bool noMark, bool fasting, bool showCTS, bool showCL, bool showCP, bool showOnyx)
        {
            return Load(patientId, from, to, afterMeal, beforeMeal, logbook, noMark, fasting, showCTS, showCL, showCP, showOnyx, null);
        }

        public ReadingsCollection Load(Guid patientId, int? revision)
        {
            var result = new ReadingsCollection();
            var readings = _readings.AsQueryable();

            // A null revision selects only readings whose Revision is null, not all readings.
            if (revision != null)
                readings = readings.Where(r => r.Revision == revision);
            else
                readings = readings.Where(r => r.Revision == null);

            // Newest first, before copying into the collection.
            readings = readings.OrderByDescending(r => r.Timestamp);

            foreach (var reading in readings.ToList()) result.Add(reading);
            return result;
        }

        public ReadingsCollection Load(IList<Guid> visitIds, Guid patientId)
        {
            var result = new ReadingsCollection();
            var readings = _readings.AsQueryable();

            readings = readings.Where(r => visitIds.Contains(r.Comment.Id));

            readings = readings.OrderByDescending(r => r.Timestamp);

            foreach (var reading in readings.ToList())
                result.Add(reading);

            return result;
        }

        public bool HasNext(Guid patientId, DateTime timestamp)
        {
            throw new NotImplementedException();
        }

        public bool HasReadings(Guid patientId, IList<Guid> visitsIds)
        {
            var query = _readings.AsQueryable();
            if (visitsIds != null)
                query = query.Where(r => visitsIds.Contains(r.Comment.Id));
            // Counts distinct reading ids; with a null visit list any cached reading makes this
            // true.
            return query.Select(r => r.Id).Distinct().Count() > 0;
        }

        public void ClearReadings(Guid patientId)
        {
            throw new NotImplementedException();
        }

        public void AppendReadings(Guid patientId, ReadingsCollection readings)
        {
            try
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                using (var t = session.BeginTransaction())
                {
                    // All inserts and updates share one transaction, which is committed only after
                    // the whole collection has been processed.
                    AppendReadings(patientId, readings, session);

                    t.Commit();
                }
                // Runs only after a successful commit, so the cache reflects the new and updated
                // rows.
                ReloadReadings();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Leaves committing and reloading the cache to the caller that owns the session; each
        /// incoming reading costs one lookup query.
        /// </summary>
        public void AppendReadings(Guid patientId, ReadingsCollection readings,IStatelessSession session)
        {
            foreach (var reading in (IEnumerable<SingleReading>)readings)
            {
                var isDublicate = false;
                // A duplicate is any stored row of this patient with exactly the same timestamp.
                var dublicates = session.CreateCriteria(typeof (SingleReading)).Add(Restrictions.Eq("PatientId", patientId))
                    .Add(Restrictions.Eq("Timestamp", reading.Timestamp)).List<SingleReading>();

                if (dublicates != null && dublicates.Count != 0) isDublicate = true;

                if (!isDublicate)
                {
                    // The incoming object is stamped with the patient id before insert,
                    // overwriting whatever it carried.
                    reading.PatientId = patientId;             
                    session.Insert(reading);             
                }
                else
                {
                    // Every row sharing the timestamp is overwritten with the incoming Flags,
                    // Revision and Value; its other fields are kept.
                    foreach (var dublicate in dublicates)
                    {
                        dublicate.Flags = reading.Flags;
                        dublicate.Revision = reading.Revision;
                        dublicate.Value = reading.Value;
                        session.Update(dublicate);
                    }
                }
            }
        }

        public int? GetLatestLocalRevision(Guid patientId)
        {
            throw new NotImplementedException();
        }

        public DateTime GetMinDateForHundretResults(Guid patientId, bool afterMeal, bool beforeMeal, bool logbook, bool noMark, bool fasting, bool showCTS, bool showCL, bool showCP)
        {
            return GetMinDateForHundretResults(patientId, afterMeal, beforeMeal, logbook, noMark, fasting, showCTS, showCL, showCP, null);
        }

        public DateTime GetMinDateForHundretResults(Guid patientId, bool afterMeal, bool beforeMeal, bool logbook, bool noMark, bool fasting, bool showCTS, bool showCL, bool showCP, IList<Guid> visitsIds)
        {
            var result = new ReadingsCollection();
            var readings = _readings.AsQueryable();
            // The flag list from the base class is later matched exactly against each reading's
            // Flags, as in Load.
            var flagList = GetFlags(afterMeal, beforeMeal, logbook, noMark, fasting);

            // Only the three Contour types are considered here, a null serial counts as ContourTS,
            // and when none of the three switches is on no device filter is applied at all, unlike
            // Load where that case yields nothing.
            if (showCL & showCTS & showCP)
                readings = readings.Where(r => r.DeviceSN == null || r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourTS)) || r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourLink)) || r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourPlus)));
            else if (showCL & showCTS)
                readings = readings.Where(r => r.DeviceSN == null || r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourTS)) || r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourLink)));
            else if (showCL & showCP)
                readings = readings.Where(r => r.DeviceSN != null && (r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourLink)) || r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourPlus))));
            else if (showCTS & showCP)
                readings = readings.Where(r => r.DeviceSN == null || r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourTS)) || r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourPlus)));
            else if (showCTS)
                readings = readings.Where(r => r.DeviceSN == null || r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourTS)));
            else if (showCL)
                readings = readings.Where(r => r.DeviceSN != null && r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourLink)));
            else if (showCP)
                readings = readings.Where(r => r.DeviceSN != null && r.DeviceSN.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourPlus)));

            readings = readings.Where(r => flagList.Contains(r.Flags));
            if (visitsIds != null)
            {
                readings = readings.Where(r => visitsIds.Contains(r.Comment.Id));
            }
            // Keeps the 100 newest matching readings; the minimum date of that set is then the
            // start of a window holding at most 100 results. With 250 matches it is the 100th
            // newest, with 40 it is the oldest of the 40.
            readings = readings.OrderByDescending(r => r.Timestamp).Take(100);

            foreach (var reading in readings.ToList()) result.Add(reading);

            // With no matching readings the window falls back to one month before the current
            // local time.
            return result.Count != 0 ? result.MinDate : DateTime.Now.AddMonths(-1);
        }

        public void RemoveReadingsByVisitAndDevice(Guid visitId, string deviceSn)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // An HQL bulk delete that bypasses the cache and is limited only by visit and
                // serial, not by this repository's patient; the reload afterwards drops the
                // deleted rows from memory.
                var q = session.CreateQuery(@"DELETE FROM SingleReading as sr WHERE sr.Comment.Id = :commentId AND sr.DeviceSN = :deviceSn");
                q.SetParameter("commentId", visitId);
                q.SetParameter("deviceSn", deviceSn);
                q.ExecuteUpdate();
            }
            ReloadReadings();
        }

        public int Count
        {
            // Counts distinct reading ids in the cache.
            get { return _readings.Select(r => r.Id).Distinct().Count(); }
        }

        public bool HasAfterMeal(Guid patientId)
        {
            // HasFlag here accepts readings that carry PostMeal together with other flags.
            return _readings.Any(r => r.Flags.HasFlag(SingleReadingFlags.PostMeal));
        }

        public bool HasBeforeMeal(Guid patientId)
        {
            return _readings.Any(r => r.Flags.HasFlag(SingleReadingFlags.PreMeal));
        }

        public bool HasNoMark(Guid patientId)
        {
            // Exact comparison: only readings with no flag at all count as unmarked.
            return _readings.Any(r => r.Flags == SingleReadingFlags.None);
        }

        public bool HasLogbook(Guid patientId)
        {
            return _readings.Any(r => r.Flags.HasFlag(SingleReadingFlags.Logbook));
        }

        public bool HasFasting(Guid patientId)
        {
            return _readings.Any(r => r.Flags.HasFlag(SingleReadingFlags.Fasting));
        }

        public bool HasContourLink(Guid patientId)
        {
            // These device checks use GlucometerType, whereas the Load filters use serial number
            // prefixes.
            return _readings.Any(r => r.GlucometerType == DeviceType.ContourLink);
        }

        public bool HasContourTS(Guid patientId)
        {
            return _readings.Any(r => r.GlucometerType == DeviceType.ContourTS);
        }

        public bool HasContourPlus(Guid patientId)
        {
            return _readings.Any(r => r.GlucometerType == DeviceType.ContourPlus);
        }

        public bool HasOnyx(Guid patientId)
        {
            return _readings.Any(r => r.GlucometerType == DeviceType.Onyx || r.GlucometerType == DeviceType.OnyxH);
        }

        public FlagsAvailability GetFlagsAvailability(Guid patientId)
        {
            // Each property is computed by its own pass over the cached readings.
            return new FlagsAvailability()
            {
                HasAfterMeal = HasAfterMeal(patientId),
                HasBeforeMeal = HasBeforeMeal(patientId),
                HasLogbook = this.HasLogbook(patientId),
                HasFasting = this.HasFasting(patientId),
                HasContourLink = this.HasContourLink(patientId),
                HasContourPlus = this.HasContourPlus(patientId),
                HasContourTs = this.HasContourTS(patientId),
                HasOnyx = this.HasOnyx(patientId),
                HasNoMark = this.HasNoMark(patientId)
            };
        }

        public IList<object[]> FindUniqueDeviceSnByVisit(Guid visitId)
        {
            // Distinct works on the anonymous type's value equality, so each serial and device
            // revision pair appears once, returned as a two-element array of serial then revision.
            return _readings.Where(r => r.Comment.Id == visitId).Select(r => new { r.DeviceSN, r.DeviceRevision }).Distinct()
                .Select(d => new object[] { d.DeviceSN, d.DeviceRevision }).ToList();
        }

        public IList<object[]> FindUniqueDeviceSnByPatient(Guid patientId)
        {
            return _readings.Select(r => new { r.DeviceSN, r.DeviceRevision }).Distinct()
                .Select(d => new object[] { d.DeviceSN, d.DeviceRevision }).ToList();
        }

        public DateTime GetMaxReadingDate(Guid visitId, string deviceSn)
        {
            // Returns the full timestamp; with no matching reading, Max over a non-nullable
            // DateTime throws InvalidOperationException.
            return _readings.Where(r => r.DeviceSN == deviceSn && r.Comment.Id == visitId).Max(r => r.Timestamp);
        }

        public DateTime GetMinReadingDate(Guid visitId, string deviceSn)
        {
            return _readings.Where(r => r.DeviceSN == deviceSn && r.Comment.Id == visitId).Min(r => r.Timestamp);
        }

        public DateTime GetMaxReadingDateByPatient(Guid patientId, string deviceSn)
        {
            // Only the date part is returned, unlike the visit-scoped variants, and an unknown
            // serial makes Max throw.
            return _readings.Where(r => r.DeviceSN == deviceSn).Max(s => s.Timestamp.Date);
        }

        public DateTime GetMinReadingDateByPatient(Guid patientId, string deviceSn)
        {
            return _readings.Where(r => r.DeviceSN == deviceSn).Min(s => s.Timestamp.Date);
        }
        
        public int CountReadings(Guid visitId, string deviceSn)
        {
            // Counts distinct reading ids for one visit and serial.
            return _readings.Where(r => r.DeviceSN == deviceSn && r.Comment.Id == visitId).Select(r => r.Id).Distinct().Count();
        }

        public int CountReadingsByPatient(Guid patientId, string deviceSn)
        {
            return _readings.Where(r => r.DeviceSN == deviceSn).Select(r => r.Id).Distinct().Count();
        }

        public int CountUniqueComments(Guid patientId, string deviceSn)
        {
            // Counts how many different comments, that is visits, the serial's readings belong to.
            return _readings.Where(r => r.DeviceSN == deviceSn).Select(r => r.Comment.Id).Distinct().Count();
        }

        public int CountAll()
        {
            throw new NotImplementedException();
        }

        public DateTime? GetMinReadingDateByVisit(IList<Guid> visits)
        {
            // The emptiness check lets an unmatched visit list yield null instead of letting Min
            // throw on an empty sequence.
            if (_readings.Where(r => visits.Contains(r.Comment.Id)).Count() == 0) return null;

            return _readings.Where(r => visits.Contains(r.Comment.Id)).Min(s => s.Timestamp.Date);
        }

        public DateTime? GetMaxReadingDateByVisit(IList<Guid> visits)
        {
            // Same guard as the minimum: null when no reading belongs to the listed visits.
            if (_readings.Where(r => visits.Contains(r.Comment.Id)).Count() == 0) return null;

            return _readings.Where(r => visits.Contains(r.Comment.Id)).Max(s => s.Timestamp.Date);
        }

        public DateTime? GetMinReadingDateByPatient(Guid patientId)
        {
            // Null signals that the patient has no readings at all.
            if (_readings.Count() == 0) return null;

            return _readings.Min(s => s.Timestamp.Date);
        }

        public DateTime? GetMaxReadingDateByPatient(Guid patientId)
        {
            if (_readings.Count() == 0) return null;

            return _readings.Max(s => s.Timestamp.Date);
        }
        
        public Dictionary<DateTime, decimal> GetReadingsSummaryByPatient(Guid patientId)
        {
            // With no readings a new empty dictionary is returned.
            if (_readings.Count() > 0)
            {
                // Groups by calendar day and averages Value: readings of 5.0 and 7.0 on the same
                // day give that day an entry of 6.0.
                return _readings.GroupBy(r => r.Timestamp.Date).ToDictionary(r => r.Key, r => r.Average(ri => ri.Value));
            }
            else return new Dictionary<DateTime, decimal>();
        }
    }
}
