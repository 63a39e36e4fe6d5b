/*
 * Parses a national ID number for one of five countries. A two-letter code picks, once at
 * construction, the per-country IPeselHelper that then answers every query: validation result and
 * error code, birth year, month and day, birth date, sex and age.
 */
using System;
using Almevo.DiabetesCare.DomainModel.Patients.Enums;
using Almevo.DiabetesCare.Globalization.ValidationsLocalization.PersonalIdentity;

namespace Almevo.DiabetesCare.Commons.Helpers
{
    // this class provides common implementation of IPeselHelper interface. It creates 
    // country specific implementation, delegates all actions to it and provides a single
    // place for country specific PeselHelper creation.
    public class PeselHelper : IPeselHelper
    {
        /// <summary>
        /// Set once by the constructor and never null afterwards, because unsupported codes throw
        /// before an instance exists.
        /// </summary>
        private IPeselHelper _countrySpecificPeselHelper;
		
        /// <summary>
        /// The code match is exact and case-sensitive: "pl", null or any unlisted code falls to the
        /// default and throws NotImplementedException.
        /// </summary>
        public PeselHelper(string peselNumber, string countryAlpha2)
        {
            switch (countryAlpha2)
            {
                case "PL":
                    _countrySpecificPeselHelper = new PeselHelperPl(peselNumber);
                    break;
                case "CZ":
                    _countrySpecificPeselHelper = new PeselHelperCz(peselNumber);
                    break;
                case "SK":
                    _countrySpecificPeselHelper = new PeselHelperSk(peselNumber);
                    break;
                case "TR":
                    _countrySpecificPeselHelper = new PeselHelperTR(peselNumber);
                    break;
				case "RU":
					_countrySpecificPeselHelper = new PeselHelperRu(peselNumber);
			        break; 
                default:
                    throw new NotImplementedException(string.Format("Missing country specific implementation for country code {0}", countryAlpha2));
            }
        }

        /// <summary>
        /// Behaves exactly like the constructor, including its exception for unsupported countries.
        /// </summary>
        public static PeselHelper Parse(string peselNumber, string countryAlpha2)
        {
            return new PeselHelper(peselNumber, countryAlpha2);
        }

        public bool IsValid()
        {
            return _countrySpecificPeselHelper.IsValid();
        }

        public ValidationErrorCode GetValidationErrorCode()
        {
            return _countrySpecificPeselHelper.GetValidationErrorCode();
        }

        public int GetBirthYear()
        {
            return _countrySpecificPeselHelper.GetBirthYear();
        }

        public int GetBirthMonth()
        {
            return _countrySpecificPeselHelper.GetBirthMonth();
        }

        public int GetBirthDay()
        {
            return _countrySpecificPeselHelper.GetBirthDay();
        }

        public DateTime? BirthDate { get { return _countrySpecificPeselHelper.BirthDate; } }
        public bool? IsMale { get { return _countrySpecificPeselHelper.IsMale; } }
        /// <summary>
        /// Maps the country helper's IsMale onto Sex: null stays null, true gives Male and false
        /// gives Female.
        /// </summary>
        public Sex? Sex { get { return _countrySpecificPeselHelper.IsMale == null ? null : (_countrySpecificPeselHelper.IsMale!=null && _countrySpecificPeselHelper.IsMale.Value ? DomainModel.Patients.Enums.Sex.Male : DomainModel.Patients.Enums.Sex.Female); } }
        public int? Age { get { return _countrySpecificPeselHelper.Age; } }
    }
}
