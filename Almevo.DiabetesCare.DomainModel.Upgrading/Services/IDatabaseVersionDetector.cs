/*
 * Exposes a way to read the database's current DbVersion.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.Services
{
    public interface IDatabaseVersionDetector
    {
        DbVersion GetCurrentDbVersion();
    }
}
