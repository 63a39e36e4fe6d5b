using System;
using System.Globalization;
using System.Windows.Data;
using Almevo.DiabetesCare.DomainModel.Patients.Enums;

namespace Almevo.DiabetesCare.ShellHome.Views.Infrastructure
{
    using System.Windows;

    public class PatientAvatarToBorderThickness : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
