/*
 * Answers reading queries from an in-memory sequence handed to the constructor instead of from a
 * database. The patientId argument is not consulted: every query runs over all stored readings,
 * filtering by date range, reading flags, device type or the Id of a reading's Comment. Date
 * queries compare calendar dates only. When no reading exists, the min and max helpers fall back
 * either to dates near the current time or to null, depending on the overload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Extensions;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Repositories.Readings
{
	public class MemoryReadingsRepository : IReadingsRepository
	{
		private IEnumerable<SingleReading> _readings;

		/// <summary>
		/// Gives every reading a new Id, overwriting any Id it already had. Later queries enumerate
		/// the stored sequence again, so these Ids stay only if each enumeration yields the same
		/// objects, as a list or array does.
		/// </summary>
		public MemoryReadingsRepository(IEnumerable<SingleReading> readings)
		{
			foreach (var reading in readings)
			{
				reading.Id = Guid.NewGuid();	
			}
			_readings = readings;
		}

		public void ExecuteInTransaction(Action<IStatelessSession> execute)
		{
			throw new NotImplementedException();
		}

		public ReadingsCollection Load(Guid patientId, int offset, int count)
		{
			throw new NotImplementedException();
		}

		public ReadingsCollection Load(Guid patientId, DateTime @from, DateTime to)
		{
			var result = new ReadingsCollection();
			// Both ends are inclusive by date. A reading late in the evening of the to day is
			// still returned, because only .Date is compared.
			foreach (var singleReading in _readings.Where(r => r.Timestamp.Date >= @from.Date && r.Timestamp.Date <= to.Date))
			{
				result.Add(singleReading);
			}

			return result;
		}

		public ReadingsCollection Load(Guid patientId, DateTime from, DateTime to, bool afterMeal,
			bool beforeMeal, bool logbook, bool noMark, bool fasting, bool showCTS, bool showCL, bool showCP, bool showOnyx)
		{
			var result = new ReadingsCollection();
			var enumerable = _readings.Where(r => r.Timestamp.Date >= from.Date && r.Timestamp.Date <= to.Date);
			// By De Morgan, this keeps a reading when any of PostMeal, PreMeal, Logbook or Fasting
			// is set on it and its matching switch is on, or when it has no flags and noMark is
			// on. Example: a reading flagged PreMeal|Fasting, with beforeMeal false and fasting
			// true, is kept. A flagless reading with noMark false fails every term and is dropped.
			// Each single & is a non-short-circuit boolean AND, applied after the != comparison.
			enumerable =
				enumerable.Where(
					r =>
					!(!((r.Flags & SingleReadingFlags.PostMeal) != 0 & afterMeal)
					&& !((r.Flags & SingleReadingFlags.PreMeal) != 0 & beforeMeal)
					&& !((r.Flags & SingleReadingFlags.Logbook) != 0 & logbook)
					&& !((r.Flags & SingleReadingFlags.Fasting) != 0 & fasting))
			|| r.Flags == SingleReadingFlags.None & noMark
				);
			foreach (var singleReading in enumerable)
			{
				result.Add(singleReading);
			}

			return result;
		}

		public ReadingsCollection Load(Guid patientId, int? revision)
		{
			throw new NotImplementedException();
		}

		public ReadingsCollection Load(IList<Guid> visitIds, Guid patientId)
		{
			throw new NotImplementedException();
		}

		public bool HasNext(Guid patientId, DateTime timestamp)
		{
			throw new NotImplementedException();
		}

		public bool HasReadings(Guid patientId, IList<Guid> visitsIds)
		{
			return true;
		}

		public bool HasReadings(Guid patientId)
		{
			throw new NotImplementedException();
		}

		public void ClearReadings(Guid patientId)
		{
			throw new NotImplementedException();
		}

		public void AppendReadings(Guid patientId, ReadingsCollection readings)
		{
			throw new NotImplementedException();
		}

		public void AppendReadings(Guid patientId, ReadingsCollection readings, IStatelessSession session)
		{
			throw new NotImplementedException();
		}

		public int? GetLatestLocalRevision(Guid patientId)
		{
			throw new NotImplementedException();
		}

		public DateTime GetMinDateForHundretResults(Guid patientId, bool afterMeal, bool beforeMeal, bool logbook, bool noMark, bool fasting,
			bool showCTS, bool showCL, bool showCP)
		{
			// Min throws on an empty sequence, hence the count check. With readings, this returns
			// the earliest reading's date at midnight; otherwise it returns 30 days before now.
			// The flag arguments do not narrow the result.
			return _readings.Count() == 0 ? DateTime.Now.AddDays(-30) : _readings.Min(s => s.Timestamp.Date);
		}

		public DateTime GetMinDateForHundretResults(Guid patientId, bool afterMeal, bool beforeMeal, bool logbook, bool noMark, bool fasting,
			bool showCTS, bool showCL, bool showCP, IList<Guid> visitsIds)
		{
			return _readings.Count() == 0 ? DateTime.Now.AddDays(-30) : _readings.Min(s => s.Timestamp.Date);
		}

		public void RemoveReadingsByVisitAndDevice(Guid visitId, string deviceSn)
		{
			throw new NotImplementedException();
		}

		public int Count
		{
			get { throw new NotImplementedException(); }
		}

		public bool HasAfterMeal(Guid patientId)
		{
			return _readings.Any(r => EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.PostMeal));
		}

		public bool HasBeforeMeal(Guid patientId)
		{
			return _readings.Any(r => EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.PreMeal));
		}

		public bool HasNoMark(Guid patientId)
		{
			// Only an exact None counts here, unlike the bit tests around it, so a reading with
			// any flag set is not treated as unmarked.
			return _readings.Any(r => r.Flags == SingleReadingFlags.None);
		}

		public bool HasLogbook(Guid patientId)
		{
			return _readings.Any(r => EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.Logbook));
		}

		public bool HasFasting(Guid patientId)
		{
			return _readings.Any(r => EnumExtensions.HasFlag(r.Flags, SingleReadingFlags.Fasting));
		}

		public bool HasContourLink(Guid patientId)
		{
			return _readings.Any(r => r.GlucometerType == DeviceType.ContourLink); 
		}

		public bool HasContourTS(Guid patientId)
		{
			return _readings.Any(r => r.GlucometerType == DeviceType.ContourTS);
		}

		public bool HasContourPlus(Guid patientId)
		{
			return _readings.Any(r => r.GlucometerType == DeviceType.ContourPlus);
		}

		public bool HasOnyx(Guid patientId)
		{
			// Both the Onyx and OnyxH device types count as Onyx.
			return _readings.Any(r => r.GlucometerType == DeviceType.Onyx || r.GlucometerType == DeviceType.OnyxH);
		}

		public FlagsAvailability GetFlagsAvailability(Guid patientId)
		{
			// Each Has call enumerates the readings again, so building this makes nine passes over
			// the sequence.
			return new FlagsAvailability
			{
				HasAfterMeal = HasAfterMeal(patientId),
				HasBeforeMeal = HasBeforeMeal(patientId),
				HasFasting = HasFasting(patientId),
				HasContourLink = HasContourLink(patientId),
				HasContourPlus = HasContourPlus(patientId),
				HasContourTs = HasContourTS(patientId),
				HasOnyx = HasOnyx(patientId),
				HasLogbook = HasLogbook(patientId),
				HasNoMark = HasNoMark(patientId)
			};
		}


		public IList<object[]> FindUniqueDeviceSnByVisit(Guid visitId)
		{
			throw new NotImplementedException();
		}


		public IList<object[]> FindUniqueDeviceSnByPatient(Guid patientId)
		{
			throw new NotImplementedException();
		}

		public DateTime GetMaxReadingDate(Guid visitId, string deviceSn)
		{
			throw new NotImplementedException();
		}

		public DateTime GetMinReadingDate(Guid visitId, string deviceSn)
		{
			throw new NotImplementedException();
		}

		public DateTime GetMaxReadingDateByPatient(Guid patientId, string deviceSn)
		{
			// The empty fallback is DateTime.Now with its time of day, whereas a found value is a
			// midnight date.
			return _readings.Count() == 0 ?  DateTime.Now : _readings.Max(s => s.Timestamp.Date);
		}

		public DateTime GetMinReadingDateByPatient(Guid patientId, string deviceSn)
		{
			return _readings.Count() == 0 ? DateTime.Now.AddDays(-30) : _readings.Min(s => s.Timestamp.Date);
		}

		public int CountReadings(Guid visitId, string deviceSn)
		{
			throw new NotImplementedException();
		}

		public int CountReadingsByPatient(Guid patientId, string deviceSn)
		{
			throw new NotImplementedException();
		}

		public int CountUniqueComments(Guid patientId, string deviceSn)
		{
			throw new NotImplementedException();
		}

		public int CountAll()
		{
			throw new NotImplementedException();
		}

		public ReadingsCollection Load(Guid guid, DateTime dateTime, DateTime dateTime_2, bool p, bool p_2, bool logbook,
			bool p_3, bool fasting, bool p_4, bool p_5, bool p_6, bool showOnyx, IList<Guid> patientVisits)
		{
			// Forwards to the twelve-argument Load, so the date and flag rules above decide the
			// result.
			return Load(guid, dateTime, dateTime_2, p, p_2, logbook, p_3, fasting, p_4, p_5, p_6, showOnyx);
		}

		public DateTime? GetMinReadingDateByVisit(IList<Guid> visits)
		{
			// Readings are tied to visits through their Comment's Id, so each reading needs a
			// non-null Comment. Null comes back when no reading belongs to the listed visits.
			return _readings.Where(r => visits.Contains(r.Comment.Id)).Count() == 0 ? (DateTime?)null : _readings.Where(r => visits.Contains(r.Comment.Id)).Min(s => s.Timestamp.Date);
		}

		public DateTime? GetMaxReadingDateByVisit(IList<Guid> visits)
		{
			return _readings.Where(r => visits.Contains(r.Comment.Id)).Count() == 0 ? (DateTime?)null : _readings.Where(r => visits.Contains(r.Comment.Id)).Max(s => s.Timestamp.Date);
		}

		public DateTime? GetMinReadingDateByPatient(Guid patientId)
		{
			// Unlike the deviceSn overloads, these return null rather than a fallback date when
			// there are no readings.
			return _readings.Count() == 0 ? (DateTime?)null : _readings.Min(s => s.Timestamp.Date);
		}

		public DateTime? GetMaxReadingDateByPatient(Guid patientId)
		{
			return _readings.Count() == 0 ? (DateTime?)null : _readings.Max(s => s.Timestamp.Date);
		}

		public Dictionary<DateTime, Decimal> GetReadingsSummaryByPatient(Guid patientId)
		{
			if (_readings.Count() > 0)
			{
				// Produces one entry per calendar day holding the mean Value of that day's
				// readings; for example, values 5.0 and 7.0 on one day give 6.0. With no readings,
				// an empty dictionary comes back.
				return _readings.GroupBy(r => r.Timestamp.Date).ToDictionary(r => r.Key, r => r.Average(ri => ri.Value));
			}
				return new Dictionary<DateTime, decimal>();
		}
	}
}
