/*
 * Tests whether all bits of a flag value are set in an enum value.
 */
using System;

namespace Almevo.DiabetesCare.DomainModel.Extensions
{
    public static class EnumExtensions
    {
        /// <summary>
        /// A null variable gives false before the flag is checked; a combined flag that is not
        /// itself a named member throws ArgumentException.
        /// </summary>
        public static bool HasFlag(this Enum variable, Enum value)
        {
            if (variable == null)
                return false;

            if (value == null)
                throw new ArgumentNullException("value");

            // Not as good as the .NET 4 version of this function, but should be good enough
            if (!Enum.IsDefined(variable.GetType(), value))
            {
                throw new ArgumentException(string.Format(
                    "Enumeration type mismatch.  The flag is of type '{0}', was expecting '{1}'.", value.GetType(), variable.GetType()));
            }

            // A flag of 0 always yields true. With variable 5 and flag 4, 5 & 4 is 4 and the
            // result is true; flag 2 gives 0 and false.
            ulong num = Convert.ToUInt64(value);
            return ((Convert.ToUInt64(variable) & num) == num);

        }
    }
}
