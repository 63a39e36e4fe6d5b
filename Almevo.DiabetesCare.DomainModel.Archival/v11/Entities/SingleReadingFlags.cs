using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v11.Entities
{
    /// <summary>
    /// Znaczniki pomiaru.
    /// </summary>
    [Flags]
    public enum SingleReadingFlags
    {
        /// <summary>
        /// Brak znaczników.
        /// </summary>
        None = 0,
        /// <summary>
        /// Przed posiłkiem.
        /// </summary>
        PreMeal = 2,
        /// <summary>
        /// Po posiłku.
        /// </summary>
        PostMeal = 4,
        /// <summary>
        /// Log Book.
        /// </summary>
        Logbook = 8
    }
}
