/*
 * Tests technical text lookup, report template localization and the on-disk report cache. The
 * report tests delete the culture-named .gcr file before and after running, so cached output from
 * another run is never read back. BuildLocalizedReports takes an embedded template from this test
 * assembly and a translator that wraps each key in angle brackets. The result is then read back by
 * its report name.
 */
using System.Collections.Generic;
using System.IO;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Globalization.ReportsLocalization;
using Xunit;

namespace Almevo.DiabetesCare.Tests.Globalization
{
    public class LocalizationTests
    {
        /// <summary>
        /// The name of an embedded resource in this test assembly, used as the key of the report to
        /// build.
        /// </summary>
        private const string SampleReport = "Almevo.DiabetesCare.Tests.Data.SampleReport.rdlc";

        [Fact]
        public void LocGivesTheTextOfAKnownKeyAndTheKeyOfAnUnknownOne()
        {
            // A known key gives its text, while an unknown key gives back the key itself.
            Assert.Equal("Results report", LocalizedTechnicalTextsService.Loc("TxtResultsReport"));
            Assert.Equal("NoSuchKey", LocalizedTechnicalTextsService.Loc("NoSuchKey"));
        }

        [Fact]
        public void ReportTemplatesAreTranslatedAndShowTheGlucoseUnit()
        {
            // Setting pl-PL fixes both the culture name of the cache file and the glucose unit
            // expected in the report.
            GlobalizationService.SetCurrentCulture("pl-PL");
            File.Delete(GlobalizationService.CurrentCultureName + ".gcr");
            try
            {
                // The translator wraps each key in angle brackets, so translated text can be
                // recognised in the output.
                LocalizedReportService.BuildLocalizedReports(new Dictionary<string, object> { { SampleReport, "Sample" } },
                    typeof(LocalizationTests).Assembly, key => "<" + key + ">");

                string report = new StreamReader(LocalizedReportService.GetReportDefinition("Sample")).ReadToEnd();
                Assert.Contains("Title: <TxtResultsReport>", report);
                Assert.Contains("Unit: mg/dL", report);
                // No template placeholders in double braces remain after building.
                Assert.DoesNotContain("{{", report);
            }
            finally
            {
                File.Delete(GlobalizationService.CurrentCultureName + ".gcr");
            }
        }

        [Fact]
        public void ReportCacheReadsBackWhatItStored()
        {
            var cache = new ReportStoreCache();
            File.Delete(GlobalizationService.CurrentCultureName + ".gcr");
            try
            {
                // With the cache file deleted, no cached reports are returned at all, not an empty
                // set.
                Assert.Null(cache.GetCachedReports());
                cache.SetCachedReport(new Dictionary<object, string> { { "Sample", "<Report/>" } });

                var cached = cache.GetCachedReports();
                Assert.Equal("<Report/>", cached["Sample"]);
            }
            finally
            {
                File.Delete(GlobalizationService.CurrentCultureName + ".gcr");
            }
        }
    }
}
