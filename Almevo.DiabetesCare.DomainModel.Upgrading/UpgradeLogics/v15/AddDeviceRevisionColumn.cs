/*
 * Adds a nullable DeviceRevision text column of up to 20 characters to Reading during the v152
 * step.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v15
{
    [UpgradeLogic(DbVersion = DbVersion.v152, Priority = 2)]
    internal class AddDeviceRevisionColumn : UpgradeLogicBase
    {
        public AddDeviceRevisionColumn()
        {
            AddSql("ALTER TABLE Reading ADD DeviceRevision nvarchar(20) NULL");
        }
    }
}
