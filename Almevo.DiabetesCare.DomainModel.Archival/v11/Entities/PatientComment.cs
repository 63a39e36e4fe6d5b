using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v11.Entities
{
    /// <summary>
    /// Komentarz do pacjenta.
    /// </summary>
    [Serializable]
    public class PatientComment
    {
        /// <summary>
        /// Identyfikator.
        /// </summary>
        public virtual Guid Id { get; set; }

        /// <summary>
        /// Identyfikator pacjenta.
        /// </summary>
        public virtual Guid PatientId { get; set; }

        /// <summary>
        /// Znacznik czasu tworzania.
        /// </summary>
        public virtual DateTime Timestamp { get; set; }

        /// <summary>
        /// Treść komentarza.
        /// </summary>
        public virtual string CommentBody { get; set; }

        /// <summary>
        /// Waga (kg).
        /// </summary>
        public virtual string BodyWeight { get; set; }

        /// <summary>
        /// Ciśnienie tetnicze pierwsze.
        /// </summary>
        public virtual string BloodPressure1 { get; set; }

        /// <summary>
        /// Ciśnienie tetnicze rozkład.
        /// </summary>
        public virtual string BloodPressure2 { get; set; }

        /// <summary>
        /// Badania przedmiotowe.
        /// </summary>
        public virtual string BadaniaPrzedmiotowe { get; set; }

        /// <summary>
        /// Glikemia przygodna.
        /// </summary>
        public virtual string GlikemiaPrzygodna { get; set; }

        /// <summary>
        /// Hemoglobina glikow.
        /// </summary>
        public virtual string HbA1C { get; set; }

        /// <summary>
        /// Kreatynina.
        /// </summary>
        public virtual string Kreatynina { get; set; }

        /// <summary>
        /// GFR.
        /// </summary>
        public virtual string GFR { get; set; }

        /// <summary>
        /// MDRD.
        /// </summary>
        public virtual string MDRD { get; set; }

        /// <summary>
        /// Stężenie chlsterołu całkowitego.
        /// </summary>
        public virtual string Cholesterol { get; set; }

        /// <summary>
        /// HDL.
        /// </summary>
        public virtual string HDL { get; set; }

        /// <summary>
        /// LDL.
        /// </summary>
        public virtual string LDL { get; set; }

        /// <summary>
        /// Stężenie triglicerydów.
        /// </summary>
        public virtual string Triglicerydy { get; set; }

        /// <summary>
        /// Sód.
        /// </summary>
        public virtual string Sod { get; set; }

        /// <summary>
        /// Potas.
        /// </summary>
        public virtual string Potas { get; set; }

        /// <summary>
        /// Wąpń.
        /// </summary>
        public virtual string Wapn { get; set; }

        /// <summary>
        /// Fosforany.
        /// </summary>
        public virtual string Fosorany { get; set; }

        /// <summary>
        /// Edukacja.
        /// </summary>
        public virtual string Edukacja { get; set; }

        /// <summary>
        /// Zalecenia.
        /// </summary>
        public virtual string Zalecenia { get; set; }
    }
}
