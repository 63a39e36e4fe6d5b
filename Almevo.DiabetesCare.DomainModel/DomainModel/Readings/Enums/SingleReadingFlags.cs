using System;

namespace Almevo.DiabetesCare.DomainModel.Readings.Enums
{
    /// <summary>
    /// Single reading flags
    /// </summary>
    [Flags]
    public enum SingleReadingFlags
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Taken prior to meal
        /// </summary>
        PreMeal = 0x02,

        /// <summary>
        /// Taken after meal
        /// </summary>
        PostMeal = 0x04,

        /// <summary>
        /// Manual logbook entry
        /// </summary>
        Logbook = 0x08,

        /// <summary>
        /// Fasting
        /// </summary>
        Fasting = 0x10,
    }
}
