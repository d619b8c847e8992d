/*
 * Top-level topic metadata request: a fresh RequestHeader plus a RequestTopicMetadataCriteria
 * built from one or several topic IDs and a date. Constructors without a date chain with
 * DateTime.MinValue, which each RequestTopicCriteriaData then formats as its fourteen-digit date
 * string.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestTopicMetadata
    {
        public RequestTopicMetadata(String topic)
            : this(topic, DateTime.MinValue)
        {
        }
        public RequestTopicMetadata(List<String> topics)
            : this(topics, DateTime.MinValue)
        {
        }
        public RequestTopicMetadata(String topic, DateTime datetime)
        {
            this.Header = new RequestHeader();
            this.documents = new RequestTopicMetadataCriteria(topic, datetime);
        }
        public RequestTopicMetadata(List<String> topics, DateTime datetime)
        {
            this.Header = new RequestHeader();
            this.documents = new RequestTopicMetadataCriteria(topics, datetime);
        }
        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public RequestTopicMetadataCriteria documents { get; set; }
    }
}
