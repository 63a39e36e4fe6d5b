using System;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;

namespace Almevo.DiabetesCare.DomainModel.Readings.PresentationModels
{
    /// <summary>
    /// Represents export version of Reading value.
    /// </summary>
    [Serializable]
    public class SingleReadingExportModel
    {
        /// <summary>
        /// Gets or sets Id.
        /// </summary>
        /// <value>
        /// <para>Ensure not null</para>
        /// </value>
        public virtual Guid Id { get; set; }

        /// <summary>
        /// Gets or sets PatientId.
        /// </summary>
        /// <value>
        /// <para>Ensure not null</para>
        /// </value>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// Gets or sets value.
        /// </summary>
        public virtual decimal Value { get; set; }

        /// <summary>
        /// Gets or sets original value.
        /// </summary>
        public virtual decimal OriginalValue { get; set; }
        public virtual string OriginalUnit { get; set; }

        public virtual string DeviceSN { get; set; }

        public virtual string DeviceRevision { get; set; }

        /// <summary>
        /// Gets or sets CommentId.
        /// </summary>
        /// <value>
        /// <para>Ensure not null</para>
        /// </value>
        public virtual Guid CommentId { get; set; }

        /// <summary>
        /// Gets or sets Timestamp.
        /// </summary>
        /// <value>
        /// <para>Ensure not equal to default datetime</para>
        /// </value>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets Revision.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual int? Revision { get; set; }

        /// <summary>
        /// Gets or sets Flags.
        /// </summary>
        /// <value>
        /// <para>Ensure value inside enum</para>
        /// </value>
        public virtual SingleReadingFlags Flags { get; set; }

        public virtual int OldValue { get; set; }
    }
}
