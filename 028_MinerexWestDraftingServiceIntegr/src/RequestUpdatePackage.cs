/*
 * Update package request listing jurisdictions with their update times, each as a
 * RequestJurisdictionsUpdate under a fresh RequestHeader. The single-name constructors use one
 * date, DateTime.MinValue by default, while the list constructor takes each Jurisdiction's
 * JurisdictionName and UpdateDateTime.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestUpdatePackage
    {
        public RequestUpdatePackage(String localeJur)
            : this(localeJur, DateTime.MinValue)
        {
        }
        public RequestUpdatePackage(String localeJur, DateTime datetime)
        {
            this.Header = new RequestHeader();
            this.jurisdictions = new RequestJurisdictionsUpdate[1];
            jurisdictions[0] = new RequestJurisdictionsUpdate(localeJur, datetime);

        }
        public RequestUpdatePackage(List<Jurisdiction> jurList)
        {
            this.Header = new RequestHeader();
            // The array is sized from Count and filled in enumeration order through a manual
            // index; an empty list gives an empty array.
            this.jurisdictions = new RequestJurisdictionsUpdate[jurList.Count];
            int count = 0;
            foreach (Jurisdiction jur in jurList)
            {
                jurisdictions[count] = new RequestJurisdictionsUpdate(jur.JurisdictionName, jur.UpdateDateTime);
                count++;
            }
        }
        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public RequestJurisdictionsUpdate[] jurisdictions { get; set; }
    }
}
