/*
 * Result block in each reply with a ServiceStatus; StatusCode drives the message ResponseError
 * chooses, StatusDescription supplies its text, and StartTime stays a raw string.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class ResponseStatus
    {
        public ResponseStatus()
        {
        }

        [DataMember]
        public Int32 ElapsedTime { get; set; }
        [DataMember]
        public string StartTime { get; set; }
        [DataMember]
        public Int32 StatusCode { get; set; }
        [DataMember]
        public string StatusDescription { get; set; }
    }
}
