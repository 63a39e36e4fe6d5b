/*
 * Adds separate pre-meal and post-meal low/high bounds and a NormsSynchronized flag to Norm for
 * v16. Both new ranges are seeded from the existing Low and High, so a norm of 70–140 starts with
 * 70–140 before and after meals. NormsSynchronized is set to 0 for every row.
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v16
{
  [UpgradeLogic(DbVersion = DbVersion.v16, Priority = 1)]
  public class AddPrePostMealNorm : UpgradeLogicBase
  {
    public AddPrePostMealNorm()
    {
      AddSql("ALTER TABLE Norm ADD PreMealLow INT;");
      AddSql("ALTER TABLE Norm ADD PreMealHigh INT;");
      AddSql("ALTER TABLE Norm ADD PostMealLow INT;");
      AddSql("ALTER TABLE Norm ADD PostMealHigh INT;");
      AddSql("ALTER TABLE Norm ADD NormsSynchronized INT;");
      AddSql("UPDATE Norm SET PreMealLow = Low");
      AddSql("UPDATE Norm SET PreMealHigh = High");
      AddSql("UPDATE Norm SET PostMealLow = Low");
      AddSql("UPDATE Norm SET PostMealHigh = High");
      AddSql("UPDATE Norm SET NormsSynchronized = 0");
    }
  }
}
