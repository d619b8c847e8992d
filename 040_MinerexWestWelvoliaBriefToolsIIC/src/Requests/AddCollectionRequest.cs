/*
 * Registers a collection location on the server and brings the local RemoteDataCache up to date
 * with the returned collection info. An unknown collection is added to the cache, and a known one
 * is updated only when the server's last indexed time is later. The server's info becomes the
 * single result.
 */
using System;
using System.Threading;
using System.Collections;

using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests
{
    public class AddCollectionRequest : Request
    {
        private AutoResetEvent ev;
        private ArrayList results;
        private string loc;

        public AddCollectionRequest(string location)
        {
            ev = new AutoResetEvent(false);
            loc = location;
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

        public override void Start()
        {
            // Sends the location with the configured admin password and user name; the returned
            // object must be a CacheCollectionInfo or the cast throws.
            CacheCollectionInfo temp_info = (CacheCollectionInfo)_proxy.AddCollection(loc, _config.AdminToolPassword, _config.UserName);
            results = new ArrayList();
	        CacheCollectionInfo info = RemoteDataCache.cache.GetCollectionInfo(temp_info.collection_id);
	        // check whether the collection is in our cache
	        if (info==null)
            {
        		RemoteDataCache.cache.AddCollection( temp_info.collection_id, temp_info.name,
	    					                         temp_info.originator_id, temp_info.originator_name, 
		    			                             temp_info.last_indexed_date);
            }
            else
	        {
		        DateTime t = temp_info.last_indexed_date;
		        // Only a strictly later server time updates the entry; an equal time leaves the
		        // cached entry as it is.
		        if (info.last_indexed_date < t)
            	{
        			RemoteDataCache.cache.UpdateCollection( temp_info.collection_id,
							                                temp_info.originator_id, temp_info.originator_name, 
							                                temp_info.last_indexed_date, true );
            	}
            }
            results.Add(temp_info);
            Finish();
        }
        
        /// <summary>
        /// Using the location as Resource, with a fixed Target, makes two adds of the same location
        /// equal, so the processor merges them.
        /// </summary>
        public override string Resource
        {
            get { return loc; }
        }
        
        public override string Target
        {
            get { return "http://localserver.example/APLocalServer/default.aspx"; }
        }
        
        public override ArrayList Results
        {
            get { return results; }
        }
    }
}
