/*
 * Converts day intervals to and from the export model, writing TimeSpans as XML duration strings.
 */
using System;
using System.Xml;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;
using Almevo.DiabetesCare.DomainModel.Intervals.PresentationModels;

namespace Almevo.DiabetesCare.DomainModel.Intervals.Assemblers
{
    public class DayIntervalsExportAssembler
    {
        public static DayIntervalExportModel Translate(DayInterval entity)
        {
            // XmlConvert writes a Start of 06:30 as PT6H30M, which ToTimeSpan reads back.
            return new DayIntervalExportModel
                       {
                           End = XmlConvert.ToString(entity.End),
                           Id = entity.Id,
                           Name = entity.Name,
                           PatientId = entity.PatientId,
                           Start = XmlConvert.ToString(entity.Start)
                       };
        }


        /// <summary>
        /// An empty id stays empty, while any other id is replaced by a fresh Guid, so an imported
        /// interval never reuses its exported id. A malformed Start or End string makes XmlConvert
        /// throw FormatException, and parsed values pass through the entity's clamp.
        /// </summary>
        public static DayInterval Translate(DayIntervalExportModel model)
        {
            return new DayInterval
                       {
                           End = XmlConvert.ToTimeSpan(model.End),
                           Id = model.Id==Guid.Empty? Guid.Empty:Guid.NewGuid(),
                           Name = model.Name,
                           PatientId = model.PatientId,
                           Start = XmlConvert.ToTimeSpan(model.Start)
                       };
        }
    }
}
