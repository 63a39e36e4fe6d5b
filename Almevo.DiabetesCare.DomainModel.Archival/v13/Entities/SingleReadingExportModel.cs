/*
 * One reading for export, linked to its patient by PatientId and to a comment by CommentId, with
 * an integer Value and a device serial string.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v13.Entities
{
    [Serializable]
    public class SingleReadingExportModel
    {
        public virtual Guid Id { get; set; }

        public virtual Guid PatientId { get; set; }

        public virtual int Value { get; set; }

        public virtual string DeviceSN { get; set; }

        /// <summary>
        /// A plain Guid, not nullable, so every exported reading carries some value here.
        /// </summary>
        public virtual Guid CommentId { get; set; }

        public virtual DateTime Timestamp { get; set; }

        public virtual int? Revision { get; set; }

        public virtual SingleReadingFlags Flags { get; set; }
    }
}
