using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Archival.v11.Entities;

namespace Almevo.DiabetesCare.DomainModel.Archival.v11
{
    /// <summary>
    /// Obiekt łączony służący do zapisywania i odczytywania
    /// danych o bazie danych w celu przejścia do nowej.
    /// </summary>
    [Serializable]
    public class DatabaseMobilityObject
    {
        /// <summary>
        /// Pomiary.
        /// </summary>
        public List<SingleReading> Readings { get; set; }
        /// <summary>
        /// Komentarze.
        /// </summary>
        public List<PatientComment> Comments { get; set; }
        /// <summary>
        /// Pacjenci.
        /// </summary>
        public List<Patient> Patients { get; set; }
    }
}
