/*
 * Adds a Sex text column to Patient for v12 and sets every existing patient to 'None' instead of
 * leaving NULL.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v12
{
    [UpgradeLogic(DbVersion = DbVersion.v12, Priority = 4)]
    public class AddSexColumn : UpgradeLogicBase
    {
        public AddSexColumn()
        {
            AddSql("ALTER TABLE Patient ADD Sex nvarchar(10);");
            AddSql("UPDATE Patient SET Sex = 'None'");
        }
    }
}
