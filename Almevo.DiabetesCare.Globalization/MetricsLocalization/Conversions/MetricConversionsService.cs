using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Almevo.DiabetesCare.Globalization.Helpers;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Attributes;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions
{
    /// <summary>
    /// Converts metric values between the unit they are stored in (the metric's internal unit)
    /// and the units they are shown in
    /// </summary>
    public static class MetricConversionsService
    {
        /// <summary>
        /// Value of one internal unit expressed in the other unit: value in unit = internal value * factor
        /// </summary>
        private static readonly Dictionary<Metrics, Dictionary<Units, decimal>> _factors = new Dictionary<Metrics, Dictionary<Units, decimal>>
        {
            { Metrics.BloodGlucose, new Dictionary<Units, decimal> { { Units.MMOL_L, 1m / 18.0182m } } },
            { Metrics.Weight, new Dictionary<Units, decimal> { { Units.LB, 2.20462m } } },
            { Metrics.Creatinine, new Dictionary<Units, decimal> { { Units.UMOL_L, 88.42m } } },
            { Metrics.Cholesterol, new Dictionary<Units, decimal> { { Units.MMOL_L, 1m / 38.67m } } },
            { Metrics.Triglycerides, new Dictionary<Units, decimal> { { Units.MMOL_L, 1m / 88.57m } } },
            { Metrics.Sodium, new Dictionary<Units, decimal> { { Units.MMOL_L, 1m / 2.299m }, { Units.MEQ_L, 1m / 2.299m } } },
            { Metrics.Potassium, new Dictionary<Units, decimal> { { Units.MMOL_L, 1m / 3.91m }, { Units.MEQ_L, 1m / 3.91m } } },
            { Metrics.Calcium, new Dictionary<Units, decimal> { { Units.MMOL_L, 1m / 4.008m } } },
            { Metrics.Phosphorus, new Dictionary<Units, decimal> { { Units.MMOL_L, 1m / 3.097m } } },
        };

        /// <summary>
        /// Converts a value between the metric's internal unit and unit: into unit when unit is not the
        /// internal one, otherwise from the metric's other unit into the internal one
        /// (7.9 mmol/L of glucose into mg/dL gives 142.34)
        /// </summary>
        public static decimal Convert(decimal value, Metrics metric, Units unit)
        {
            Units internalUnit = InternalUnitOf(metric);
            if (unit != internalUnit) return Math.Round(FromInternal(value, metric, unit), 2);

            Units otherUnit = metric.ExtractAttribute<MetricAttribute, Metrics>().Units.FirstOrDefault(u => u != internalUnit);
            return Math.Round(ToInternal(value, metric, otherUnit), 2);
        }

        /// <summary>
        /// Internal value shown in the metric's current unit
        /// </summary>
        public static decimal ConvertForDisplay(decimal internalValue, Metrics metric)
        {
            return InCurrentUnit(internalValue, metric, 2);
        }

        /// <summary>
        /// Value shown in the metric's current unit back in the internal unit
        /// </summary>
        public static decimal ConvertForStorage(decimal displayValue, Metrics metric)
        {
            Units unit = GlobalizationService.MetricsConfig.GetCurrentUnit(metric);
            if (unit == InternalUnitOf(metric)) return displayValue;
            return Math.Round(ToInternal(displayValue, metric, unit), 2);
        }

        /// <summary>
        /// Internal value in the metric's current unit, rounded for reading (one decimal place)
        /// </summary>
        public static decimal ConvertForReadOnly(decimal internalValue, Metrics metric)
        {
            return InCurrentUnit(internalValue, metric, 1);
        }

        /// <summary>
        /// A stored value (invariant decimal point) in the metric's current unit; an empty or
        /// unreadable value comes back as it is
        /// </summary>
        public static string ConvertForReadOnly(string storedValue, Metrics metric)
        {
            decimal value;
            if (!decimal.TryParse(storedValue, NumberStyles.Number, CultureInfo.InvariantCulture, out value)) return storedValue;
            return ConvertForReadOnly(value, metric).ToString(CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Internal value in the metric's current unit, rounded to the given decimals; a value in the
        /// internal unit is kept as it is
        /// </summary>
        private static decimal InCurrentUnit(decimal internalValue, Metrics metric, int decimals)
        {
            Units unit = GlobalizationService.MetricsConfig.GetCurrentUnit(metric);
            if (unit == InternalUnitOf(metric)) return internalValue;
            return Math.Round(FromInternal(internalValue, metric, unit), decimals);
        }

        private static Units InternalUnitOf(Metrics metric)
        {
            return metric.ExtractAttribute<MetricAttribute, Metrics>().InternalUnit;
        }

        private static decimal FromInternal(decimal value, Metrics metric, Units unit)
        {
            return value * FactorOf(metric, unit);
        }

        private static decimal ToInternal(decimal value, Metrics metric, Units unit)
        {
            return value / FactorOf(metric, unit);
        }

        private static decimal FactorOf(Metrics metric, Units unit)
        {
            if (unit == InternalUnitOf(metric)) return 1m;
            Dictionary<Units, decimal> factors;
            if (_factors.TryGetValue(metric, out factors) && factors.ContainsKey(unit)) return factors[unit];
            throw new ArgumentException(string.Format("Metric '{0}' has no conversion into '{1}'.", metric, unit));
        }
    }
}
