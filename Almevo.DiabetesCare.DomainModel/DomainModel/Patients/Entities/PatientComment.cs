/*
 * Holds one patient visit note: free text, vital signs and lab values kept as strings, and the
 * glucose readings taken with it. The constructor stamps CreatedDate with the current UTC time and
 * starts an empty readings list, so AddReading works on a fresh instance. AddReading keeps both
 * sides of the association in step.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;

namespace Almevo.DiabetesCare.DomainModel.Patients.Entities
{
    [Serializable]
    public class PatientComment
    {
        public virtual DateTime CreatedDate { get; set; }
        public virtual DateTime? UpdatedDate { get; set; }

        public PatientComment()
        {
            CreatedDate = DateTime.UtcNow;
            Readings = new System.Collections.Generic.List<SingleReading>();
        }

        /// <summary>
        /// Every member is virtual so NHibernate can build lazy-loading proxies of this entity.
        /// </summary>
        public virtual Guid Id { get; set; }
        public virtual Guid PatientId { get; set; }
        public virtual DateTime Timestamp { get; set; }
        public virtual long TimestampUtcOffset { get; set; }
        public virtual string CommentBody { get; set; }
        public virtual int? Height { get; set; }
        public virtual System.Collections.Generic.IList<SingleReading> Readings { get; set; }
        public virtual string BodyWeight { get; set; }
        public virtual string BloodPressure1 { get; set; }
        public virtual string BloodPressure2 { get; set; }
        public virtual string BadaniaPrzedmiotowe { get; set; }
        public virtual string GlikemiaPrzygodna { get; set; }
        public virtual string HbA1C { get; set; }
        public virtual string Kreatynina { get; set; }
        public virtual string GFR { get; set; }
        public virtual string MDRD { get; set; }
        public virtual string Cholesterol { get; set; }
        public virtual string HDL { get; set; }
        public virtual string LDL { get; set; }
        public virtual string Triglicerydy { get; set; }
        public virtual string Sod { get; set; }
        public virtual string Potas { get; set; }
        public virtual string Wapn { get; set; }
        public virtual string Fosorany { get; set; }
        public virtual string Edukacja { get; set; }
        public virtual string Zalecenia { get; set; }

        /// <summary>
        /// Besides appending, the reading's Comment is pointed back at this note, so the list and
        /// the back-reference always agree for readings added here.
        /// </summary>
        public virtual void AddReading(SingleReading reading)
        {
            Readings.Add(reading);
            reading.Comment = this;
        }
    }
}
