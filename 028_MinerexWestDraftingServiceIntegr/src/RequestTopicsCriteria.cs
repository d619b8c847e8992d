/*
 * Criteria wrapper that always holds exactly one RequestTopicsCriteriaData, built from the given
 * date or DateTime.MinValue; the list-then-array step still yields a single-element array.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestTopicsCriteria
    {
        public RequestTopicsCriteria()
            : this(DateTime.MinValue)
        {
        }
        public RequestTopicsCriteria(DateTime datetime)
        {
            List<RequestTopicsCriteriaData> data = new List<RequestTopicsCriteriaData>();
            data.Add(new RequestTopicsCriteriaData(datetime));
            this.criteria = data.ToArray();
        }
        [DataMember]
        public RequestTopicsCriteriaData[] criteria { get; set; }
    }
}
