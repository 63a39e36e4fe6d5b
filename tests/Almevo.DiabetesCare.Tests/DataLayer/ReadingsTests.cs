/*
 * Tests reading storage and queries, and the in-memory collections that group readings. Most tests
 * start from PatientWithReadings, which creates a fresh database and one patient with five
 * readings spread over three days, mixing flags and device serials. Loads are filtered by date
 * range, by flags and by device through a row of boolean switches. Results are compared as sorted
 * arrays of values, so the order in which readings come back is never checked. The last tests need
 * no database: they split a day by intervals, and check copying and equality in the collections.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Infrastructure;
using Almevo.DiabetesCare.DomainModel.Intervals.Entities;
using Almevo.DiabetesCare.DomainModel.Intervals.PresentationModels;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using NHibernate;
using Xunit;

namespace Almevo.DiabetesCare.Tests.DataLayer
{
    public class ReadingsTests
    {
        /// <summary>
        /// The fixed base day that every reading time in these tests is offset from.
        /// </summary>
        private static readonly DateTime Day = new DateTime(2021, 6, 1);

        /// <summary>
        /// Builds a fresh database with one patient and five readings, and returns the patient id
        /// together with the repository used to store them. The readings are 90 and 180 on the base
        /// day, 100 and 140 on the next day, and 120 two days after that.
        /// </summary>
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

        /// <summary>
        /// Flattens the day groups into single readings and sorts their values, so results compare
        /// independently of order.
        /// </summary>
        private static decimal[] Values(ReadingsCollection collection)
        {
            return TestDatabase.ReadingsOf(collection).Select(r => r.Value).OrderBy(v => v).ToArray();
        }

        [Fact]
        public void ReadingsAreLoadedByDateFlagAndDevice()
        {
            IReadingsRepository readings;
            var patientId = PatientWithReadings(out readings);

            // The range runs from the base day to the next day and includes the whole end day, so
            // the 20:00 reading is in. The reading two days later is not.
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

            // Combined flags are stored as their names joined by a comma and a space, and that
            // string parses back to the same value.
            Assert.Equal("PreMeal, Fasting", type.GetValue(SingleReadingFlags.PreMeal | SingleReadingFlags.Fasting));
            Assert.Equal(SingleReadingFlags.PreMeal | SingleReadingFlags.Fasting, type.GetInstance("PreMeal, Fasting"));
            Assert.Equal(SingleReadingFlags.None, type.GetInstance("None"));
            // An unknown name, or the number as text, is rejected with a HibernateException
            // instead of being read as a flag.
            Assert.Throws<HibernateException>(() => type.GetInstance("Breakfast"));
            Assert.Throws<HibernateException>(() => type.GetInstance("64"));
        }

        [Fact]
        public void AppendingAReadingAtAKnownTimeUpdatesIt()
        {
            IReadingsRepository readings;
            var patientId = PatientWithReadings(out readings);

            // The new reading has the same time as the stored 13:00 reading, so it replaces that
            // reading's value of 180 with 175 and adds no row.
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
            // The reading carries both flags, so it is found by either one on its own.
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
            // A patient with no readings reports no fasting readings.
            Assert.False(readings.HasFasting(TestDatabase.Get<IPatientRepository>().Store(new Patient { FirstName = "Jan", LastName = "Kowalski" })));

            Assert.Equal(Day.AddHours(7), readings.GetMinReadingDateByPatient(patientId));
            Assert.Equal(Day.AddDays(3).AddHours(9), readings.GetMaxReadingDateByPatient(patientId));
            // Min and max reading dates are null for a patient who has no readings.
            Assert.Null(readings.GetMinReadingDateByPatient(Guid.NewGuid()));
            Assert.Null(readings.GetMaxReadingDateByPatient(Guid.NewGuid()));
            // With the sixth switch off, the date returned falls on the day after the base day.
            Assert.Equal(Day.AddDays(1), readings.GetMinDateForHundretResults(patientId, true, true, true, true, true, false, true, true).Date);
            Assert.True(readings.HasNext(patientId, Day.AddDays(2)));
            // HasNext looks strictly after the given time: there is no later reading once the time
            // is that of the last one.
            Assert.False(readings.HasNext(patientId, Day.AddDays(3).AddHours(9)));

            // The summary holds the mean per day: (90 + 180) / 2 = 135 on the base day and (100 +
            // 140) / 2 = 120 on the next.
            var summary = readings.GetReadingsSummaryByPatient(patientId);
            Assert.Equal(135m, summary[Day]);
            Assert.Equal(120m, summary[Day.AddDays(1)]);

            readings.ClearReadings(patientId);
            Assert.Equal(0, readings.CountAll());
        }
    
        [Fact]
        public void ReadingsAreSplitByTheDayIntervals()
        {
            var day = new SingleDayReadings(Day) { new SingleReading(Day.AddHours(7), 90), new SingleReading(Day.AddHours(13), 180) };
            // With no intervals added, the decorator puts the whole day into one group holding
            // both readings.
            Assert.Equal(new[] { 90m, 180m }, new ReadingsIntervalsDecorator().ForDay(day).Single().Value.Select(r => r.Value).OrderBy(v => v));

            var intervals = new ReadingsIntervalsDecorator();
            intervals.AddInterval(new DayInterval("Morning", TimeSpan.FromHours(6), TimeSpan.FromHours(12)));
            intervals.AddInterval(new DayInterval("Day", TimeSpan.FromHours(12), TimeSpan.FromHours(18)));
            // This interval overlaps both existing ones and is not kept, as the name check on the
            // next line shows.
            intervals.AddInterval(new DayInterval("Overlap", TimeSpan.FromHours(10), TimeSpan.FromHours(14)));
            Assert.Equal(new[] { "Morning", "Day" }, intervals.Select(i => i.Name));
            var split = intervals.ForDay(day);
            // The 07:00 reading falls in the 06:00–12:00 interval. The lookup works with a new
            // view model built from that interval, so keys compare by value.
            Assert.Equal(90m, split[new DayIntervalViewModel(intervals.First())].Single().Value);
            // The two view models share a name but differ in their times, and they are not equal.
            Assert.NotEqual(new DayIntervalViewModel("M", new TimeSpan(1, 1, 0), new TimeSpan(11, 1, 0)), new DayIntervalViewModel("M", new TimeSpan(1, 11, 0), new TimeSpan(1, 1, 0)));
        }

        [Fact]
        public void CollectionsCopyToTheGivenIndexAndKeepEqualReadingsTogether()
        {
            var day = new SingleDayReadings(Day) { new SingleReading(Day.AddHours(7), 90), new SingleReading(Day.AddHours(13), 180) };
            var readings = new SingleReading[4];
            // Copying into an array of four starting at index 2 fills its last two slots.
            day.CopyTo(readings, 2);
            Assert.Equal(new[] { 90m, 180m }, readings.Skip(2).Select(r => r.Value));
            // Copying an empty day at the index equal to the array length does not throw.
            new SingleDayReadings(Day).CopyTo(readings, 4);

            var days = new SingleDayReadings[3];
            // A ReadingsCollection copies out its day groups, and here the single group for the
            // base day lands at index 1.
            new ReadingsCollection { new SingleReading(Day.AddHours(7), 90) }.CopyTo(days, 1);
            Assert.Equal(Day, days[1].Day);

            var comments = new CommentsCollection { new PatientComment { Timestamp = Day, CommentBody = "a" } };
            // Assigning through the indexer replaces the comment and does not add a second one.
            comments[0] = new PatientComment { Timestamp = Day, CommentBody = "b" };
            Assert.Equal("b", comments.Single().CommentBody);

            // Two readings with the same time and value count as equal, so the set keeps only one
            // of them.
            Assert.Single(new HashSet<SingleReading> { new SingleReading(Day, 90), new SingleReading(Day, 90) });
        }
    }
}
