/*
 * Reply to GetProfileAlert holding the alert text and a flag that tells whether that text is HTML.
 */
using System.ServiceModel;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class ProfileAlertResponseMessage
    {
        [MessageBodyMember]
        public string AlertBody { get; set; }

        [MessageBodyMember]
        public bool IsHtml { get; set; }
    }
}
