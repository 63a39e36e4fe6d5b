/*
 * Contract for checking, inspecting and applying a licence activation.
 */
using System;
using Almevo.DiabetesCare.Licences.Entities;

namespace Almevo.DiabetesCare.Commons
{
    public interface IActivationService
    {
        Boolean CheckActivation();
        LicenceDetails GetActivationDetails();
        /// <summary>
        /// This overload looks up the details for the given key.
        /// </summary>
        LicenceDetails GetActivationDetails(string key);
        Boolean Activate(LicenceDetails licence);
    }
}
