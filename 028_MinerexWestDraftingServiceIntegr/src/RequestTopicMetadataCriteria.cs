/*
 * Builds the criteria array for a topic metadata request, one RequestTopicCriteriaData per topic,
 * each formatted from the same date. Constructors without a date chain to the dated ones with
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestTopicMetadataCriteria
    {
        public RequestTopicMetadataCriteria(String topic)
            : this(topic, DateTime.MinValue)
        {
        }
        public RequestTopicMetadataCriteria(List<String> topics)
            : this(topics, DateTime.MinValue)
        {
        }
        public RequestTopicMetadataCriteria(String topic, DateTime datetime)
        {
            List<RequestTopicCriteriaData> data = new List<RequestTopicCriteriaData>();
            data.Add(new RequestTopicCriteriaData(topic, datetime));
            this.criteria = data.ToArray();
        }
        /// <summary>
        /// Entries follow the list order and duplicates are kept; an empty list yields an empty
        /// array, and a null list throws when enumerated.
        /// </summary>
        public RequestTopicMetadataCriteria(List<String> topics, DateTime datetime)
        {
            List<RequestTopicCriteriaData> data = new List<RequestTopicCriteriaData>();
            foreach (String topicstr in topics)
            {
                data.Add(new RequestTopicCriteriaData(topicstr, datetime));
            }
            this.criteria = data.ToArray();
        }
        [DataMember]
        public RequestTopicCriteriaData[] criteria { get; set; }
    }
}
