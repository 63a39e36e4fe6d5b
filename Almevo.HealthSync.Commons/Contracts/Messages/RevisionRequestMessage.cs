/*
 * Request for ISynchronizationService.GetRevisionInfo, sending the patient signature as a header
 * and a revision range in the body.
 */
using System.ServiceModel;
using Almevo.HealthSync.Commons.Contracts.Data;
using Almevo.HealthSync.Commons.Contracts.Service;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class RevisionRequestMessage
    {
        [MessageHeader]
        public PatientSignature PatientSignature { get; set; }

        /// <summary>
        /// Both bounds are nullable, so either one may be left unset.
        /// </summary>
        [MessageBodyMember]
        public int? FromRevision { get; set; }

        [MessageBodyMember]
        public int? ToRevision { get; set; }
    }
}
