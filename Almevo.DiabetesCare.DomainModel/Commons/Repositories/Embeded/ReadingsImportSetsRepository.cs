/*
 * Builds per-device import summaries over stored readings, either for one visit
 * (ReadingsImportSet) or across all of a patient's visits (DeviceImportSummary). Both methods
 * first ask the readings repository for the distinct device rows, then run separate aggregate
 * queries per device for the newest and oldest reading date and the reading count. The visit
 * method also loads the visit through the comments repository, and the patient method adds a visit
 * count. With three devices, FindReadingsImportSets makes one distinct-device call plus four calls
 * per device, thirteen in all.
 */
using System.Collections.Generic;

using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;

namespace Almevo.DiabetesCare.Commons.Repositories.Embeded
{
    /// <summary>
    /// Repository for storing import information for readings.
    /// </summary>
    public class ReadingsImportSetsRepository : IReadingsImportSetsRepository
    {
        /// <summary>
        /// Supplies the distinct device rows and every per-device date and count aggregate.
        /// </summary>
        private readonly IReadingsRepository _readingsRepository;
        /// <summary>
        /// Used only to load the visit entity attached to each visit import set.
        /// </summary>
        private readonly ICommentsRepository _visitsRepository;

        public ReadingsImportSetsRepository(IReadingsRepository readingsRepository, ICommentsRepository visitsRepository)
        {
            _readingsRepository = readingsRepository;
            _visitsRepository = visitsRepository;
        }

        /// <summary>
        /// Finds all available import sets for a given visit.
        /// </summary>
        /// <param name="visitId">A visit identifier</param>
        /// <returns>A collection of readings import sets for a given visit.</returns>
        public IList<ReadingsImportSet> FindReadingsImportSets(System.Guid visitId)
        {
            var result = new List<ReadingsImportSet>();
            // Each row is indexed as an array: position 0 holds the device serial number and
            // position 1 its revision, and either may be null.
            var uniqueDeviceInfos = _readingsRepository.FindUniqueDeviceSnByVisit(visitId);
            foreach (var uniqueDeviceInfo in uniqueDeviceInfos)
            {
                // The serial is converted once so the same string, possibly null, keys all three
                // aggregate queries for this device.
                var deviceSN = uniqueDeviceInfo[0] != null ? uniqueDeviceInfo[0].ToString() : null;
                // The visit is loaded again for every device, so every set in the result points to
                // the same visit.
                result.Add(new ReadingsImportSet
                               {
                                   DeviceSN = deviceSN,
                                   DeviceRevision = uniqueDeviceInfo[1] != null ? uniqueDeviceInfo[1].ToString() : null,
                                   MaxReadingDate = _readingsRepository.GetMaxReadingDate(visitId, deviceSN),
                                   MinReadingDate = _readingsRepository.GetMinReadingDate(visitId, deviceSN),
                                   ReadingsCount = _readingsRepository.CountReadings(visitId, deviceSN),
                                   Visit = _visitsRepository.Get(visitId)
                               });
            }
            return result;
        }

        /// <summary>
        /// Finds all available import sets for a given patient.
        /// </summary>
        /// <param name="patientId">A patient identifier.</param>
        /// <returns>A collection of devices import summaries.</returns>
        public IList<DeviceImportSummary> FindDeviceImportSummaries(System.Guid patientId)
        {
            var result = new List<DeviceImportSummary>();
            // Same row layout as in FindReadingsImportSets, but the rows cover all of the
            // patient's readings rather than one visit.
            var uniqueDeviceInfos = _readingsRepository.FindUniqueDeviceSnByPatient(patientId);
            foreach (var deviceInfo in uniqueDeviceInfos)
            {
                var deviceSN = deviceInfo[0] != null ? deviceInfo[0].ToString() : null;
                var maxDate = _readingsRepository.GetMaxReadingDateByPatient(patientId, deviceSN);
                var minDate = _readingsRepository.GetMinReadingDateByPatient(patientId, deviceSN);
                var readingsCount = _readingsRepository.CountReadingsByPatient(patientId, deviceSN);
                // VisitsCount comes from the readings repository's CountUniqueComments for this
                // patient and serial.
                var visitsCount = _readingsRepository.CountUniqueComments(patientId, deviceSN);

                result.Add(new DeviceImportSummary
                                          {
                                              DeviceSN = deviceSN,
                                              DeviceRevision = deviceInfo[1] != null ? deviceInfo[1].ToString() : null,
                                              MaxReadingDate = maxDate,
                                              MinReadingDate = minDate,
                                              ReadingsCount = readingsCount,
                                              VisitsCount = visitsCount
                                          });
            }
            // An empty list is returned when the patient has no device rows.
            return result;
        }        
        

    }
}
