using System;
using System.Collections.Generic;
using NHibernate;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;

namespace Almevo.DiabetesCare.Commons
{
	public interface IPatientIntervalsRepository : IBaseRepository
	{
		/// <summary>
		/// Sets the patient intervals.
		/// </summary>
		/// <param name="patientIntervals">The patient intervals.</param>
		void SetPatientIntervals(PatientDayIntervals patientIntervals);

		/// <summary>
		/// Saves the intervals.
		/// </summary>
		/// <param name="intervals">The intervals.</param>
		/// <param name="patientId">The patient id.</param>
		/// <param name="session">The session.</param>
		void SaveIntervals(IList<DayInterval> intervals, Guid patientId, IStatelessSession session);

		/// <summary>
		/// Sets the global intervals.
		/// </summary>
		/// <param name="patientIntervals">The patient intervals.</param>
		void SetGlobalIntervals(PatientDayIntervals patientIntervals);

		/// <summary>
		/// Gets the patient intervals.
		/// </summary>
		/// <param name="patientId">The patient id.</param>
		PatientDayIntervals GetPatientIntervals(Guid patientId);

		/// <summary>
		/// Gets the global intervals.
		/// </summary>
		PatientDayIntervals GetGlobalIntervals();

		int Count { get; }

		/// <summary>
		/// Finds all intervals.
		/// </summary>
		/// <returns>Intervals.</returns>
		IList<DayInterval> FindAll();

		/// <summary>
		/// Finds the specified patients ids.
		/// </summary>
		/// <param name="patientsIds">The patients ids.</param>
		IList<DayInterval> Find(ICollection<Guid> patientsIds);
	}
}
