/*
 * Pairs a patient id with a nullable latest revision number; both members are virtual for
 * NHibernate mapping.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Patients.Entities
{
    public class PatientLatestRevision
    {
        /// <summary>
        /// Gets or sets PatientId.
        /// </summary>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// Gets or sets LatestRevision.
        /// </summary>
        public virtual int? LatestRevision { get; set; }
    }
}
