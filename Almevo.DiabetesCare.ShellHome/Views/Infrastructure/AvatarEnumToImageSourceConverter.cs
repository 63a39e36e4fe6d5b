/*
 * Maps an enum value marked with AvatarAttribute to one of the image paths that attribute carries,
 * choosing the path by the AvatarSize given as the converter parameter. The conversion runs one
 * way only.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Data;
using Almevo.DiabetesCare.DomainModel.Patients.Attributes;

namespace Almevo.DiabetesCare.ShellHome.Views.Infrastructure
{
    public class AvatarEnumToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A null binding value gives a null image source before any attribute lookup.
            if (value == null) return null;
            var avatarAttribute = GetAttribute<AvatarAttribute>(value as Enum);
            // The parameter must be a boxed AvatarSize. Any size without its own case falls to the
            // default and gets the small path.
            switch ((AvatarSize)parameter)
            {
                case AvatarSize.Small:
                    return avatarAttribute.PathSmall;
                case AvatarSize.NameSmall:
                    return avatarAttribute.PathNameSmall;
                case AvatarSize.Big:
                    return avatarAttribute.PathBig;
                case AvatarSize.ButtonSmall:
                    return avatarAttribute.PathButtonSmall;
                default:
                    return avatarAttribute.PathSmall;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Finds the enum member whose name matches the value's ToString and returns the first T
        /// declared directly on it. Inherited attributes are ignored.
        /// </summary>
        public static T GetAttribute<T>(Enum enumValue) where T : Attribute
        {
            // Undefined numbers and flag combinations have no member with that name, so these
            // inputs reach the null return.
            var memInfo =
                enumValue.GetType().GetMember(enumValue.ToString()).FirstOrDefault();

            if (memInfo != null)
            {
                var attributes = memInfo.GetCustomAttributes(typeof(T), false);
                var attribute = attributes.FirstOrDefault();

                return (T)attribute;
            }

            return null;
        }
    }
}
