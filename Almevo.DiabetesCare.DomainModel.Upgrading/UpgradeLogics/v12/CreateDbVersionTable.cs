/*
 * Creates the DbVersion table during the v12 upgrade. The detector reports v11 until it exists,
 * and the upgrader's version insert after the v12 logics needs it.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v12
{
    [UpgradeLogic(DbVersion = DbVersion.v12, Priority = 1)]
    public class CreateDbVersionTable : UpgradeLogicBase
    {
        public CreateDbVersionTable()
        {
            AddSql("CREATE TABLE \"DbVersion\" (\"DB_VERSION_ID\" TEXT);");
        }
    }
}
