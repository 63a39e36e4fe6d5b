/*
 * Reply to IAuthenticationService.CreateProfile, carrying a success flag, a generated public
 * identifier, a generated key and a text message, all as body members.
 */
using System.ServiceModel;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class CreateProfileResponseMessage
    {
        [MessageBodyMember]
        public bool IsSuccessfull { get; set; }

        [MessageBodyMember]
        public string GeneratedPublicId { get; set; }

        [MessageBodyMember]
        public string GeneratedKey { get; set; }

        [MessageBodyMember]
        public string Message { get; set; }
    }
}
