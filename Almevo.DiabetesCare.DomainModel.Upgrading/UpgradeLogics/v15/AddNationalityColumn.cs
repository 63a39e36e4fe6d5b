/*
 * Adds Nationality and Country two-character columns to Patient for v15. Both are NOT NULL, so
 * SQLite requires the default, and every existing patient receives it.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v15
{
    [UpgradeLogic(DbVersion = DbVersion.v15, Priority = 2)]
    internal class AddNationalityColumn : UpgradeLogicBase
    {
        public AddNationalityColumn()
        {
            AddSql("ALTER TABLE Patient ADD Nationality nvarchar(2) NOT NULL DEFAULT ('PL')");
            AddSql("ALTER TABLE Patient ADD Country nvarchar(2) NOT NULL DEFAULT ('PL')");
        }
    }
}
