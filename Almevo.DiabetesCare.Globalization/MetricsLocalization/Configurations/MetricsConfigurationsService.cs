/*
 * Keeps the current unit of every metric for the running culture and tells listeners when any of
 * them changes. The list stays empty until ResetMetricsConfigurationToCountryDefaults runs. The
 * first load adopts the provider's list and hooks each metric's PropertyChanged into
 * ConfigurationUpdated. Each later load keeps that same list and copies the new culture's current
 * and default units into it through SetCurrentUnit, so listeners stay attached across culture
 * switches. Unit lookups use Single, so every metric asked for must appear exactly once in the
 * list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Almevo.DiabetesCare.Globalization.Helpers;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Attributes;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Configurations
{
    class MetricsConfigurationsService : IMetricsConfigurationsService
    {
        private readonly MetricsConfigurationsProvider _defaultMetricsConfigurationsProvider;
        private List<LocalizableMetric> _currentMetricsConfiguration;
        public event EventHandler ConfigurationUpdated;
        private readonly MetricsConfigurationPersistingService _metricsConfigurationPersistingService;

        public MetricsConfigurationPersistingService Persisting
        {
            get { return _metricsConfigurationPersistingService; }
        }

        public MetricsConfigurationsService()
        {
            _defaultMetricsConfigurationsProvider = new MetricsConfigurationsProvider();
            _metricsConfigurationPersistingService = new MetricsConfigurationPersistingService(this);

            //in case of Designtime, the service is initialized because it could be used in designer preview
            if (LicenseManager.UsageMode == LicenseUsageMode.Designtime)
            {
                // At design time the list is filled with the pl-PL defaults here, so that calls
                // made by a preview find an initialized configuration.
                ResetMetricsConfigurationToCountryDefaults("pl-PL");
            }
        }

        public List<LocalizableMetric> GetCurrentMetricsConfiguration()
        {
            if (_currentMetricsConfiguration == null) throw new Exception("Metrics configuration not initialized.");
            return _currentMetricsConfiguration;
        }

        public void ResetMetricsConfigurationToCountryDefaults(string currentCulture)
        {
            LoadCultureSpecificDefaultMetrics(currentCulture);
        }

        public Units GetCurrentUnit(Metrics metric)
        {
            return _currentMetricsConfiguration.Single(m => m.Metric == metric).CurrentUnit;
        }

        public void SetCurrentUnit(Metrics metric, Units unit, Units? defaultUnit = null)
        {
            LocalizableMetric metricConfig = _currentMetricsConfiguration.Single(lm => lm.Metric == metric);

            // A unit the metric does not offer falls back to the metric's default as it stood
            // before this call, because defaultUnit is applied only afterwards. In that case
            // ConfigurationUpdated is raised with a null sender.
            if (!metricConfig.AvailableUnits.ContainsKey(unit))
            {
                metricConfig.CurrentUnit = metricConfig.DefaultUnit;
                unit = metricConfig.DefaultUnit;

                //raise ConfigurationUpdated
                if (ConfigurationUpdated != null) ConfigurationUpdated(null, null);
            }

            metricConfig.CurrentUnit = unit;
            if (defaultUnit.HasValue) metricConfig.DefaultUnit = defaultUnit.Value;
        }

        public string GetCurrentUnitNameResourceKey(Metrics metric)
        {
            Units currentUnit = GlobalizationService.MetricsConfig.GetCurrentUnit(metric);
            return currentUnit.ExtractAttribute<UnitAttribute, Units>().UnitNameResourceKey;
        }

        private void LoadCultureSpecificDefaultMetrics(string cultureName)
        {
            List<LocalizableMetric> loadingNewConfiguration = _defaultMetricsConfigurationsProvider.GetConfiguration(cultureName);

            // On a reload the existing objects are updated rather than replaced, because only they
            // carry the PropertyChanged handlers attached on the first load.
            if (_currentMetricsConfiguration != null)
            {
                foreach (LocalizableMetric metricFromNewConfguration in loadingNewConfiguration)
                {
                    SetCurrentUnit(metricFromNewConfguration.Metric, metricFromNewConfguration.CurrentUnit, metricFromNewConfguration.DefaultUnit);
                }
            }
            else
            {
                _currentMetricsConfiguration = loadingNewConfiguration;
                foreach (LocalizableMetric metricFromNewConfguration in _currentMetricsConfiguration)
                {                    
                    // Each metric change raises ConfigurationUpdated with the changed metric as
                    // sender.
                    metricFromNewConfguration.PropertyChanged += (sender, args) =>
                    {
                        if (ConfigurationUpdated != null) ConfigurationUpdated(sender, null);
                    };
                }
            }
        }
    }
}
