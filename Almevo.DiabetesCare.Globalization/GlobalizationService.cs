using System;
using System.Globalization;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Configurations;

namespace Almevo.DiabetesCare.Globalization
{
    /// <summary>
    /// The application's culture (one of pl-PL, cs-CZ, sk-SK, tr-TR, ru-RU) and its metrics configuration
    /// </summary>
    public static class GlobalizationService
    {
        private static readonly MetricsConfigurationsService _metricsConfig = new MetricsConfigurationsService();

        static GlobalizationService()
        {
            SetCurrentCulture("pl-PL");
        }

        public static string CurrentCultureName { get; private set; }

        public static CultureInfo CurrentCultureInfo
        {
            get { return CultureInfo.GetCultureInfo(CurrentCultureName); }
        }

        /// <summary>
        /// Upper-case ISO 3166 alpha-2 code of the culture's country (PL, CZ, SK, TR, RU)
        /// </summary>
        public static string CountryCode
        {
            get { return CurrentCultureName.Substring(CurrentCultureName.IndexOf('-') + 1).ToUpperInvariant(); }
        }

        /// <summary>
        /// Ticks of the local time zone's current offset from UTC
        /// </summary>
        public static long UtcOffset
        {
            get { return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).Ticks; }
        }

        public static IMetricsConfigurationsService MetricsConfig
        {
            get { return _metricsConfig; }
        }

        /// <summary>
        /// Switches the culture and resets the metrics to its defaults; an unknown culture throws
        /// </summary>
        public static void SetCurrentCulture(string cultureName)
        {
            _metricsConfig.ResetMetricsConfigurationToCountryDefaults(cultureName);
            CurrentCultureName = cultureName;
        }
    }
}
