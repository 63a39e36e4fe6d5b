/*
 * Creates a Locks table in the main schema for v13, keyed by a guid Id, with object id, lock date,
 * station id and object type all required.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v13
{
    [UpgradeLogic(DbVersion = DbVersion.v13, Priority = 4)]
    public class AddLocksTable : UpgradeLogicBase
    {
        public AddLocksTable()
        {
            AddSql(@"
Create  TABLE MAIN.[Locks](
[Id] guid PRIMARY KEY NOT NULL
,[ObjectId] guid NOT NULL
,[LockDate] datetime NOT NULL
,[StationUID] guid NOT NULL
,[ObjectType] string NOT NULL   
)");
        }
    }
}
