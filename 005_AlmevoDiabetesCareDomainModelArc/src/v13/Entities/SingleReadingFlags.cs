using System;

namespace Almevo.DiabetesCare.DomainModel.Archival.v13.Entities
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
        /// Przed po³¹czonym posi³kiem.
        /// </summary>
        PreMeal = 2,
        /// <summary>
        /// Po po³¹czonym posi³ku.
        /// </summary>
        PostMeal = 4,
		/// <summary>
        /// Log Book.
        /// </summary>
        Logbook = 8
    }
}
