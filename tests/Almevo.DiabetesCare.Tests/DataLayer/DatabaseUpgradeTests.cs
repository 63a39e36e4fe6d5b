/*
 * Tests how the database schema is upgraded, working through the shared TestDatabase helper and
 * NHibernateHelper. A fresh file is opened without upgrading, and its detected version is checked
 * before and after the upgrader runs. A second test writes old-style rows with a raw SQLite
 * connection while the program is disconnected, then reopens with upgrading and reads them back
 * through the repositories. The last test checks that deleting the database empties its tables.
 */
using System;
using System.Data.SQLite;
using System.IO;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.DomainModel.Repositories.Infrastructure;
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Services;
using Xunit;

namespace Almevo.DiabetesCare.Tests.DataLayer
{
    public class DatabaseUpgradeTests
    {
        [Fact]
        public void NewDatabaseIsCreatedAndUpgradedToTheCurrentVersion()
        {
            // Passing false skips the upgrade, so the detector reports the version of a database
            // the program has only just opened.
            TestDatabase.Open(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db"), false);
            Assert.Equal(DbVersion.v11, TestDatabase.Get<IDatabaseVersionDetector>().GetCurrentDbVersion());

            // Upgrading walks the file from v11 to v16 and reports success as true.
            Assert.True(TestDatabase.Get<IDatabaseUpgrader>().UpgradeDatabase());
            Assert.Equal(DbVersion.v16, TestDatabase.Get<IDatabaseVersionDetector>().GetCurrentDbVersion());

            // A second run on a database that is already current still returns true, leaves Errors
            // empty and keeps the version at v16.
            Assert.True(TestDatabase.Get<IDatabaseUpgrader>().UpgradeDatabase());
            Assert.Empty(TestDatabase.Get<IDatabaseUpgrader>().Errors);
            Assert.Equal(DbVersion.v16, TestDatabase.Get<IDatabaseVersionDetector>().GetCurrentDbVersion());
        }

        [Fact]
        public void OldDatabaseKeepsItsPatientAndReadings()
        {
            var path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            TestDatabase.Open(path, false);
            // The file is opened and its version read before Disconnect. This leaves the old
            // tables in place for the raw inserts below, and frees the program's hold on the file.
            TestDatabase.Get<IDatabaseVersionDetector>().GetCurrentDbVersion();
            NHibernateHelper.Disconnect();

            var patientId = Guid.NewGuid();
            // A raw connection writes rows in the old layout, so the upgrade has pre-existing data
            // to carry over.
            using (var connection = new SQLiteConnection("Data Source=" + path))
            {
                connection.Open();
                var insert = connection.CreateCommand();
                insert.CommandText = "INSERT INTO Patient (Id, FirstName, LastName, BirthDate, CreatedAt, Height) VALUES (@id, 'Anna', 'Nowak', '1960-05-01 00:00:00', '2010-01-01 00:00:00', 170);" +
                                     "INSERT INTO Reading (Id, PatientId, Value, Timestamp) VALUES (@r1, @id, 120, '2010-02-01 08:00:00');" +
                                     "INSERT INTO Reading (Id, PatientId, Value, Timestamp) VALUES (@r2, @id, 180, '2010-02-01 13:00:00');";
                insert.Parameters.AddWithValue("@id", patientId);
                insert.Parameters.AddWithValue("@r1", Guid.NewGuid());
                insert.Parameters.AddWithValue("@r2", Guid.NewGuid());
                insert.ExecuteNonQuery();
            }

            // Reopening the same path with true runs the upgrade over the inserted rows.
            TestDatabase.Open(path, true);

            var patient = TestDatabase.Get<IPatientRepository>().Get(patientId);
            Assert.Equal("Nowak", patient.LastName);
            // Start and end are the same date, yet both readings (08:00 and 13:00) come back, so
            // the end bound covers that whole day.
            var readings = TestDatabase.Get<IReadingsRepository>().Load(patientId, new DateTime(2010, 2, 1), new DateTime(2010, 2, 1));
            Assert.Equal(2, TestDatabase.ReadingsOf(readings).Count);
            Assert.Equal(180m, readings.MaxReading);
            // Only readings were inserted, yet after the upgrade the patient has exactly one
            // visit.
            Assert.Single(TestDatabase.Get<ICommentsRepository>().FindVisits(patientId));
        }

        [Fact]
        public void DeleteDatabaseEmptiesTheTables()
        {
            TestDatabase.Create();
            var patients = TestDatabase.Get<IPatientRepository>();
            patients.Store(new DomainModel.Patients.Entities.Patient { FirstName = "Jan", LastName = "Kowalski", BirthDate = new DateTime(1970, 1, 1) });
            Assert.Equal(1, patients.Count);

            // The repository fetched before the delete still answers afterwards and counts zero
            // patients.
            NHibernateHelper.DeleteDatabase();
            Assert.Equal(0, patients.Count);
        }
    }
}
