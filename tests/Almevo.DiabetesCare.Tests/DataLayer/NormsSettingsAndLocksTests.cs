/*
 * Tests the repositories for glucose norms, day intervals, key/value settings and station locks,
 * each against a fresh upgraded database from TestDatabase.Create. Norms and intervals share one
 * rule: a patient without entries of their own gets the global entries, and FindAll and Find
 * return the global rows together with the patient's. The lock test walks one patient lock through
 * acquire, refusal, renew, release and expiry. To drive the expiry, it backdates rows through a
 * separate NHibernate session before calling ClearExpiredLocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Repositories;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;
using Almevo.DiabetesCare.DomainModel.Locks.Entities;
using Almevo.DiabetesCare.DomainModel.Locks.Enums;
using Almevo.DiabetesCare.DomainModel.Norms.Entities;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using Xunit;

namespace Almevo.DiabetesCare.Tests.DataLayer
{
    public class NormsSettingsAndLocksTests
    {
        [Fact]
        public void NormsFallBackToTheGlobalDefaultsUntilAPatientHasHisOwn()
        {
            TestDatabase.Create();
            var norms = TestDatabase.Get<INormRepository>();
            var patientId = Guid.NewGuid();

            // The global norm from an upgraded database is 80 to 140, and a patient with no norm
            // of their own reads those values.
            var global = norms.GetGlobalNorm();
            Assert.Equal(80, global.Low);
            Assert.Equal(140, global.High);
            Assert.Equal(80, norms.GetNorm(patientId).Low);

            norms.SetNorm(patientId, new ValuesNorm { Low = 70, High = 160, PreMealLow = 70, PreMealHigh = 130, PostMealLow = 90, PostMealHigh = 180 });
            Assert.Equal(160, norms.GetNorm(patientId).High);
            Assert.Equal(130, norms.GetNorm(patientId).PreMealHigh);
            // The count is 2: the global norm plus the patient's own, and Find for that one
            // patient also returns both.
            Assert.Equal(2, norms.FindAll().Count);
            Assert.Equal(2, norms.Find(new List<Guid> { patientId }).Count);

            // The initializer assigns the high bound first, so a low of 120 above a high of 100
            // throws as it is set.
            Assert.Throws<ArgumentOutOfRangeException>(() => new ValuesNorm { PreMealHigh = 100, PreMealLow = 120 });
            Assert.Throws<ArgumentOutOfRangeException>(() => new ValuesNorm { PostMealHigh = 100, PostMealLow = 120 });
            // Raising a low bound from 70 to 80 does not throw while its matching high bound is
            // not assigned here.
            var norm = new ValuesNorm { PreMealLow = 70, PostMealLow = 70 };
            norm.PreMealLow = 80;
            norm.PostMealLow = 80;
        }

        [Fact]
        public void IntervalsFallBackToTheGlobalDefaultsUntilAPatientHasHisOwn()
        {
            TestDatabase.Create();
            var intervals = TestDatabase.Get<IPatientIntervalsRepository>();
            var patientId = Guid.NewGuid();

            // Names are sorted on both sides, so only the set of four global names is compared,
            // not the order the repository returns them in.
            Assert.Equal(new[] { "Morning", "Midday", "Afternoon", "Night" }.OrderBy(n => n), intervals.GetGlobalIntervals().Select(i => i.Name).OrderBy(n => n));
            // A patient with no intervals of their own gets all four global ones.
            Assert.Equal(4, intervals.GetPatientIntervals(patientId).Count());

            intervals.SetPatientIntervals(new PatientDayIntervals
            {
                PatientId = patientId,
                Intervals = new List<DayInterval> { new DayInterval("Day", new TimeSpan(6, 0, 0), new TimeSpan(22, 0, 0)), new DayInterval("Night", new TimeSpan(22, 0, 0), new TimeSpan(23, 59, 59)) }
            });
            var own = intervals.GetPatientIntervals(patientId).ToList();
            Assert.Equal(2, own.Count);
            Assert.Equal(new TimeSpan(22, 0, 0), own.Single(i => i.Name == "Day").End);
            // The count is 6: the four global intervals plus the patient's two, and Find for the
            // patient returns the same six.
            Assert.Equal(6, intervals.FindAll().Count);
            Assert.Equal(6, intervals.Find(new List<Guid> { patientId }).Count);
        }

        [Fact]
        public void SettingsAreReadWithADefaultAndClearedByAnEmptyValue()
        {
            TestDatabase.Create();
            var settings = TestDatabase.Get<ISettingsRepository>();

            // With no stored value, GetKey returns the given default.
            Assert.Equal("pl-PL", settings.GetKey("Language", "pl-PL"));
            settings.SetKey("Language", "cs-CZ");
            Assert.Equal("cs-CZ", settings.GetKey("Language", "pl-PL"));
            // Storing an empty string clears the key, so the overload without a default returns
            // null.
            settings.SetKey("Language", "");
            Assert.Null(settings.GetKey("Language"));
        }

        [Fact]
        public void OneStationHoldsALockUntilItReleasesItOrItExpires()
        {
            TestDatabase.Create();
            var locks = TestDatabase.Get<ILocksRepository>();
            Guid first = Guid.NewGuid(), second = Guid.NewGuid(), patientId = Guid.NewGuid();

            Assert.True(locks.AccuireLock(first, patientId, LockObjectType.Patient));
            // A second station cannot take a lock the first holds. From the second station's view
            // the patient shows as locked and is listed among locked ids.
            Assert.False(locks.AccuireLock(second, patientId, LockObjectType.Patient));
            Assert.True(locks.IsObjectLocked(second, patientId, LockObjectType.Patient));
            Assert.Equal(new[] { patientId }, locks.ListLockedObjectsIds(second, LockObjectType.Patient));
            Assert.True(locks.RenewLock(first, patientId, LockObjectType.Patient));

            // Once the holder releases, the other station can acquire the same patient.
            locks.ReleaseLocks(first, patientId, LockObjectType.Patient);
            Assert.True(locks.AccuireLock(second, patientId, LockObjectType.Patient));

            using (var session = NHibernateHelper.GetSessionFactory().OpenSession())
            using (var tx = session.BeginTransaction())
            {
                // Every lock row is moved back 30 minutes and committed in a separate session, so
                // ClearExpiredLocks treats all of them as expired.
                foreach (var stale in session.CreateCriteria<Lock>().List<Lock>()) stale.LockDate = DateTime.UtcNow.AddMinutes(-30);
                tx.Commit();
            }
            locks.ClearExpiredLocks();
            // A fresh session reads the table directly to confirm that no lock rows remain.
            using (var session = NHibernateHelper.GetSessionFactory().OpenSession())
                Assert.Empty(session.CreateCriteria<Lock>().List<Lock>());
            Assert.True(locks.AccuireLock(first, patientId, LockObjectType.Patient));
        }
    }
}
