using System;
using System.Collections.Generic;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Configurations
{
    public interface IMetricsConfigurationsService
    {
        /// <summary>
        /// Triggered when Metrics configuration is updated
        /// </summary>
        event EventHandler ConfigurationUpdated;

        /// <summary>
        /// it will return currently selected metrics and supported metrics 
        /// </summary>
        List<LocalizableMetric> GetCurrentMetricsConfiguration();

        /// <summary>
        /// Will set unit of metric metric to metric unit (if metric is supported).
        /// Default unit is optional
        /// </summary>
        void SetCurrentUnit(Metrics metric, Units unit, Units? defaultUnit = null);

        /// <summary>
        /// will return currently chosen of metric metric as enum 
        /// </summary>
        Units GetCurrentUnit(Metrics metric);

        /// <summary>
        /// will return key of currently chosen unit in XAML 
        /// </summary>
        string GetCurrentUnitNameResourceKey(Metrics metric);

        /// <summary>
        /// will reset all supported metrics units to country defaults 
        /// </summary>
        void ResetMetricsConfigurationToCountryDefaults(string currentCulture);

        MetricsConfigurationPersistingService Persisting { get; }
    }
}
