/*
 * Input rules for WPF text fields: each Validate override receives the bound value and returns a
 * ValidationResult whose failure message comes from Loc with a message key. Most rules let an
 * empty or null value pass, so a blank field counts as valid; the password rule is the exception
 * and rejects blank input. The count rules parse an integer and check an inclusive range, while
 * the digit rule checks characters only. The PESEL rule hands the text and its Nationality
 * property to PeselHelper and maps each helper error code to a message.
 */
using System.Globalization;
using System.Windows.Controls;
using Almevo.DiabetesCare.Globalization;
using Almevo.DiabetesCare.Commons.Helpers;
using Almevo.DiabetesCare.Globalization.ValidationsLocalization.PersonalIdentity;
using System;
using System.Linq;

namespace Almevo.DiabetesCare.Shell.Views.Validations
{
    #region Cigarretes Count Validation Rule

    /// <summary>
    /// Validuje liczbę wypalanych dziennie papierosów
    /// </summary>
    public class CigarretesCountValidationRule : ValidationRule, ILocTechRes
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            // A non-string value becomes null through the as cast, so it is treated like an empty
            // field and passes.
            string sourceToCheck = value as string;
            if (string.IsNullOrEmpty(sourceToCheck))
                return ValidationResult.ValidResult;
            int count = 0;
            // int.TryParse with default styles accepts surrounding whitespace and a leading sign,
            // so " 12 " parses to 12, while "-3" parses and is then rejected by the range check.
            if (!int.TryParse(sourceToCheck, out count))
            {
                return new ValidationResult(false,
                    this.Loc("TxtValidationFieldOnlyNumbers"));
            }
            // The bounds are inclusive: "100" is valid, while "101" or "-1" fails with the
            // wrong-value message.
            if (count < 0 || count > 100) return new ValidationResult(false,
                    this.Loc("TxtValidationWrongValue"));
            return ValidationResult.ValidResult;
        }
    }

    #endregion

    #region Pergnancy Count Validation Rule

    /// <summary>
    /// Validuje liczbę ciąż
    /// </summary>
    public class PergnancyCountValidationRule : ValidationRule, ILocTechRes
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string sourceToCheck = value as string;
            if (string.IsNullOrEmpty(sourceToCheck))
                return ValidationResult.ValidResult;
            int count = 0;
            if (!int.TryParse(sourceToCheck, out count))
            {
                return new ValidationResult(false,
                    this.Loc("TxtValidationFieldOnlyNumbers"));
            }
            // Same pattern as the cigarette rule, but the upper bound is 20, so "20" passes and
            // "21" fails.
            if (count < 0 || count > 20) return new ValidationResult(false,
                    this.Loc("TxtValidationWrongValue"));
            return ValidationResult.ValidResult;
        }
    }
    #endregion

    #region Only Numbers Validation Rule

    /// <summary>
    /// Validuje tekst znakami liczbowymi
    /// </summary>
    public class OnlyNumbersValidationRule : ValidationRule, ILocTechRes
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            string sourceToCheck = value as string;
            if (string.IsNullOrEmpty(sourceToCheck))
                return ValidationResult.ValidResult;
            // Only ASCII '0' to '9' are accepted: a sign or a space fails here, and there is no
            // length limit, so a 30-digit string passes.
            if (!sourceToCheck.All(c => c >= '0' && c <= '9'))
            {
                return new ValidationResult(false,
                    this.Loc("TxtValidationFieldOnlyNumbers"));
            }
            return ValidationResult.ValidResult;
        }
    }
    #endregion

    #region Password Validation Rule
    /// <summary>
    /// Validuje hasło
    /// </summary>
    public class PasswordValidationRule : ValidationRule, ILocTechRes
    {
        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            //Nie moze byc puste
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return new ValidationResult(false, this.Loc("TxtValidationPasswordEmpty"));
            }

            //Musi miec minimum 5 znakow
            string pass = value.ToString();
            // Length counts UTF-16 characters: "abcd" fails, and "abcde" passes.
            if (pass.Length < 5)
            {
                return new ValidationResult(false, this.Loc("TxtValidationPasswordMin5"));
            }
            // The success result carries "OK" as its content, unlike the ValidResult returned by
            // the other rules.
            return new ValidationResult(true, "OK");
        }
    }
    #endregion

    #region Pesel

    /// <summary>
    /// Validuje pesel
    /// </summary>
    public class DynamicPESELValidationRule : ValidationRule, ILocTechRes
    {
        /// <summary>
        /// The value is read on every Validate call, so it must be set before validation for the
        /// helper to use it.
        /// </summary>
        public string Nationality { get; set; }

        public override ValidationResult Validate(object value, CultureInfo cultureInfo)
        {
            var valueAsString = value as string;
            if (string.IsNullOrEmpty(valueAsString))
                return ValidationResult.ValidResult;

            // A new helper is created for each call, so no state carries over between validations.
            var peselHelper = new PeselHelper(valueAsString, Nationality);

            if (peselHelper.IsValid())
            {
                return ValidationResult.ValidResult;
            }

            // Only invalid input reaches this switch, and some codes share a message: INVALID and
            // NOTINRANGE both use the wrong-value text.
            switch (peselHelper.GetValidationErrorCode())
            {
                case ValidationErrorCode.HASINVALIDCHAR:
                    return new ValidationResult(false, this.Loc("TxtValidationOnlyNumbers"));
                case ValidationErrorCode.TOOSHORT:
                    return new ValidationResult(false, this.Loc("TxtPeselTooShort"));
                case ValidationErrorCode.INVALID:
                case ValidationErrorCode.NOTINRANGE:
                    return new ValidationResult(false, this.Loc("TxtPeselValidationWrong"));
                case ValidationErrorCode.INVALIDFORMAT:
                case ValidationErrorCode.TOOLONG:
                    return new ValidationResult(false, this.Loc("TxtPeselInvalidFormat"));
                default:
                    // Any code without a case throws instead of returning a result, so a new
                    // helper error code needs its own case here.
                    throw new NotImplementedException("Enum Type not supported");
            }
        }
    }

    #endregion

}
