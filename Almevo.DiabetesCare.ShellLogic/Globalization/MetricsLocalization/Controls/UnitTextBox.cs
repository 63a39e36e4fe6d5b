/*
 * Part of the Globalization namespace, compiled into ShellLogic: the Globalization assembly holds no
 * WPF-derived public type (IocInitializer's scan of it must run under Mono too).
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Almevo.DiabetesCare.Globalization.MetricsLocalization.Conversions;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Controls
{
    /// <summary>
    /// A text box showing the blood glucose value at Path of its DataContext in the current unit;
    /// what the user types goes back in the internal unit (mg/dL)
    /// </summary>
    public class UnitTextBox : TextBox
    {
        private string _path;

        public string Path
        {
            get { return _path; }
            set
            {
                _path = value;
                SetBinding(TextProperty, new Binding(value)
                    {
                        Converter = new BloodGlucoseConverter(),
                        UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
                    });
            }
        }

        private class BloodGlucoseConverter : IValueConverter
        {
            public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            {
                if (value == null) return string.Empty;
                return MetricConversionsService.ConvertForDisplay(System.Convert.ToDecimal(value), Metrics.BloodGlucose).ToString();
            }

            public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            {
                decimal display;
                if (!decimal.TryParse((string)value, out display)) return DependencyProperty.UnsetValue;
                var stored = MetricConversionsService.ConvertForStorage(display, Metrics.BloodGlucose);
                return System.Convert.ChangeType(targetType == typeof(int) ? Math.Round(stored) : stored, targetType);
            }
        }
    }
}
