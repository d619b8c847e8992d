/*
 * Runs a single background indexer that works through a queue of document collections one document
 * at a time, on its own below-normal-priority thread. Callers get the one shared instance through
 * Processor and add work with IndexACollection or IndexADocument. The worker sleeps on an
 * auto-reset event; when woken it drains the queue through ProcessDocuments, taking each document
 * under the static mutex and indexing it outside the lock. The status properties read the head of
 * the queue under the same mutex, so they report on whichever collection is being indexed.
 * KillProcThread sets the stop flag, empties the queue and wakes the worker so its loop can end.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    /// <summary>
    /// Construction is private; the instance is made only by the Processor getter, which also
    /// starts the worker thread.
    /// </summary>
    internal class IndexProcessor
    {

        /// <summary>
        /// The shared instance, created once and never reset, even by Dispose.
        /// </summary>
        static IndexProcessor _proc = null;
        Thread _index_thread = null;
        /// <summary>
        /// Holds CollectionInProcess items in arrival order; every read or write of it happens
        /// while _mtx is held.
        /// </summary>
        Queue _collections = null;
        /// <summary>
        /// Auto-reset, so each Set lets exactly one WaitOne through before the event closes again.
        /// </summary>
        AutoResetEvent _evt = null;
        /// <summary>
        /// Cached result of TotalFirmDocs, reused only while the queue is non-empty.
        /// </summary>
        int _total_firm_docs = 0;
        bool _shouldKillThread = false;

        /// <summary>
        /// A single static lock guards the queue, the stop flag and singleton creation. A Mutex can
        /// be re-entered by the thread that owns it, which KillProcThread relies on when it calls
        /// Kill.
        /// </summary>
        protected static readonly Mutex _mtx = new Mutex();
        private IndexProcessor()
        {
            _total_firm_docs = 0;
            _collections = new Queue();
            _evt = new AutoResetEvent(false);
            _shouldKillThread = false;
            _index_thread = new Thread(new ThreadStart(IndexProc));
            _index_thread.Priority = ThreadPriority.BelowNormal;
            // The thread starts while Processor still holds _mtx, so its first read of Processor
            // blocks until _proc has been assigned.
            _index_thread.Start();
        }
        ~IndexProcessor()
        {
        }

        static void IndexProc()
        {
            // If the singleton is not yet set, the else branch keeps reading Processor until it
            // is.
            IndexProcessor _p = Processor;
            while (true)
            {
                if (_p != null)
                {
                    _p._evt.WaitOne();
                    // The stop flag is read under the lock because KillProcThread writes it under
                    // the same lock.
                    _mtx.WaitOne();
                    if (_p.ShouldKillThread)
                    {
                        _mtx.ReleaseMutex();
                        break;
                    }
                    _mtx.ReleaseMutex();
                    // Runs on the worker thread and returns once the queue is empty, after which
                    // the loop waits for the next signal.
                    IndexProcessor.ProcessDocuments(_p, false);// this is in this thread.
                }
                else
                {
                    _p = Processor;
                }
            }
        }

        /// <summary>
        /// The signature matches WaitOrTimerCallback; state must be the IndexProcessor, and
        /// timedOut is not read.
        /// </summary>
        public static void ProcessDocuments(Object state, bool timedOut)
        {
            IndexProcessor _proc1 = (IndexProcessor)state;
            // pull a document out of a collection into items and process it.
            while (true)
            {
                DocumentInProcess _document = null;
                _mtx.WaitOne();
                if (_proc1._collections.Count > 0)
                {
                    CollectionInProcess _collection = (CollectionInProcess)_proc1._collections.Peek();
                    // When the head collection is not Ready, nothing is taken, and the loop checks
                    // the head again on its next pass.
                    if (_collection.State == CollectionInProcess.CollectionState.Ready)
                    {
                        // only process if we are not paused right now.
                        _document = _collection.GetNext();
                        // A null from GetNext means the head collection has no more documents, so
                        // it is removed and the next collection becomes the head.
                        if (_document == null)
                        {
                            _proc1._collections.Dequeue();
                        }
                    }
                }
                else
                {
                    _mtx.ReleaseMutex();
                    return;
                }
                // The lock is released before IndexThis, so the status properties and new enqueues
                // are not blocked while a document is indexed.
                _mtx.ReleaseMutex();
                if (_document != null)
                    _document.IndexThis();
            }

        }
        public static IndexProcessor Processor
        {
            get
            {
                _mtx.WaitOne();
                if (_proc == null)
                {
                    _proc = new IndexProcessor();
                }
                _mtx.ReleaseMutex();
                return _proc;
            }
        }
        // check to see if this collection isn't already in the queue.
        public bool IndexACollection(CacheCollectionInfo collection)
        {
            _mtx.WaitOne();
            // Duplicates are found by collection name, and a match counts as success without
            // queuing anything. The method returns true on every path.
            foreach (CollectionInProcess _i in _collections)
            {
                if (_i.CollectionName == collection.name)
                {
                    _mtx.ReleaseMutex();
                    return true;
                }
            }
            // The event is passed to the collection rather than set here, so this call does not
            // wake the worker itself.
            CollectionInProcess _cip = new CollectionInProcess(collection, this._evt);
            this._collections.Enqueue(_cip);

            _mtx.ReleaseMutex();
            return true;
        }

        public bool IndexADocument(CacheDocumentInfo document)
        {
            _mtx.WaitOne();
            // Single documents are wrapped as their own collection and are not checked for
            // duplicates.
            CollectionInProcess _cip = new CollectionInProcess(document);
            this._collections.Enqueue(_cip);
            _mtx.ReleaseMutex();
            // Set after the lock is released, so the woken worker can take the lock at once.
            _evt.Set();
            return true;
        }
        internal void KillProcThread()
        {
            _mtx.WaitOne();
            _shouldKillThread = true;
            // Kill takes _mtx again on the same thread and releases it once, which leaves this
            // method's own hold in place.
            this.Kill();
            _mtx.ReleaseMutex();
            // Wakes the worker so it sees the flag. If the worker is busy indexing, the event
            // stays signaled, and its next WaitOne returns at once and exits the loop.
            _evt.Set();
        }
        internal void Kill()
        {
            _mtx.WaitOne();
            // Dequeued items are dropped. A document already handed to IndexThis still finishes,
            // because that call runs outside the lock.
            while (_collections.Count > 0)
            {
                CollectionInProcess _cip = (CollectionInProcess)_collections.Dequeue();
            }
            _mtx.ReleaseMutex();
        }

        // DocumentsTotalSize returns the number of bytes of the
        // remaining documents in the current collection.
        public long DocumentsTotalSize
        {
            // An exception is written to the console, and the total gathered so far is returned.
            get
            {
                long ret_val = 0;
                _mtx.WaitOne();
                try
                {
                    if (_collections.Count > 0)
                    {
                        CollectionInProcess _cip = (CollectionInProcess)_collections.Peek();
                        ret_val += _cip.RemainingDocumetsSize;
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
                return ret_val;
            }
        }

        public int CurrentCollectionTotalDocs
        {
            get
            {
                int ret_val = 0;
                _mtx.WaitOne();
                try
                {
                    if (_collections.Count > 0)
                    {
                        CollectionInProcess _cip = (CollectionInProcess)_collections.Peek();
                        ret_val = _cip.TotalDocs;
                    }
                }
                catch (Exception e)
                {
                    System.Console.WriteLine(e.Message);
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
                return ret_val;
            }
        }

        public int TotalFirmDocs
        {
            get
            {
                int ret_val = 0;
                _mtx.WaitOne();
                try
                {
                    // the cache can clean up when the queue is empty.
                    if (_collections.Count > 0 && _total_firm_docs > 0)
                    {
                        // Returning inside try still runs finally, so the mutex is released.
                        return _total_firm_docs;
                    }
                    CacheCollectionInfo[] collections = RemoteDataCache.cache.GetCollections();
                    foreach (CacheCollectionInfo _i in collections)
                    {
                        CacheDocumentInfo[] docs = RemoteDataCache.cache.GetDocuments(_i.collection_id);
                        foreach (CacheDocumentInfo _doc in docs)
                        {
                            // Only Unchanged and Changed documents count. For example, collections
                            // holding {Unchanged, Changed, other} and {Unchanged} give 3.
                            if (_doc.State == DocumentState.Unchanged || _doc.State == DocumentState.Changed)
                                ret_val += 1;
                        }
                    }
                    // Not reached if the scan throws, so a failed scan returns a partial count and
                    // leaves the cache as it was.
                    _total_firm_docs = ret_val;
                }
                catch (Exception e)
                {
                    System.Console.Write(e.Message);
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
                return ret_val;
            }
        }

        public int CurrentCollectionCompletedDocs
        {
            get
            {
                int ret_val = 0;
                _mtx.WaitOne();
                try
                {
                    if (_collections.Count > 0)
                    {
                        CollectionInProcess _cip = (CollectionInProcess)_collections.Peek();
                        // Completed is total minus remaining. For example, 10 total with 4
                        // remaining gives 6.
                        ret_val = _cip.TotalDocs - _cip.RemaingDocs;
                    }
                }
                catch (Exception e)
                {
                    System.Console.Write(e.Message);
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
                return ret_val;
            }
        }
        public string CurrentCollectionName
        {
            get
            {
                // Stays empty when nothing is queued.
                string ret_val = "";
                _mtx.WaitOne();
                try
                {
                    if (_collections.Count > 0)
                    {
                        CollectionInProcess _cip = (CollectionInProcess)_collections.Peek();
                        ret_val = _cip.CollectionName;
                    }
                }
                catch (Exception e)
                {
                    System.Console.Write(e.Message);
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
                return ret_val;
            }
        }
        public string CurrentCollectionOwner
        {
            get
            {
                // Stays empty when nothing is queued.
                string ret_val = "";
                _mtx.WaitOne();
                try
                {
                    if (_collections.Count > 0)
                    {
                        CollectionInProcess _cip = (CollectionInProcess)_collections.Peek();
                        ret_val = _cip.CollectionOwnerName;
                    }
                }
                catch (Exception e)
                {
                    System.Console.Write(e.Message);
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
                return ret_val;
            }
        }
        public int DocumentsRemaining
        {
            get
            {
                int ret_val = 0;
                _mtx.WaitOne();
                try
                {
                    // Unlike the head-only properties, this adds up the remaining documents of
                    // every queued collection.
                    foreach (CollectionInProcess _cip in _collections)
                    {
                        ret_val += _cip.RemaingDocs;
                    }
                }
                catch (Exception e)
                {
                    System.Console.Write(e.Message);
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
                return ret_val;
            }
        }

        public string Status
        {
            get
            {
                _mtx.WaitOne();
                // Reports Indexing whenever anything is queued, even if the head collection is not
                // Ready.
                if (_collections.Count > 0)
                {
                    _mtx.ReleaseMutex();
                    return "Indexing";
                }
                _mtx.ReleaseMutex();
                return "Ready";
            }
        }

        public string CurrentDocumentName
        {
            get
            {
                // Stays null when the queue is empty or the head has no current document.
                string ret_val = null;
                _mtx.WaitOne();
                try
                {
                    if (_collections.Count > 0)
                    {
                        CollectionInProcess _cip = (CollectionInProcess)_collections.Peek();
                        DocumentInProcess cdip = _cip.Current;
                        if (cdip != null)
                        {
                            ret_val = cdip.Name;
                        }
                    }
                }
                catch (Exception e)
                {
                    System.Console.Write(e.Message);
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
                return ret_val;
            }
        }

        public string[] CollectionsInProcess
        {
            get
            {
                _mtx.WaitOne();
                // The array is sized while the lock is held, so it matches the queue being
                // enumerated. It lists names head first, and slots stay null if the loop throws.
                String[] ret_val = new String[_collections.Count];
                int i = 0;
                try
                {
                    foreach (CollectionInProcess _cip in _collections)
                    {
                        ret_val[i++] = (string)_cip.CollectionName.Clone();
                    }
                }
                catch (Exception e)
                {
                    System.Console.Write(e.Message);
                }
                finally
                {
                    _mtx.ReleaseMutex();
                }
                return ret_val;
            }
        }

        public bool ShouldKillThread
        {
            // Read without the mutex, unlike the worker's check of it.
            get { return _shouldKillThread; }
        }
        public void Dispose()
        {
            // Ends the worker by aborting it, without setting the stop flag or clearing the queue.
            _index_thread.Abort();
        }
    }
}
