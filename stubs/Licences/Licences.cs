/*
 * Stand-in for the licence decoder (Almevo.DiabetesCare.Licences). The real decoder is not to be had
 * here, so this one refuses every key: DecodeLicence always returns null and no licence is ever valid.
 */
using System;
using Almevo.DiabetesCare.Licences.Entities;

namespace Almevo.DiabetesCare.Licences.Entities
{
    public class LicenceDetails
    {
        public DateTime? Expiry { get; set; }
        public string LicenceKey { get; set; }
    }
}

namespace Almevo.DiabetesCare.Licences.Services
{
    public interface ILicenceGenerateService
    {
        LicenceDetails DecodeLicence(string key);
    }

    public class LicenceGenerateService : ILicenceGenerateService
    {
        /// <summary>
        /// Refuses every key
        /// </summary>
        public LicenceDetails DecodeLicence(string key)
        {
            return null;
        }
    }
}
