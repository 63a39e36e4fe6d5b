/*
 * Reads the single attribute of type T attached to the enum member that a value names. It fails
 * unless that member carries exactly one such attribute.
 */
using System;
using System.Linq;
using System.Reflection;
using log4net;

namespace Almevo.DiabetesCare.Globalization.Helpers
{
    public static class AttributesHelper
    {
        /// <summary>
        /// Uses reflection to extract attribute of specified type from an enum value
        /// </summary>
        public static T ExtractAttribute<T, K>(this K enumValue)
        {
            Type type = typeof(K);
            // A value that is not a defined member formats as a number and matches no member, so
            // memInfo[0] then throws.
            MemberInfo[] memInfo = type.GetMember(enumValue.ToString());
            object[] arrayAttribute = memInfo[0].GetCustomAttributes(typeof(T), false);

            if (arrayAttribute.Length != 1)
                throw new Exception(string.Format("Field '{0}' of enum '{1}' contains '{2}' of '{3}' attribute. Should contain one.",
                                                    enumValue, typeof(K).Name, arrayAttribute.Length, typeof(T).Name));

            return (T)arrayAttribute[0];
        }
    }
}
