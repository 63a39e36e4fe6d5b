using System;
using System.Collections.Generic;
using NHibernate;
using Almevo.DiabetesCare.DomainModel.Norms.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;

namespace Almevo.DiabetesCare.Commons
{
	public interface INormRepository : IBaseRepository
	{
		ValuesNorm GetNorm(Guid patientId);

		/// <summary>
		/// Removes patients norm by patientId.
		/// </summary>
		/// <param name="patientId">The patient id.</param>
		void DeleteNorm(Guid patientId);

		/// <summary>
		/// Finds all norms.
		/// </summary>
		/// <returns>Norms.</returns>
		IList<ValuesNorm> FindAll();

		/// <summary>
		/// Finds the specified patients ids.
		/// </summary>
		/// <param name="patientsIds">The patients ids.</param>
		IList<ValuesNorm> Find(ICollection<Guid> patientsIds);

		/// <summary>
		/// Sets the norm.
		/// </summary>
		/// <param name="patientId">The patient id.</param>
		/// <param name="norm">The norm.</param>
		void SetNorm(Guid patientId, ValuesNorm norm);

		void SetNorm(Guid patientId, ValuesNorm norm, IStatelessSession session);

		/// <summary>
		/// Sets the global norm.
		/// </summary>
		/// <param name="norm">The norm.</param>
		void SetGlobalNorm(ValuesNorm norm);

		/// <summary>
		/// Gets the global norm.
		/// </summary>
		ValuesNorm GetGlobalNorm();

		int Count { get; }
	}
}
