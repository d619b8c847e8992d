/*
 * Reply carrying a header, a service status and an array of permission strings; its members match
 * ResponseDirectJurisdictions.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseJurisdictions
    {
        public ResponseJurisdictions()
        {
        }

        [DataMember]
        public ResponseHeader Header { get; set; }
        [DataMember]
        public ResponseStatus ServiceStatus { get; set; }
        [DataMember]
        public String[] Permissions { get; set; }
    }
}
