/*
 * Validation request body: a fresh RequestHeader and an SLWUser built from the registration key,
 * ID, Name and product names, passed in that order.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestValidation
    {
        public RequestValidation(String registrationkey, String ID, String Name, String productNames)
        {
            this.Header = new RequestHeader();
            this.user = new SLWUser(registrationkey, ID, Name, productNames);
        }

        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public SLWUser user { get; set; }
    }
}
