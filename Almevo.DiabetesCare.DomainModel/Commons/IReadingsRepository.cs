/*
 * Declares data access for a patient's readings, returning a ReadingsCollection or an aggregate
 * such as a count, a date bound or an availability flag. Reads are keyed by patient and narrowed
 * by paging offset and count, a date range, a revision, visit ids, or a set of boolean switches.
 * One AppendReadings overload takes an IStatelessSession, so an append can share a session the
 * caller supplies, such as the one handed to the delegate of ExecuteInTransaction, which comes
 * from IBaseRepository.
 */
using System;
using System.Collections.Generic;

using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using NHibernate;
using Almevo.DiabetesCare.DomainModel.Repositories.Readings;

namespace Almevo.DiabetesCare.Commons
{
    public interface IReadingsRepository: IBaseRepository
    {
        ReadingsCollection Load(Guid patientId, int offset, int count);
        ReadingsCollection Load(Guid patientId, DateTime from, DateTime to);
        /// <summary>
        /// The nine boolean switches choose which kinds of readings to include; the
        /// GetMinDateForHundretResults overloads take the same switches but not showOnyx.
        /// </summary>
        ReadingsCollection Load(Guid patientId, DateTime from, DateTime to, bool afterMeal, bool beforeMeal,bool logbook, bool noMark, bool fasting, bool showCTS, bool showCL, bool showCP, bool showOnyx);
        /// <summary>
        /// The revision is nullable, matching the int? that GetLatestLocalRevision returns, so that
        /// result can be passed straight in.
        /// </summary>
        ReadingsCollection Load(Guid patientId, int? revision);
        ReadingsCollection Load(IList<Guid> visitIds, Guid patientId);
        bool HasNext(Guid patientId, DateTime timestamp);
        bool HasReadings(Guid patientId, IList<Guid> visitsIds);
        void ClearReadings(Guid patientId);
        void AppendReadings(Guid patientId, ReadingsCollection readings);
        void AppendReadings(Guid patientId, ReadingsCollection readings, IStatelessSession session);
        int? GetLatestLocalRevision(Guid patientId);
        DateTime GetMinDateForHundretResults(Guid patientId, bool afterMeal, bool beforeMeal, bool logbook, bool noMark, bool fasting, bool showCTS, bool showCL, bool showCP);
        DateTime GetMinDateForHundretResults(Guid patientId, bool afterMeal, bool beforeMeal, bool logbook, bool noMark, bool fasting, bool showCTS, bool showCL, bool showCP, IList<Guid> visitsIds);
        void RemoveReadingsByVisitAndDevice(Guid visitId, String deviceSn);

        int Count { get; }
        bool HasAfterMeal(Guid patientId);
        bool HasBeforeMeal(Guid patientId);
        bool HasNoMark(Guid patientId);
        bool HasLogbook(Guid patientId);
        bool HasFasting(Guid patientId);
        bool HasContourLink(Guid patientId);
        bool HasContourTS(Guid patientId);
        bool HasContourPlus(Guid patientId);
        bool HasOnyx(Guid patientId);
        FlagsAvailability GetFlagsAvailability(Guid patientId);
        /// <summary>
        /// Each row is an untyped object array, so callers must index and cast the columns
        /// themselves.
        /// </summary>
        IList<object[]> FindUniqueDeviceSnByVisit(Guid visitId);
        IList<object[]> FindUniqueDeviceSnByPatient(Guid patientId);
        DateTime GetMaxReadingDate(Guid visitId, String deviceSn);
		DateTime GetMinReadingDate(Guid visitId, String deviceSn);
        DateTime GetMaxReadingDateByPatient(Guid patientId, String deviceSn);
        DateTime GetMinReadingDateByPatient(Guid patientId, String deviceSn);
        Int32 CountReadings(Guid visitId, String deviceSn);
        Int32 CountReadingsByPatient(Guid patientId, String deviceSn);
        Int32 CountUniqueComments(Guid patientId, String deviceSn);
        int CountAll();
        /// <summary>
        /// Has the same parameter shape as the nine-switch Load overload, plus a list of visit ids.
        /// </summary>
        ReadingsCollection Load(Guid guid, DateTime dateTime, DateTime dateTime_2, bool p, bool p_2, bool logbook, bool p_3, bool fasting, bool p_4, bool p_5, bool p_6, bool showOnyx, IList<Guid> patientVisits);
        /// <summary>
        /// Nullable, unlike the per-device date methods, which return a plain DateTime.
        /// </summary>
        DateTime? GetMinReadingDateByVisit(IList<Guid> visits);
        DateTime? GetMaxReadingDateByVisit(IList<Guid> visits);

		DateTime? GetMinReadingDateByPatient(Guid patientId);
		DateTime? GetMaxReadingDateByPatient(Guid patientId);

		Dictionary<DateTime, decimal> GetReadingsSummaryByPatient(Guid patientId);
    }
}
