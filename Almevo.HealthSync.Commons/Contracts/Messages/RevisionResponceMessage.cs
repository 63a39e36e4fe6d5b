/*
 * Reply to GetRevisionInfo, carrying the patient signature header and returning a revision range
 * and a result count, each of which may be null.
 */
using System.ServiceModel;
using Almevo.HealthSync.Commons.Contracts.Data;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class RevisionResponceMessage
    {
        [MessageHeader]
        public PatientSignature PatientSignature { get; set; }

        [MessageBodyMember]
        public int? FromRevision { get; set; }

        [MessageBodyMember]
        public int? ToRevision { get; set; }

        [MessageBodyMember]
        public int? ResultCount { get; set; }
    }
}
