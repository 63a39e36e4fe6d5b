/*
 * Copies visit notes field by field between the PatientComment entity and its export model, in
 * both directions. Both methods read the argument straight away, so a null argument throws
 * NullReferenceException. Only the note's own scalar fields are copied; the readings list is left
 * out of both directions.
 */
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Patients.PresentationModels;

namespace Almevo.DiabetesCare.DomainModel.Patients.Assemblers
{
    public static class PatientCommentExportAssembler
    {
        /// <summary>
        /// The export model receives the same Id and PatientId, so the exported note can be matched
        /// to its source entity.
        /// </summary>
        public static PatientCommentExportModel Translate(PatientComment oldObject)
        {
            var m = new PatientCommentExportModel();
            m.BadaniaPrzedmiotowe = oldObject.BadaniaPrzedmiotowe;
            m.BloodPressure1 = oldObject.BloodPressure1;
            m.BloodPressure2 = oldObject.BloodPressure2;
            m.BodyWeight = oldObject.BodyWeight;
            m.Cholesterol = oldObject.Cholesterol;
            m.CommentBody = oldObject.CommentBody;
            m.Edukacja = oldObject.Edukacja;
            m.Fosorany = oldObject.Fosorany;
            m.GFR = oldObject.GFR;
            m.GlikemiaPrzygodna = oldObject.GlikemiaPrzygodna;
            m.HDL = oldObject.HDL;
            m.HbA1C = oldObject.HbA1C;
            m.Id = oldObject.Id;
            m.Kreatynina = oldObject.Kreatynina;
            m.LDL = oldObject.LDL;
            m.MDRD = oldObject.MDRD;
            m.PatientId = oldObject.PatientId;
            m.Potas = oldObject.Potas;
            m.Sod = oldObject.Sod;
            m.Timestamp = oldObject.Timestamp;
            m.Triglicerydy = oldObject.Triglicerydy;
            m.Wapn = oldObject.Wapn;
            m.Height = oldObject.Height;
            m.Zalecenia = oldObject.Zalecenia;

            m.CreatedDate = oldObject.CreatedDate;
            m.UpdatedDate = oldObject.UpdatedDate;

            m.TimestampUtcOffset = oldObject.TimestampUtcOffset;

            return m;
        }

        public static PatientComment Translate(PatientCommentExportModel oldObject)
        {
            // The constructor gives the new entity an empty readings list and a CreatedDate that
            // the copy below replaces.
            var m = new PatientComment();
            m.BadaniaPrzedmiotowe = oldObject.BadaniaPrzedmiotowe;
            m.BloodPressure1 = oldObject.BloodPressure1;
            m.BloodPressure2 = oldObject.BloodPressure2;
            m.BodyWeight = oldObject.BodyWeight;
            m.Cholesterol = oldObject.Cholesterol;
            m.CommentBody = oldObject.CommentBody;
            m.Edukacja = oldObject.Edukacja;
            m.Fosorany = oldObject.Fosorany;
            m.GFR = oldObject.GFR;
            m.GlikemiaPrzygodna = oldObject.GlikemiaPrzygodna;
            m.HDL = oldObject.HDL;
            m.HbA1C = oldObject.HbA1C;
            // The Id is kept unchanged, so an imported note keeps the identity it had when
            // exported.
            m.Id = oldObject.Id;
            m.Kreatynina = oldObject.Kreatynina;
            m.LDL = oldObject.LDL;
            m.MDRD = oldObject.MDRD;
            m.PatientId = oldObject.PatientId;
            m.Potas = oldObject.Potas;
            m.Sod = oldObject.Sod;
            m.Timestamp = oldObject.Timestamp;
            m.Triglicerydy = oldObject.Triglicerydy;
            m.Wapn = oldObject.Wapn;
            m.Height = oldObject.Height;
            m.Zalecenia = oldObject.Zalecenia;

            // Overwrites the UTC time set by the constructor, so an imported note keeps its
            // recorded creation time and update time, including a null UpdatedDate.
            m.CreatedDate = oldObject.CreatedDate;
            m.UpdatedDate = oldObject.UpdatedDate;

            m.TimestampUtcOffset = oldObject.TimestampUtcOffset;

            return m;
        }
    }
}
