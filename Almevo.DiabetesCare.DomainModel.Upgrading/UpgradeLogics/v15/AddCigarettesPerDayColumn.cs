/*
 * Adds an INT CigarettesPerDay column to Patient for v15, then fills it for every existing row
 * with a single update.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v15
{
    [UpgradeLogic(DbVersion = DbVersion.v15, Priority = 4)]
    internal class AddCigarettesPerDayColumn : UpgradeLogicBase
    {
        public AddCigarettesPerDayColumn()
        {
            AddSql("ALTER TABLE Patient ADD CigarettesPerDay INT");

            AddSql("UPDATE Patient SET CigarettesPerDay=Hba1c");
        }
    }
}
