namespace Almevo.DiabetesCare.ShellLogic.Views.Infrastructure
{
    using System;
    using System.Globalization;
    using System.Resources;
    using System.Windows.Data;
    using System.Windows.Media.Imaging;
    using Almevo.DiabetesCare.DomainModel.Readings.Enums;

    [ValueConversion(typeof(DeviceType), typeof (BitmapImage))]
    public class GlucometerTypeToIcoConverter : IMultiValueConverter
    {
        #region Implementation of IMultiValueConverter
        /// <summary>
        /// Converts source values to a value for the binding target. The data binding engine calls this method when it propagates the values from source bindings to the binding target.
        /// </summary>
        /// <returns>
        /// A converted value.If the method returns null, the valid null value is used.A return value of <see cref="T:System.Windows.DependencyProperty"/>.<see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the converter did not produce a value, and that the binding will use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> if it is available, or else will use the default value.A return value of <see cref="T:System.Windows.Data.Binding"/>.<see cref="F:System.Windows.Data.Binding.DoNothing"/> indicates that the binding does not transfer the value or use the <see cref="P:System.Windows.Data.BindingBase.FallbackValue"/> or the default value.
        /// </returns>
        /// <param name="values">The array of values that the source bindings in the <see cref="T:System.Windows.Data.MultiBinding"/> produces. The value <see cref="F:System.Windows.DependencyProperty.UnsetValue"/> indicates that the source binding has no value to provide for conversion.</param><param name="targetType">The type of the binding target property.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values[0] == null || !(values[0] is DeviceType))
            {
                throw new ArgumentException("Parameter input array first element cannot be null and must be of DeviceType type.", "parameter");
            }

            if (values[1] != null && !(values[1] is string))
            {
                throw new ArgumentException("Parameter input array second element must be null or string.", "parameter");   
            }
            
            string icoPath = GetDeviceLogo((DeviceType)values[0],values[1] == null? null : values[1].ToString());
            return new BitmapImage(new Uri(icoPath, UriKind.RelativeOrAbsolute));
        }

        /// <summary>
        /// Converts a binding target value to the source binding values.
        /// </summary>
        /// <returns>
        /// An array of values that have been converted from the target value back to the source values.
        /// </returns>
        /// <param name="value">The value that the binding target produces.</param><param name="targetTypes">The array of types to convert to. The array length indicates the number and types of values that are suggested for the method to return.</param><param name="parameter">The converter parameter to use.</param><param name="culture">The culture to use in the converter.</param>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
        #endregion

        #region Private Methods

        private string GetDeviceLogo(DeviceType deviceType, string deviceRevision)
        {
            switch (deviceType)
            {
                case DeviceType.ContourLink:
                    return string.Format("pack://application:,,,/Media/ToolTipLink{0}.png", deviceRevision);

                case DeviceType.ContourPlus:
                    return string.Format("pack://application:,,,/Media/TootTipPlus{0}.png", deviceRevision);
                    
                case DeviceType.ContourTS:
                    return string.Format("pack://application:,,,/Media/ToolTipTS{0}.png", deviceRevision);
                    
                case DeviceType.Onyx:
                    return string.Format("pack://application:,,,/Media/ToolTipOnyx{0}.png", deviceRevision);
                    
                case DeviceType.OnyxH:
                    return string.Format("pack://application:,,,/Media/ToolTipOnyx{0}.png", deviceRevision);

                default :
                    throw new Exception("Unsupported device type");
            }
        }
        #endregion
    }
}
