/*
 * Reply whose Header is the member-less ResponseAuthHeader2, so the service status is the only
 * content read back.
 */
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseGeneral
    {
        public ResponseGeneral()
        {
        }

        [DataMember]
        public ResponseAuthHeader2 Header { get; set; }
        [DataMember]
        public ResponseStatus ServiceStatus { get; set; }
    }
}
