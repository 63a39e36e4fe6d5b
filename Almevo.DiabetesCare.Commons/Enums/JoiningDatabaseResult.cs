/*
 * Outcomes that IDatabaseSharingService returns when joining a shared database or clearing its
 * sharing settings.
 */
namespace Almevo.DiabetesCare.Commons.Enums
{
    public enum JoiningDatabaseResult
    {
        ElevationNotAllowed = 0,
        UnknownError = 1,
        SharingApplicationNotAvailable = 2,
        Success = 3,
        CannotResolveHostDns = 4,
    }
}
