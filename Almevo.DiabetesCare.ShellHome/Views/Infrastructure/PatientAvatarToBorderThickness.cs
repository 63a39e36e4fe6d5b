/*
 * Gives the avatar option that matches the bound patient choice a 3-pixel border and gives every
 * other option no border.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Almevo.DiabetesCare.DomainModel.Patients.Enums;

namespace Almevo.DiabetesCare.ShellHome.Views.Infrastructure
{
    using System.Windows;

    /// <summary>
    /// Frames the avatar (the parameter) that the patient has chosen (the value)
    /// </summary>
    public class PatientAvatarToBorderThickness : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Boxed enum Equals needs the parameter to be the same Avatar value. A null or
            // non-Avatar value gives a zero border.
            return value is Avatar && value.Equals(parameter) ? new Thickness(3) : new Thickness(0);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
