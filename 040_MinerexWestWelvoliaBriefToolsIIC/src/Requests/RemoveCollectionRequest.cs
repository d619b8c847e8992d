/*
 * Removes a collection from the service and then from the local cache, using the collection id as
 * the request's resource.
 */
using System.Threading;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests
{
    public class RemoveCollectionRequest : Request
    {
        AutoResetEvent ev;
        string _cid;

        /// <summary>
        /// Gives this request its own target address instead of the inherited one.
        /// </summary>
        public override string Target
        {
            get { return "http://devhost.example/APLocalServer/default.aspx"; }
        }

        public RemoveCollectionRequest(string collection_id)
        {
            _cid = collection_id;
            ev = new AutoResetEvent(false);
        }

        public override RequestPriority Priority
        {
            get { return RequestPriority.High; }
        }

        public override RequestMode Mode
        {
            get { return RequestMode.Sync; }
        }

        public override AutoResetEvent Event
        {
            get { return ev; }
        }

        public override string Resource
        {
            get { return _cid; }
        }

        /// <summary>
        /// The server call runs first. If it throws, the cache keeps the collection and Finish is
        /// not reached.
        /// </summary>
        public override void Start()
        {
            _proxy.DeleteCollection(_cid, _config.AdminToolPassword);
            RemoteDataCache.cache.RemoveCollection(_cid);

            Finish();
        }
    }
}
