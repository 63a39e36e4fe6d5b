namespace Almevo.DiabetesCare.DomainModel.Archival.v12.Entities
{
    public enum DeviceType
    {
        /// <summary>
        /// Pomiar nie pochodzi z glukometru.
        /// </summary>
        None,
        /// <summary>
        /// Contour TS.
        /// </summary>
        ContourTS,
        /// <summary>
        /// Contour Link.
        /// </summary>
        ContourLink,
    }
}
