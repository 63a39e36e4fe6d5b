/*
 * Contract for taking and releasing locks on an object, keyed by station, object id and object
 * type.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Locks.Enums;

namespace Almevo.DiabetesCare.Commons
{
    public interface ILocksManagementService
    {
        /// <summary>
        /// Returns whether the lock was taken.
        /// </summary>
        bool AccuireLock(Guid stationUid, Guid objectId, LockObjectType objectType);
        void ReleaseLocks(Guid stationUid, Guid objectId, LockObjectType objectType);
    }
}
