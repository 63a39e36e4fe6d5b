using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v11.Entities
{
    /// <summary>
    /// Ostatnie synchronizowane rewizje pacjeata.
    /// </summary>
    public class PatientLatestRevision
    {
        /// <summary>
        /// Identyfikator pacjeta.
        /// </summary>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// Ostatnia synchronizowana rewizja.
        /// </summary>
        public virtual int? LatestRevision { get; set; }
    }
}
