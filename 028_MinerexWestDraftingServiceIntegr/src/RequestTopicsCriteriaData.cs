/*
 * Holds one date criterion as a fourteen-digit string of zero-padded year, month, day, hour,
 * minute and second; the parameterless constructor formats DateTime.MinValue.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestTopicsCriteriaData
    {
        public RequestTopicsCriteriaData()
            : this(DateTime.MinValue)
        {
        }
        public RequestTopicsCriteriaData(DateTime datetime)
        {
            date = String.Format("{0:0000}{1:00}{2:00}{3:00}{4:00}{5:00}", datetime.Year, datetime.Month, datetime.Day, datetime.Hour, datetime.Minute, datetime.Second);
        }
        [DataMember]
        public string date { get; set; }
    }
}
