/*
 * Indexes DayInterval on PatientId and on Id. Its attribute assigns it to version v153, so it runs
 * in that step rather than v14.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v14
{
    [UpgradeLogic(DbVersion = DbVersion.v153, Priority = 2)]
    internal class AddDayIntervalIndexes : UpgradeLogicBase
    {
        public AddDayIntervalIndexes()
        {
            AddSql("CREATE INDEX DayInterval_PatientId ON DayInterval (PatientId)");
            AddSql("CREATE INDEX DayInterval_Id ON DayInterval (Id)");
        }
    }
}
