/*
 * Adds a Guid CommentId column to Reading for v13; CreateFirstVisit later fills it to link
 * readings to a comment.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v13
{
    [UpgradeLogic(DbVersion = DbVersion.v13, Priority = 1)]
    public class AddCommentIdColumn : UpgradeLogicBase
    {
        public AddCommentIdColumn()
        {
            AddSql("ALTER TABLE Reading ADD CommentId Guid");
        }
    }
}
