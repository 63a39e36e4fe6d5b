/*
 * Reply to CommitRevision, carrying a single non-nullable revision number.
 */
using System.ServiceModel;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class RevisionUpdateResponceMessage
    {
        [MessageBodyMember]
        public int Revision { get; set; }
    }
}
