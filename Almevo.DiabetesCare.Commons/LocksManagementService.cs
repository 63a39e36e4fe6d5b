/*
 * Keeps database record locks held by this process alive. AccuireLock records each lock the
 * repository grants in a static list. A background loop started by Initialize renews entries older
 * than three minutes. ReleaseLocks drops entries from both the list and the repository. All
 * instances share the list, the lock object and the stop event, so there is one renew loop per
 * process; Initialize must run before AccuireLock or ReleaseLocks, which throw otherwise, and
 * Disable stops the loop and makes them throw again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Almevo.DiabetesCare.Commons.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using StructureMap;

namespace Almevo.DiabetesCare.Commons
{
    public class LocksManagementService : ILocksManagementService
    {
        /// <summary>
        /// Used by acquire and release calls; the renew loop resolves its own repository from
        /// ObjectFactory instead.
        /// </summary>
        private readonly ILocksRepository _locksRepository;
        /// <summary>
        /// Guards _activeLocks and serializes repository calls between callers and the renew loop,
        /// so the list is never changed while the loop iterates it.
        /// </summary>
        private static readonly object _sync = new object();
        private static List<ActiveLock> _activeLocks;
        private static bool _initialized;
        private static AutoResetEvent _stop = new AutoResetEvent(false);

        public LocksManagementService(ILocksRepository locksRepository)
        {
            _locksRepository = locksRepository;
        }

        public static void Initialize()
        {
            if (!_initialized)
            {
                _initialized = true;
                _activeLocks = new List<ActiveLock>();
                // The renew loop runs on its own thread until _stop is signalled.
                ServiceBroker.RunInThread("Renew Lock Thread", true, RenewLocks);
            }
        }

        public static void Disable()
        {
            _initialized = false;
            // Ends the renew loop's current or next one-minute wait so the thread returns; the
            // auto-reset event goes back to unsignalled once that wait consumes it.
            _stop.Set();
        }

        public bool AccuireLock(Guid stationUid, Guid objectId, DomainModel.Locks.Enums.LockObjectType objectType)
        {
            if (!_initialized)
                throw new Exception("Locks manager has not been initialized");

            lock (_sync)
            {
                var result = _locksRepository.AccuireLock(stationUid, objectId, objectType);
                if (result)
                {
                    var lockObject = new ActiveLock
                                         {
                                             LockDate = DateTime.Now,
                                             LockObjectType = objectType,
                                             ObjectId = objectId,
                                             StationId = stationUid
                                         };
                    _activeLocks.Add(lockObject);
                    // Expired locks are cleared whether or not this acquire succeeded.
                    _locksRepository.ClearExpiredLocks();
                    return true;
                }
                else
                    _locksRepository.ClearExpiredLocks();
                return false;
            }
        }

        public void ReleaseLocks(Guid stationUid, Guid objectId, DomainModel.Locks.Enums.LockObjectType objectType)
        {
            if (!_initialized)
                throw new Exception("Locks manager has not been initialized");

            lock (_sync)
            {
                // Entries are matched by object and type only, so entries recorded under any
                // station for that object are dropped.
                var lockObjects = _activeLocks.Where(l => l.ObjectId == objectId && l.LockObjectType == objectType).ToList();
                foreach (var lockObject in lockObjects)
                {
                    _activeLocks.Remove(lockObject);
                }

                _locksRepository.ReleaseLocks(stationUid, objectId, objectType);
            }
        }

        private static void RenewLocks()
        {
            var locksRepository = ObjectFactory.GetInstance<ILocksRepository>();
            while (true)
            {
                lock (_sync)
                {
                    try
                    {
                        var now = DateTime.Now;
                        foreach (var al in _activeLocks)
                        {
                            // A lock is renewed at the first pass more than three minutes after it
                            // was taken or last renewed. With a one-minute wait between passes, a
                            // lock taken at 10:00 is renewed at about 10:04, which also resets
                            // LockDate.
                            if (now.Subtract(al.LockDate).TotalMinutes > 3)
                            {
                                locksRepository.RenewLock(al.StationId, al.ObjectId, al.LockObjectType); 
                                al.LockDate = DateTime.Now;
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Only a SQLite "Unable to open the database file" inner exception is
                        // swallowed, keeping the loop alive; any other exception is rethrown and
                        // ends the loop.
                        if(ex.InnerException != null && ex.InnerException is System.Data.SQLite.SQLiteException && ex.InnerException.Message.Equals("Unable to open the database file"))
                        {
                            // ignore, database can be open by another station
                        }
                        else
                        
                        throw;
                    }
                }

                // WaitOne returns true only when Disable signals _stop, which ends the thread; a
                // timeout starts the next pass.
                var s = _stop.WaitOne(TimeSpan.FromMinutes(1));
                if (s)
                    return;
            }   
        }
    }
}
