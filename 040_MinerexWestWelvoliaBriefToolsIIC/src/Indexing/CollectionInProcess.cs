/*
 * Tracks the queue of documents that still need indexing, either for one document or for a whole
 * collection. The document constructor is Ready at once. The collection constructor starts a
 * worker thread that refreshes the collection's documents through the shared request processor.
 * That worker queues each changed, non-excluded document, sets Ready and signals the event the
 * caller supplied, so callers should wait on that event before calling GetNext. The worker fills
 * the queue and GetNext drains it.
 */
using System.Collections;
using System.Threading;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
	internal class CollectionInProcess
	{
		public enum CollectionState
		{
            NotReady,
			Ready
		};

		private CacheCollectionInfo _col;
		private CacheDocumentInfo _doc;
		private Queue _documents;
		private DocumentInProcess _current;
		private int _total;
		private int _remaining;
        private AutoResetEvent _evt;
		private CollectionState _state;

		public CollectionInProcess(CacheDocumentInfo doc)
		{
			_col = null;
			_doc = doc;
			_documents = new Queue();
			_current = null;
			// The counts are fixed at 1 whether or not the document below is queued.
			_total = 1;
			_remaining = 1;
			_evt = null;
			_state = CollectionState.Ready;
			// Unchanged documents and excluded documents are not queued.
			if(doc.State != DocumentState.Unchanged && doc._excluded == false)
			{
				DocumentInProcess dip = new DocumentInProcess(doc);
				_documents.Enqueue(dip);
			}
		}
		public void GatherCollectionDocumentsProcessor()
		{
			RemoteDataCache.cache.UpdateCollection(_col.collection_id, _col.originator_id,
                _col.originator_name, _col.last_indexed_date, true);        // compared to not-stale documents to check for deleted one.  Lid is only used if the collection has been deleted from server
            Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Request r = Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.CommonObjects.Collection.Builder.Create_GetIndexedDocuments(_col.collection_id);
            BriefToolsII.CiteRecognition.Indexing.CommonObjects.Collection.Processor.AddRequest(r);
            // Blocks this worker thread until the processor signals that the request has
            // completed.
            r.Event.WaitOne();	// remote refreshes when all the documents are refreshed.
			CacheDocumentInfo[] cds = RemoteDataCache.cache.GetDocuments(_col.collection_id);
			foreach(CacheDocumentInfo dm in cds)
			{
				if(dm.State != DocumentState.Unchanged && dm._excluded == false)
				{
					DocumentInProcess dip = new DocumentInProcess(dm);
					_documents.Enqueue(dip);
					_total ++;
				}
			}

			_state = CollectionInProcess.CollectionState.Ready;
			// Nothing has been dequeued yet, so the remaining count starts equal to the total.
			_remaining = _total;
            // _evt is the event given to the collection constructor. This method runs only on the
            // thread that constructor starts.
            _evt.Set();
		}
		public CollectionState State
		{
			get
			{
				return _state;
			}
		}
		public CollectionInProcess(CacheCollectionInfo collection, AutoResetEvent evt)
		{
			_col = collection;
			_documents = new Queue();
			_current = null;
			_total = 0;
			_doc = null;
			_evt = evt;
			
			_state = CollectionState.NotReady;

            Thread thread = new Thread(new ThreadStart(GatherCollectionDocumentsProcessor));
            thread.Start();
		}
		/// <summary>
		/// Returns null once the queue is empty, and decrements the remaining count only when
		/// something is dequeued. With 3 queued, three calls bring it to 0, and a fourth call
		/// returns null and leaves it at 0.
		/// </summary>
		public DocumentInProcess GetNext()
		{
			if(_documents.Count > 0)
			{
				_current = (DocumentInProcess)_documents.Dequeue();
				_remaining--;
			}
			else
			{
				_current = null;
			}
            return _current;
		}
		public DocumentInProcess Current
		{
			get
			{
				return _current;
			}
		}
		public int TotalDocs
		{
			get
			{
				return _total;
			}
		}
		public int RemaingDocs
		{
			get
			{
				return _remaining;
			}
		}
		public string CollectionName
		{
			get
			{
				// In the single-document case, the collection is looked up in the cache by the
				// document's collection id.
				if(_col == null)
				{
					CacheCollectionInfo cci = RemoteDataCache.cache.GetCollectionInfo(_doc.collection_id);
					return cci.name;
				}
				return _col.name;
			}
		}
		public string CollectionOwnerName
		{
			get
			{
				if(_col == null)
				{
					CacheCollectionInfo cci = RemoteDataCache.cache.GetCollectionInfo(_doc.collection_id);
					return cci.originator_name;
				}
				return _col.originator_name;
			}
		}

		/// <summary>
		/// Sums the sizes of the documents still queued. Current is not counted once it has been
		/// dequeued.
		/// </summary>
		public long RemainingDocumetsSize
		{
			get
			{
				long size = 0;
				foreach(DocumentInProcess dip in _documents)
				{
                    size += dip.Size;
				}
				return size;
			}
		}
	}
}
