/*
 * Bundles a version string with lists of readings, patient comments and patients; none of the
 * lists is created here, so each stays null until it is assigned.
 */
using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Archival.v12.Entities;

namespace Almevo.DiabetesCare.DomainModel.Archival.v12
{
    [Serializable]
    public class DatabaseMobilityObject
    {
        public string Version { get; set; }
        public List<SingleReading> Readings { get; set; }
        public List<PatientComment> Comments { get; set; }
        public List<Patient> Patients { get; set; }
    }
}
