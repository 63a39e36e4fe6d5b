/*
 * Short patient record used for listing and name search. AhoCorasickTree indexes instances by
 * FirstName and LastName, so both must be non-null there.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Patients.Entities
{
    public class PatientSummary
    {
        public virtual Guid Id { get; set; }
        public virtual string FirstName { get; set; }
        public virtual string MiddleName { get; set; }
        public virtual string LastName { get; set; }
        public virtual string Street { get; set; }
        public virtual string City { get; set; }
        public virtual DateTime CreatedAt { get; set; }
        public virtual DateTime BirthDate { get; set; }
        public virtual string Type { get; set; }
        public virtual string HealthsyncId { get; set; }
    }
}
