using System;

namespace Almevo.DiabetesCare.DomainModel.Patients.PresentationModels
{
    public class PatientCommentExportModel
    {
        /// <summary>
        /// Gets or sets CreatedDate.
        /// </summary>
        /// <value>
        /// <para>Ensure not default datetime</para>
        /// </value>
        public virtual DateTime CreatedDate { get; set; }

        /// <summary>
        /// Gets or sets UpdatedDate.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual DateTime? UpdatedDate { get; set; }

        public virtual long TimestampUtcOffset { get; set; }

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
        /// Gets or sets Timestamp.
        /// </summary>
        /// <value>
        /// <para>Ensure not default datetime</para>
        /// </value>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets CommentBody.
        /// </summary>
        /// <value>
        /// <para>Ensure valid length</para>
        /// </value>
        public virtual string CommentBody { get; set; }

        /// <summary>
        /// Gets or sets Height.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual int? Height { get; set; }

        /// <summary>
        /// Gets or sets BodyWeight.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string BodyWeight { get; set; }

        /// <summary>
        /// Gets or sets BloodPressure1.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string BloodPressure1 { get; set; }

        /// <summary>
        /// Gets or sets BloodPressure2.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string BloodPressure2 { get; set; }

        /// <summary>
        /// Gets or sets BadaniaPrzedmiotowe.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string BadaniaPrzedmiotowe { get; set; }

        /// <summary>
        /// Gets or sets GlikemiaPrzygodna.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string GlikemiaPrzygodna { get; set; }

        /// <summary>
        /// Gets or sets HbA1C.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string HbA1C { get; set; }

        /// <summary>
        /// Gets or sets Kreatynina.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string Kreatynina { get; set; }

        /// <summary>
        /// Gets or sets GFR.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string GFR { get; set; }

        public virtual string MDRD { get; set; }

        /// <summary>
        /// Gets or sets Cholesterol.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string Cholesterol { get; set; }

        /// <summary>
        /// Gets or sets HDL.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string HDL { get; set; }

        /// <summary>
        /// Gets or sets LDL.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string LDL { get; set; }

        /// <summary>
        /// Gets or sets Triglicerydy.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string Triglicerydy { get; set; }

        /// <summary>
        /// Gets or sets Sod.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string Sod { get; set; }

        /// <summary>
        /// Gets or sets Potas.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string Potas { get; set; }

        /// <summary>
        /// Gets or sets Wapn.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string Wapn { get; set; }

        /// <summary>
        /// Gets or sets Fosorany.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string Fosorany { get; set; }

        /// <summary>
        /// Gets or sets Edukacja.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string Edukacja { get; set; }

        /// <summary>
        /// Gets or sets Zalecenia.
        /// </summary>
        /// <value>
        /// <para>Allow null</para>
        /// </value>
        public virtual string Zalecenia { get; set; }
    }
}
