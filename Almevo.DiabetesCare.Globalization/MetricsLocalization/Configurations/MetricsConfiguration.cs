/*
 * Holds a serializable snapshot of per-metric unit choices as string pairs, stored in an array
 * whose length is fixed up front and filled by index.
 */
namespace Almevo.DiabetesCare.Globalization.MetricsLocalization.Configurations
{
    [System.Serializable]
    public class MetricsConfiguration
    {
        public MetricsConfigurationItem[] CurrentMetricsConfiguration { get; set; }

        public MetricsConfiguration()
        {
        }

        /// <summary>
        /// Every slot starts null, so the caller must assign each index before the snapshot is
        /// read.
        /// </summary>
        public MetricsConfiguration(int size)
        {
            CurrentMetricsConfiguration = new MetricsConfigurationItem[size];
        }
    }

    [System.Serializable]
    public class MetricsConfigurationItem
    {
        public string Metric { get; set; }
        public string CurrentUnit { get; set; }
    }
}
