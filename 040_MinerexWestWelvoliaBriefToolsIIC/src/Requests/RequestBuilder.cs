/*
 * Factory that creates each request type and hands it the service proxy it was built with, which
 * the requests use for their server calls. Monitor and report requests differ only in the
 * RedirectType passed to RedirectRequest. Both flag requests are created with a fixed true third
 * argument.
 */
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;
using Minerex.West.Welvolia.Integration;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests
{
    public class RequestBuilder
    {
        BriefToolsServiceProxy _proxy;
        
        /// <summary>
        /// Every request built by this instance shares this one proxy.
        /// </summary>
        public RequestBuilder(BriefToolsServiceProxy proxy)
        {
            _proxy = proxy;
        }

        public Request Create_GetIndexDirectories()
        {
            Request r = new IndexDirectoriesRequest();
            r.Proxy = _proxy;
            return r;
        }

        public Request Create_GetIndexedDocuments(string CollectionID)
        {
            Request r = new IndexedDocumentsRequest(CollectionID);
            r.Proxy = _proxy;
            return r;
        }

        /// <summary>
        /// IndexDocumentRequest chooses its action and resolves its file path in its constructor,
        /// so the state and flags must be current when this is called, not when the request runs.
        /// </summary>
        public Request Create_IndexDocument(string collection_id, string document_id, string name, DocumentState state, bool exclude, bool excluding_parent, string authorname)
        {
            Request r = new IndexDocumentRequest(collection_id, document_id, name, state, exclude,excluding_parent, authorname);
            r.Proxy = _proxy;
            return r;
        }

        /// <summary>
        /// Same arguments as Create_GetFlags, but builds the XML variant of the flags request.
        /// </summary>
        public Request Create_GetFlagsXML(DocumentChunk[] text, string docname)
        {
            Request r = new GetFlagsRequest_XML(text, docname, true);
            r.Proxy = _proxy;
            return r;
        }

        public Request Create_GetFlags(DocumentChunk[] text, string docname)
        {
            Request r = new GetFlagsRequest(text, docname, true);
            r.Proxy = _proxy;
            return r;
        }

        public Request Create_AddCollection(string location)
        {
            Request r = new AddCollectionRequest(location);
            r.Proxy = _proxy;
            return r;
        }

        public Request Create_RemoveCollection(string collection_id)
        {
            Request r = new RemoveCollectionRequest(collection_id);
            r.Proxy = _proxy;
            return r;
        }

        /// <summary>
        /// Passing a null progress meter is allowed; the redirect request then reports no progress.
        /// </summary>
        public Request Create_MonitorDocument(DocumentChunk[] text, string docpathname, ProgressMeter progress)
        {
            Request r = new RedirectRequest(text, RedirectType.Monitor, docpathname, progress);
            r.Proxy = _proxy;
            return r;
        }

        public Request Create_GenerateReport(DocumentChunk[] text, string docpathname, ProgressMeter progress)
        {
            Request r = new RedirectRequest(text, RedirectType.Report, docpathname, progress);
            r.Proxy = _proxy;
            return r;
        }
    }
}
