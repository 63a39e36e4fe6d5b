/*
 * Bundles a version string with five lists: readings, comments, day intervals and value norms as
 * export models, plus full Patient entities. Export models point to patients by PatientId, and
 * readings point to comments by CommentId. The lists are null until they are assigned.
 */
using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Archival.v13.Entities;

namespace Almevo.DiabetesCare.DomainModel.Archival.v13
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
