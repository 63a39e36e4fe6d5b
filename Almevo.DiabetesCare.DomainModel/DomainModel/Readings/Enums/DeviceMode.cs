namespace Almevo.DiabetesCare.DomainModel.Readings.Enums
{
    /// <summary>
    /// Device mode
    /// </summary>
    public enum DeviceMode
    {
        /// <summary>
        /// None mode
        /// </summary>
        None,

        /// <summary>
        /// L1 mode
        /// </summary>
        L1,

        /// <summary>
        /// L2 mode
        /// </summary>
        L2
    }
}
