/*
 * Top-level document request body: each constructor pairs a fresh RequestHeader with a
 * RequestDocumentCriteria built from one GUID or a list of GUIDs, so both members are set before
 * serialization.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestDocuments
    {
        public RequestDocuments(String docGuid)
        {
            this.Header = new RequestHeader();
            this.documents = new RequestDocumentCriteria(docGuid);
        }
        public RequestDocuments(List<String> docGuids)
        {
            this.Header = new RequestHeader();
            this.documents = new RequestDocumentCriteria(docGuids);
        }
        [DataMember]
        public RequestHeader Header { get; set; }
        [DataMember]
        public RequestDocumentCriteria documents { get; set; }
    }
}
