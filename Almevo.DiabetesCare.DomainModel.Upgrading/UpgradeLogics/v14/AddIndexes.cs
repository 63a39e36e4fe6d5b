/*
 * Adds v14 indexes on Reading: single-column indexes on PatientId, Flags, DeviceSN and CommentId,
 * plus a composite (PatientId, DeviceSN) index. All but PatientId rely on columns added in v12 and
 * v13.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v14
{
    [UpgradeLogic(DbVersion = DbVersion.v14, Priority = 2)]
    internal class AddIndexes : UpgradeLogicBase
    {
        public AddIndexes()
        {
            AddSql("CREATE INDEX Reading_PatientId ON Reading (PatientId)");
            AddSql("CREATE INDEX Reading_Flags ON Reading (Flags)");
            AddSql("CREATE INDEX Reading_DeviceSN ON Reading (DeviceSN)");
            AddSql("CREATE INDEX Reading_CommentId ON Reading (CommentId)");
            AddSql("CREATE INDEX Reading_PatientIdDeviceSN ON Reading (PatientId, DeviceSN)");
        }
    }
}
