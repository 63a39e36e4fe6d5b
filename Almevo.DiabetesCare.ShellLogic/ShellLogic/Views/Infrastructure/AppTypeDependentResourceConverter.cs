/*
 * Returns localized technical text whose key is the converter parameter followed by the
 * application-wide "appType" property. One binding therefore resolves to a different text for each
 * application type. The bound value is ignored, and ConvertBack is not supported.
 */
namespace Almevo.DiabetesCare.ShellLogic.Views.Infrastructure
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Data;
    using Almevo.DiabetesCare.Globalization;

    [ValueConversion(typeof(string), typeof(string))]
    public class AppTypeDependentResourceConverter : IValueConverter, ILocTechRes
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string resourceName = parameter.ToString();
            if(string.IsNullOrEmpty(resourceName))
            {
                throw new InvalidOperationException("Parameter cannot be null or empty");
            }

            // A missing "appType" appends nothing, so "Header" stays "Header", while "appType" 2
            // gives "Header2".
            resourceName += Application.Current.Properties["appType"];

            // The converter passes itself as the ILocTechRes requester.
            return LocalizedTechnicalTextsService.Loc(this, resourceName);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
