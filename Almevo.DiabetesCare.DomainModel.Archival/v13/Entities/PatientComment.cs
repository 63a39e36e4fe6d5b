/*
 * Holds one dated comment for a patient, with vital signs and lab values kept as strings, plus the
 * list of readings attached to the comment. The constructor stamps CreatedDate with the current
 * UTC time and starts with an empty Readings list. AddReading links a reading in both directions,
 * which a direct add to Readings does not.
 */
using System;
using System.Collections.Generic;

namespace Almevo.DiabetesCare.DomainModel.Archival.v13.Entities
{
    [Serializable]
    public class PatientComment
    {
        public PatientComment()
        {
            // UTC rather than local time, so the value does not depend on the machine's time zone;
            // UpdatedDate is not set here and stays DateTime.MinValue until assigned.
            CreatedDate = DateTime.UtcNow;
            Readings = new List<SingleReading>();
        }

        public virtual Guid Id { get; set; }

        public virtual Guid PatientId { get; set; }

        public virtual DateTime Timestamp { get; set; }

        public virtual long TimestampUtcOffset { get; set; }

        public virtual String CommentBody { get; set; }

        public virtual int? Height { get; set; }

        /// <summary>
        /// Settable, so a caller can replace the list the constructor created; if it is set to
        /// null, AddReading throws.
        /// </summary>
        public virtual IList<SingleReading> Readings { get; set; }

        public virtual DateTime CreatedDate { get; set; }

        public virtual DateTime UpdatedDate { get; set; }


        public virtual String BodyWeight { get; set; }
        public virtual String BloodPressure1 { get; set; }
        public virtual String BloodPressure2 { get; set; }
        public virtual String BadaniaPrzedmiotowe { get; set; }
        public virtual String GlikemiaPrzygodna { get; set; }
        public virtual String HbA1C { get; set; }
        public virtual String Kreatynina { get; set; }
        public virtual String GFR { get; set; }
        public virtual String MDRD { get; set; }
        public virtual String Cholesterol { get; set; }
        public virtual String HDL { get; set; }
        public virtual String LDL { get; set; }
        public virtual String Triglicerydy { get; set; }
        public virtual String Sod { get; set; }
        public virtual String Potas { get; set; }
        public virtual String Wapn { get; set; }
        public virtual String Fosorany { get; set; }

        //Nowe pola 
        // Karta rozliczenia 
        public virtual String Edukacja { get; set; }
        public virtual String Zalecenia { get; set; }

        /// <summary>
        /// Appends the reading and then points the reading's Comment back at this comment, so both
        /// sides of the link agree. With the constructor's list, a null reading is added first and
        /// then throws on the Comment assignment, which leaves a null entry in the list.
        /// </summary>
        public virtual void AddReading(SingleReading reading)
        {
            Readings.Add(reading);
            reading.Comment = this;
        }
    }
}
