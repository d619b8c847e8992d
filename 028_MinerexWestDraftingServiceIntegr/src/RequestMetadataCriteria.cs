/*
 * Builds the criteria array for a metadata request, one RequestJurisdictionUpdate per
 * jurisdiction, each given the same date. Constructors without a date chain to the dated ones with
 * DateTime.MinValue.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestMetadataCriteria
    {
        public RequestMetadataCriteria(String jurisdiction)
            : this(jurisdiction, DateTime.MinValue)
        {
        }
        public RequestMetadataCriteria(List<String> jurisdictions)
            : this(jurisdictions, DateTime.MinValue)
        {
        }
        public RequestMetadataCriteria(String jurisdiction, DateTime datetime)
        {
            List<RequestJurisdictionUpdate> data = new List<RequestJurisdictionUpdate>();
            data.Add(new RequestJurisdictionUpdate(jurisdiction, datetime));
            this.criteria = data.ToArray();
        }
        /// <summary>
        /// Entries follow the list order and duplicates are kept; an empty list yields an empty
        /// array, and a null list throws when enumerated.
        /// </summary>
        public RequestMetadataCriteria(List<String> jurisdictions, DateTime datetime)
        {
            List<RequestJurisdictionUpdate> data = new List<RequestJurisdictionUpdate>();
            foreach (String jur in jurisdictions)
            {
                data.Add(new RequestJurisdictionUpdate(jur, datetime));
            }
            this.criteria = data.ToArray();
        }
        [DataMember]
        public RequestJurisdictionUpdate[] criteria { get; set; }
    }
}
