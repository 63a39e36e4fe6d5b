/*
 * Coordinates exclusive editing of objects between stations by storing timestamped Lock rows keyed
 * by object id and type. A station holds an object while its row is younger than LOCK_TIMEOUT
 * minutes. Rows of the calling station never block it; only rows of other stations do.
 * AccuireLock, IsObjectLocked and ReleaseLocks each open their own session and transaction, while
 * RenewLock, ListLockedObjectsIds and ClearExpiredLocks use one stateless session opened in the
 * constructor. The lock checks share FindLocks to load every row for an object and
 * ExistsActiveLock to judge those rows against the current UTC time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Criterion;
using Almevo.DiabetesCare.DomainModel.Locks.Entities;
using Almevo.DiabetesCare.DomainModel.Locks.Enums;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;

namespace Almevo.DiabetesCare.Commons.Locks
{
    public class LocksRepository : BaseRepository, ILocksRepository
    {
        /// <summary>
        /// Age in minutes below which another station's lock blocks; ExistsActiveLock compares
        /// strictly, so a lock stamped at 10:00 blocks only until just before 10:07.
        /// </summary>
        private const int LOCK_TIMEOUT = 7; //minutos
        /// <summary>
        /// Opened once per repository instance and kept for its lifetime; stateless operations
        /// write straight to the database instead of being tracked for a later flush.
        /// </summary>
        private IStatelessSession _statelessSession;

        public LocksRepository(INHibernateFactory sessionFactory) : base(sessionFactory)
        {
            _statelessSession = _sessionFactory.OpenStatelessSession();
        }

        /// <summary>
        /// Returns true when the calling station now holds the object and false when another
        /// station has a lock younger than LOCK_TIMEOUT. The station's newest existing row is
        /// re-stamped rather than adding a row each time, and a new Lock with a fresh Guid is saved
        /// only when the station has none. Rows of the calling station, however old, never cause a
        /// refusal.
        /// </summary>
        public bool AccuireLock(Guid stationUid, Guid objectId, LockObjectType objectType)
        {
            var localResult = false;
            using (var session = _sessionFactory.OpenSession())
            {
                using (var t = session.BeginTransaction())
                {
                    // One UTC timestamp both judges the other stations' locks and stamps this
                    // station's lock, so the check and the stored date agree.
                    var accuiringDate = DateTime.UtcNow;
                    var locks = FindLocks(objectId, objectType, session);

                    var activeLock = ExistsActiveLock(locks, accuiringDate, stationUid);

                    if (activeLock)
                    {
                        localResult = false;
                    }
                    else
                    {
                        var lastLocalLock = GetLastLocalLock(locks, stationUid);
                        if (lastLocalLock != null)
                        {
                            lastLocalLock.LockDate = accuiringDate;
                            session.Update(lastLocalLock);
                        }
                        else
                        {
                            var objLock = new Lock();
                            objLock.LockDate = accuiringDate;
                            objLock.ObjectId = objectId;
                            objLock.Id = Guid.NewGuid();
                            objLock.ObjectType = objectType;
                            objLock.StationUid = stationUid;

                            session.Save(objLock);
                        }

                        localResult = true;
                    }

                    // The commit also runs on refusal, when nothing was changed.
                    t.Commit();
                }
            }
            return localResult;
        }

        /// <summary>
        /// True only when a different station has an active lock; the caller's own lock yields
        /// false, so this tells whether the caller is blocked.
        /// </summary>
        public bool IsObjectLocked(Guid stationUid, Guid objectId, LockObjectType objectType)
        {
            //retorna se o objeto está bloqueado
            var result = false;
            using (var session = _sessionFactory.OpenSession())
            {
                using (var t = session.BeginTransaction())
                {
                    var accuiringDate = DateTime.UtcNow;
                    var locks = FindLocks(objectId, objectType, session);

                    result = ExistsActiveLock(locks, accuiringDate, stationUid);

                    t.Commit();
                }
            }
            return result;
        }

        /// <summary>
        /// Renews the last lock of the given station on the given object, if no other station holds an active lock.
        /// </summary>
        /// <param name="stationUid"></param>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        public bool RenewLock(Guid stationUid, Guid objectId, LockObjectType objectType)
        {
            // Unlike AccuireLock, this never creates a row: if the station has no earlier lock, or
            // another station is active, the result stays false.
            var result = false;
            try
            {
                using (var transaction = _statelessSession.BeginTransaction())
                {
                    var renewingDate = DateTime.UtcNow;
                    var locks = FindLocks(objectId, objectType, _statelessSession);

                    var activeLock = ExistsActiveLock(locks, renewingDate, stationUid);
                    if (!activeLock)
                    {
                        var lastLocalLock = GetLastLocalLock(locks, stationUid);
                        if (lastLocalLock != null)
                        {
                            lastLocalLock.LockDate = renewingDate;
                            _statelessSession.Update(lastLocalLock);
                            result = true;
                        }
                    }

                    transaction.Commit();
                }
            }
            catch
            {
                // A failure in querying, updating or committing is reported as false rather than
                // thrown to the caller.
                return false;
            }
            return result;
        }

        /// <summary>
        /// List the id's for the locked objects of the passed type. The returned list shows all
        /// objects with actives locks by other stations all over the network.
        /// </summary>
        /// <param name="stationUid"></param>
        /// <param name="objectType"></param>
        /// <returns></returns>
        public IList<Guid> ListLockedObjectsIds(Guid stationUid, LockObjectType objectType)
        {
            var timeOut = DateTime.UtcNow;
            // Locks stamped at or after this limit count as held. The caller's own station is
            // excluded, and each object id appears once even when several stations hold it.
            var timeOutLimit = timeOut.AddMinutes(-LOCK_TIMEOUT);

            var list = _statelessSession.CreateCriteria<Lock>()
                .Add(Restrictions.Not(Restrictions.Eq("StationUid", stationUid)))
                .Add(Restrictions.Eq("ObjectType", objectType))
                .Add(Restrictions.Ge("LockDate", timeOutLimit))
                .SetProjection(Projections.Distinct(Projections.Property("ObjectId")))
                .List<Guid>();

            return list;
        }

        /// <summary>
        /// Deletes expired locks.
        /// </summary>
        public void ClearExpiredLocks()
        {
            try
            {
                using (var transaction = _statelessSession.BeginTransaction())
                {
                    // The cutoff lies nine minutes back, so rows aged between seven and nine
                    // minutes are already inactive for ExistsActiveLock but stay stored until a
                    // later run.
                    var timeOutLimit = DateTime.UtcNow.AddMinutes(-LOCK_TIMEOUT - 2); //Adiciono alguns minutos de tolerância

                    var objsToCheckTimeout = _statelessSession.CreateCriteria<Lock>()
                        .Add(Restrictions.Le("LockDate", timeOutLimit)).List<Lock>();

                    foreach (var objLock in objsToCheckTimeout)
                    {
                        _statelessSession.Delete(objLock);
                    }

                    transaction.Commit();
                }
            }
            finally
            {
            }
        }

        /// <summary>
        /// Releases all the locks found for the given type and id on the given station.
        /// </summary>        
        /// <param name="stationUid"></param>
        /// <param name="objectId"></param>
        /// <param name="objectType"></param>
        public void ReleaseLocks(Guid stationUid, Guid objectId, LockObjectType objectType)
        {
            // Deletes every row of this station for the object, expired ones and older duplicates
            // included; rows of other stations are kept.
            using (var session = _sessionFactory.OpenSession())
            {
                using (var t = session.BeginTransaction())
                {
                    var locks = FindLocks(objectId, objectType, session);
                    foreach (var l in locks)
                    {
                        if (l.StationUid == stationUid)
                            session.Delete(l);
                    }

                    t.Commit();
                }
            }
        }

        /// <summary>
        /// The station's newest row by LockDate, or null when it has no row for this object.
        /// </summary>
        private Lock GetLastLocalLock(IList<Lock> locks, Guid localStationUid)
        {
            var lastLocalLock = locks.Where(l => l.StationUid == localStationUid)
                .OrderByDescending(l => l.LockDate).FirstOrDefault();
            return lastLocalLock;
        }

        /// <summary>
        /// Stops at the first row of another station younger than LOCK_TIMEOUT. For example,
        /// checked at 10:06, a row from 10:00 is 6 minutes old and blocks; at 10:07 it is 7 minutes
        /// old and no longer does.
        /// </summary>
        private bool ExistsActiveLock(IList<Lock> locks, DateTime accuiringDate, Guid localStationUid)
        {
            foreach (var l in locks)
            {
                if (l.StationUid != localStationUid && accuiringDate.Subtract(l.LockDate).TotalMinutes < LOCK_TIMEOUT)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// There are two overloads with the same query because ISession and IStatelessSession are
        /// separate interfaces. Both return every row for the object, whatever its station or age.
        /// </summary>
        private IList<Lock> FindLocks(Guid objectId, LockObjectType objectType, IStatelessSession session)
        {
            var locks = session.CreateCriteria<Lock>()
                .Add(Restrictions.Eq("ObjectId", objectId))
                .Add(Restrictions.Eq("ObjectType", objectType))
                .List<Lock>();
            return locks;
        }

        private IList<Lock> FindLocks(Guid objectId, LockObjectType objectType, ISession session)
        {
            var locks = session.CreateCriteria<Lock>()
                .Add(Restrictions.Eq("ObjectId", objectId))
                .Add(Restrictions.Eq("ObjectType", objectType))
                .List<Lock>();
            return locks;
        }
    }
}
