/*
 * Minimal service reply: a ResponseHeader with the product identifier and a ResponseStatus
 * carrying the result code.
 */
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseBasic
    {
        public ResponseBasic()
        {
        }

        [DataMember]
        public ResponseHeader Header { get; set; }
        [DataMember]
        public ResponseStatus ServiceStatus { get; set; }
    }
}
