/*
 * Wraps one or several document GUID strings as the array of RequestDocumentID entries that
 * RequestDocuments serializes. Both constructors fill a list and then copy it to an array; the
 * list constructor keeps the input order and any duplicates, an empty list gives an empty array,
 * and a null list throws when the foreach starts.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Linq;

namespace Minerex.West.Drafting.ServiceIntegration
{
    [DataContract]
    public class RequestDocumentCriteria
    {
        public RequestDocumentCriteria(String docGuid)
        {
            List<RequestDocumentID> data = new List<RequestDocumentID>();
            data.Add(new RequestDocumentID(docGuid));
            this.criteria = data.ToArray();
        }
        public RequestDocumentCriteria(List<String> docGuids)
        {
            List<RequestDocumentID> data = new List<RequestDocumentID>();
            foreach (String guid in docGuids)
            {
                data.Add(new RequestDocumentID(guid));
            }
            this.criteria = data.ToArray();
        }
        [DataMember]
        public RequestDocumentID[] criteria { get; set; }
    }
}
