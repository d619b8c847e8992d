/*
 * Request for the topic list: a fresh RequestHeader and a RequestTopicsCriteria holding one dated
 * entry; the parameterless constructor uses DateTime.MinValue as the date.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestTopics
    {
        public RequestTopics()
            : this(DateTime.MinValue)
        {
        }
        public RequestTopics(DateTime datetime)
        {
            this.Header = new RequestHeader();
            this.documents = new RequestTopicsCriteria(datetime);
        }
        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public RequestTopicsCriteria documents { get; set; }
    }
}
