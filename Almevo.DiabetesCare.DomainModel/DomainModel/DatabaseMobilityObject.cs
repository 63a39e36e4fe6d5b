/*
 * Groups a version string with lists of exported readings, patient comments, day intervals and
 * value norms, plus Patient entities themselves rather than an export model, into one serializable
 * object so a whole data set can travel as a single graph.
 */
using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Intervals.PresentationModels;
using Almevo.DiabetesCare.DomainModel.Norms.PresentationModels;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Patients.PresentationModels;
using Almevo.DiabetesCare.DomainModel.Readings.PresentationModels;

namespace Almevo.DiabetesCare.DomainModel
{
    [Serializable]
    public class DatabaseMobilityObject
    {
        public string Version { get; set; }

        public List<SingleReadingExportModel> Readings { get; set; }

        public List<PatientCommentExportModel> Comments { get; set; }

        public List<Patient> Patients { get; set; }

        public List<DayIntervalExportModel> DayIntervals { get; set; }

        public List<ValuesNormExportModel> ValuesNorms { get; set; }
    }
}
