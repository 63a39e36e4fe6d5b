/*
 * Stores a licence key in a file named activation.lic, relative to the process's current
 * directory, and decides from it whether the product is activated. Activate checks a licence's
 * expiry before writing its key. CheckActivation and the parameterless GetActivationDetails read
 * that file back and pass its text to the injected licence service for decoding, so both depend on
 * an earlier successful Activate.
 */
using System;
using System.Linq;
using System.IO;
using Almevo.DiabetesCare.Licences.Services;
using Almevo.DiabetesCare.Licences.Entities;

namespace Almevo.DiabetesCare.Commons
{
    public class ActivationService : IActivationService
    {
        #region Private Members

        private readonly ILicenceGenerateService _licenceGenerateService;
        private const string LICENCE_FILE = @"activation.lic";

        #endregion

        #region Constructors

        public ActivationService(ILicenceGenerateService licenceService)
        {
            this._licenceGenerateService = licenceService;
        }
        #endregion

        #region IActivationService Members

        public bool CheckActivation()
        {
            string fileContent = this.LoadLicenceFile();
            if (!String.IsNullOrEmpty(fileContent))
            {
                LicenceDetails details = this.GetActivationDetails(fileContent);
                // A licence counts as active when its expiry lies in the future, or when it equals
                // the fixed sentinel DateTime.MaxValue.Date moved back 8000 years, which passes
                // whatever the clock says. Expiry must hold a value, because reading Value on an
                // empty nullable throws.
                if (details != null && (
                        details.Expiry.Value > DateTime.Now ||
                        details.Expiry.Value == DateTime.MaxValue.Date.AddYears(-8000)
                    )
                )
                    return true;
            }

            // A missing or empty file, or a key that the decoder turns into null, ends here as not
            // activated.
            return false;
        }

        public LicenceDetails GetActivationDetails()
        {
            string fileContent = this.LoadLicenceFile();
            if (!String.IsNullOrEmpty(fileContent))
            {
                return this.GetActivationDetails(fileContent);
            }

            return null;
        }

        public LicenceDetails GetActivationDetails(string key)
        {
            return this._licenceGenerateService.DecodeLicence(key);
        }

        public bool Activate(LicenceDetails licence)
        {
            // Uses the same expiry rule as CheckActivation. An expired licence is not saved, so
            // any key stored earlier stays in place.
            if (licence.Expiry.Value > DateTime.Now ||
                        licence.Expiry.Value == DateTime.MaxValue.Date.AddYears(-8000)
                    )
            {
                this.SaveLicenceFile(licence.LicenceKey);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Saves the specified licence file to the local drive
        /// </summary>
        /// <param name="licenceKey">The encoded licence key to store</param>
        private void SaveLicenceFile(string licenceKey)
        {
            // FileMode.Create truncates an existing file, so the new key replaces the old one
            // entirely rather than being appended.
            FileStream file = File.Open(LICENCE_FILE, FileMode.Create, FileAccess.ReadWrite);
            StreamWriter writer = new StreamWriter(file);

            writer.Write(licenceKey);

            writer.Close();
            file.Close();
        }

        /// <summary>
        /// Loads the licence file from the local drive
        /// </summary>
        /// <returns>The licence key stored on the local drive</returns>
        private string LoadLicenceFile()
        {
            if (File.Exists(LICENCE_FILE))
            {

                FileStream file = File.OpenRead(LICENCE_FILE);
                StreamReader reader = new StreamReader(file);

                string result = reader.ReadToEnd();

                reader.Close();
                file.Close();

                return result;
            }
            // Callers treat this null and an empty file the same way, as no licence.
            return null;
        }

        #endregion
    }
}
