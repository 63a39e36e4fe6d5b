using Almevo.DiabetesCare.Globalization.ValidationsLocalization.PersonalIdentity;

namespace Almevo.DiabetesCare.Commons.Helpers
{
    /// <summary>
    /// Turkish identity number (T.C. Kimlik No): 11 digits, the first not 0; the 10th is
    /// (7 × (d1+d3+d5+d7+d9) − (d2+d4+d6+d8)) mod 10 and the 11th the sum of the first ten mod 10.
    /// It holds no birth date or sex
    /// </summary>
    public class PeselHelperTR : PeselHelperBase
    {
        public PeselHelperTR(string number) : base(number, 11, 11)
        {
        }

        protected override ValidationErrorCode? Check()
        {
            if (Digit(0) == 0) return ValidationErrorCode.INVALIDFORMAT;
            int odd = 0, even = 0, sum = 0;
            for (var i = 0; i < 9; i++)
            {
                if (i % 2 == 0) odd += Digit(i); else even += Digit(i);
            }
            for (var i = 0; i < 10; i++) sum += Digit(i);
            if (((7 * odd - even) % 10 + 10) % 10 != Digit(9) || sum % 10 != Digit(10)) return ValidationErrorCode.INVALID;
            return null;
        }
    }
}
