using System;
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Infrastructure;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using NHibernate;
using Xunit;

namespace Almevo.DiabetesCare.Tests.DataLayer
{
    public class ReadingsTests
    {
        private static readonly DateTime Day = new DateTime(2021, 6, 1);

        private static Guid PatientWithReadings(out IReadingsRepository readings)
        {
            TestDatabase.Create();
            var patientId = TestDatabase.Get<IPatientRepository>().Store(new Patient { FirstName = "Anna", LastName = "Nowak", BirthDate = new DateTime(1970, 1, 1) });
            readings = TestDatabase.Get<IReadingsRepository>();
            var collection = new ReadingsCollection
            {
                new SingleReading(Day.AddHours(7), 90m, SingleReadingFlags.Fasting, "1799-0000001", null),
                new SingleReading(Day.AddHours(13), 180m, SingleReadingFlags.PostMeal, "1799-0000001", null),
                new SingleReading(Day.AddDays(1).AddHours(8), 100m, SingleReadingFlags.PreMeal, "7803-0000002", null),
                new SingleReading(Day.AddDays(1).AddHours(20), 140m, SingleReadingFlags.None, "7600P0000003", null),
                new SingleReading(Day.AddDays(3).AddHours(9), 120m, SingleReadingFlags.Logbook, "7778-0000004", null),
            };
            readings.AppendReadings(patientId, collection);
            return patientId;
        }

        private static decimal[] Values(ReadingsCollection collection)
        {
            return TestDatabase.ReadingsOf(collection).Select(r => r.Value).OrderBy(v => v).ToArray();
        }

        [Fact]
        public void ReadingsAreLoadedByDateFlagAndDevice()
        {
            IReadingsRepository readings;
            var patientId = PatientWithReadings(out readings);

            Assert.Equal(new[] { 90m, 100m, 140m, 180m }, Values(readings.Load(patientId, Day, Day.AddDays(1))));
            Assert.Equal(5, readings.CountAll());

            // every flag ticked, Onyx unticked
            Assert.Equal(new[] { 90m, 120m, 140m, 180m },
                Values(readings.Load(patientId, Day, Day.AddDays(5), true, true, true, true, true, true, true, true, false)));
            // every device, post-meal unticked: the other four flags are shown
            Assert.Equal(new[] { 90m, 100m, 120m, 140m },
                Values(readings.Load(patientId, Day, Day.AddDays(5), false, true, true, true, true, true, true, true, true)));
        }

        [Fact]
        public void FlagsAreStoredAsTheirNames()
        {
            var type = new DescribedEnumType<SingleReadingFlags>();

            Assert.Equal("PreMeal, Fasting", type.GetValue(SingleReadingFlags.PreMeal | SingleReadingFlags.Fasting));
            Assert.Equal(SingleReadingFlags.PreMeal | SingleReadingFlags.Fasting, type.GetInstance("PreMeal, Fasting"));
            Assert.Equal(SingleReadingFlags.None, type.GetInstance("None"));
            Assert.Throws<HibernateException>(() => type.GetInstance("Breakfast"));
            Assert.Throws<HibernateException>(() => type.GetInstance("64"));
        }

        [Fact]
        public void AppendingAReadingAtAKnownTimeUpdatesIt()
        {
            IReadingsRepository readings;
            var patientId = PatientWithReadings(out readings);

            readings.AppendReadings(patientId, new ReadingsCollection { new SingleReading(Day.AddHours(13), 175m, SingleReadingFlags.PostMeal, "1799-0000001", null) });

            Assert.Equal(5, readings.CountAll());
            Assert.Contains(175m, Values(readings.Load(patientId, Day, Day)));
        }

        [Fact]
        public void AReadingWithTwoMarkersIsFoundByEitherMarker()
        {
            TestDatabase.Create();
            var patientId = TestDatabase.Get<IPatientRepository>().Store(new Patient { FirstName = "Ewa", LastName = "Lis" });
            var readings = TestDatabase.Get<IReadingsRepository>();
            readings.AppendReadings(patientId, new ReadingsCollection { new SingleReading(Day.AddHours(7), 95m, SingleReadingFlags.PreMeal | SingleReadingFlags.Fasting, "7803-0000002", null) });

            // fasting alone, then before meal alone
            Assert.Equal(new[] { 95m }, Values(readings.Load(patientId, Day, Day, false, false, false, false, true, true, true, true, true)));
            Assert.Equal(new[] { 95m }, Values(readings.Load(patientId, Day, Day, false, true, false, false, false, true, true, true, true)));
            var availability = readings.GetFlagsAvailability(patientId);
            Assert.True(availability.HasFasting);
            Assert.True(availability.HasBeforeMeal);
        }

        [Fact]
        public void FlagsAvailabilityDatesAndDailySummary()
        {
            IReadingsRepository readings;
            var patientId = PatientWithReadings(out readings);

            var availability = readings.GetFlagsAvailability(patientId);
            Assert.True(availability.HasAfterMeal);
            Assert.True(availability.HasLogbook);
            Assert.True(availability.HasFasting);
            Assert.True(availability.HasNoMark);
            Assert.True(availability.HasOnyx);
            Assert.True(availability.HasContourLink);
            Assert.True(readings.HasOnyx(patientId));
            Assert.False(readings.HasFasting(TestDatabase.Get<IPatientRepository>().Store(new Patient { FirstName = "Jan", LastName = "Kowalski" })));

            Assert.Equal(Day.AddHours(7), readings.GetMinReadingDateByPatient(patientId));
            Assert.Equal(Day.AddDays(3).AddHours(9), readings.GetMaxReadingDateByPatient(patientId));
            Assert.Null(readings.GetMinReadingDateByPatient(Guid.NewGuid()));
            Assert.Null(readings.GetMaxReadingDateByPatient(Guid.NewGuid()));
            Assert.True(readings.HasNext(patientId, Day.AddDays(2)));
            Assert.False(readings.HasNext(patientId, Day.AddDays(3).AddHours(9)));

            var summary = readings.GetReadingsSummaryByPatient(patientId);
            Assert.Equal(135m, summary[Day]);
            Assert.Equal(120m, summary[Day.AddDays(1)]);

            readings.ClearReadings(patientId);
            Assert.Equal(0, readings.CountAll());
        }
    }
}
