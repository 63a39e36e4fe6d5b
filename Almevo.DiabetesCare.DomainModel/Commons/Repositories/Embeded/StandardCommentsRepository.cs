/*
 * Stores and queries patient comments (the visit entities) through NHibernate sessions opened from
 * the factory held by BaseRepository. Most operations open a short-lived stateless session, and
 * writes run in their own transaction, so changes become visible only at commit. Adding comments
 * goes through one overload that takes a caller's session. That lets PersistPatientComments insert
 * many comments, together with their readings, inside a single transaction. Query failures in the
 * list and delete methods are logged through the shared static logger and then rethrown unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using Almevo.DiabetesCare.Globalization;
using log4net;
using NHibernate;
using NHibernate.Criterion;

namespace Almevo.DiabetesCare.Commons.Repositories.Embeded
{
    public class StandardCommentsRepository : BaseRepository, ICommentsRepository
    {
        public StandardCommentsRepository(INHibernateFactory sessionFactory)
            : base(sessionFactory)
        {
        }

        /// <summary>
        /// Loads one comment by id in a fresh stateless session; no entity stays attached after
        /// return.
        /// </summary>
        public virtual PatientComment Get(Guid id)
        {
            using ( var session = _sessionFactory.OpenStatelessSession() )
                return session.Get<PatientComment>(id);
        }

        public virtual bool Edit(PatientComment patientComment)
        {
            using(var session = _sessionFactory.OpenStatelessSession())
            using (var tx = session.BeginTransaction())
            {
                // The update stamp is set in UTC before the update is issued, so it is saved in
                // the same statement.
                patientComment.UpdatedDate = DateTime.UtcNow;
                session.Update(patientComment); 
                tx.Commit();
                // Returns true whenever the commit succeeds; any failure surfaces as an exception
                // instead of false.
                return true;
            }
        }

        public CommentsCollection GetPatientComments(Guid patientId, int offset, int count)
        {
            // Paging rules: offset must be zero or more and count at least one, otherwise
            // ArgumentOutOfRangeException is thrown before any session opens.
            if (offset < 0)
                throw new ArgumentOutOfRangeException("offset");

            if (count < 1)
                throw new ArgumentOutOfRangeException("count");

            using (var session = _sessionFactory.OpenStatelessSession())
            using(var tx = session.BeginTransaction())
            {
                var comments = new CommentsCollection();

                // Sorting newest first makes the paging window count back from the latest comment.
                ICriteria criteria = session.CreateCriteria<PatientComment>()
                    .Add(Restrictions.Eq("PatientId", patientId))
                    .AddOrder(Order.Desc("Timestamp"));

                // With offset 20 and count 10 the query skips the 20 newest comments and returns
                // the 21st to 30th.
                criteria.SetFirstResult(offset);
                criteria.SetMaxResults(count);

                try
                {
                    foreach (PatientComment comment in criteria.List<PatientComment>()) comments.Add(comment);
                }
                catch (Exception e)
                {
                    // Only the message is logged; the rethrow keeps the original stack trace for
                    // callers.
                    _log.Error(e.Message);
                    throw;
                }

                // The transaction wraps a read only, so the commit writes nothing.
                tx.Commit();
                return comments;
            }
        }

        /// <summary>
        /// Retrieves a collection of patient comments and plot marks.
        /// </summary>
        /// <param name="patientId">A patient's identifier.</param>
        /// <param name="visitIds">Ids of visits comments of which need to be retrieved.</param>
        /// <returns>Empty <see cref="CommentsCollection"/> if there are no records for patient; 
        /// otherwise, a <see cref="CommentsCollection"/> containing patient comments and plotmarks.</returns>
        public CommentsCollection GetPatientComments(Guid patientId, IList<Guid> visitIds)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            using (var tx = session.BeginTransaction())
            {
                var comments = new CommentsCollection();

                ICriteria criteria = session.CreateCriteria<PatientComment>()
                    .Add(Restrictions.Eq("PatientId", patientId));
                // A null visitIds list applies no id filter and returns all of the patient's
                // comments.
                if (visitIds != null)
                {
                    // The ids are matched against the comment's own Id and combined with the
                    // patient filter, so ids belonging to other patients are never returned.
                    criteria.Add(Restrictions.InG("Id", visitIds));
                }
                    
                criteria.AddOrder(Order.Desc("Timestamp"));

                try
                {
                    foreach (PatientComment comment in criteria.List<PatientComment>()) comments.Add(comment);
                }
                catch (Exception e)
                {
                    _log.Error(e.Message);
                    throw;
                }
                tx.Commit();
                return comments;
            }
        }

        public void DeleteComments(Guid patientId)
        {
            using(var session = _sessionFactory.OpenStatelessSession())
            using (var tx = session.BeginTransaction())
            {

                ICriteria criteria = session.CreateCriteria<PatientComment>().Add(Restrictions.Eq("PatientId", patientId));

                try
                {
                    // Comments are loaded and then deleted one by one inside one transaction, so
                    // either all of the patient's comments go or, if the commit is not reached,
                    // none do.
                    foreach (PatientComment comment in criteria.List<PatientComment>()) session.Delete(comment);
                }
                catch (Exception e)
                {
                    _log.Error(e.Message);
                    throw;
                }
                tx.Commit();
            }
        }

        public void Delete(Guid visitId)
        {
            // Unlike the other methods this uses a full session, where Get returns an entity
            // attached to that session and Delete acts on it.
            using(var session = _sessionFactory.OpenSession())
            using (var tx = session.BeginTransaction())
            {
                var toDelete = session.Get<PatientComment>(visitId);
                if (toDelete != null)
                {
                    session.Delete(toDelete);
                    // When no comment has this id, the transaction is disposed without a commit
                    // and nothing changes.
                    tx.Commit();
                }
            }
        }

        public void AddPatientComment(Guid patientId, PatientComment comment)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            using (var tx = session.BeginTransaction())
            {
                AddPatientComment(patientId, comment, session);
                tx.Commit();
            }
        }

        /// <summary>
        /// Does not commit; the caller owns the session and its transaction.
        /// </summary>
        public void AddPatientComment(Guid patientId, PatientComment comment, IStatelessSession session)
        {
            // A comment without an id gets a new Guid; one that already has an id is treated as
            // updated and gets a UTC UpdatedDate stamp instead.
            if (comment.Id == Guid.Empty)
            {
                comment.Id = Guid.NewGuid();
            }
            else
            {
                comment.UpdatedDate = DateTime.UtcNow;
            }
            comment.PatientId = patientId;
            // Each attached reading is inserted before the comment row itself.
            foreach (SingleReading reading in comment.Readings)
            {
                session.Insert(reading);
            }
            session.Insert(comment);
        }

        public void PersistPatientComments(Guid patientId, CommentsCollection comments)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            using (var tx = session.BeginTransaction())
            {
                // All comments share one session and transaction, so nothing is committed unless
                // every insert succeeds.
                foreach (PatientComment comment in comments)
                    AddPatientComment(patientId, comment, session);
                tx.Commit();
            }
        }

        public IList<PatientComment> FindVisitsByDate(Guid patientId, DateTime date)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // The window runs from midnight of the given day up to, but not including, the
                // next midnight; a time of 14:30 is first reduced to 00:00 of that day.
                return session.CreateCriteria<PatientComment>()
                    .Add(Restrictions.Eq("PatientId", patientId))
                    .Add(Restrictions.Ge("Timestamp", date.Date))
                        .Add(Restrictions.Lt("Timestamp", date.Date.AddDays(1)))
                    .List<PatientComment>();
            }
        }

        public IList<PatientComment> FindVisits(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                return session.CreateCriteria<PatientComment>()
                    .Add(Restrictions.Eq("PatientId", patientId)).List<PatientComment>();
            }
        }
        
        /// <summary>
        /// Static so all instances share one log4net logger named after this type.
        /// </summary>
        private static ILog _log = LogManager.GetLogger(typeof(StandardCommentsRepository));


        public DateTime? GetVisitsMaxDate(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                // Counting first lets a patient without comments get null instead of running a max
                // projection over no rows.
                int comments = session.CreateCriteria<PatientComment>().Add(
                    Restrictions.Eq("PatientId", patientId)).SetProjection(Projections.Count("Id")).
                    UniqueResult<int>();

                if (comments > 0)
                {
                    // Latest comment timestamp for the patient.
                    return session.CreateCriteria<PatientComment>().Add(
                        Restrictions.Eq("PatientId", patientId)).SetProjection
                        (Projections.Max("Timestamp")).UniqueResult<DateTime>();
                }
                return null;
            }
        }

        public DateTime? GetVisitsMinDate(Guid patientId)
        {
            using (var session = _sessionFactory.OpenStatelessSession())
            {
                int comments = session.CreateCriteria<PatientComment>().Add(
                    Restrictions.Eq("PatientId", patientId)).SetProjection(Projections.Count("Id")).
                    UniqueResult<int>();

                if (comments > 0)
                {
                    // Earliest comment timestamp for the patient.
                    return session.CreateCriteria<PatientComment>().Add(
                        Restrictions.Eq("PatientId", patientId)).SetProjection
                        (Projections.Min("Timestamp")).UniqueResult<DateTime>();
                }
                return null;

            }
        }

        public int Count
        {
            get
            {
                using (var session = _sessionFactory.OpenStatelessSession())
                {
                    // Counts comments of every patient, not of one.
                    return
                        session.CreateCriteria<PatientComment>().SetProjection(Projections.Count("Id")).UniqueResult
                            <int>();
                }
            }
        }
    }
}
