using System.Drawing;

namespace Almevo.DiabetesCare.Reports
{
    /// <summary>
    /// DTO for holding data of one piece of Pie Chart
    /// </summary>
    public class MeasurementPercentageShare
    {
        public string LevelName { get; set; }
        /// <summary>
        /// e.g. 24 = 24%
        /// </summary>
        public int PercentageShare { get; set; }
        public Color Color { get; set; }
    }
}
