/*
 * WCF service contract for syncing glucose readings: UpdateRevision returns readings,
 * CommitRevision sends readings and gets back a revision number, and GetRevisionInfo returns a
 * revision range and count.
 */
using System.ServiceModel;
using Almevo.HealthSync.Commons.Contracts.Messages;

namespace Almevo.HealthSync.Commons.Contracts.Service
{
    [ServiceContract]
    public interface ISynchronizationService
    {
        [OperationContract]
        RevisionCheckResponceMessage UpdateRevision(RevisionCheckRequestMessage message);

        [OperationContract]
        RevisionUpdateResponceMessage CommitRevision(RevisionUpdateRequestMessage message);

        [OperationContract]
        RevisionResponceMessage GetRevisionInfo(RevisionRequestMessage message);
    }
}
