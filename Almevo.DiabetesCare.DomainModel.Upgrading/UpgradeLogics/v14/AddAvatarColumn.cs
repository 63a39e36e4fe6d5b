/*
 * Adds a nullable Avatar text column of up to 50 characters to Patient for the v14 upgrade.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v14
{
    [UpgradeLogic(DbVersion = DbVersion.v14, Priority = 1)]
    internal class AddAvatarColumn : UpgradeLogicBase
    {
        public AddAvatarColumn()
        {
            AddSql("ALTER TABLE Patient ADD Avatar nvarchar(50)");
        }
    }
}
