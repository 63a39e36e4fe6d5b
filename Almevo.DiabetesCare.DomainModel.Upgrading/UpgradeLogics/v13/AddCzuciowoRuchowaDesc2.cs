/*
 * Adds a CzuciowoRuchowaDesc2 column to Patient for v13 with no default, so existing patients hold
 * NULL.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v13
{
    [UpgradeLogic(DbVersion = DbVersion.v13, Priority = 3)]
    public class AddCzuciowoRuchowaDesc2 : UpgradeLogicBase
    {
        public AddCzuciowoRuchowaDesc2()
        {
            AddSql("ALTER TABLE Patient ADD CzuciowoRuchowaDesc2 String");
        }
    }
}
