/*
 * Reply to IAuthenticationService.ImportProfile, returning a success flag, the profile's first and
 * last names, two status flags and a text message.
 */
using System.ServiceModel;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class ImportProfileResponseMessage
    {
        [MessageBodyMember]
        public bool IsSuccess { get; set; }

        [MessageBodyMember]
        public string FirstName { get; set; }

        [MessageBodyMember]
        public string LastName { get; set; }

        /// <summary>
        /// IsEnabled and IsActivated are separate flags, so a reply can carry any combination of
        /// them.
        /// </summary>
        [MessageBodyMember]
        public bool IsEnabled { get; set; }

        [MessageBodyMember]
        public bool IsActivated { get; set; }

        [MessageBodyMember]
        public string Message { get; set; }
    }
}
