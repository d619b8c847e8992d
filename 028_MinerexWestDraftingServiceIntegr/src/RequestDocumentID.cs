/*
 * Serializable single document criterion; the constructor stores the given GUID string as docGuid
 * unchanged, with no format check.
 */
using System;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestDocumentID
    {
        public RequestDocumentID(String documentGuid)
        {
            this.docGuid = documentGuid;
        }
        [DataMember]
        public String docGuid { get; set; }
    }
}
