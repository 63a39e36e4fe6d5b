/*
 * Declares storage operations for a patient's comments. The visit-named members (Delete,
 * FindVisits, FindVisitsByDate, GetVisitsMaxDate, GetVisitsMinDate) also use PatientComment, so a
 * visit and a comment share one entity type. AddPatientComment has an overload that takes an
 * IStatelessSession, so the insert can join a session the caller already has open.
 */
using System;
using System.Collections.Generic;
using NHibernate;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;

namespace Almevo.DiabetesCare.Commons
{
	public interface ICommentsRepository : IBaseRepository
	{
		PatientComment Get(Guid id);
		/// <summary>
		/// offset and count page through the patient's comments rather than returning them all at
		/// once.
		/// </summary>
		CommentsCollection GetPatientComments(Guid patientId, int offset, int count);
		CommentsCollection GetPatientComments(Guid patientId, IList<Guid> visitIds);
		void DeleteComments(Guid patientId);

		/// <summary>
		/// Dalete visit and relative records(readings) from database
		/// </summary>
		/// <param name="visitId">visit id</param>
		void Delete(Guid visitId);
		void PersistPatientComments(Guid patientId, CommentsCollection comments);
		bool Edit(PatientComment patientComment);
		void AddPatientComment(Guid patientId, PatientComment comment);
		void AddPatientComment(Guid patientId, PatientComment comment, IStatelessSession session);
		IList<PatientComment> FindVisitsByDate(Guid patientId, DateTime date);
		IList<PatientComment> FindVisits(Guid patientId);
		/// <summary>
		/// The result is nullable, so callers must handle the case where no date comes back.
		/// </summary>
		DateTime? GetVisitsMaxDate(Guid patientId);
		DateTime? GetVisitsMinDate(Guid patientId);
		int Count { get; }
	}
}
