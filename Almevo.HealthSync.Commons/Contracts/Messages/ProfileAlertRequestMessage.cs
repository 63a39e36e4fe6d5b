/*
 * Request for GetProfileAlert: the PatientSignature travels as a SOAP header, and the client
 * signature string travels in the body.
 */
using System.ServiceModel;
using Almevo.HealthSync.Commons.Contracts.Data;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class ProfileAlertRequestMessage
    {
        [MessageHeader]
        public PatientSignature PatientSignature { get; set; }

        [MessageBodyMember]
        public string ClientSignature { get; set; }
    }
}
