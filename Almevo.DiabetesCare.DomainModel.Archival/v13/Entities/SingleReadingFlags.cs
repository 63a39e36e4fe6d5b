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
        /// Przed połączonym posiłkiem.
        /// </summary>
        PreMeal = 2,
        /// <summary>
        /// Po połączonym posiłku.
        /// </summary>
        PostMeal = 4,
		/// <summary>
        /// Log Book.
        /// </summary>
        Logbook = 8
    }
}
