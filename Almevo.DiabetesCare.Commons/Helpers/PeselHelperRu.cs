using Almevo.DiabetesCare.Globalization.ValidationsLocalization.PersonalIdentity;

namespace Almevo.DiabetesCare.Commons.Helpers
{
    /// <summary>
    /// Russian insurance number (SNILS): XXX-XXX-XXX YY, the dashes and space optional; YY is the sum of the
    /// first nine digits weighted 9 down to 1, taken mod 101, with 100 written as 00.
    /// It holds no birth date or sex
    /// </summary>
    public class PeselHelperRu : PeselHelperBase
    {
        public PeselHelperRu(string number) : base(number == null ? null : number.Replace("-", "").Replace(" ", ""), 11, 11)
        {
        }

        protected override ValidationErrorCode? Check()
        {
            var sum = 0;
            for (var i = 0; i < 9; i++) sum += Digit(i) * (9 - i);
            if (sum % 101 % 100 != Number(9, 2)) return ValidationErrorCode.INVALID;
            return null;
        }
    }
}
