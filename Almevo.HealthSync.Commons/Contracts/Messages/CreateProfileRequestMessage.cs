/*
 * Message contract for IAuthenticationService.CreateProfile that sends the new profile's first
 * name, last name, email and free-text comments as body members.
 */
using System.ServiceModel;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class CreateProfileRequestMessage
    {
        [MessageBodyMember]
        public string FirstName { get; set; }

        [MessageBodyMember]
        public string LastName { get; set; }

        [MessageBodyMember]
        public string Email { get; set; }

        [MessageBodyMember]
        public string Comments { get; set; }
    }
}
