/*
 * Package request for a single locale jurisdiction: a fresh RequestHeader and a one-element
 * RequestJurisdictions array built from the given name.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestPackage
    {
        public RequestPackage(String localeJur)
        {
            this.Header = new RequestHeader();
            this.jurisdictions = new RequestJurisdictions[1];
            jurisdictions[0] = new RequestJurisdictions(localeJur);
        }
        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public RequestJurisdictions[] jurisdictions { get; set; }
    }
}
