using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Helpers;
using Almevo.DiabetesCare.Commons.Services;
using Almevo.DiabetesCare.DomainModel;
using Almevo.DiabetesCare.DomainModel.Locks.Enums;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.Globalization.ValidationsLocalization.PersonalIdentity;
using Almevo.DiabetesCare.Tests.DataLayer;
using SmtpServer;
using Xunit;

namespace Almevo.DiabetesCare.Tests.Commons
{
    public class ExportAndLocksTests
    {
        [Fact]
        public void ExportWritesPatientsWithTheirReadingsAndVisits()
        {
            TestDatabase.Create();
            var patients = TestDatabase.Get<IPatientRepository>();
            var visits = TestDatabase.Get<ICommentsRepository>();
            foreach (var name in new[] { "Nowak", "Kowalski" })
            {
                var patientId = patients.Store(new Patient { FirstName = "Anna", LastName = name, BirthDate = new DateTime(1970, 1, 1) });
                var visit = new PatientComment { Timestamp = new DateTime(2020, 3, 5), CommentBody = name };
                visit.AddReading(new SingleReading(new DateTime(2020, 3, 4, 8, 0, 0), 110m, SingleReadingFlags.PreMeal, "7803-1", null) { PatientId = patientId });
                visits.AddPatientComment(patientId, visit);
            }
            var file = Path.GetTempFileName();
            var exporter = new DatabaseExporter();
            var progress = new List<double>();
            exporter.ProgressChanged += (s, e) => progress.Add(e.Progress);

            Assert.True(exporter.Export(file));

            DatabaseMobilityObject export;
            using (var stream = File.OpenRead(file))
                export = (DatabaseMobilityObject)new XmlSerializer(typeof(DatabaseMobilityObject)).Deserialize(stream);
            Assert.Equal(new[] { "Kowalski", "Nowak" }, export.Patients.Select(p => p.LastName).OrderBy(n => n));
            Assert.Equal(2, export.Readings.Count);
            Assert.Equal(110m, export.Readings[0].Value);
            Assert.Equal(2, export.Comments.Count);
            Assert.Equal(new[] { 50.0, 100.0 }, progress);
        }

        [Fact]
        public void LocksManagerHoldsAPatientForOneStation()
        {
            TestDatabase.Create();
            LocksManagementService.Initialize();
            try
            {
                var locks = TestDatabase.Get<ILocksManagementService>();
                Guid first = Guid.NewGuid(), second = Guid.NewGuid(), patientId = Guid.NewGuid();

                Assert.True(locks.AccuireLock(first, patientId, LockObjectType.Patient));
                Assert.True(locks.AccuireLock(first, patientId, LockObjectType.Patient));
                Assert.False(locks.AccuireLock(second, patientId, LockObjectType.Patient));
                locks.ReleaseLocks(first, patientId, LockObjectType.Patient);
                Assert.True(locks.AccuireLock(second, patientId, LockObjectType.Patient));
            }
            finally
            {
                LocksManagementService.Disable();
            }
            Assert.Throws<Exception>(() => TestDatabase.Get<ILocksManagementService>().AccuireLock(Guid.NewGuid(), Guid.NewGuid(), LockObjectType.Patient));
        }

        [Fact]
        public void ActivationStaysOffWithoutALicenceTheDecoderAccepts()
        {
            var activation = TestDatabase.Get<IActivationService>();
            File.Delete("activation.lic");
            Assert.False(activation.CheckActivation());

            File.WriteAllText("activation.lic", "PERPETUAL-0000-0000");
            try
            {
                Assert.False(activation.CheckActivation());
                Assert.Null(activation.GetActivationDetails());
            }
            finally
            {
                File.Delete("activation.lic");
            }
        }

        [Fact]
        public void ServiceThreadIsInTheForegroundWhenAsked()
        {
            foreach (var background in new[] { false, true })
            {
                var done = new System.Threading.ManualResetEvent(false);
                bool? wasBackground = null;
                ServiceBroker.RunInThread("test", background, () => { wasBackground = System.Threading.Thread.CurrentThread.IsBackground; done.Set(); });
                Assert.True(done.WaitOne(5000));
                Assert.Equal(background, wasBackground);
            }
        }
    }

    public class HelpersTests
    {
        [Theory]
        [InlineData("PL", "05251204560", true, null)]
        [InlineData("PL", "05251204561", false, ValidationErrorCode.INVALID)]
        [InlineData("PL", "0525120456", false, ValidationErrorCode.TOOSHORT)]
        [InlineData("PL", "0525120456A", false, ValidationErrorCode.HASINVALIDCHAR)]
        [InlineData("CZ", "855515/1231", true, null)]
        [InlineData("CZ", "8555151232", false, ValidationErrorCode.INVALID)]
        [InlineData("CZ", "855535123", false, ValidationErrorCode.INVALIDFORMAT)]
        [InlineData("SK", "9055123451", true, null)]
        [InlineData("SK", "905512345123", false, ValidationErrorCode.TOOLONG)]
        [InlineData("TR", "10000000146", true, null)]
        [InlineData("TR", "10000000147", false, ValidationErrorCode.INVALID)]
        [InlineData("RU", "112-233-445 95", true, null)]
        [InlineData("RU", "11223344596", false, ValidationErrorCode.INVALID)]
        public void NationalIdNumbersAreChecked(string country, string number, bool valid, ValidationErrorCode? error)
        {
            var helper = new PeselHelper(number, country);
            Assert.Equal(valid, helper.IsValid());
            if (error != null) Assert.Equal(error.Value, helper.GetValidationErrorCode());
        }

        [Fact]
        public void IdNumbersGiveTheBirthDateAndSexTheyHold()
        {
            var pesel = new PeselHelper("05251204560", "PL");
            Assert.Equal(new DateTime(2005, 5, 12), pesel.BirthDate);
            Assert.Equal(Almevo.DiabetesCare.DomainModel.Patients.Enums.Sex.Female, pesel.Sex);
            Assert.True(new PeselHelper("44051401359", "PL").IsMale);
            Assert.Equal(new DateTime(1985, 5, 15), new PeselHelper("8555151231", "CZ").BirthDate);
            Assert.False(new PeselHelper("8555151231", "CZ").IsMale);
            Assert.Null(new PeselHelper("10000000146", "TR").BirthDate);
            Assert.Throws<NotImplementedException>(() => new PeselHelper("05251204560", "DE"));
        }

        [Fact]
        public void Hba1cCandidatesComeFromTheBandsOfTheMean()
        {
            Func<decimal[], List<decimal>> hba1c = values => Hba1cHelper.calculate(values.Select(v => new SingleReading(DateTime.Now, v, SingleReadingFlags.None, null, null)));

            Assert.Equal(new[] { 0.05m, 0.06m }, hba1c(new[] { 100m, 120m }));
            Assert.Null(hba1c(new[] { 40m, 60m }));
        }
    }

    public class EmailTests
    {
        [Fact]
        public void ExceptionReportIsDelivered()
        {
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            using (new SmtpStandIn(folder, 2525))
            {
                EmailService.SendMail(new InvalidOperationException("meter lost"));
            }

            var message = File.ReadAllText(Directory.GetFiles(folder).Single());
            Assert.Contains("meter lost", message);
            Assert.Contains("support@diabetes-reports.example", message);
        }
    }
}
