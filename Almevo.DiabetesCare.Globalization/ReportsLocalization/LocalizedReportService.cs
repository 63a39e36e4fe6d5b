/*
 * Loads report definitions embedded as assembly resources, replaces their {{key}} placeholders
 * through the caller's lookup function, and holds the results in a static dictionary keyed by the
 * report object. A per-culture file cache is tried first, so translation and resource loading run
 * only when that cache yields nothing. GetReportDefinition reads from the dictionary, resolves
 * $$metric$$ unit tokens at call time, and returns the text as a UTF-8 stream. Until
 * BuildLocalizedReports has loaded a report, looking it up throws KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace Almevo.DiabetesCare.Globalization.ReportsLocalization
{
    public static class LocalizedReportService
    {
        public static void BuildLocalizedReports(Dictionary<string, object> reportsToTranslate, Assembly reportsAssembly, Func<string, string> loc)
        {
            var reportStoreCache = new ReportStoreCache();
            // The cached result replaces the static dictionary outright; null means no cache file,
            // an unreadable one, or one from another application version.
            translatedReportsDictionary = reportStoreCache.GetCachedReports();
if (translatedReportsDictionary == null)
{

            var reportDictionary = LoadEmbededResources(reportsToTranslate, reportsAssembly);
            translatedReportsDictionary = ReportTranslator.TranslateReportStrings(reportDictionary, loc);
            reportStoreCache.SetCachedReport(translatedReportsDictionary);
}
        }

        public static Stream GetReportDefinition(object reportType)
        {
            var report = translatedReportsDictionary[reportType];
            // Unit tokens stay in the stored and cached text and are resolved on each request
            // against the current metrics configuration.
            var rdlcString = ReportTranslator.TranslateRdlcUnits(report);
            var stream = new MemoryStream(Encoding.UTF8.GetBytes(rdlcString));

            return stream;
        }

        static Dictionary<object, string> LoadEmbededResources(Dictionary<string, object> dictionary, Assembly reportsAssembly)
        {
            var reportDictionary = new Dictionary<object, string>();

            foreach (var item in dictionary)
            {
                // The key is the manifest resource name and the value becomes the report key; two
                // resources sharing one value make Add throw ArgumentException.
                using (var stream = reportsAssembly.GetManifestResourceStream(item.Key))
                {
                    using (var streamReader = new StreamReader(stream))
                    {
                        var report = streamReader.ReadToEnd();

                        reportDictionary.Add(item.Value, report);
                    }
                }
            }

            return reportDictionary;
        }

        /// <summary>
        /// Starts empty rather than null, so a lookup before any build fails on the missing key.
        /// </summary>
        private static Dictionary<object, string> translatedReportsDictionary = new Dictionary<object, string>();
    }
}
