/*
 * Adds a nullable DeviceSN text column of up to 20 characters to Reading as part of the v12
 * upgrade; existing rows get NULL.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v12
{
    [UpgradeLogic(DbVersion = DbVersion.v12, Priority = 5)]
    public class AddDeviceSNColumn : UpgradeLogicBase
    {
        public AddDeviceSNColumn()
        {
            AddSql("ALTER TABLE Reading ADD DeviceSN nvarchar(20)");
        }
    }
}
