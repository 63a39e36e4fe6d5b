using System;
using System.Linq;
using Almevo.DiabetesCare.Globalization.ValidationsLocalization.PersonalIdentity;

namespace Almevo.DiabetesCare.Commons.Helpers
{
    /// <summary>
    /// What the national ID helpers share: a number is checked once, and the birth date and sex it
    /// holds (where it holds them) answer the rest
    /// </summary>
    public abstract class PeselHelperBase : IPeselHelper
    {
        private readonly ValidationErrorCode? _error;
        private DateTime? _birthDate;
        private bool? _isMale;

        protected PeselHelperBase(string number, int shortest, int longest)
        {
            Digits = number ?? string.Empty;
            if (Digits.Any(c => !char.IsDigit(c))) _error = ValidationErrorCode.HASINVALIDCHAR;
            else if (Digits.Length < shortest) _error = ValidationErrorCode.TOOSHORT;
            else if (Digits.Length > longest) _error = ValidationErrorCode.TOOLONG;
            else _error = Check();
        }

        protected string Digits { get; private set; }

        protected int Digit(int index)
        {
            return Digits[index] - '0';
        }

        protected int Number(int index, int length)
        {
            return int.Parse(Digits.Substring(index, length));
        }

        /// <summary>
        /// Checks a number of the right length and digits only; null when it is valid
        /// </summary>
        protected abstract ValidationErrorCode? Check();

        /// <summary>
        /// Keeps the birth date and sex the number holds; a date that does not exist is not in range
        /// </summary>
        protected ValidationErrorCode? Born(int year, int month, int day, bool isMale)
        {
            if (month < 1 || month > 12 || day < 1 || day > DateTime.DaysInMonth(year, month)) return ValidationErrorCode.NOTINRANGE;
            _birthDate = new DateTime(year, month, day);
            _isMale = isMale;
            return null;
        }

        public bool IsValid()
        {
            return _error == null;
        }

        public ValidationErrorCode GetValidationErrorCode()
        {
            if (_error == null) throw new InvalidOperationException("The number is valid.");
            return _error.Value;
        }

        public int GetBirthYear()
        {
            return BirthDate.Value.Year;
        }

        public int GetBirthMonth()
        {
            return BirthDate.Value.Month;
        }

        public int GetBirthDay()
        {
            return BirthDate.Value.Day;
        }

        public DateTime? BirthDate
        {
            get { return IsValid() ? _birthDate : null; }
        }

        public bool? IsMale
        {
            get { return IsValid() ? _isMale : null; }
        }

        public int? Age
        {
            get
            {
                if (BirthDate == null) return null;
                var today = DateTime.Today;
                var age = today.Year - BirthDate.Value.Year;
                return BirthDate.Value.AddYears(age) > today ? age - 1 : age;
            }
        }
    }
}
