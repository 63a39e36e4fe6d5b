using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Almevo.DiabetesCare.Shell.Views.Infrastructure
{
    /// <summary>
    /// Colours a reading (mg/dL) by the patient's norms: red above High, blue below Low, black within
    /// </summary>
    public class NormsConverter : IValueConverter
    {
        public decimal High { get; set; }

        public decimal Low { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var reading = System.Convert.ToDecimal(value);
            if (reading > High) return Brushes.Red;
            if (reading < Low) return Brushes.Blue;
            return Brushes.Black;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
