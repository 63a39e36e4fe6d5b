/*
 * Produces a grid row height string. It returns "0" to collapse the row when the current culture
 * name is listed in the parameter, and "1*" otherwise. The bound value is ignored.
 */
namespace Almevo.DiabetesCare.ShellLogic.Views.Infrastructure
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Data;
    using Almevo.DiabetesCare.Globalization;

    [ValueConversion(typeof(string), typeof(string))]
    public class CultureSpecificRowHeightConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string resourceName = parameter.ToString();
            if(string.IsNullOrEmpty(resourceName))
            {
                throw new InvalidOperationException("Parameter cannot be null or empty");
            }

            // Parameter "de-DE,,fr-FR" splits into de-DE and fr-FR, so under fr-FR the result is
            // "0". Entries are not trimmed and matching is case-sensitive, so "de-DE, fr-FR" only
            // yields " fr-FR".
            var cultures = resourceName.Split(new []{","}, StringSplitOptions.RemoveEmptyEntries);
            if(cultures.Contains(GlobalizationService.CurrentCultureName))
            {
                return "0";
            }

            return "1*";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
