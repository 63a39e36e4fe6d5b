/*
 * Provides NHibernate data access for SingleReading rows, filtered by patient, visit comment,
 * meal-mark flags, meter serial-number prefix and time span. Each public member except the
 * AppendReadings overload that takes a session opens its own stateless session, runs its queries
 * and disposes the session before returning. Calls share no state beyond the session factory held
 * by the base class. The filtered Load overloads and GetMinDateForHundretResults build one
 * criteria step by step: patient, then the flag list from the base helpers, then the device
 * disjunction from AddDevices, then optional time and visit restrictions. Writes go through the
 * bulk HQL deletes and through AppendReadings, which upserts by patient and timestamp either in
 * its own transaction or in one supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using Almevo.DiabetesCare.DomainModel.Repositories.Readings;

namespace Almevo.DiabetesCare.Commons.Repositories.Embeded
{
    /// <summary>
    /// Holds no fields of its own; every query goes through the session factory passed to the base
    /// constructor.
    /// </summary>
    public class StandardReadingsRepository : BaseReadingsRepository, IReadingsRepository
    {
        public StandardReadingsRepository(INHibernateFactory sessionFactory)
            : base(sessionFactory)
        {
        }

        /// <summary>
        /// Returns one page of a patient's readings, newest first. The first offset rows are
        /// skipped and at most count are returned, so offset 20 and count 10 yield the 21st to 30th
        /// newest readings. Paging depends on the descending Timestamp order set here.
        /// </summary>
        public ReadingsCollection Load(Guid patientId, int offset, int count)
        {
            var list = new ReadingsCollection();

            // A stateless session keeps no first-level cache, so each call reads fresh rows and
            // returns detached entities.
            using(var session = _sessionFactory.OpenStatelessSession())
            {
                ICriteria criteria = session.CreateCriteria<SingleReading>()
                    .Add(Restrictions.Eq("PatientId", patientId))
                    .AddOrder(Order.Desc("Timestamp"))
                    .SetFirstResult(offset)
                    .SetMaxResults(count);

                foreach (SingleReading reading in criteria.List<SingleReading>())
                    list.Add(reading);
                return list;
            }
        }

        /// <summary>
        /// A switch set to true includes readings with that meal mark or from that meter. A
        /// non-null visits list also restricts the result to readings attached to those comments;
        /// null applies no visit restriction.
        /// </summary>
        public ReadingsCollection Load(Guid patientId, DateTime from, DateTime to, 
            bool afterMeal, bool beforeMeal, bool logbook, bool noMark, bool fasting, 
            bool showCTS, bool showCL, bool showCP, bool showOnyx, IList<Guid> visits)
        {
            var list = new ReadingsCollection();

            using(var session = _sessionFactory.OpenStatelessSession())
            {
                ICriteria criteria = session.CreateCriteria<SingleReading>();

                criteria.Add(Restrictions.Eq("PatientId", patientId));

                // The enabled meal-mark switches are turned into a list whose size decides below
                // whether a flag restriction is needed at all.
                var flags = GetFlags(afterMeal, beforeMeal, logbook, noMark, fasting);

                AddDevices(criteria, showCTS, showCL, showCP, showOnyx);

                // When the list has exactly one entry per SingleReadingFlags value, no flag
                // restriction is added. Any other count adds AnyOfFlags over the list.
                if (flags.Count != Enum.GetValues(typeof(SingleReadingFlags)).Length)
                    criteria.Add(AnyOfFlags(flags));

                // The range is widened to whole calendar days. A from value of 15:30 becomes
                // midnight of that day, and a to value of 08:00 becomes 23:59:59 of its day, so
                // both end days are included.
                criteria.Add(
                    Restrictions.Between("Timestamp", @from.Date, to.Date.AddDays(1).AddSeconds(-1))
                );

                if (visits != null)
                {
                    // CreateAlias joins Comment, so only readings whose comment id is in visits
                    // are kept, and readings with no comment drop out.
                    criteria.CreateAlias("Comment", "c").Add(Restrictions.InG("c.Id", visits));
                }

                // This query sets no order, so readings are added in whatever order the database
                // returns them.
                foreach (SingleReading reading in criteria.List<SingleReading>())
                    list.Add(reading);
                return list;
            }
        }

        /// <summary>
        /// Restricts the readings to the meters shown; readings without a serial number count as ContourTS
        /// </summary>
        private static void AddDevices(ICriteria criteria, bool showCTS, bool showCL, bool showCP, bool showOnyx)
        {
            // With all four meters shown, no device restriction is added. This also keeps readings
            // whose serial number matches none of the four prefixes, which any narrower selection
            // would exclude.
            if (showCL && showCTS && showCP && showOnyx) return;

            // Each enabled meter contributes one OR branch, and a reading passes if its DeviceSN
            // matches any branch.
            var disjunction = Restrictions.Disjunction();

            // Onyx covers two serial prefixes, Onyx and OnyxH, combined in a single Or branch.
            if (showOnyx)
                disjunction.Add(
                    Restrictions.Or(
                        Restrictions.Like("DeviceSN", DeviceTypeHelper.ToSNPrefixWildcard(DeviceType.Onyx)),
                        Restrictions.Like("DeviceSN", DeviceTypeHelper.ToSNPrefixWildcard(DeviceType.OnyxH))
                ));

            if (showCL)
                disjunction.Add(Restrictions.Like("DeviceSN", DeviceTypeHelper.ToSNPrefixWildcard(DeviceType.ContourLink)));

            if (showCP)
                disjunction.Add(Restrictions.Like("DeviceSN", DeviceTypeHelper.ToSNPrefixWildcard(DeviceType.ContourPlus)));

            if (showCTS)
                disjunction.Add(Restrictions.Or(
                    Restrictions.Like("DeviceSN", DeviceTypeHelper.ToSNPrefixWildcard(DeviceType.ContourTS)), 
                    Restrictions.IsNull("DeviceSN")));

            criteria.Add(disjunction);
        }

        /// <summary>
        /// Loads all readings betwean two date inclusive
        /// </summary>
        public ReadingsCollection Load(Guid patientId, DateTime from, DateTime to)
        {
            // The nine true switches resolve to the overload without a visit list. The device
            // filter is skipped, and the flag filter is dropped only if GetFlags yields one entry
            // per SingleReadingFlags value.
            return Load(patientId, from, to, true, true, true, true, true, true, true, true, true);
        }

        /// <summary>
        /// Gets the minimum readings date for summary scope filter 
        /// </summary>
        public DateTime GetMinDateForHundretResults(Guid patientId, bool afterMeal, bool beforeMeal, bool logbook,
                                                       bool noMark, bool fasting, bool showCTS, bool showCL,
                                                       bool showCP)
        {
            // Passing null for the visit list means no visit restriction is applied.
            return GetMinDateForHundretResults(patientId, afterMeal, beforeMeal, logbook, noMark, fasting, showCTS, showCL, showCP, null);
        }

        /// <summary>
        /// Finds the oldest timestamp among the 100 newest readings that pass the flag, device and
        /// optional visit filters. The result bounds a summary scope, and no date range is applied
        /// to the query itself.
        /// </summary>
        public DateTime GetMinDateForHundretResults(Guid patientId, bool afterMeal, bool beforeMeal, bool logbook,
                                                    bool noMark, bool fasting, bool showCTS, bool showCL,
                                                    bool showCP, IList<Guid> visitsIds)
        {
            var list = new ReadingsCollection();

            using (var session = _sessionFactory.OpenStatelessSession())
            {
                ICriteria criteria = session.CreateCriteria<SingleReading>();

                criteria.Add(Restrictions.Eq("PatientId", patientId));

                List<object> flags = GetFlags(afterMeal, beforeMeal, logbook, noMark, fasting);

                // Unlike the Load overloads, AnyOfFlags is added here regardless of how many flags
                // are enabled.
                criteria.Add(AnyOfFlags(flags));

                // Onyx readings have no flag here and always count.
                AddDevices(criteria, showCTS, showCL, showCP, true);

                if (visitsIds != null)
                {
                    criteria.CreateAlias("Comment", "c").Add(Restrictions.InG("c.Id", visitsIds));
                }

                // Ordering newest first and taking rows 0 to 99 selects the 100 most recent
                // matching readings. A patient with 250 matches contributes only the latest 100.
                criteria.AddOrder(Order.Desc("Timestamp")).SetFirstResult(0).SetMaxResults(100);

                foreach (SingleReading reading in criteria.List<SingleReading>())
                    list.Add(reading);

                // An empty result falls back to one month before the current local time; otherwise
                // the earliest date of the loaded set is used.
                return list.Count != 0 ? list.MinDate : DateTime.Now.AddMonths(-1);
            }
        }

        /// <summary>
        /// Bulk-deletes the readings that belong to one visit comment and one meter serial number.
        /// It runs as a single HQL statement without loading entities and without an explicit
        /// transaction here.
        /// </summary>
        public void RemoveReadingsByVisitAndDevice(Guid commentId, string deviceSn)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                IQuery updateQuery;

                // A null serial must be matched with "is null" because "= null" matches no row in
                // SQL, so the two cases need different query texts.
                if (deviceSn == null)
                {
                    updateQuery = session.CreateQuery("DELETE FROM SingleReading as sr WHERE sr.Comment.Id = " +
                                                      ":commentId AND sr.DeviceSN is null");
                }
                else
                {
                    updateQuery = session.CreateQuery("DELETE FROM SingleReading as sr WHERE sr.Comment.Id = " +
                                                      ":commentId AND sr.DeviceSN = :deviceSn");

                    // deviceSn is bound only in this branch, because the null-serial query has no
                    // such parameter.
                    updateQuery.SetParameter("deviceSn", deviceSn);
                }
                
                updateQuery.SetParameter("commentId", commentId);
                // ExecuteUpdate returns the number of deleted rows, which is discarded here.
                updateQuery.ExecuteUpdate();
            }
        }

        /// <summary>
        /// Applies the same flag, device and day-range filters as the overload with visits, but no
        /// visit restriction. Load(patientId, from, to) delegates here.
        /// </summary>
        public ReadingsCollection Load(Guid patientId, DateTime from, DateTime to, bool afterMeal, bool beforeMeal,
            bool logbook, bool noMark, bool fasting, bool showCTS, bool showCL, bool showCP, bool showOnyx)
        {
            var list = new ReadingsCollection();

            using (var session = _sessionFactory.OpenStatelessSession())
            {
                ICriteria criteria = session.CreateCriteria<SingleReading>();

                criteria.Add(Restrictions.Eq("PatientId", patientId));

                var flags = GetFlags(afterMeal, beforeMeal, logbook, noMark, fasting);

                AddDevices(criteria, showCTS, showCL, showCP, showOnyx);

                // The flag restriction is added only when the enabled list does not cover every
                // SingleReadingFlags value, as in the visit overload.
                if (flags.Count != Enum.GetValues(typeof(SingleReadingFlags)).Length)
                    criteria.Add(AnyOfFlags(flags));

                // The range again runs from midnight of from to 23:59:59 of to, inclusive of both
                // days.
                criteria.Add(
                    Restrictions.Between("Timestamp", @from.Date, to.Date.AddDays(1).AddSeconds(-1))
                );

                foreach (SingleReading reading in criteria.List<SingleReading>())
                    list.Add(reading);
                return list;
            }
        }

        /// <summary>
        /// Loads a patient's readings tagged with one revision, newest first.
        /// </summary>
        public ReadingsCollection Load(Guid patientId, int? revision)
        {
            var list = new ReadingsCollection();

            using(var session = _sessionFactory.OpenStatelessSession())
            {
                ICriteria criteria = session.CreateCriteria<SingleReading>()
                    .Add(Restrictions.Eq("PatientId", patientId))
                    .Add(revision == null ? Restrictions.IsNull("Revision") : Restrictions.Eq("Revision", revision))
                    .AddOrder(Order.Desc("Timestamp"));
                foreach (SingleReading reading in criteria.List<SingleReading>())
                    list.Add(reading);
                return list;
            }
        }

        /// <summary>
        /// With a null visitIds list, all of the patient's readings are returned and no order is
        /// applied, because the Timestamp order is only added inside the visit branch.
        /// </summary>
        public ReadingsCollection Load(IList<Guid> visitIds, Guid patientId)
        {
            var list = new ReadingsCollection();

            using (var session = _sessionFactory.OpenStatelessSession())
            {
                ICriteria criteria =
                    session.CreateCriteria<SingleReading>().Add(Restrictions.Eq("PatientId", patientId));

                if (visitIds != null)
                {
                    // The inner join through the Comment alias drops readings without a comment
                    // whenever a visit list is given.
                    criteria.CreateAlias("Comment", "c").Add(Restrictions.InG("c.Id", visitIds)).AddOrder(Order.Desc("Timestamp"));
                }

                foreach (SingleReading reading in criteria.List<SingleReading>())
                    list.Add(reading);
                return list;
            }
        }

        /// <summary>
        /// Reports which meal marks and meter types occur among a patient's readings. It uses two
        /// distinct-value queries and then tests the values in memory, instead of running one count
        /// query per option.
        /// </summary>
        public FlagsAvailability GetFlagsAvailability(Guid patientId)
        {
            var availaibality = new FlagsAvailability();

            IList<string> snFlags;
            IList<SingleReadingFlags> readingFlags;

            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // The distinct DeviceSN values include a single null entry when some readings have
                // no serial number.
                snFlags = (from distinctSn in session.CreateCriteria<SingleReading>()
                                   .Add(Restrictions.Eq("PatientId", patientId))
                                   .SetProjection(Projections.Distinct(Projections.Property("DeviceSN"))).List<string>()
                           select distinctSn).ToList();

                // Each distinct Flags value may combine several marks, so the list has at most one
                // entry per combination that is actually stored.
                readingFlags = (from distinctFlag in session.CreateCriteria<SingleReading>()
                                   .Add(Restrictions.Eq("PatientId", patientId))
                                   .SetProjection(Projections.Distinct(Projections.Property("Flags"))).List<SingleReadingFlags>()
                                   select distinctFlag).ToList();

                // HasFlag also finds marks inside combined values; a stored value of PostMeal
                // combined with Logbook sets both HasAfterMeal and HasLogbook.
                availaibality.HasAfterMeal = readingFlags.Any(f => f.HasFlag(SingleReadingFlags.PostMeal));
                availaibality.HasLogbook = readingFlags.Any(f => f.HasFlag(SingleReadingFlags.Logbook));
                availaibality.HasBeforeMeal = readingFlags.Any(f => f.HasFlag(SingleReadingFlags.PreMeal));
                // None is tested with Contains because HasFlag(None) is true for every value, as
                // its bit mask is zero.
                availaibality.HasNoMark = readingFlags.Contains(SingleReadingFlags.None);
                availaibality.HasFasting = readingFlags.Any(f => f.HasFlag(SingleReadingFlags.Fasting));

                // StartsWith uses the plain prefix here, while the database queries use the
                // wildcard form of the same prefix with LIKE.
                availaibality.HasContourLink = snFlags.Any(sn =>
                    sn != null && sn.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourLink)));

                availaibality.HasContourPlus = snFlags.Any(sn =>
                        sn != null && sn.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourPlus)));

                // A null serial counts as ContourTS, matching the rule applied in AddDevices and
                // HasContourTS.
                availaibality.HasContourTs = snFlags.Any(sn =>
                        sn == null || sn.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.ContourTS)));

                // Onyx is reported when either the Onyx or the OnyxH prefix occurs.
                availaibality.HasOnyx = snFlags.Any(sn => 
                        sn != null && (sn.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.Onyx))
                                    || sn.StartsWith(DeviceTypeHelper.ToSNPrefix(DeviceType.OnyxH))));
            }
            return availaibality;
        }

        /// <summary>
        /// Counts readings whose Flags equal PostMeal exactly, so a reading whose flags combine
        /// PostMeal with another mark is not counted here. GetFlagsAvailability, by contrast, tests
        /// with HasFlag.
        /// </summary>
        public bool HasAfterMeal(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return
                    session.CreateCriteria<SingleReading>().Add(Restrictions.Eq("PatientId", patientId)).Add(
                        Restrictions.Eq("Flags", SingleReadingFlags.PostMeal)).SetProjection(
                        Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        public bool HasBeforeMeal(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return
                    session.CreateCriteria<SingleReading>().Add(Restrictions.Eq("PatientId", patientId)).Add(
                        Restrictions.Eq("Flags", SingleReadingFlags.PreMeal)).SetProjection(
                        Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        /// <summary>
        /// Matches only readings stored with exactly SingleReadingFlags.None.
        /// </summary>
        public bool HasNoMark(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return
                    session.CreateCriteria<SingleReading>().Add(Restrictions.Eq("PatientId", patientId)).Add(
                        Restrictions.Eq("Flags", SingleReadingFlags.None)).SetProjection(
                        Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        public bool HasLogbook(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return
                    session.CreateCriteria<SingleReading>()
                        .Add(Restrictions.Eq("PatientId", patientId))
                        .Add(Restrictions.Eq("Flags", SingleReadingFlags.Logbook))
                        .SetProjection(Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        public bool HasFasting(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return
                    session.CreateCriteria<SingleReading>().Add(Restrictions.Eq("PatientId", patientId))
                        .Add(Restrictions.Eq("Flags", SingleReadingFlags.Fasting))
                        .SetProjection(Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        /// <summary>
        /// The wildcard prefix turns LIKE into a starts-with test on the serial number.
        /// </summary>
        public bool HasContourLink(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return
                    session.CreateCriteria<SingleReading>()
                        .Add(Restrictions.Eq("PatientId", patientId))
                        .Add(Restrictions.Like("DeviceSN", DeviceTypeHelper.ToSNPrefixWildcard(DeviceType.ContourLink))).
                        SetProjection(Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        /// <summary>
        /// Readings with no serial number are counted as ContourTS as well.
        /// </summary>
        public bool HasContourTS(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return
                    session.CreateCriteria<SingleReading>()
                        .Add(Restrictions.Eq("PatientId", patientId))
                        .Add(
                            Restrictions.Or(
                                Restrictions.Like("DeviceSN", DeviceTypeHelper.ToSNPrefixWildcard(DeviceType.ContourTS)),
                                Restrictions.IsNull("DeviceSN")
                        ))
                        .SetProjection(Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        public bool HasContourPlus(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return
                    session.CreateCriteria<SingleReading>()
                        .Add(Restrictions.Eq("PatientId", patientId))
                        .Add(Restrictions.Like("DeviceSN", DeviceTypeHelper.ToSNPrefixWildcard(DeviceType.ContourPlus)))
                        .SetProjection(Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        /// <summary>
        /// True when any reading carries either Onyx serial prefix.
        /// </summary>
        public bool HasOnyx(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return
                    session.CreateCriteria<SingleReading>()
                        .Add(Restrictions.Eq("PatientId", patientId))
                        .Add(Restrictions.Or(
                             Restrictions.Like("DeviceSN", DeviceTypeHelper.ToSNPrefixWildcard(DeviceType.Onyx)),
                             Restrictions.Like("DeviceSN", DeviceTypeHelper.ToSNPrefixWildcard(DeviceType.OnyxH))))
                        .SetProjection(Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        /// <summary>
        /// Each returned row is an object array holding DeviceSN at index 0 and DeviceRevision at
        /// index 1. Distinct applies to the pair, so one serial seen with two revisions yields two
        /// rows.
        /// </summary>
        public IList<object[]> FindUniqueDeviceSnByVisit(Guid visitId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                var projections = Projections.ProjectionList();
                projections.Add(Projections.Property("DeviceSN"));
                projections.Add(Projections.Property("DeviceRevision"));

                return
                    session.CreateCriteria<SingleReading>().CreateAlias("Comment", "c")
                        .Add(Restrictions.Eq("c.Id", visitId))
                        .SetProjection(Projections.Distinct(projections)).List<object[]>();
            }
        }

        /// <summary>
        /// Same distinct serial and revision pairs as FindUniqueDeviceSnByVisit, taken over all of
        /// a patient's readings without joining Comment.
        /// </summary>
        public IList<object[]> FindUniqueDeviceSnByPatient(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                var projections = Projections.ProjectionList();
                projections.Add(Projections.Property("DeviceSN"));
                projections.Add(Projections.Property("DeviceRevision"));

                return
                    session.CreateCriteria<SingleReading>().Add(Restrictions.Eq("PatientId", patientId))
                        .SetProjection(Projections.Distinct(projections)).List<object[]>();
            }
        }

        /// <summary>
        /// Latest timestamp among one visit's readings from one meter. A null deviceSn selects the
        /// readings that have no serial number.
        /// </summary>
        public DateTime GetMaxReadingDate(Guid visitId, string deviceSn)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .Add(deviceSn != null ? Restrictions.Eq("DeviceSN", deviceSn) : Restrictions.IsNull("DeviceSN"))
                    .CreateAlias("Comment", "c")
                    .Add(Restrictions.Eq("c.Id", visitId))
                    .SetProjection(Projections.Max(Projections.Property("Timestamp"))).UniqueResult<DateTime>();
            }
        }

        /// <summary>
        /// Earliest-timestamp counterpart of GetMaxReadingDate, with the same null-serial rule.
        /// </summary>
        public DateTime GetMinReadingDate(Guid visitId, string deviceSn)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .Add(deviceSn != null ? Restrictions.Eq("DeviceSN", deviceSn) : Restrictions.IsNull("DeviceSN"))
                    .CreateAlias("Comment", "c")
                    .Add(Restrictions.Eq("c.Id", visitId))
                    .SetProjection(Projections.Min(Projections.Property("Timestamp"))).UniqueResult<DateTime>();
            }
        }

        /// <summary>
        /// Latest timestamp for one meter across all of a patient's readings, with no visit join.
        /// </summary>
        public DateTime GetMaxReadingDateByPatient(Guid patientId, string deviceSn)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .Add(deviceSn != null ? Restrictions.Eq("DeviceSN", deviceSn) : Restrictions.IsNull("DeviceSN"))
                    .Add(Restrictions.Eq("PatientId", patientId))
                    .SetProjection(Projections.Max(Projections.Property("Timestamp"))).UniqueResult<DateTime>();
            }
        }

        /// <summary>
        /// Earliest-timestamp counterpart of GetMaxReadingDateByPatient.
        /// </summary>
        public DateTime GetMinReadingDateByPatient(Guid patientId, string deviceSn)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .Add(deviceSn != null ? Restrictions.Eq("DeviceSN", deviceSn) : Restrictions.IsNull("DeviceSN"))
                    .Add(Restrictions.Eq("PatientId", patientId))
                    .SetProjection(Projections.Min(Projections.Property("Timestamp"))).UniqueResult<DateTime>();
            }
        }

        /// <summary>
        /// SQL MIN over no rows yields null, which the nullable return type passes on when none of
        /// the visits has readings.
        /// </summary>
        public DateTime? GetMinReadingDateByVisit(IList<Guid> visits)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .CreateAlias("Comment", "c")
                    .Add(Restrictions.InG("c.Id", visits))
                    .SetProjection(Projections.Min(Projections.Property("Timestamp"))).UniqueResult<DateTime?>();
            }
        }

        /// <summary>
        /// Returns null in the same way as GetMinReadingDateByVisit when the visits have no
        /// readings.
        /// </summary>
        public DateTime? GetMaxReadingDateByVisit(IList<Guid> visits)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .CreateAlias("Comment", "c")
                    .Add(Restrictions.InG("c.Id", visits))
                    .SetProjection(Projections.Max(Projections.Property("Timestamp"))).UniqueResult<DateTime?>();
            }
        }

        /// <summary>
        /// Null when the patient has no readings, for the same reason as the visit variant.
        /// </summary>
        public DateTime? GetMinReadingDateByPatient(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .Add(Restrictions.Eq("PatientId", patientId))
                    .SetProjection(Projections.Min(Projections.Property("Timestamp"))).UniqueResult<DateTime?>();
            }
        }

        public DateTime? GetMaxReadingDateByPatient(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .Add(Restrictions.Eq("PatientId", patientId))
                    .SetProjection(Projections.Max(Projections.Property("Timestamp"))).UniqueResult<DateTime?>();
            }
        }

        /// <summary>
        /// Counts one visit's readings from one meter, where a null deviceSn counts serial-less
        /// readings.
        /// </summary>
        public int CountReadings(Guid visitId, string deviceSn)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .Add(deviceSn != null ? Restrictions.Eq("DeviceSN", deviceSn) : Restrictions.IsNull("DeviceSN"))
                    .CreateAlias("Comment", "c")
                    .Add(Restrictions.Eq("c.Id", visitId))
                    .SetProjection(Projections.Count(Projections.Property("Id"))).UniqueResult<int>();
            }
        }

        /// <summary>
        /// Counts a patient's readings from one meter across all visits.
        /// </summary>
        public int CountReadingsByPatient(Guid patientId, string deviceSn)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .Add(deviceSn != null ? Restrictions.Eq("DeviceSN", deviceSn) : Restrictions.IsNull("DeviceSN"))
                    .Add(Restrictions.Eq("PatientId", patientId))
                    .SetProjection(Projections.Count(Projections.Property("Id"))).UniqueResult<int>();
            }
        }

        /// <summary>
        /// The distinct comment ids are fetched as a list and counted in memory. Because the alias
        /// is an inner join, readings without a comment add nothing to the count.
        /// </summary>
        public int CountUniqueComments(Guid patientId, string deviceSn)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>().Add(deviceSn != null ? Restrictions.Eq("DeviceSN", deviceSn) : Restrictions.IsNull("DeviceSN"))
                    .Add(Restrictions.Eq("PatientId",patientId))
                    .CreateAlias("Comment", "c")
                    .SetProjection(Projections.Distinct(Projections.Property("c.Id"))).List<Guid>().Count;
            }
        }

        /// <summary>
        /// Counts every reading of every patient; the Count property runs the same query.
        /// </summary>
        public int CountAll()
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>().SetProjection(Projections.Count("Id")).UniqueResult<int>();
            }
        }

        /// <summary>
        /// True only for readings strictly later than timestamp, so a reading at exactly that
        /// instant does not count.
        /// </summary>
        public bool HasNext(Guid patientId, DateTime timestamp)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<SingleReading>()
                    .Add(Restrictions.Eq("PatientId", patientId))
                    .Add(Restrictions.Gt("Timestamp", timestamp))
                    .SetProjection(Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        /// <summary>
        /// Deletes all of a patient's readings in one bulk HQL statement.
        /// </summary>
        public void ClearReadings(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            using (ITransaction tx = session.BeginTransaction())
            {
                session.CreateQuery("DELETE FROM SingleReading as sr WHERE sr.PatientId = :patientId")
                    .SetParameter("patientId", patientId)
                    .ExecuteUpdate();
                // Disposing a transaction that was never committed rolls it back, so a failed
                // delete leaves the rows in place.
                tx.Commit();
            }
        }

        public bool HasReadings(Guid patientId, IList<Guid> visitsIds)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                var criteria = session.CreateCriteria<SingleReading>().Add(Restrictions.Eq("PatientId", patientId));

                if (visitsIds != null)
                {
                    criteria.CreateAlias("Comment", "c").Add(Restrictions.InG("c.Id", visitsIds));
                }

                return
                    criteria.SetProjection(Projections.Count("Id")).UniqueResult<int>() > 0;
            }
        }

        /// <summary>
        /// Wraps the session overload in a new stateless session and transaction, so the whole
        /// batch is committed together or not at all.
        /// </summary>
        public void AppendReadings(Guid patientId, ReadingsCollection readings)
        {
            try
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                using (ITransaction tx = session.BeginTransaction())
                {
                    AppendReadings(patientId,readings,session);
                    // Commit happens only after every reading has been inserted or updated.
                    tx.Commit();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Upserts readings for a patient inside the caller's session and transaction; the caller
        /// owns commit and disposal.
        /// </summary>
        public void AppendReadings(Guid patientId, ReadingsCollection readings, IStatelessSession session)
        {
            foreach (SingleReading r in (IEnumerable<SingleReading>)readings)
            {
                bool exist = false;

                // An existing reading is identified by patient and exact Timestamp only, so a new
                // reading that differs from a stored one by any fraction of time is inserted as a
                // separate row.
                IList<SingleReading> dbReadings = session.CreateCriteria<SingleReading>()
                        .Add(Restrictions.Eq("PatientId", patientId))
                        .Add(Restrictions.Eq("Timestamp", r.Timestamp))
                        .List<SingleReading>();

                // More than one stored row can share the timestamp, and every one of them is
                // updated below.
                if (dbReadings != null && dbReadings.Count != 0) exist = true;

                if (!exist)
                {
                    // PatientId is set on the incoming object before the insert, so the passed-in
                    // reading is changed as a side effect.
                    r.PatientId = patientId;
                    // A stateless session writes immediately, so a later reading in the same batch
                    // with the same timestamp finds this row and updates it instead of inserting
                    // again.
                    session.Insert(r);
                }
                else
                {
                    foreach (var reading in dbReadings)
                    {
                        // Only Flags, Revision and Value are copied; fields such as DeviceSN and
                        // Comment keep their stored values.
                        reading.Flags = r.Flags;
                        reading.Revision = r.Revision;
                        reading.Value = r.Value;
                        session.Update(reading);
                    }
                }
            }
        }

        /// <summary>
        /// Reads the patient's single PatientLatestRevision row, or null when none exists.
        /// UniqueResult throws if more than one row matches.
        /// </summary>
        public int? GetLatestLocalRevision(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                var latestRevision =
                    session.CreateCriteria<PatientLatestRevision>().Add(Restrictions.Eq("PatientId", patientId)).
                        UniqueResult<PatientLatestRevision>();
                return latestRevision != null ? latestRevision.LatestRevision : (int?) null;
            }
        }

        /// <summary>
        /// returns pairs <date, reading> for current patient averaged by date
        /// </summary>
        public Dictionary<DateTime, decimal> GetReadingsSummaryByPatient(Guid patientId)
        {
            // All of the patient's readings are loaded into memory before grouping, so the cost
            // grows with the full reading history.
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                var readings = session.CreateCriteria<SingleReading>().Add(Restrictions.Eq("PatientId", patientId)).List<SingleReading>();

                // Readings are grouped by the date part of Timestamp, and each day maps to the
                // mean of its Values; readings of 100 and 140 on one day give 120. A patient with
                // no readings yields an empty dictionary.
                return
                    readings.GroupBy(r => r.Timestamp.Date).ToDictionary(r => r.Key, r => r.Average(ri => ri.Value)); 
            }   
        }

        /// <summary>
        /// Runs the same count over all readings as CountAll each time it is read; nothing is
        /// cached.
        /// </summary>
        public int Count
        {
            get
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                {
                    return session.CreateCriteria<SingleReading>().SetProjection(Projections.Count("Id")).UniqueResult<int>();
                }
            }
        }
    }
}
