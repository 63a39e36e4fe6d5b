/*
 * Declares validation error codes and the contract for checking a PESEL number and reading the
 * birth date, sex and age derived from it. The nullable properties can hold no value.
 */
using System;

namespace Almevo.DiabetesCare.Globalization.ValidationsLocalization.PersonalIdentity
{
    public enum ValidationErrorCode
    {
        TOOSHORT,
        TOOLONG,
        HASINVALIDCHAR,
        INVALIDFORMAT,
        NOTINRANGE,
        INVALID,
    }

    public interface IPeselHelper
    {
        bool IsValid();
        ValidationErrorCode GetValidationErrorCode();
        int GetBirthYear();
        int GetBirthMonth();
        int GetBirthDay();

        DateTime? BirthDate { get; }
        bool? IsMale { get; }
        int? Age { get; }
    }
}
