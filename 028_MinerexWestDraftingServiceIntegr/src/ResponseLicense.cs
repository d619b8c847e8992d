/*
 * License reply: the user entry with key, validity and product names, plus the authentication
 * header and service status.
 */
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseLicense
    {
        public ResponseLicense()
        { }
        
        [DataMember]
        public ReponseSLWUser user { get; set; }        
        [DataMember]
        public ResponseAuthHeader Header { get; set; }
        [DataMember]
        public ResponseStatus ServiceStatus { get; set; }        
    }
}
