/*
 * Adds CreatedDate and UpdatedDate to Patient and Comment for v15. CreatedDate is NOT NULL, and
 * SQLite only allows adding such a column with a non-null default, which existing rows take first.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v15
{
    [UpgradeLogic(DbVersion = DbVersion.v15, Priority = 1)]
    internal class AddIndexes : UpgradeLogicBase
    {
        public AddIndexes()
        {
            AddSql("ALTER TABLE Patient ADD CreatedDate DATETIME NOT NULL DEFAULT ('2000-01-01')");
            AddSql("ALTER TABLE Patient ADD UpdatedDate DATETIME");

            AddSql("ALTER TABLE Comment ADD CreatedDate DATETIME NOT NULL DEFAULT ('2000-01-01')");
            AddSql("ALTER TABLE Comment ADD UpdatedDate DATETIME");

            // The defaults are then overwritten from Patient.CreatedAt and Comment.Timestamp,
            // while UpdatedDate stays NULL.
            AddSql("UPDATE Patient SET CreatedDate = CreatedAt");
            AddSql("UPDATE Comment SET CreatedDate = Timestamp");
        }
    }
}
