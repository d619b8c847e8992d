/*
 * One jurisdiction entry in an update reply: its name, a date kept as an unparsed string, and an
 * integer count.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseJurisdiction
    {
        public ResponseJurisdiction()
        {
        }

        [DataMember]
        public string jurisdiction { get; set; }
        [DataMember]
        public string date { get; set; }
        [DataMember]
        public Int32 count { get; set; }
    }
}
