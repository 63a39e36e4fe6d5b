/*
 * Request for IAuthenticationService.ImportProfile that sends a public identifier, a public key
 * and a free-text message in the body.
 */
using System.ServiceModel;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class ImportProfileRequestMessage
    {
        [MessageBodyMember]
        public string PublicIdentifier { get; set; }

        [MessageBodyMember]
        public string PublicKey { get; set; }

        [MessageBodyMember]
        public string Message { get; set; }
    }
}
