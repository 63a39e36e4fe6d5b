/*
 * For v12, adds an integer Height column to Comment and fills each comment from its patient's
 * Height. Comments whose PatientId matches no patient get NULL.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v12
{
    [UpgradeLogic(DbVersion = DbVersion.v12, Priority = 3)]
    public class AddHeightColumn : UpgradeLogicBase
    {
        public AddHeightColumn()
        {
            AddSql("ALTER TABLE Comment ADD Height Int");
            AddSql("UPDATE Comment SET Height=(SELECT Height FROM Patient WHERE Patient.Id=Comment.PatientId LIMIT 1)");
        }
    }
}
