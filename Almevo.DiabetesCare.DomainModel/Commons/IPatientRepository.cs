using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;

namespace Almevo.DiabetesCare.Commons
{
	/// <summary>
	/// This interface declare methods CRUD which are used for getting patient entities from storage.
	/// </summary>
	public interface IPatientRepository
	{
		Patient Get(Guid id);

		[Obsolete("DeviceIdentifier not used anymore since v 1.2.2")]
		Patient Get(string deviceIdentifier);

		Guid Store(Patient patient);

		bool Delete(Guid id);

		bool Edit(Patient patient);

		PatientSummary[] ListAll();

		Patient[] ListAllFull();

		PatientSummary[] List(ICollection<Guid> patientsIds);

		int Count { get; }
	}
}
