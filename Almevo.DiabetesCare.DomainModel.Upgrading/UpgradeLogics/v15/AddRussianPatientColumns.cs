/*
 * Extends Patient during the v151 step with seven DATETIME columns, seven matching integer Has
 * flags, a REAL CockcroftGault column and a NeuropatiaAutonInneDesc text column. None has a
 * default, so every new column starts NULL.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v15
{
    [UpgradeLogic(DbVersion = DbVersion.v151, Priority = 2)]
    internal class AddRussianPatientColumns : UpgradeLogicBase
    {
        public AddRussianPatientColumns()
        {
          AddSql("ALTER TABLE Patient ADD PolineuropatiaDystalna DATETIME");
          AddSql("ALTER TABLE Patient ADD NeuropatiaAutonSerca DATETIME");
          AddSql("ALTER TABLE Patient ADD NeuropatiaAutonPokarmowego DATETIME");
          AddSql("ALTER TABLE Patient ADD NeuropatiaAutonMoczowoPluciowego DATETIME");
          AddSql("ALTER TABLE Patient ADD NeuropatiaAutonBol DATETIME");
          AddSql("ALTER TABLE Patient ADD NeuropatiaAutonFocalWieloog DATETIME");
          AddSql("ALTER TABLE Patient ADD NeuropatiaAutonInne DATETIME");
          AddSql("ALTER TABLE Patient ADD HasPolineuropatiaDystalna INT");
          AddSql("ALTER TABLE Patient ADD HasNeuropatiaAutonSerca INT");
          AddSql("ALTER TABLE Patient ADD HasNeuropatiaAutonPokarmowego INT");
          AddSql("ALTER TABLE Patient ADD HasNeuropatiaAutonMoczowoPluciowego INT");
          AddSql("ALTER TABLE Patient ADD HasNeuropatiaAutonBol INT");
          AddSql("ALTER TABLE Patient ADD HasNeuropatiaAutonFocalWieloog INT");
          AddSql("ALTER TABLE Patient ADD HasNeuropatiaAutonInne INT");
          AddSql("ALTER TABLE Patient ADD CockcroftGault REAL");
          AddSql("ALTER TABLE Patient ADD NeuropatiaAutonInneDesc TEXT");
          // One update sets all seven Has flags to 0 on every existing patient, so each flag is
          // known for old rows. The date columns, CockcroftGault and the description are left
          // NULL.
          AddSql("UPDATE Patient SET HasPolineuropatiaDystalna = 0, HasNeuropatiaAutonSerca = 0, HasNeuropatiaAutonPokarmowego = 0, HasNeuropatiaAutonMoczowoPluciowego = 0, HasNeuropatiaAutonBol = 0, HasNeuropatiaAutonFocalWieloog = 0, HasNeuropatiaAutonInne = 0");
        }
    }
}
