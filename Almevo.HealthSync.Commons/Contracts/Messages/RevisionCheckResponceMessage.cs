/*
 * Reply to UpdateRevision that carries a PatientSignature header and returns an array of
 * GlucoseReading items in the body.
 */
using System.ServiceModel;
using Almevo.HealthSync.Commons.Contracts.Data;

namespace Almevo.HealthSync.Commons.Contracts.Messages
{
    [MessageContract]
    public class RevisionCheckResponceMessage
    {
        [MessageHeader]
        public PatientSignature PatientSignature { get; set; }

        [MessageBodyMember]
        public GlucoseReading[] NewReadings { get; set; }
    }
}
