/*
 * Wraps one metric enum value as a bindable object. The constructor reads the metric's attribute
 * to get its name resource key, its internal unit and a map from each allowed unit to that unit's
 * name resource key. Current and default unit start out equal. Setting either unit raises change
 * notifications for itself and for HasCustomUnit, so bound views refresh the flag.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Almevo.DiabetesCare.Globalization.Helpers;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Attributes;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Configurations
{
    public class LocalizableMetric : INotifyPropertyChanged
    {
        readonly Metrics _metric;

        public Metrics Metric
        {
            get { return _metric; }
        }

        Units _currentUnit;

        public Units CurrentUnit
        {
            get { return _currentUnit; }
            set
            {
                _currentUnit = value;
                // HasCustomUnit is computed from both units and has no setter of its own, so each
                // unit setter must announce it or bindings would keep a stale value.
                OnPropertyChanged("CurrentUnit");
                OnPropertyChanged("HasCustomUnit");
            }
        }

        Units _defaultUnit;
        public Units DefaultUnit
        {
            get { return _defaultUnit; }
            set
            {
                _defaultUnit = value;
                OnPropertyChanged("DefaultUnit");
                OnPropertyChanged("HasCustomUnit");
            }
        }

        public bool HasCustomUnit
        {
            get { return CurrentUnit != DefaultUnit; }
        }

        public readonly Dictionary<Units, string> AvailableUnits;
        public readonly string MetricNameResourceKey;
        public readonly Units InternalUnit;

        public event PropertyChangedEventHandler PropertyChanged;

        public LocalizableMetric(Metrics metric, Units currentUnit)
        {
            _metric = metric;
            var metricAttribute = metric.ExtractAttribute<MetricAttribute, Metrics>();

            MetricNameResourceKey = metricAttribute.MetricNameResourceKey;
            InternalUnit = metricAttribute.InternalUnit;
            // Fields are assigned directly, so no notifications fire during construction and
            // HasCustomUnit starts false.
            _currentUnit = currentUnit;
            _defaultUnit = currentUnit;
            AvailableUnits = new Dictionary<Units, string>();
            foreach (var o in metricAttribute.Units)
            {
                // Dictionary.Add throws ArgumentException if the attribute lists the same unit
                // twice.
                AvailableUnits.Add(o, GetUnitResourceKey(o));
            }
        }

        string GetUnitResourceKey(Units unit)
        {
            return unit.ExtractAttribute<UnitAttribute, Units>().UnitNameResourceKey;

        }

        void OnPropertyChanged(string propertyName)
        {
            // Copying the handler to a local keeps the null check and the call on the same
            // delegate even if a subscriber detaches in between.
            var changed = PropertyChanged;
            if (changed != null) changed(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
