/*
 * Indexes, re-indexes, deletes or restores one document of a collection through the remote
 * service, then mirrors the outcome into the shared RemoteDataCache. The constructor resolves the
 * document's path from the cached collection location and picks a single action from the
 * document's state and the two exclude flags. Start runs that action, disposes the cite finder and
 * calls Finish. For included documents, citations are first gathered from the transformed file
 * text. Add and update send those citations and an error code to the proxy, then replace the cache
 * entry with the returned info and put it in Results. Restore instead re-creates the cached entry
 * under a fresh id in the New state.
 */
using System;
using System.Collections;
using System.Threading;
using System.IO;
using System.Text.RegularExpressions;

using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Requests
{
    public class IndexDocumentRequest : Request
    {
        /// <summary>
        /// The operation Start will perform. None touches the server never and the cache only when
        /// the document is excluded.
        /// </summary>
        private enum Action { Update, Delete, Add, Restore, None };

        AutoResetEvent ev;
        private BriefToolsLog _logger = new BriefToolsLog();

        private string _cid;
        private string _did;
        /// <summary>
        /// Full path on disk from DetermineFileName, or empty when the collection isn't cached or
        /// nothing exists at that path.
        /// </summary>
        string _filename;
        private DocumentState _state;
        private string _docname;
        private bool _exclude;
        private CiteIdentifier _cite_finder;
        private Action _action;
        ArrayList _results;
        private string _author;
        /// <summary>
        /// Stays 0 unless transforming the text or finding cites throws, in which case it becomes
        /// -99. It is sent to the server on add and update.
        /// </summary>
        int _error_code;

        public IndexDocumentRequest(string collection_id, string document_id, string name, DocumentState state, bool exclude, bool excluding_parent, string authorname)
        {
            ev = new AutoResetEvent(false);
            _state = state;
            _cid = collection_id;
            _did = document_id;
            _docname = name;
            // The path is resolved once, at construction, so later steps use whatever existed on
            // disk at that moment.
            _filename = DetermineFileName(_cid, _docname);
            _exclude = exclude;
            _cite_finder = null;
            _action = Action.None;
            _results = new ArrayList();
            _error_code = 0;
            _author = authorname;

            // Excluded documents never get citations gathered. Removed ones need nothing. With
            // excluding_parent set, already known documents are deleted and New ones get None.
            // Otherwise known documents are updated and New ones added, so the server receives the
            // exclude flag with a null citation list.
            if (_exclude)
            {
                switch (_state)
                {
                    case DocumentState.Removed: return;
                    case DocumentState.Error:
                    case DocumentState.Deleted:
                    case DocumentState.Changed:
                    case DocumentState.Unchanged: _action = (excluding_parent ? Action.Delete : Action.Update); return;
                    case DocumentState.New: _action = (excluding_parent ? Action.None : Action.Add); return;
                    default: return;
                }
            }

            // Included documents: Unchanged keeps None, so Start does nothing for them.
            switch (_state)
            {
                case DocumentState.Deleted: _action = Action.Delete; break;
                case DocumentState.Error:
                case DocumentState.Changed:
                    // An id longer than 33 characters is re-added rather than updated. For
                    // example, the 36-character ids that Guid.NewGuid().ToString() produces in
                    // RestoreDocument and the directory scan take the Add path.
                    if (_did.Length > 33) _action = Action.Add;
                    else _action = Action.Update;
                    break;
                case DocumentState.Removed: _action = Action.Restore; break;
                case DocumentState.New: _action = Action.Add; break;
                case DocumentState.Unchanged: break;
            }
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
            get { return _did; }
        }

        /// <summary>
        /// The cite finder is disposed only after AddDocument or UpdateDocument has read its
        /// citations. It is null when no citations were gathered.
        /// </summary>
        public override void Start()
        {
            switch (_action)
            {
                case Action.Add:
                    if (!_exclude)
                        GetCites();
                    AddDocument();
                    break;
                case Action.Delete:
                    DeleteDocument();
                    break;
                case Action.Update:
                    if (!_exclude)
                        GetCites();
                    UpdateDocument();
                    break;
                case Action.Restore:
                    RestoreDocument();
                    break;
                // Reached, for example, by a New document excluded with excluding_parent: it was
                // never on the server, so only its cache entry is dropped.
                case Action.None: if (_exclude) UpdateCacheForDeleteOnly(); break;
            }
            if (_cite_finder != null)
                _cite_finder.Dispose();
            Finish();
        }

        public override ArrayList Results
        {
            get { return _results; }
        }
        /// <summary>
        /// Builds a finder using the parenthesis and pro-forma settings from Config and feeds it
        /// the normalized file text. Failures do not propagate. A transform failure searches empty
        /// text, and a find failure keeps whatever the finder holds. Both set _error_code to -99.
        /// </summary>
        private void GetCites()
        {
            Config config = new Config();
            bool useParen = config.IdentifyCitationsWithinParentheses;
            bool useProForma = config.IdentifyProFormaCitations;
            
            _cite_finder = new CiteIdentifier(true, useProForma, useParen);
            string normalized_text = null;
            try
            {
                normalized_text = DocumentTransform.Transform(_filename);
            }
            catch (Exception)
            {
                normalized_text = "";
                _error_code = -99;
            }
            try
            {
                _cite_finder.FindCites(normalized_text, null);
            }
            catch (Exception)
            {
                _error_code = -99;
            }
        }

        /// <summary>
        /// Replaces everything up to and including the first C$ with C:. For example,
        /// \\host\C$\Briefs becomes C:\Briefs. Paths without C$ come back unchanged.
        /// </summary>
        private static string MapDirectoryName(string dirname)
        {
            // map an administrative share path to its local drive equivalent.
            Regex r = new Regex(@".*?C\$(?'remain'.*)");
            Match m = r.Match(dirname);
            if (m.Success)
            {
                return "C:" + m.Groups["remain"].Value;
            }
            return dirname;
        }

        /// <summary>
        /// Joins the mapped collection directory and the document name with a backslash. The name
        /// can carry subfolders, since names are relative to the collection root. Returns empty
        /// when the collection isn't cached or neither a file nor a directory exists there.
        /// </summary>
        private static string DetermineFileName(string cid, string doc_name)
        {
            string fullname;
            //
            // get document location via collection id
            //
            CacheCollectionInfo info = RemoteDataCache.cache.GetCollectionInfo(cid);
            if (info == null)
            {
                return "";
            }
            fullname = MapDirectoryName(info.name) + "\\" + doc_name;
            if (File.Exists(fullname) || System.IO.Directory.Exists(fullname))
            {
                return fullname;
            }
            return "";
        }

        /// <summary>
        /// A directory keeps size 0 and takes its timestamps from DirectoryInfo; a file supplies
        /// its length. The server copy is deleted before the update call. A service exception
        /// becomes a local info record carrying the error message, so the cache still receives an
        /// entry.
        /// </summary>
        private void UpdateDocument()
        {
            FileInfo fi = new FileInfo(_filename);
            FileSystemInfo fsi = fi;
            long size = 0;
            if (System.IO.Directory.Exists(_filename))
                fsi = new DirectoryInfo(_filename);
            else
                size = fi.Length;
        
            DeleteDocument();

            CacheDocumentInfo ci = null;
            try
            {
                ci = (CacheDocumentInfo)_proxy.UpdateDocument(_docname, _cid, _did, fsi.LastWriteTime, fsi.CreationTime, size, _exclude, _author, _cite_finder != null ? _cite_finder.GetCitations() : null, _config.AdminToolPassword, _error_code);
            }
            catch (CiteRecognitionException ex)

            {
                ci = new CacheDocumentInfo(_did, _cid, 0, _docname, _author, fsi.LastWriteTime, fsi.CreationTime, (int)size, DateTime.MinValue, false, _exclude, ex.DetailMessage);
            }
            // Drops the old entry whether or not the delete above succeeded, so the entry added
            // below replaces it.
            RemoteDataCache.cache.RemoveDocument(_did);
           
            // State is Unchanged by default and Error when the service returned error text. It is
            // Removed for excluded documents, which wins over Error because that check comes last.
            DocumentState state = DocumentState.Unchanged;
            if (ci.error_info != null && ci.error_info.Length > 0)
            {
                state = DocumentState.Error;
            }
            if (_exclude)
            {
                state = DocumentState.Removed;
            }

            RemoteDataCache.cache.AddDocument(ci.document_id, ci.collection_id, ci.name, state, ci.author, ci.modified_date, ci.created_date, ci.size, ci.last_indexed_date, _exclude, ci.error_info);

            _results.Add(ci);
        }

        /// <summary>
        /// A CiteRecognitionException whose Code is 0 or less still counts as deleted and drops the
        /// cache entry. A positive code leaves the cache as it was. Other exceptions propagate.
        /// </summary>
        private void DeleteDocument()
        {
            bool ok = false;
            try
            {
                ok = _proxy.DeleteDocument(_did, _config.AdminToolPassword);
            }
            catch (CiteRecognitionException ex)
            {
                if (ex.Code <= 0)
                    ok = true;
            }

            if (ok)
            {
                RemoteDataCache.cache.RemoveDocument(_did);
            }
        }

        /// <summary>
        /// The document must already be in the cache, since its entry is read back and used
        /// directly. The server delete's outcome is ignored. The re-created entry has a new id, the
        /// last-indexed date reset to MinValue, no exclusion and no error text, and it goes into
        /// Results.
        /// </summary>
        private void RestoreDocument()
        {
            // delete document on the server if we can.
            _proxy.DeleteDocument(_did, _config.AdminToolPassword);

            // get local cache information for this document
            CacheDocumentInfo cd = RemoteDataCache.cache.GetDocumentInfo(_did);

            // remove it from local cache
            RemoteDataCache.cache.RemoveDocument(_did);

            // create new document_id
            string did = System.Guid.NewGuid().ToString();
            RemoteDataCache.cache.AddDocument(did, cd.collection_id, cd.name, DocumentState.New, cd.author, cd.modified_date, cd.created_date, cd.size, DateTime.MinValue, false, "");

            cd = RemoteDataCache.cache.GetDocumentInfo(did);
            _results.Add(cd);
        }

        /// <summary>
        /// Only the local entry is removed; the server is not contacted.
        /// </summary>
        private void UpdateCacheForDeleteOnly()
        {
            RemoteDataCache.cache.RemoveDocument(_did);
        }
        /// <summary>
        /// Timestamps default to now and size to 0. A name ending in a backslash is read as a
        /// directory with size 0; anything else as a file. Service exceptions become a local error
        /// record. Any other failure, such as a missing file making FileInfo.Length throw, is
        /// logged and rethrown wrapped in CiteRecognitionException.
        /// </summary>
        private void AddDocument()
        {
            DateTime lwt = DateTime.Now;
            DateTime ct = DateTime.Now;
            long size = 0;

            CacheDocumentInfo ci = null;

            try
            {
                if (!_filename.EndsWith("\\"))
                {
                    FileInfo fi = new FileInfo(_filename);
                    lwt = fi.LastWriteTime;
                    ct = fi.CreationTime;
                    size = fi.Length;
                }
                else
                {
                    DirectoryInfo _diInfo = new DirectoryInfo(_filename);
                    size = 0;
                    lwt = _diInfo.LastWriteTime;
                    ct = _diInfo.CreationTime;
                }
                ci = (CacheDocumentInfo)_proxy.AddDocument(_docname, _cid, lwt, ct, size, _exclude, _author, _cite_finder != null ? _cite_finder.GetCitations() : null ,_config.AdminToolPassword, _error_code);
            }
            catch (CiteRecognitionException ex)
            {
                ci = new CacheDocumentInfo(_did, _cid, 0, _docname, _author, lwt, ct, (int)size, DateTime.MinValue, false, _exclude, ex.DetailMessage);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex.Message);
                _logger.LogError(ex.StackTrace);
                throw new CiteRecognitionException(ex);
            }

            // Removes the entry under the caller's id. The replacement uses the id in the returned
            // info, which comes from the service and equals _did only in the error record.
            RemoteDataCache.cache.RemoveDocument(_did);
            DocumentState state = DocumentState.Unchanged;
            if (ci.error_info != null && ci.error_info.Length > 0)
            {
                state = DocumentState.Error;
            }
            if (_exclude)
            {
                state = DocumentState.Removed;
            }
            RemoteDataCache.cache.AddDocument(ci.document_id, ci.collection_id, ci.name, state, ci.author, ci.modified_date, ci.created_date, ci.size, ci.last_indexed_date, _exclude, ci.error_info);


            _results.Add(ci);
        }
    }
}
