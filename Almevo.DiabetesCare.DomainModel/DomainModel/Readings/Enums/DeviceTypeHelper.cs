#region Using Directives

using System;
using System.Collections.Generic;

#endregion

namespace Almevo.DiabetesCare.DomainModel.Readings.Enums
{
    /// <summary>
    /// Device Types Helper
    /// </summary>
    public static class DeviceTypeHelper
    {
        /// <summary>
        /// Converts Device Type to actual device name used by marketing
        /// </summary>
        /// <param name="deviceType">Device Type</param>
        /// <returns>Device Name</returns>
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
            case DeviceType.Onyx:
                return "Contour plus ONE";
            case DeviceType.OnyxH:
                return "Contour plus ONE";
            default:
                return null;
            }
        }
        
        /// <summary>
        /// Converts Device Type to its prefix for serial number
        /// </summary>
        /// <param name="deviceType">Device Type</param>
        /// <returns>Serial Number Prefix</returns>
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
            case DeviceType.Onyx:
                return "7803";
            case DeviceType.OnyxH:
                return "7804H";
            default:
                return null;
            }
        }

        /// <summary>
        /// List all possible revisions of the device type
        /// </summary>
        /// <param name="deviceType">Device Type</param>
        /// <returns>List of possible revisions</returns>
        public static List<string> ListRevisions(this DeviceType deviceType)
        {
            switch (deviceType)
            {
            case DeviceType.ContourTS:
                return new List<string> { "1779A" };
            default:
                return new List<string>();
            }
        }

        /// <summary>
        /// Converts Device Type to wildcard (% inside) prefix for serial number
        /// </summary>
        /// <param name="deviceType">Device type</param>
        /// <returns>Serial number wildcard</returns>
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
            case DeviceType.Onyx:
                return "7803-%";
            case DeviceType.OnyxH:
                return "7804H%";
            default:
                return null;
            }
        }
	}
}
