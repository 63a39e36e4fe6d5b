using System;

namespace Almevo.DiabetesCare.DomainModel.Infrastructure
{
    /// <summary>
    /// Text that an enum value is stored as: its name, or its names joined by ", " for a combination of flags
    /// </summary>
    public static class DescribedEnum<T> where T : struct
    {
        public static string GetDescriptionOf(T value)
        {
            return value.ToString();
        }

        /// <summary>
        /// The value a stored text stands for; a text that names no value throws ArgumentOutOfRangeException
        /// </summary>
        public static object From(string value)
        {
            if (value == null) return null;
            T result;
            if (!Enum.TryParse(value, out result) || !Enum.IsDefined(typeof(T), result) && char.IsDigit(value.Trim()[0]))
                throw new ArgumentOutOfRangeException("value", value, string.Format("'{0}' is not a {1}", value, typeof(T).Name));
            return result;
        }
    }
}
