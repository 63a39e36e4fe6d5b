/*
 * Reports the newest schema version the code knows: the DbVersion member with the greatest
 * underlying value among all enum values.
 */
using System;
using System.Linq;
using Almevo.DiabetesCare.DomainModel.Upgrading.Enums;

namespace Almevo.DiabetesCare.DomainModel.Upgrading.Helpers
{
    public static class DatabaseVersionHelper
    {
        public static DbVersion GetExpectedDbVersion()
        {
            return Enum.GetValues(typeof (DbVersion)).Cast<DbVersion>().Max();
        }
    }
}
