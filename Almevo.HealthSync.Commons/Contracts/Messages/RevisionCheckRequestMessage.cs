/*
 * Request for ISynchronizationService.UpdateRevision, with the patient signature in the header and
 * a revision number in the body.
 */
using System.ServiceModel;
using Almevo.HealthSync.Commons.Contracts.Data;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class RevisionCheckRequestMessage
    {
        [MessageHeader]
        public PatientSignature PatientSignature { get; set; }

        /// <summary>
        /// Nullable, so a request may leave the revision unset.
        /// </summary>
        [MessageBodyMember]
        public int? Revision { get; set; }
    }
}
