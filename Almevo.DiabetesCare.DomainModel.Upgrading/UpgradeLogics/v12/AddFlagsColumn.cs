/*
 * Adds a Flags text column to Reading for v12, then sets it to 'None' on every existing row so
 * none stay NULL.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v12
{
    [UpgradeLogic(DbVersion = DbVersion.v12, Priority = 2)]
    public class AddFlagsColumn : UpgradeLogicBase
    {
        public AddFlagsColumn()
        {
            AddSql("ALTER TABLE Reading ADD Flags TEXT;");
            AddSql("UPDATE Reading SET Flags = 'None'");
        }
    }
}
