/*
 * Binding converter that ignores the bound value and shows the localized name of the current unit
 * of the metric passed as ConverterParameter. A missing or non-Metrics parameter throws, and
 * converting back is unsupported.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Controls.Converters
{
    class UnitNameConverter : IValueConverter, ILocTechRes
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(parameter is Metrics)) throw new ArgumentException("UnitNameConverter parameter must be provided and must be of Metrics ENUM type.");
            Metrics metric = (Metrics)parameter;
            return LocalizedTechnicalTextsService.Loc(this, GlobalizationService.MetricsConfig.GetCurrentUnitNameResourceKey(metric));
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
