/*
 * Keeps the day intervals a patient's day is split into, with rows whose PatientId is Guid.Empty
 * acting as the global default set. Reading a patient with no rows of their own falls back to
 * copies of the global set, stamped with the patient's id but not saved. Reading the global set
 * when the table has none first writes four built-in intervals covering 0–6, 6–12, 12–18 and 18–24
 * hours. Writes replace a patient's whole set: all old rows go, then the new ones are inserted. An
 * instance-level lock serializes these reads and writes; it is re-entrant, so the nested calls
 * from GetPatientIntervals into the global path do not block themselves.
 */
using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using Almevo.DiabetesCare.Globalization;
using NHibernate.Criterion;
using NHibernate;


namespace Almevo.DiabetesCare.Commons.Repositories.Embeded
{
    public class StandardPatientIntervalsRepository : BaseRepository, IPatientIntervalsRepository, ILocTechRes
    {
        /// <summary>
        /// One lock per repository instance; separate instances do not exclude each other.
        /// </summary>
        private readonly object _sync = new object();

        public StandardPatientIntervalsRepository(INHibernateFactory sessionFactory)
            : base(sessionFactory)
        {
        }

        /// <summary>
        /// Built-in set for four six-hour blocks; display names come from localized text keys at
        /// call time.
        /// </summary>
        private static PatientDayIntervals GetDefaultGlobalIntervals()
        {
            // Guid.Empty marks these rows as the global set.
            var globalIntervals = new PatientDayIntervals {PatientId = Guid.Empty};
            globalIntervals.Intervals = new List<DayInterval>
                {
                    new DayInterval
                        {
                            Name = LocalizedTechnicalTextsService.Loc("TxtAfternoon"),
                            Start = new TimeSpan(18, 0, 0),
                            End = new TimeSpan(24, 0, 0)
                        },
                    new DayInterval
                        {
                            Name = LocalizedTechnicalTextsService.Loc("TxtMidday4Periods"),
                            Start = new TimeSpan(12, 0, 0),
                            End = new TimeSpan(18, 0, 0)
                        },
                    new DayInterval
                        {
                            Name = LocalizedTechnicalTextsService.Loc("TxtMorning"),
                            Start = new TimeSpan(6, 0, 0),
                            End = new TimeSpan(12, 0, 0)
                        },
                    new DayInterval
                        {
                            Name = LocalizedTechnicalTextsService.Loc("TxtNight"),
                            Start = new TimeSpan(0, 0, 0),
                            End = new TimeSpan(6, 0, 0)
                        }
                };

            return globalIntervals;
        }

        public void SetPatientIntervals(PatientDayIntervals patientIntervals)
        {
            using(var session = _sessionFactory.OpenStatelessSession())
            using( var tx = session.BeginTransaction() )
            {
                lock (_sync)
                {
                    // A raw SQL delete removes every existing row of the patient in one statement
                    // before the new set is inserted, so the stored set is replaced, never merged.
                    var deletionQuery =
                        session.CreateSQLQuery("DELETE FROM DayInterval WHERE PatientId=:patientidguid").
                            SetGuid("patientidguid", patientIntervals.PatientId);

                    deletionQuery.ExecuteUpdate();

                    for (int i = 0; i < patientIntervals.Intervals.Count; i++)
                    {
                        // Each interval is stamped with the owner id before insert, so callers
                        // need not set it.
                        patientIntervals.Intervals[i].PatientId = patientIntervals.PatientId;
                        session.Insert(patientIntervals.Intervals[i]);
                    }
                    // The delete and the inserts commit together, so readers never see a
                    // half-replaced set.
                    tx.Commit();
                }
            }
        }

        /// <summary>
        /// Runs on the caller's session and does not commit; unlike SetPatientIntervals it does not
        /// stamp PatientId on the new intervals.
        /// </summary>
        public void SaveIntervals(IList<DayInterval> intervals, Guid patientId, IStatelessSession session)
        {
            lock(_sync)
            {
                IList<DayInterval> oldIntervals =
                        session.CreateCriteria<DayInterval>().Add(
                            Restrictions.Eq("PatientId", patientId)).List<DayInterval>();

                // Old rows are loaded and deleted one at a time instead of by a SQL statement.
                foreach (DayInterval patientDayInterval in oldIntervals)
                    session.Delete(patientDayInterval);

                foreach (DayInterval interval in intervals)
                {
                    session.Insert(interval);
                }
            }
        }

        public void SetGlobalIntervals(PatientDayIntervals patientIntervals)
        {
            if (patientIntervals == null)
                throw new ArgumentNullException("patientIntervals");

            // Forcing the id to Guid.Empty turns any interval set into the global one.
            patientIntervals.PatientId = Guid.Empty;
            SetPatientIntervals(patientIntervals);
        }

        public PatientDayIntervals GetPatientIntervals(Guid patientId)
        {
            using( var session = _sessionFactory.OpenStatelessSession() )
            {
                lock (_sync)
                {
                    IList<DayInterval> intervals =
                        session.CreateCriteria<DayInterval>().Add(
                            Restrictions.Eq("PatientId", patientId)).List<DayInterval>();

                    // A patient with at least one stored interval gets exactly those rows.
                    if (intervals != null && intervals.Count > 0)
                    {
                        return new PatientDayIntervals
                                   {
                                       PatientId = patientId,
                                       Intervals = intervals
                                   };
                    }

                    // Otherwise the global set is copied and stamped with the patient's id in
                    // memory only; nothing is written for the patient.
                    PatientDayIntervals result = GetGlobalIntervals();
                    result.PatientId = patientId;
                    for (int i = 0; i < result.Intervals.Count; i++ )
                        result.Intervals[i].PatientId = patientId;
                    return result;
                }
            }
        }

        public PatientDayIntervals GetGlobalIntervals()
        {
            using(var session = _sessionFactory.OpenStatelessSession())
            {
                IList<DayInterval> intervals =
                        session.CreateCriteria<DayInterval>().Add(
                            Restrictions.Eq("PatientId", Guid.Empty)).List<DayInterval>();

                // An empty global set is seeded with the built-in defaults and written at once.
                if( intervals != null && intervals.Count == 0 )
                    SetGlobalIntervals(GetDefaultGlobalIntervals());

                // Reading back through GetPatientIntervals with Guid.Empty returns the stored
                // global rows.
                return GetPatientIntervals(Guid.Empty);
            }
        }

        /// <summary>
        /// Counts interval rows of all patients together with the global rows.
        /// </summary>
        public int Count
        {
            get
            {
                using( var session = _sessionFactory.OpenStatelessSession() )
                    return session.CreateCriteria<DayInterval>().SetProjection(Projections.Count("Id")).UniqueResult<int>();
            }
        }

        public IList<DayInterval> FindAll()
        {
            using (var session = _sessionFactory.OpenStatelessSession())
                return session.CreateCriteria<DayInterval>().List<DayInterval>();
        }

        /// <summary>
        /// The global rows are always included, so callers can fall back to them for patients
        /// without their own set.
        /// </summary>
        public IList<DayInterval> Find(ICollection<Guid> patientsIds)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
                return session.CreateCriteria<DayInterval>()
                        .Add(Restrictions.Or(
                                Restrictions.Eq("PatientId", Guid.Empty),
                                Restrictions.InG("PatientId", patientsIds)))
                    .List<DayInterval>();
        }
    }
}
