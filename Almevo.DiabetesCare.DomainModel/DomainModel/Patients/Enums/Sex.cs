namespace Almevo.DiabetesCare.DomainModel.Patients.Enums
{
    /// <summary>
    /// Type of the sex
    /// </summary>
    public enum Sex
    {
        /// <summary>
        /// None
        /// </summary>
        None = 0,

        /// <summary>
        /// Male
        /// </summary>
        Male = 1,

        /// <summary>
        /// Female
        /// </summary>
        Female = 2,
    }
}
