/*
 * Treats the bound value as a resource key and returns its localized technical text from
 * LocalizedTechnicalTextsService. The converter passes itself as the ILocTechRes requester. Only
 * one-way conversion is supported.
 */
namespace Almevo.DiabetesCare.ShellLogic.Views.Infrastructure
{
    using System;
    using System.Globalization;
    using System.Resources;
    using System.Windows;
    using System.Windows.Data;
    using Almevo.DiabetesCare.Commons;
    using Almevo.DiabetesCare.Globalization;

    /// <summary>
    /// This converter must be able to translate a string string resource in the 
    /// current language UI.
    /// </summary>
    public class ResourceKeyToLocTextConverter : IValueConverter, ILocTechRes
    {
        #region IValueConverter Members
        

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This is a direct cast, so a non-string value throws InvalidCastException and null
            // passes through as the key.
            var resourceKey = (string)value;

            return LocalizedTechnicalTextsService.Loc(this, resourceKey);
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
