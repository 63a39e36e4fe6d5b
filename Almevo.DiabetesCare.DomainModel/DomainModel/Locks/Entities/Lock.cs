/*
 * Records that an object, identified by ObjectId and its LockObjectType, is locked by a station
 * from LockDate; members are virtual for NHibernate.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Locks.Enums;

namespace Almevo.DiabetesCare.DomainModel.Locks.Entities
{
    public class Lock
    {
        public virtual Guid Id { get; set; }
        public virtual Guid ObjectId { get; set; }
        public virtual DateTime LockDate { get; set; }
        public virtual Guid StationUid { get; set; }
        public virtual LockObjectType ObjectType { get; set; }
       
    }
}
