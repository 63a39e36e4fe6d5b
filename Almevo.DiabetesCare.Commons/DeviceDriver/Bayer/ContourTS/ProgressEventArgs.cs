/*
 * Event data reporting download progress: measurements downloaded, result count, skipped count and
 * device type.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Readings.Enums;

namespace Almevo.DiabetesCare.Commons.DeviceDriver.Bayer.ContourTS
{
    public class ProgressEventArgs : EventArgs
    {
        public int MeasurementsDownloaded { get; set; }
        public int ResultsCount { get; set; }
        public int SkippedCount { get; set; }
        public DeviceType DeviceType { get; set; }
    }
}
