/*
 * Serializable form of a day interval whose Start and End are strings, written and read by
 * DayIntervalsExportAssembler through XmlConvert.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Intervals.PresentationModels
{
    [Serializable]
    public class DayIntervalExportModel
    {
        public Guid PatientId { get; set; }
        public Guid Id { get; set; }
        public string Name { get; set; }
        public string Start { get; set; }
        public string End { get; set; }
    }
}
