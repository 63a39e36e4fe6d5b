using System;
using System.Collections.Generic;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Attributes
{
    /// <summary>
    /// Describes a metric: the resource key of its name, the unit its values are stored in
    /// and the units it may be shown in
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class MetricAttribute : Attribute
    {
        public string MetricNameResourceKey { get; private set; }
        public Units InternalUnit { get; private set; }
        public IEnumerable<Units> Units { get; private set; }

        public MetricAttribute(string metricNameResourceKey, Units internalUnit, params Units[] units)
        {
            MetricNameResourceKey = metricNameResourceKey;
            InternalUnit = internalUnit;
            Units = units;
        }
    }
}
