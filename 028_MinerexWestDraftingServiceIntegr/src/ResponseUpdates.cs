/*
 * Update reply pairing header and status with an array of ResponseJurisdiction entries, each a
 * name, a date string and a count.
 */
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseUpdates
    {
        public ResponseUpdates()
        {
        }

        [DataMember]
        public ResponseHeader Header { get; set; }
        [DataMember]
        public ResponseStatus ServiceStatus { get; set; }
        [DataMember]
        public ResponseJurisdiction[] jurisdictions { get; set; }
    }
}
