/*
 * Tests patient storage, visits with their readings, and patient search, each on a fresh upgraded
 * database. Patients are stored, listed, edited and deleted through the patient repository. A
 * visit carries readings and is saved through the comments repository; the readings are then
 * loaded back by visit id, and deleting the visit removes them as well. Search is checked two
 * ways: by the word-based PatientSummaryQuery, and by an AhoCorasickTree built from the listed
 * patients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.DomainModel.Patients.DataStructures;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Xunit;

namespace Almevo.DiabetesCare.Tests.DataLayer
{
    public class PatientsAndVisitsTests
    {
        /// <summary>
        /// Fills in the fields these tests need, using one fixed birth date for every patient and
        /// the current time as the creation time.
        /// </summary>
        private static Patient NewPatient(string firstName, string lastName)
        {
            return new Patient { FirstName = firstName, LastName = lastName, BirthDate = new DateTime(1970, 1, 1), CreatedAt = DateTime.Now };
        }

        [Fact]
        public void PatientsAreStoredListedEditedAndDeleted()
        {
            TestDatabase.Create();
            var patients = TestDatabase.Get<IPatientRepository>();
            var anna = patients.Store(NewPatient("Anna", "Nowak"));
            var jan = patients.Store(NewPatient("Jan", "Kowalski"));

            // ListAll returns the patients sorted by last name, which is not the order in which
            // they were stored.
            Assert.Equal(new[] { "Kowalski", "Nowak" }, patients.ListAll().Select(p => p.LastName));
            Assert.Equal(2, patients.ListAllFull().Length);
            Assert.Equal("Anna", patients.List(new List<Guid> { anna }).Single().FirstName);
            Assert.Equal(2, patients.Count);

            var edited = patients.Get(jan);
            edited.City = "Kraków";
            // Edit returns true and stamps UpdatedDate on the stored patient.
            Assert.True(patients.Edit(edited));
            Assert.Equal("Kraków", patients.Get(jan).City);
            Assert.NotNull(patients.Get(jan).UpdatedDate);

            // Delete returns true, after which Get returns null for that id and the count drops to
            // one.
            Assert.True(patients.Delete(anna));
            Assert.Null(patients.Get(anna));
            Assert.Equal(1, patients.Count);
        }

        [Fact]
        public void VisitIsStoredWithItsReadingsFoundByDateAndDeletedWithThem()
        {
            TestDatabase.Create();
            var patientId = TestDatabase.Get<IPatientRepository>().Store(NewPatient("Anna", "Nowak"));
            var visits = TestDatabase.Get<ICommentsRepository>();
            var readings = TestDatabase.Get<IReadingsRepository>();

            var visit = new PatientComment { Timestamp = new DateTime(2020, 3, 5, 10, 0, 0), CommentBody = "control", Cholesterol = "190" };
            // Both readings are dated the day before the visit, so a date match on the visit can
            // be told apart from a match on its readings.
            visit.AddReading(new SingleReading(new DateTime(2020, 3, 4, 8, 0, 0), 110m, SingleReadingFlags.PreMeal, "7803-1234567", null) { PatientId = patientId });
            visit.AddReading(new SingleReading(new DateTime(2020, 3, 4, 13, 0, 0), 170m, SingleReadingFlags.PostMeal, "7803-1234567", null) { PatientId = patientId });
            visits.AddPatientComment(patientId, visit);

            var stored = visits.Get(visit.Id);
            Assert.Equal("control", stored.CommentBody);
            // Readings are loaded by visit id, and both readings come back with the visit.
            Assert.Equal(2, TestDatabase.ReadingsOf(readings.Load(new List<Guid> { visit.Id }, patientId)).Count);
            // FindVisitsByDate matches the visit's own timestamp date, not the dates of the
            // readings it carries.
            Assert.Single(visits.FindVisitsByDate(patientId, new DateTime(2020, 3, 5)));
            Assert.Empty(visits.FindVisitsByDate(patientId, new DateTime(2020, 3, 4)));

            // Deleting the visit also removes its readings, so the whole table counts zero.
            visits.Delete(visit.Id);
            Assert.Null(visits.Get(visit.Id));
            Assert.Equal(0, readings.CountAll());
        }

        [Fact]
        public void SearchRanksPatientsByTheWordsOfTheFilter()
        {
            TestDatabase.Create();
            var patients = TestDatabase.Get<IPatientRepository>();
            patients.Store(NewPatient("Anna", "Nowak"));
            patients.Store(NewPatient("Jan", "Nowakowski"));
            patients.Store(NewPatient("Piotr", "Zielinski"));

            var query = new PatientSummaryQuery();
            // One word matches both last names that contain it.
            Assert.Equal(new[] { "Nowak", "Nowakowski" }, query.GetPatients("nowak").Select(p => p.LastName));
            // With two words, only the patient matching both words is returned.
            Assert.Equal(new[] { "Nowakowski" }, query.GetPatients("jan nowak").Select(p => p.LastName));
            // Each word matches a different patient, so no patient is returned.
            Assert.Empty(query.GetPatients("anna zielinski"));

            var tree = new AhoCorasickTree(patients.ListAll());
            // The tree matches a prefix of a last name; the results are sorted because the tree's
            // order is not checked.
            Assert.Equal(new[] { "Nowak", "Nowakowski" }, tree.FindAll("Now").Select(p => p.LastName).OrderBy(n => n));
            // A lower-case fragment matches a capitalised first name.
            Assert.Equal(new[] { "Jan" }, tree.FindAll("ja").Select(p => p.FirstName));
            Assert.Empty(tree.FindAll("x"));
            // A prefix that starts a real name but then diverges from it matches nothing.
            Assert.Empty(tree.FindAll("nox"));
        }
    }
}
