/*
 * Authentication header in sign-in, validation and license replies, carrying authentication and
 * session tokens, product identifier, version and the user host IP address, all as strings.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseAuthHeader
    {
        public ResponseAuthHeader()
        {
        }

        [DataMember]
        public String AuthenticationToken { get; set; }
        [DataMember]
        public String ProductIdentifier { get; set; }
        [DataMember]
        public String SessionToken { get; set; }
        [DataMember]
        public String Version { get; set; }
        [DataMember]
        public String UserHostIpAddress { get; set; }
    }
}
