/*
 * Top-level jurisdiction metadata request: a fresh RequestHeader plus a RequestMetadataCriteria
 * built from one or several jurisdiction names and a date. The one-argument constructors chain to
 * the two-argument ones with DateTime.MinValue, and the criteria class passes that same date to
 * every RequestJurisdictionUpdate it creates, so all jurisdictions in one request share one date.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestMetadata
    {
        public RequestMetadata(String jurisdiction)
            : this(jurisdiction, DateTime.MinValue)
        {
        }
        public RequestMetadata(List<String> jurisdictions)
            : this(jurisdictions, DateTime.MinValue)
        {
        }
        public RequestMetadata(String jurisdiction, DateTime datetime)
        {
            this.Header = new RequestHeader();
            this.documents = new RequestMetadataCriteria(jurisdiction, datetime);
        }
        public RequestMetadata(List<String> jurisdictions, DateTime datetime)
        {
            this.Header = new RequestHeader();
            this.documents = new RequestMetadataCriteria(jurisdictions, datetime);
        }
        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public RequestMetadataCriteria documents { get; set; }
    }
}
