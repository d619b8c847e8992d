/*
 * Returns the cached documents of one collection, first rebuilding them from the service and the
 * file system when the collection is marked stale. The rebuild indexes the server's documents by
 * relative name and clears the collection's cache entries. It then walks the collection folder
 * recursively. Files with a configured extension are re-added with a state derived from error
 * text, last write time and exclusion, unknown files are added as New, and every matched name is
 * struck from the index. Names still left in the index were not found on disk and are re-added as
 * Deleted before the collection record is refreshed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Threading;
using System.IO;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests
{
    public class IndexedDocumentsRequest : Request
    {
        AutoResetEvent ev;
        ArrayList results;
        string cid;

        public IndexedDocumentsRequest(string CollectionID)
        {
            ev = new AutoResetEvent(false);
            cid = CollectionID;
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
            get { return cid; }
        }

        public override ArrayList Results
        {
            get { return results; }
        }
        
        /// <summary>
        /// Throws when the collection isn't in the cache. Otherwise Results holds the documents
        /// either as cached or as rebuilt.
        /// </summary>
        public override void Start()
        {
            CacheDocumentInfo[] docs;
            CacheCollectionInfo col_info = RemoteDataCache.cache.GetCollectionInfo(cid);

            if (col_info == null)
            {
                throw new CiteRecognitionException("Collection information missing.");
            }
            if (col_info.stale)
            {
                docs = UpdateCache(col_info);
            }
            else
            {
                docs = RemoteDataCache.cache.GetDocuments(cid);
            }
            results = new ArrayList(docs);
            Finish();
        }

        private CacheDocumentInfo[] UpdateCache(CacheCollectionInfo info)
        {
            Array a = _proxy.GetDocuments(cid, _config.AdminToolPassword);
            // Keyed by relative document name. A duplicate name makes Hashtable.Add throw, which
            // is swallowed, so the first entry for a name wins.
            Hashtable ht = new Hashtable();
            // first add all returned documents to the cache (keep hash table for determining deletes)
            foreach (CacheDocumentInfo cdi in a)
            {
                try
                {
                    ht.Add(cdi.name, cdi);
                }
                catch
                {
                }
            }

            // get identified documents from the cache
            CacheDocumentInfo[] docs = RemoteDataCache.cache.GetDocuments(cid);

            // Deal with cache changes due to deletes
            foreach (CacheDocumentInfo cdi in docs)
            {
                // Every cached entry of the collection goes away. Entries return below only for
                // names found on disk, or as Deleted leftovers.
                RemoteDataCache.cache.RemoveDocument(cdi.document_id);
            }

            // format directory path that will be used for remote access
            string valid_dir = FolderValidator.GetValidFolder(info.name);

            //
            //  update cache for new files as indicated by file system only
            //
            if (valid_dir != "")
            {
                // Reached only when the folder validates; otherwise every server document ends up
                // Deleted.
                DirectoryInfo di = new DirectoryInfo(valid_dir);
                UpdateDirectoryCache(di, ht, info.name, "", false);
            }

            // Deal with deleted files as reported by file system
            foreach (CacheDocumentInfo cdi in ht.Values)
            {
                // Whatever the walk didn't strike from the index keeps its server data but gets
                // the Deleted state.
                RemoteDataCache.cache.AddDocument(cdi.document_id, cdi.collection_id, cdi.name, DocumentState.Deleted, cdi.author, cdi.modified_date, cdi.created_date, cdi.size, cdi.last_indexed_date, cdi._excluded, cdi.error_info);
            }

            RemoteDataCache.cache.UpdateCollection(info.collection_id, info.originator_id, info.originator_name, info.last_indexed_date, false);
            docs = RemoteDataCache.cache.GetDocuments(info.collection_id);
            return docs;
        }

        /// <summary>
        /// dir_base is di's path relative to the collection root with a trailing backslash, empty
        /// at the root, so keys look like sub\file.ext. When a subdirectory itself matches a server
        /// entry, that entry is re-added as is and dontAddSubDir is set. Files below it, at any
        /// depth, are then struck from the index without being added to the cache.
        /// </summary>
        private void UpdateDirectoryCache(DirectoryInfo di, Hashtable idx, string col_root, string dir_base, bool dontadd)
        {
            bool retval;
            bool dontAddSubDir = dontadd;

            if (dir_base != "")
            {
                CacheDocumentInfo cdi = (CacheDocumentInfo)idx[dir_base];
                if (cdi != null)
                {
                    RemoteDataCache.cache.AddDocument(cdi.document_id, cdi.collection_id, cdi.name, cdi.State, cdi.author, cdi.modified_date, cdi.created_date, cdi.size, cdi.last_indexed_date, cdi._excluded, cdi.error_info);
                    idx.Remove(dir_base); // mark directory resource as added
                    dontAddSubDir = true;
                }
            }
            // This check runs after the directory's own entry is handled. An invalid folder
            // therefore keeps that entry, but its contents stay in the index and become Deleted.
            if (!FolderValidator.IsValidFolder(di.FullName))
            {
                return;
            }
            foreach (FileInfo fi in di.GetFiles())
            {
                retval = false;

                // Extensions compare case-insensitively, so .DOC matches .doc. Names starting with
                // ~ are skipped below.
                foreach (string ext in CommonObjects.Collection.Configuration.ValidExtensions)
                {
                    if (ext.ToLower() == Path.GetExtension(fi.Name).ToLower())
                    {
                        retval = true;
                    }
                }

                if (retval && !fi.Name.StartsWith("~"))
                {
                    string name = string.Format("{0}{1}", dir_base, fi.Name);
                    CacheDocumentInfo cdi = (CacheDocumentInfo)idx[name];
                    if (cdi == null) // couldn't find it in the cache
                    {
                        // A file unknown to the server gets a fresh Guid, an empty author and the
                        // New state.
                        if (!dontAddSubDir)
                            RemoteDataCache.cache.AddDocument(System.Guid.NewGuid().ToString(), cid, name, DocumentState.New, "", fi.LastWriteTime, fi.CreationTime, (int)fi.Length, DateTime.MinValue, false, "");
                    }
                    else // found it, so update information
                    {
                        DocumentState state = DocumentState.Unchanged;
                        // Converting to text and back drops fractions of a second. For example, a
                        // write at 10:00:05.8 parses as 10:00:05 and is not newer than an indexing
                        // time of 10:00:05.3.
                        String fiLastWriteTime = fi.LastWriteTime.ToString();

                        if (cdi.error_info != null && cdi.error_info.Length > 0)
                        {
                            state = DocumentState.Error;
                        }

                        if (cdi.last_indexed_date < DateTime.Parse(fiLastWriteTime))
                        {
                            // Changed overrides Error; Removed, checked last, overrides both.
                            state = DocumentState.Changed;
                        }

                        if (cdi._excluded)
                        {
                            state = DocumentState.Removed;
                        }

                        if (!dontAddSubDir)
                            RemoteDataCache.cache.AddDocument(cdi.document_id, cdi.collection_id, cdi.name, state, cdi.author, cdi.modified_date, cdi.created_date, cdi.size, cdi.last_indexed_date, cdi._excluded, cdi.error_info);

                        // Struck from the index even when dontAddSubDir prevented re-adding, so it
                        // never becomes Deleted.
                        idx.Remove(name);
                    }
                }
            }

            foreach (DirectoryInfo xdi in di.GetDirectories("*")) // get recursive here
            {
                // Each subfolder extends the relative base, so a file in A\B is looked up as
                // A\B\file.ext.
                UpdateDirectoryCache(xdi, idx, col_root, string.Format("{0}{1}\\", dir_base, xdi.Name), dontAddSubDir);
            }
        }
    }
}
