namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    /// <summary>
    /// P³eæ pacjenta.
    /// </summary>
    public enum Sex
    {
        /// <summary>
        /// Nieokreœlona.
        /// </summary>
        None,
        /// <summary>
        /// M and amp; #281; ¿czyzna.
        /// </summary>
        Male,
        /// <summary>
        /// Kobieta.
        /// </summary>
        Female
    }
}
