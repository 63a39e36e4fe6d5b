/*
 * Holds one glucose reading as a WCF data contract: when it was taken, its integer value, and its
 * revision number.
 */
using System;
using System.Runtime.Serialization;

namespace Almevo.HealthSync.Commons.Contracts.Data
{
    [DataContract]
    public class GlucoseReading
    {
        [DataMember]
        public DateTime Timestamp { get; set; }

        [DataMember]
        public int Value { get; set; }

        [DataMember]
        public int Revision { get; set; }
    }
}
