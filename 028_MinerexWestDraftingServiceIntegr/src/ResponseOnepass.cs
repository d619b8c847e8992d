/*
 * Sign-in reply: the authentication header with its tokens, the service status, and an Identifier
 * string for the user.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseOnepass
    {
        public ResponseOnepass()
        { }
        [DataMember]
        public ResponseAuthHeader Header { get; set; }
        [DataMember]
        public ResponseStatus ServiceStatus { get; set; }
        [DataMember]
        public String Identifier { get; set; }
    }
}
