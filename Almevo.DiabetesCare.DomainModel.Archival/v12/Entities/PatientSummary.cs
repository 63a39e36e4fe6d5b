using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    /// <summary>
    /// Przygląd pacjentów, jako kopia pacjentów POMINAJĄCA rekordy usunięte,
    /// ale dodaje jeżeli rekord jest nowy i jeszcze nie istnieje.
    /// </summary>
    public class PatientSummary
    {
        /// <summary>
        /// Identyfikator.
        /// </summary>
        public virtual Guid Id { get; set; }

        /// <summary>
        /// Imię.
        /// </summary>
        public virtual string FirstName { get; set; }

        /// <summary>
        /// Imię środkowe.
        /// </summary>
        public virtual string MiddleName { get; set; }

        /// <summary>
        /// Nazwisko.
        /// </summary>
        public virtual string LastName { get; set; }

        /// <summary>
        /// Ulica i numer domu.
        /// </summary>
        public virtual string Street { get; set; }

        /// <summary>
        /// Miasto.
        /// </summary>
        public virtual string City { get; set; }

        /// <summary>
        /// Znacznik czasu tworzenia.
        /// </summary>
        public virtual DateTime CreatedAt { get; set; }

        /// <summary>
        /// Data urodzenia.
        /// </summary>
        public virtual DateTime BirthDate { get; set; }

        /// <summary>
        /// Typ pacjenta.
        /// </summary>
        public virtual string Type { get; set; }

        /// <summary>
        /// Nazwa użytkownika Health Sync.
        /// </summary>
        public virtual string HealthsyncId { get; set; }
    }
}
