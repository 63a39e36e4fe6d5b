/*
 * Adds BIGINT offset columns to Comment (TimeStampUtcOffset) and Patient (CreatedAtUtcOffset) for
 * v15. Both are NOT NULL with a default, which SQLite needs when adding such a column, so every
 * existing row starts with the default.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v15
{
    [UpgradeLogic(DbVersion = DbVersion.v15, Priority = 3)]
    internal class AddTimeZoneColumns : UpgradeLogicBase
    {
        public AddTimeZoneColumns()
        {
            AddSql("ALTER TABLE Comment ADD TimeStampUtcOffset BIGINT NOT NULL DEFAULT (36000000000)");
            AddSql("ALTER TABLE Patient ADD CreatedAtUtcOffset BIGINT NOT NULL DEFAULT (36000000000)");

            // Four updates per table then give the second value to rows whose Comment TimeStamp
            // falls strictly inside one of four fixed yearly date windows. Rows outside every
            // window keep the default.
            AddSql("UPDATE Comment SET TimeStampUtcOffset = 72000000000 WHERE TimeStamp > '2011-03-27' AND TimeStamp < '2011-10-30'");
            AddSql("UPDATE Comment SET TimeStampUtcOffset = 72000000000 WHERE TimeStamp > '2012-03-25' AND TimeStamp < '2012-10-28'");
            AddSql("UPDATE Comment SET TimeStampUtcOffset = 72000000000 WHERE TimeStamp > '2013-03-31' AND TimeStamp < '2013-10-27'");
            AddSql("UPDATE Comment SET TimeStampUtcOffset = 72000000000 WHERE TimeStamp > '2014-03-30' AND TimeStamp < '2014-10-26'");

            // The same windows and value are applied to Patient, tested against CreatedAt instead
            // of TimeStamp.
            AddSql("UPDATE Patient SET CreatedAtUtcOffset = 72000000000 WHERE CreatedAt > '2011-03-27' AND CreatedAt < '2011-10-30'");
            AddSql("UPDATE Patient SET CreatedAtUtcOffset = 72000000000 WHERE CreatedAt > '2012-03-25' AND CreatedAt < '2012-10-28'");
            AddSql("UPDATE Patient SET CreatedAtUtcOffset = 72000000000 WHERE CreatedAt > '2013-03-31' AND CreatedAt < '2013-10-27'");
            AddSql("UPDATE Patient SET CreatedAtUtcOffset = 72000000000 WHERE CreatedAt > '2014-03-30' AND CreatedAt < '2014-10-26'");
        }
    }
}
