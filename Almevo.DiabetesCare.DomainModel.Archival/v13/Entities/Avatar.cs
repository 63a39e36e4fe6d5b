namespace Almevo.DiabetesCare.DomainModel.Archival.v13.Entities
{
    /// <summary>
    /// Represents pacjent's profile image (avatar).
    /// </summary>
    public enum Avatar
    {
        Avatar1,
        Avatar2,
        Avatar3,
        Avatar4,
        Avatar5,
        Avatar6,
        Avatar7,
        Avatar8
    }
}
