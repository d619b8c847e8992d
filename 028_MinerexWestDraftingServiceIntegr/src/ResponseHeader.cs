/*
 * Reply header holding a single product identifier string; several reply types share it.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseHeader
    {
        public ResponseHeader()
        {
        }

        [DataMember]
        public String ProductIdentifier { get; set; }
    }
}
