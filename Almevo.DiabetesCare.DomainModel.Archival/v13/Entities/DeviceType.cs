namespace Almevo.DiabetesCare.DomainModel.Archival.v13.Entities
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
        /// <summary>
        /// Contour Plus.
        /// </summary>
        ContourPlus
    }
}
