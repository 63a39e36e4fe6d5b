/*
 * Rewrites numeric text stored in Patient and Comment columns so that commas become periods during
 * the v15 step. For example, "7,5" becomes "7.5".
 */
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;
using Almevo.DiabetesCare.DomainModel.Upgrading.Infrastructure;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.UpgradeLogics.v15
{
    [UpgradeLogic(DbVersion = DbVersion.v15, Priority = 5)]
    internal class ConvertDecimalPointsToInvariant : UpgradeLogicBase
    {
        public ConvertDecimalPointsToInvariant()
        {
            // SQLite's replace changes every comma in the value. It leaves values without a comma
            // unchanged and returns NULL for NULL, so the statements can run over all rows without
            // a WHERE clause.
            AddSql("UPDATE Patient SET AlbuminuriaValue = replace(AlbuminuriaValue, ',', '.' )");
            AddSql("UPDATE Patient SET AlbuminaKreatyninaValue = replace( AlbuminaKreatyninaValue, ',', '.' )");
            AddSql("UPDATE Patient SET GFR = replace( GFR, ',', '.' )");
            AddSql("UPDATE Patient SET MDRD = replace( MDRD, ',', '.' )");

            // The same conversion is applied to the measurement and lab columns of Comment, one
            // statement per column.
            AddSql("UPDATE Comment SET BodyWeight = replace( BodyWeight, ',', '.' )");
            AddSql("UPDATE Comment SET BloodPressure1 = replace( BloodPressure1, ',', '.' )");
            AddSql("UPDATE Comment SET BloodPressure2 = replace( BloodPressure2, ',', '.' )");
            AddSql("UPDATE Comment SET GlikemiaPrzygodna = replace( GlikemiaPrzygodna, ',', '.' )");
            AddSql("UPDATE Comment SET HbA1C = replace( HbA1C, ',', '.' )");
            AddSql("UPDATE Comment SET Kreatynina = replace( Kreatynina, ',', '.' )");
            AddSql("UPDATE Comment SET GFR = replace( GFR, ',', '.' )");
            AddSql("UPDATE Comment SET MDRD = replace( MDRD, ',', '.' )");

            AddSql("UPDATE Comment SET Cholesterol = replace( Cholesterol, ',', '.' )");
            AddSql("UPDATE Comment SET HDL = replace( HDL, ',', '.' )");
            AddSql("UPDATE Comment SET LDL = replace( LDL, ',', '.' )");
            AddSql("UPDATE Comment SET Triglicerydy = replace( Triglicerydy, ',', '.' )");
            AddSql("UPDATE Comment SET Sod = replace( Sod, ',', '.' )");
            AddSql("UPDATE Comment SET Potas = replace( Potas, ',', '.' )");
            AddSql("UPDATE Comment SET Wapn = replace( Wapn, ',', '.' )");
            AddSql("UPDATE Comment SET Fosorany = replace( Fosorany, ',', '.' )");
        }
    }
}
