using Almevo.DiabetesCare.Globalization.ValidationsLocalization.PersonalIdentity;

namespace Almevo.DiabetesCare.Commons.Helpers
{
    /// <summary>
    /// Czech birth number (rodné číslo): YYMMDD/XXXX, the slash optional. Women add 50 to the month, and
    /// since 2004 a month may also carry +20 (+70 for women). Ten-digit numbers are divisible by 11 (or
    /// leave 10 with a last digit of 0); nine-digit numbers were given before 1954
    /// </summary>
    public class PeselHelperCz : PeselHelperBase
    {
        public PeselHelperCz(string number) : base(WithoutSlash(number), 9, 10)
        {
        }

        private static string WithoutSlash(string number)
        {
            return number != null && number.Length > 6 && number[6] == '/' ? number.Remove(6, 1) : number;
        }

        protected override ValidationErrorCode? Check()
        {
            var year = Number(0, 2);
            if (Digits.Length == 9)
            {
                if (year >= 54) return ValidationErrorCode.INVALIDFORMAT;
                year += 1900;
            }
            else
            {
                var head = long.Parse(Digits.Substring(0, 9));
                if (long.Parse(Digits) % 11 != 0 && !(head % 11 == 10 && Digit(9) == 0)) return ValidationErrorCode.INVALID;
                year += year < 54 ? 2000 : 1900;
            }

            var month = Number(2, 2);
            var isMale = month < 50;
            month %= 50;
            if (month > 20) month -= 20;
            return Born(year, month, Number(4, 2), isMale);
        }
    }
}
