/*
 * Fetches every collection the server knows of and syncs each one into RemoteDataCache. Unknown
 * collections are added, and cached ones are updated when the server's last indexed time is later.
 * All server infos are returned as results, whether or not the cache changed.
 */
using System;
using System.Collections;
using System.Threading;

using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests
{
    public class IndexDirectoriesRequest : Request
    {
        private AutoResetEvent ev;
        private ArrayList results;

        public IndexDirectoriesRequest()
        {
            ev = new AutoResetEvent(false);
            results = new ArrayList();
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
            // A fixed Resource makes every such request equal to any pending one with the same
            // Target, so the processor merges them.
            get { return "~~Collections~~"; }
        }

        public override ArrayList Results
        {
            get { return results; }
        }

        public override void Start()
        {
            // Cleared first so that a rerun of Start does not pile up entries from an earlier run.
            results.Clear();
	        Array collections = _proxy.GetCollections(_config.AdminToolPassword);
	        // Each element of the returned array is cast to CacheCollectionInfo; any other type
	        // throws.
	        foreach (CacheCollectionInfo info in collections)
	        {
		        // check whether the collection is in our cache
		        CacheCollectionInfo temp_info = RemoteDataCache.cache.GetCollectionInfo(info.collection_id);
		        if (temp_info==null)
		        {
			        RemoteDataCache.cache.AddCollection( info.collection_id, info.name,
										                 info.originator_id, info.originator_name, 
										                 info.last_indexed_date);
		        }
                else
		        {
			        DateTime t = info.last_indexed_date;
			        // Only a strictly later server time updates the entry; equal times leave it
			        // untouched.
			        if (temp_info.last_indexed_date < t)
			        {
				        RemoteDataCache.cache.UpdateCollection( info.collection_id,
								                                info.originator_id, info.originator_name, 
								                                info.last_indexed_date, true );
			        }
                }
                results.Add(info);
	        }
            Finish();
        }

    }
}
