/*
 * Describes one lock this process holds; LockDate is when it was taken or last renewed, which the
 * renew loop compares against three minutes.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Locks.Enums;

namespace Almevo.DiabetesCare.Commons.Entities
{
    public class ActiveLock
    {
        public Guid ObjectId { get; set; }
        public LockObjectType LockObjectType { get; set; }
        public Guid StationId { get; set; }
        public DateTime LockDate { get; set; }
    }
}
