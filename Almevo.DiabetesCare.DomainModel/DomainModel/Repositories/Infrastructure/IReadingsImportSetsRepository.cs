/*
 * Looks up readings import data: import sets by visit id, and device import summaries by patient
 * id.
 */
using System;
using System.Collections.Generic;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;

namespace Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure
{
	public interface IReadingsImportSetsRepository
    {
        IList<ReadingsImportSet> FindReadingsImportSets(Guid visitId);

        IList<DeviceImportSummary> FindDeviceImportSummaries(Guid patientId);
    }
}
