/*
 * Persists translated report texts per culture in a file named after the culture, written and read
 * with BinaryFormatter. GetCachedReports yields null when the file is absent, cannot be read, or
 * records a version other than the running assembly's, so the caller rebuilds and calls
 * SetCachedReport to overwrite it. Read and write errors are logged and swallowed, so callers only
 * ever see a stored dictionary or null. Deserialization goes through a binder that admits only a
 * fixed set of types.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using log4net;
namespace Almevo.DiabetesCare.Globalization.ReportsLocalization
{
    public class ReportStoreCache
    {
        private static ILog _log = LogManager.GetLogger(typeof(ReportStoreCache));
        public Dictionary<object, string> GetCachedReports()
        {
            // The current culture name picks the file, e.g. "de-DE" reads "de-DE.gcr".
            var resourceName = Almevo.DiabetesCare.Globalization.GlobalizationService.CurrentCultureName;
            var reportStore = DeserializeReportStore(resourceName);

            if (reportStore == null) return null;

            var currentVersion = GetCurrentVersion();

            if (reportStore.ApplicationVersion.CompareTo(currentVersion) != 0) return null;

            return reportStore.ReportsDictionary;
        }

        public void SetCachedReport(Dictionary<object, string> translatedReportsDictionary)
        {
            var resourceName = Almevo.DiabetesCare.Globalization.GlobalizationService.CurrentCultureName;
            var reportStore = new ReportStore { ApplicationVersion = GetCurrentVersion(), ReportsDictionary = translatedReportsDictionary };

            SerializeReportStore(reportStore, resourceName);
        }

        /// <summary>
        /// The path is relative, so the file lands in the process's current working directory.
        /// </summary>
        private const string _fileNamePattern = "{0}.gcr";

        private void SerializeReportStore(ReportStore reportStore, string cultureName)
        {
            try
            {
                var fileName = String.Format(_fileNamePattern, cultureName);

                // FileMode.Create truncates any existing file, so each write replaces the previous
                // store.
                using (var serializationStream = new FileStream(fileName, FileMode.Create, FileAccess.Write))
                {
                    var serializer = new BinaryFormatter();

                    try
                    {
                        serializer.Serialize(serializationStream, reportStore);
                    }
                    catch (SerializationException e)
                    {
                        // The inner catch logs serializer failures; the outer one catches
                        // file-system errors such as access denied.
                        _log.Error(e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
               _log.Error(e.ToString());
            }
        }

        private ReportStore DeserializeReportStore(string cultureName)
        {
            var fileName = String.Format(_fileNamePattern, cultureName);
            ReportStore reportStore = null;
            try
            {

                // A missing file is the normal first-run case and returns null without logging.
                if (!File.Exists(fileName)) return null;

                using (var serializationStream = new FileStream(fileName, FileMode.Open))
                {
                    try
                    {
                        var deserializer = new BinaryFormatter { Binder = new ReportStoreBinder() };

                        // Returning inside the using still closes the file.
                        return (ReportStore)deserializer.Deserialize(serializationStream);
                    }
                    catch (SerializationException e)
                    {
                        _log.Error(e.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                _log.Error(e.ToString());
            }

            return null;
        }

        private Version GetCurrentVersion()
        {
            // GetEntryAssembly can return null under some hosts, so this library's own assembly
            // supplies the version instead.
            var assembly = Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly();

            return assembly.GetName().Version;
        }

        /// <summary>
        /// Restricts which types the cache file may materialize during deserialization.
        /// </summary>
        private sealed class ReportStoreBinder : SerializationBinder
        {
            public override Type BindToType(string assemblyName, string typeName)
            {
                // Unresolvable and disallowed types both raise SerializationException, which
                // DeserializeReportStore logs before returning null.
                var type = Type.GetType(typeName + ", " + assemblyName, false);

                if (type == null || !IsAllowed(type))
                    throw new SerializationException("Unexpected type in report cache: " + typeName);

                return type;
            }

            /// <summary>
            /// Covers the ReportStore object graph: the dictionary with its default comparer and
            /// entry array, Version, strings, and report keys stored as object, which may be enums
            /// or primitives.
            /// </summary>
            private static bool IsAllowed(Type type)
            {
                return type == typeof(ReportStore)
                    || type == typeof(Version)
                    || type == typeof(string)
                    || type == typeof(object)
                    || type == typeof(Dictionary<object, string>)
                    || type == typeof(KeyValuePair<object, string>)
                    || type == typeof(KeyValuePair<object, string>[])
                    || type == EqualityComparer<object>.Default.GetType()
                    || type.IsEnum
                    || type.IsPrimitive;
            }
        }
    }
}
