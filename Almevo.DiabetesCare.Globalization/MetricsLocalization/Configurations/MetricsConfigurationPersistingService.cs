/*
 * Converts in both directions between the injected service's live unit settings and the
 * serializable MetricsConfiguration. Saving reads the current list once and writes one string pair
 * per entry, at the same index it had in that list. Loading parses each pair back into enum values
 * and hands them to the service one metric at a time, so an item that parses still takes effect
 * even if another item fails.
 */
using System;
using System.Collections.Generic;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Configurations
{
    public class MetricsConfigurationPersistingService
    {
        private readonly IMetricsConfigurationsService _metricsConfigurationsService;

        public MetricsConfigurationPersistingService(IMetricsConfigurationsService metricsConfigurationsService)
        {
            _metricsConfigurationsService = metricsConfigurationsService;
        }

        public MetricsConfiguration SaveMetricsConfigIntoPersistingObject()
        {
            List<LocalizableMetric> currentMetricsConfiguration = _metricsConfigurationsService.GetCurrentMetricsConfiguration();
            MetricsConfiguration metricsConfigurationToSave = new MetricsConfiguration(currentMetricsConfiguration.Count);

            for (int i = 0; i < currentMetricsConfiguration.Count; i++)
            {
                LocalizableMetric currentLocalizableMetric = currentMetricsConfiguration[i];
                metricsConfigurationToSave.CurrentMetricsConfiguration[i] = new MetricsConfigurationItem()
                {
                    Metric = currentLocalizableMetric.Metric.ToString(),
                    CurrentUnit = currentLocalizableMetric.CurrentUnit.ToString()
                };
            }

            return metricsConfigurationToSave;
        }

        public void LoadMetricsConfigurationFromPersistingObject(MetricsConfiguration metricsConfiguration)
        {
            // A null snapshot leaves the service's settings as they are.
            if (metricsConfiguration != null)
            {
                foreach (MetricsConfigurationItem item in metricsConfiguration.CurrentMetricsConfiguration)
                {
                    try
                    {
                        // Enum.Parse throws ArgumentException for an empty string or a name that
                        // is not in the enum, and a null name throws ArgumentNullException, which
                        // derives from it. So the catch below skips only the bad item, and the
                        // rest still load.
                        Metrics metric = (Metrics)Enum.Parse(typeof(Metrics), item.Metric);
                        Units unit = (Units)Enum.Parse(typeof(Units), item.CurrentUnit);

                        _metricsConfigurationsService.SetCurrentUnit(metric, unit);
                    }
                    catch (ArgumentException) { /* do nothing */}
                }
            }
        }
    }
}
