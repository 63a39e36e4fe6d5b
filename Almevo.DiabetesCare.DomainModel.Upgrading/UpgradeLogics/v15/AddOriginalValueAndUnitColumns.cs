/*
 * Adds OriginalValue, OriginalUnit and ConvertedValue to Reading for v15. Both value columns are
 * seeded from the existing Value, so a reading of 120 gets 120 in each, while OriginalUnit stays
 * NULL.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v15
{
    [UpgradeLogic(DbVersion = DbVersion.v15, Priority = 6)]
    public class AddOriginalValueAndUnitColumns : UpgradeLogicBase
    {
        public AddOriginalValueAndUnitColumns()
        {
            AddSql("ALTER TABLE Reading ADD OriginalValue REAL");
            AddSql("ALTER TABLE Reading ADD OriginalUnit TEXT");
            AddSql("ALTER TABLE Reading ADD ConvertedValue REAL");

            AddSql("UPDATE Reading SET OriginalValue = Value");
            AddSql("UPDATE Reading SET ConvertedValue = Value");
        }
    }
}
