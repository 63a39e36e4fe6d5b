/*
 * Download progress data: counts of measurements downloaded, results and skipped items, plus the
 * device type.
 */
using Almevo.DiabetesCare.DomainModel.Readings.Enums;

namespace Almevo.DiabetesCare.Shell.Events
{
    public class DeviceDownloadingDataMessage
    {
        public int MeasurementsDownloaded { get; set; }
        public int ResultsCount { get; set; }
        public int SkippedCount { get; set; }

        public DeviceType DeviceType { get; set; }
    }
}
