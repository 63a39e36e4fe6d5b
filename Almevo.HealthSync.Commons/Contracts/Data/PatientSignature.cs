/*
 * Data contract pairing a patient identifier with a key; several message contracts send it as a
 * SOAP header instead of in the body.
 */
using System.Runtime.Serialization;

namespace Almevo.HealthSync.Commons.Contracts.Data
{
    [DataContract]
    public class PatientSignature
    {
        [DataMember]
        public string PatientIdentifier { get; set; }

        [DataMember]
        public string PatientKey { get; set; }
    }
}
