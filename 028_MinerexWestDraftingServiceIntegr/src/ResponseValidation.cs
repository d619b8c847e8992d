/*
 * Validation reply with the same members as ResponseLicense: user entry, authentication header and
 * service status, kept as a separate contract type.
 */
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseValidation
    {
        public ResponseValidation()
        { }
        
        [DataMember]
        public ReponseSLWUser user { get; set; }        
        [DataMember]
        public ResponseAuthHeader Header { get; set; }
        [DataMember]
        public ResponseStatus ServiceStatus { get; set; }        
    }
}
