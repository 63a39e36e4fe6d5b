namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    /// <summary>
    /// Płeć pacjenta.
    /// </summary>
    public enum Sex
    {
        /// <summary>
        /// Nieokreślona.
        /// </summary>
        None,
        /// <summary>
        /// Mężczyzna.
        /// </summary>
        Male,
        /// <summary>
        /// Kobieta.
        /// </summary>
        Female
    }
}
