/*
 * Declares lock bookkeeping in which each lock is keyed by a station uid, an object id and a
 * LockObjectType. AccuireLock and RenewLock report success as a bool, and ClearExpiredLocks takes
 * no key at all.
 */
using Almevo.DiabetesCare.DomainModel.Locks.Enums;
using System;
using System.Collections.Generic;

namespace Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure
{
    public interface ILocksRepository : IBaseRepository
    {
        bool AccuireLock(Guid stationUid, Guid objectId, LockObjectType objectType);

        void ReleaseLocks(Guid stationUid, Guid objectId, LockObjectType objectType);

        Boolean IsObjectLocked(Guid stationUid, Guid objectId, LockObjectType objectType);

        Boolean RenewLock(Guid stationUid, Guid objectId, LockObjectType objectType);

        IList<Guid> ListLockedObjectsIds(Guid stationUid, LockObjectType objectType);

        void ClearExpiredLocks();
    }
}
