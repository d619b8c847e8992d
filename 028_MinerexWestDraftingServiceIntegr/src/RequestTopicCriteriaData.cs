/*
 * Single topic criterion: a topic ID plus a date rendered as a fourteen-digit string of year,
 * month, day, hour, minute and second.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestTopicCriteriaData
    {
        public RequestTopicCriteriaData(String topic)
            : this(topic, DateTime.MinValue)
        {
        }
        public RequestTopicCriteriaData(String topic, DateTime datetime)
        {
            this.topicID = topic;
            // Each part is zero padded to a fixed width, so month 3 is written 03 and year 1, as
            // in DateTime.MinValue, is written 0001.
            this.date = String.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second);
        }
        [DataMember]
        public String topicID { get; set; }
        [DataMember]
        public String date { get; set; }
    }
}
