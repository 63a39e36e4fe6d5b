/*
 * Tests the reporting path from one seeded patient: they check the statistics, level shares and
 * per-day rows of the results-report DTO, lab values in the visits-report DTO under another
 * culture's units, PDF output, printing through ReportViewer, and the parameter checks of a loaded
 * template. The helpers seed a test database with two weeks of readings, a norm and two visits,
 * then pass repository data to the DTO assemblers. Localized templates must be built by
 * BuildReports before any rendering or template loading. Culture and the print setting are
 * restored in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Almevo.DiabetesCare.Commons;
using Almevo.DiabetesCare.Commons.Collections;
using Almevo.DiabetesCare.DomainModel.Patients.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Entities;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Globalization.ReportsLocalization;
using Almevo.DiabetesCare.Reports;
using Almevo.DiabetesCare.Reports.DomainModel.Assemblers;
using Almevo.DiabetesCare.Reports.DomainModel.Enums;
using Almevo.DiabetesCare.Tests.DataLayer;
using Microsoft.Reporting.WinForms;
using Xunit;

namespace Almevo.DiabetesCare.Tests.Reports
{
    public class ReportsTests
    {
        /// <summary>
        /// The reporting window runs from this date to 13 days later, covering all 14 seeded days.
        /// </summary>
        private static readonly DateTime First = new DateTime(2022, 2, 7);

        /// <summary>
        /// Two weeks of a pre-meal reading each morning (100, or 140 every other day) and a post-meal 200 each afternoon
        /// </summary>
        private static Guid PatientWithTwoWeeks()
        {
            // A later test expects ListAll to return exactly one patient, so each creation must
            // start without patients from earlier calls.
            TestDatabase.Create();
            var patientId = TestDatabase.Get<IPatientRepository>().Store(new Patient { FirstName = "Anna", LastName = "Nowak", BirthDate = new DateTime(1970, 1, 1), City = "Kraków" });
            var readings = new ReadingsCollection();
            for (var day = 0; day < 14; day++)
            {
                // Even days get 100 and odd days 140, giving seven of each across days 0 to 13;
                // every reading carries the same "7803-1" value, and the devices summary is later
                // expected to hold one entry with all 28.
                readings.Add(new SingleReading(First.AddDays(day).AddHours(8), day % 2 == 0 ? 100m : 140m, SingleReadingFlags.PreMeal, "7803-1", null));
                readings.Add(new SingleReading(First.AddDays(day).AddHours(14), 200m, SingleReadingFlags.PostMeal, "7803-1", null));
            }
            TestDatabase.Get<IReadingsRepository>().AppendReadings(patientId, readings);
            // General bounds 80–180 put every pre-meal reading in target and every 200 above it;
            // the pre-meal 130 ceiling puts only the 140s above.
            TestDatabase.Get<INormRepository>().SetNorm(patientId, new DomainModel.Norms.Entities.ValuesNorm { Low = 80, High = 180, PreMealLow = 70, PreMealHigh = 130, PostMealLow = 80, PostMealHigh = 180 });
            return patientId;
        }

        private static ReportDto ResultsReport(Guid patientId)
        {
            return ReportDtoAssembler.Translate(
                TestDatabase.Get<IReadingsRepository>().Load(patientId, First, First.AddDays(13)),
                TestDatabase.Get<IPatientIntervalsRepository>().GetPatientIntervals(patientId),
                TestDatabase.Get<IPatientRepository>().Get(patientId),
                TestDatabase.Get<INormRepository>().GetNorm(patientId),
                First, First.AddDays(13));
        }

        /// <summary>
        /// The first visit records creatinine, cholesterol and body weight, and the second, a week
        /// later, only random glucose; both are read back as the first page of up to ten comments.
        /// </summary>
        private static CommentsCollection TwoVisits(Guid patientId)
        {
            var visits = TestDatabase.Get<ICommentsRepository>();
            visits.AddPatientComment(patientId, new PatientComment { Timestamp = First, Kreatynina = "1", Cholesterol = "190", BodyWeight = "70", CommentBody = "first" });
            visits.AddPatientComment(patientId, new PatientComment { Timestamp = First.AddDays(7), GlikemiaPrzygodna = "180", CommentBody = "second" });
            return visits.GetPatientComments(patientId, 0, 10);
        }

        private static void BuildReports()
        {
            // The culture-named .gcr file is deleted before the build so it starts from nothing,
            // and deleted again afterwards so no file is left behind.
            File.Delete(GlobalizationService.CurrentCultureName + ".gcr");
            LocalizedReportService.BuildLocalizedReports(ReportGenerator.GetReportsDictionary(), typeof(ReportGenerator).Assembly, LocalizedTechnicalTextsService.Loc);
            File.Delete(GlobalizationService.CurrentCultureName + ".gcr");
        }

        [Fact]
        public void ResultsReportDataHoldsTheStatisticsSharesAndRows()
        {
            var dto = ResultsReport(PatientWithTwoWeeks());

            Assert.Equal(28, dto.MeasurementsCount);
            // Worked: (7×100 + 7×140 + 14×200) / 28 = 4480 / 28 = 160.
            Assert.Equal(160m, dto.MeasurementsAvg);
            Assert.Equal(100m, dto.MeasurementsMin);
            Assert.Equal(200m, dto.MeasurementsMax);
            var shares = dto.MeasurementsPercentageShare.ToDictionary(s => s.LevelName, s => s.PercentageShare);
            Assert.Equal(0, shares["Low"]);
            // Target and High split 14/14 because only the post-meal 200s exceed the general High
            // of 180.
            Assert.Equal(50, shares["Target"]);
            Assert.Equal(50, shares["High"]);
            Assert.Equal(75, shares["Pre-meal target"]);
            // 25 matches the seven 140s out of all 28 readings, and 75 matches the other 21.
            Assert.Equal(25, shares["Pre-meal high"]);

            // One row per day, with each reading placed in the column of its day interval.
            Assert.Equal(14, dto.MeasurementDataItems.Count);
            Assert.Equal(4, dto.ColumnsCount);
            // FindIndex is zero-based while the row properties start at Column1, hence the +1.
            var morning = dto.ReportDayIntervals.FindIndex(i => i.IntervalName.StartsWith("Morning")) + 1;
            var midday = dto.ReportDayIntervals.FindIndex(i => i.IntervalName.StartsWith("Midday")) + 1;
            Func<MeasurementDataItem, int, string> column = (row, index) => (string)typeof(MeasurementDataItem).GetProperty("Column" + index).GetValue(row, null);
            Assert.Equal(7, dto.MeasurementDataItems.Count(row => column(row, morning) == "100"));
            Assert.Equal(7, dto.MeasurementDataItems.Count(row => column(row, morning) == "140"));
            Assert.All(dto.MeasurementDataItems, row => Assert.Equal("200", column(row, midday)));
            Assert.Equal(28, dto.TrendItems.Count);
            Assert.Equal(28, dto.DevicesSummary.Single().ResultsCount);

            var patientId = TestDatabase.Get<IPatientRepository>().ListAll().Single().Id;
            // With no readings and a zero-length range the assembler is expected to report zero
            // count and a zero maximum rather than fail.
            var empty = ReportDtoAssembler.Translate(new ReadingsCollection(), TestDatabase.Get<IPatientIntervalsRepository>().GetPatientIntervals(patientId),
                TestDatabase.Get<IPatientRepository>().Get(patientId), TestDatabase.Get<INormRepository>().GetNorm(patientId), First, First);
            Assert.Equal(0, empty.MeasurementsCount);
            Assert.Equal(0m, empty.MeasurementsMax);
        }

        [Fact]
        public void VisitsReportDataShowsLabValuesInTheCurrentUnits()
        {
            var patientId = PatientWithTwoWeeks();
            var visits = TwoVisits(patientId);
            try
            {
                // The culture is switched before translating, so lab values are converted to cs-CZ
                // units, e.g. creatinine 1 becomes 88.4 µmol/L and random glucose 180 becomes 10.0
                // mmol/L.
                GlobalizationService.SetCurrentCulture("cs-CZ");
                var dto = VisitsReportDtoAssembler.Translate(visits, TestDatabase.Get<IPatientRepository>().Get(patientId), First, First.AddDays(13));

                Assert.Equal(2, dto.VisitRowDataItems.Count);
                var first = dto.VisitRowDataItems.Single(v => v.Comments.Contains("first")).Results;
                Assert.Contains("Creatinine: <b>88.4 µmol/L</b>", first);
                Assert.Contains("Body weight: <b>70 kg</b>", first);
                // No value of the first visit may remain in mg/dl after the conversion.
                Assert.DoesNotContain("mg/dl", first);
                var second = dto.VisitRowDataItems.Single(v => v.Comments.Contains("second")).Results;
                Assert.Contains("Random blood glucose: <b>10.0 mmol/L</b>", second);
            }
            finally
            {
                GlobalizationService.SetCurrentCulture("pl-PL");
            }
        }

        [Fact]
        public void ReportsAreWrittenAsPdfAndPrinted()
        {
            var patientId = PatientWithTwoWeeks();
            BuildReports();
            var generator = TestDatabase.Get<IReportGenerator>();
            // GetTempFileName creates an empty file, which the generator then overwrites with the
            // PDF.
            var results = Path.GetTempFileName();
            var visits = Path.GetTempFileName();

            generator.GenerateReportPdf(ResultsReport(patientId), ReportType.ColumnChartReport, results);
            // The visits report goes through the overload that takes the path before the report
            // type, with no end date.
            generator.GenerateReportPdf(VisitsReportDtoAssembler.Translate(TwoVisits(patientId), TestDatabase.Get<IPatientRepository>().Get(patientId), First, null), visits, ReportType.VisitsReport);

            var pdf = File.ReadAllText(results);
            Assert.StartsWith("%PDF", pdf);
            Assert.Contains("Anna Nowak", pdf);
            Assert.Contains("Results report", pdf);
            Assert.Contains("mg/dL", pdf);
            pdf = File.ReadAllText(visits);
            Assert.Contains("Anna Nowak", pdf);
            Assert.Contains("Visits report", pdf);

            var printed = Path.GetTempFileName();
            // While this variable holds a path, printing writes a text rendering there whose first
            // line is the report title, followed by "Name: value" parameter lines; it is cleared
            // in finally so it does not outlive this test.
            Environment.SetEnvironmentVariable(ReportViewer.PrintFileSetting, printed);
            try
            {
                generator.GenerateReport(ResultsReport(patientId), ReportType.PieChartReport);
            }
            finally
            {
                Environment.SetEnvironmentVariable(ReportViewer.PrintFileSetting, null);
            }
            var document = File.ReadAllLines(printed);
            Assert.Equal("Results report", document[0]);
            Assert.Contains("PatientFullName: Anna Nowak", document);
        }

        [Fact]
        public void TemplateRefusesAParameterItDoesNotDeclare()
        {
            // GetReportDefinition needs the localized templates built first.
            BuildReports();
            var report = new LocalReport();
            report.LoadReportDefinition(LocalizedReportService.GetReportDefinition(ReportType.VisitsReport));

            // VisitsCount is declared by the visits template and accepted, while ColumnsCount is
            // not declared there and must raise ArgumentException.
            report.SetParameters(new ReportParameter("VisitsCount", "2"));
            Assert.Throws<ArgumentException>(() => report.SetParameters(new ReportParameter("ColumnsCount", "4")));
        }
    }
}
