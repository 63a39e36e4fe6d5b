namespace Almevo.DiabetesCare.DomainModel.Locks.Enums
{
    /// <summary>
    /// Type of the locked object
    /// </summary>
    public enum LockObjectType
    {
        /// <summary>
        /// Patient
        /// </summary>
        Patient = 0,
    }
}
