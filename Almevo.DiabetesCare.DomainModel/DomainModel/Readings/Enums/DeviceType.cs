namespace Almevo.DiabetesCare.DomainModel.Readings.Enums
{
    /// <summary>
    /// Device type
    /// </summary>
    public enum DeviceType
    {
        /// <summary>
        /// None
        /// </summary>
        None,

        /// <summary>
        /// Contour TS
        /// </summary>
        ContourTS,

        /// <summary>
        /// Contour Link
        /// </summary>
        ContourLink,

        /// <summary>
        /// ContourPlus
        /// </summary>
        ContourPlus,

        /// <summary>
        /// Onyx
        /// </summary>
        Onyx,

        /// <summary>
        /// Onyx H
        /// </summary>
        OnyxH
    }
}
