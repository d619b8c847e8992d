/*
 * Reply listing permission strings together with a header and service status; its members match
 * those of ResponseJurisdictions.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseDirectJurisdictions
    {
        public ResponseDirectJurisdictions()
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
