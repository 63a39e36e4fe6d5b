/*
 * WCF service contract for profile handling: creating and importing a profile and fetching a
 * profile alert each take a request message contract and return a response message contract.
 */
using System.ServiceModel;
using Almevo.HealthSync.Commons.Contracts.Messages;

namespace Almevo.HealthSync.Commons.Contracts.Service
{
    [ServiceContract]
    public interface IAuthenticationService
    {
        [OperationContract]
        CreateProfileResponseMessage CreateProfile(CreateProfileRequestMessage message);

        [OperationContract]
        ImportProfileResponseMessage ImportProfile(ImportProfileRequestMessage message);

        /// <summary>
        /// One-way, so the caller sends a plain email string and gets back no reply and no fault.
        /// </summary>
        [OperationContract(IsOneWay = true)]
        void EmailForgottenPassword(string email);

        [OperationContract]
        ProfileAlertResponseMessage GetProfileAlert(ProfileAlertRequestMessage message);
    }
}
