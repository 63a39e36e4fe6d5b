/*
 * Extension methods that map a DeviceType to a display name, a serial-number prefix, or a SQL LIKE
 * pattern built from that prefix. DeviceType.None and any value not listed in a switch give null
 * from each method.
 */
namespace Almevo.DiabetesCare.DomainModel.Archival.v13.Entities
{
    public static class DeviceTypeHelper
    {
        /// <summary>
        /// Callers must handle null, which comes back for None and for any DeviceType value this
        /// switch does not list.
        /// </summary>
        public static string ToDeviceName(this DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.None:
                    return null;
                case DeviceType.ContourLink:
                    return "Contour LINK";
                case DeviceType.ContourTS:
                    return "Contour TS";
				case DeviceType.ContourPlus:
					return "Contour plus";
                default:
                    return null;
            }
        }

        /// <summary>
        /// Each prefix here matches the start of the same type's pattern in ToSNPrefixWildcard, so
        /// a change to one needs the same change to the other.
        /// </summary>
        public static string ToSNPrefix(this DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.None:
                    return null;
                case DeviceType.ContourLink:
                    return "7778";
                case DeviceType.ContourTS:
                    return "1799";
                case DeviceType.ContourPlus:
                    return "7600P";
                default:
                    return null;
            }
        }

        /// <summary>
        /// The % is the SQL LIKE wildcard, so "7778-%" matches any value that begins with "7778-".
        /// The last case has no hyphen, so "7600P%" matches anything that begins with "7600P",
        /// including text that follows the prefix directly.
        /// </summary>
        public static string ToSNPrefixWildcard(this DeviceType deviceType)
        {
            switch (deviceType)
            {
                case DeviceType.None:
                    return null;
                case DeviceType.ContourLink:
                    return "7778-%";
                case DeviceType.ContourTS:
                    return "1799-%";
                case DeviceType.ContourPlus:
                    return "7600P%";
                default:
                    return null;
            }
        }
    }
}
