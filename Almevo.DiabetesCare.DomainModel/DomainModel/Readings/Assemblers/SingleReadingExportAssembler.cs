/*
 * Copies readings field by field between the SingleReading entity and its export model, in both
 * directions. Export flattens the linked comment to its Id; import takes the comment from the
 * caller and attaches the new reading to it. A field added to one side must be added to both
 * methods.
 */
using System;

using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.PresentationModels;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;

namespace Almevo.DiabetesCare.DomainModel.Readings.Assemblers
{
    public static class SingleReadingExportAssembler
    {
        /// <summary>
        /// Reads entity.Comment.Id, so a reading without a comment throws a NullReferenceException
        /// here.
        /// </summary>
        public static SingleReadingExportModel Translate(SingleReading entity)
        {
            return new SingleReadingExportModel
            {
                CommentId = entity.Comment.Id,
                DeviceSN = entity.DeviceSN,
                DeviceRevision = entity.DeviceRevision,
                Flags = entity.Flags,
                Id = entity.Id,
                PatientId = entity.PatientId,
                Revision = entity.Revision,
                Timestamp = entity.Timestamp,
                Value = entity.Value,
                OriginalUnit = entity.OriginalUnit,
                OriginalValue = entity.OriginalValue,
                OldValue = entity.OldValue
            };
        }

        /// <summary>
        /// The model's CommentId is not read; the caller must pass the matching comment, and its
        /// Readings collection must already exist.
        /// </summary>
        public static SingleReading Translate(SingleReadingExportModel model, PatientComment comment)
        {
            var reading = new SingleReading
                              {
                                  Comment = comment,
                                  DeviceSN = model.DeviceSN,
                                  DeviceRevision = model.DeviceRevision,
                                  Flags = model.Flags,
                                  Id = model.Id,
                                  PatientId = model.PatientId,
                                  Revision = model.Revision,
                                  Timestamp = model.Timestamp,
                                  Value = model.Value,
                                  OriginalValue = model.OriginalValue,
                                  OriginalUnit = model.OriginalUnit,
                                  OldValue = model.OldValue
                              };
            // Adds the reading to the comment so both sides of the link agree; translating the
            // same model twice adds two readings with the same Id.
            comment.Readings.Add(reading);
            return reading;
        }
    }
}
