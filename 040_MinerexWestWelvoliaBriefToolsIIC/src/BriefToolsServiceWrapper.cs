/*
 * Turns asynchronous request processing into blocking calls for managing index collections,
 * documents and citation lookups. Most methods build a Request with
 * CommonObjects.Collection.Builder, queue it on CommonObjects.Collection.Processor, and block on
 * its Event. Where the method checks, it rethrows ExceptionToPropagate before reading Results.
 * Reads of collection and document records come from the shared RemoteDataCache.cache; indexing,
 * killing and progress state go to the shared IndexProcessor.Processor singleton. Cached records
 * are copied into APSerializableIndexDocument or APSerializableIndexCollection objects, and
 * collections are wrapped in IndexCollectionWrapper instances bound to this wrapper.
 */
using System;
using System.Collections;
using System.IO;
using System.Xml;
using System.Threading;
using Minerex.West.Welvolia.Text.Recognizers;
using Minerex.West.Welvolia.Configuration;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Cites;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Citations;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing;
using Minerex.West.Welvolia.TextRecognizers;
using System.Collections.Generic;
using Minerex.West.BriefToolsII.ServiceIntegration;
using Minerex.West.Welvolia.BriefToolsII.Utilities.Common;
using CitationRecognizer;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.CitationIndexer;
using Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Utils;
using Text.Recognizers.CitationRecognition.CiteFinder;
using Minerex.West.Welvolia.Integration;
using Minerex.West.Welvolia.Text.Recognizers.CitationRecognition.CiteFinder;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition 
{
	public class BriefToolsServiceWrapper 
  {
		public BriefToolsServiceWrapper() 
    {
		}

		/// <summary>
		/// Registers a folder as a new index collection. The path is resolved to UNC form and
		/// checked against every existing index directory. It is refused if it equals, contains or
		/// lies inside one of them. Only then is the add request queued, and its first result is
		/// wrapped.
		/// </summary>
		public  IIndexCollection AddCollectonToIndex(string collection_name, string notused) 
    {
      BTPath path_utiltiy = new BTPath();
      string valid_path_to_collection = path_utiltiy.GetUNC(collection_name);

      // An empty string from GetUNC aborts before any request is queued.
      if(valid_path_to_collection.Length == 0) 
        throw new Exception("Not a valid Path!!!");

      // Dropping one trailing backslash makes the separator appended in the overlap checks below
      // come out single. For example, \\srv\docs\ becomes \\srv\docs.
      if(valid_path_to_collection.EndsWith("\\")) 
        valid_path_to_collection = valid_path_to_collection.Substring(0, valid_path_to_collection.Length - 1);

      // The lower-cased copy is used only for case-insensitive comparison; the add request below
      // receives the original casing.
      string path = valid_path_to_collection.ToLower();

      Request request = CommonObjects.Collection.Builder.Create_GetIndexDirectories();
      CommonObjects.Collection.Processor.AddRequest(request);

      // WaitOne has no timeout, so this thread blocks until the processor sets the event.
      request.Event.WaitOne();

      if(request.ExceptionToPropagate != null)
        throw request.ExceptionToPropagate;

      // Appending a backslash before StartsWith keeps sibling names apart. Existing \\srv\docs
      // does not block new \\srv\docs2, but it does block new \\srv\docs\cases (third check).
      // Existing \\srv\docs\cases blocks new \\srv\docs (second check).
      foreach(CacheCollectionInfo existing_coll in (ArrayList)request.Results) 
      {
        string existing_path = existing_coll.name.ToLower();
        if(existing_path == path)
          throw new Exception("collection already added!!!");

        if(existing_path.StartsWith(path + "\\")) 
        {
          throw new Exception("You may not add this collection.  There is a collection that is a subset that already exists.");
        }
        if(path.StartsWith(existing_path + "\\")) 
        {
          throw new Exception("You may not add this collection.  It is a subset of an existing collection.");
        }
      }

      Request add_coll_req = CommonObjects.Collection.Builder.Create_AddCollection(valid_path_to_collection);
      CommonObjects.Collection.Processor.AddRequest(add_coll_req);

      add_coll_req.Event.WaitOne();

      if(add_coll_req.ExceptionToPropagate != null)
        throw add_coll_req.ExceptionToPropagate;

      // The first result is taken as the newly stored collection. Its name, id, indexing date and
      // originator are copied, with empty strings for the two text fields and true for the flag.
      CacheCollectionInfo cci = (CacheCollectionInfo)add_coll_req.Results[0];

      APSerializableIndexCollection ic =
          new APSerializableIndexCollection(cci.name,
                                            cci.collection_id,
                                            "",
                                            "",
                                            true,
                                            cci.last_indexed_date,
                                            new IndexCreator(cci.originator_id, cci.originator_name));

      return new IndexCollectionWrapper(ic, this);
    }

		/// <summary>
		/// Builds the document list of one collection from the cache. A GetIndexedDocuments request
		/// is queued and awaited only when the cached collection info has stale set, and that
		/// happens before the cache is read.
		/// </summary>
		public APSerializableIndexDocument[] GetDocuments(string cid) 
    {
      APSerializableIndexDocument[] index_docs;

      CacheCollectionInfo cci = RemoteDataCache.cache.GetCollectionInfo(cid);

      if(cci.stale) 
      {
        Request request = CommonObjects.Collection.Builder.Create_GetIndexedDocuments(cid);

        CommonObjects.Collection.Processor.AddRequest(request);

        request.Event.WaitOne();
      }

      Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.CacheDocumentInfo[] cdis = RemoteDataCache.cache.GetDocuments(cid);

      // The output array has exactly as many slots as the cache returned, filled in cache order.
      index_docs = new APSerializableIndexDocument[cdis.Length];
      int count = 0;
      foreach(Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.CacheDocumentInfo cdi in cdis) 
      {
        // The included flag is the inverse of the cached _excluded field.
        index_docs[count] = new APSerializableIndexDocument(cdi.collection_id,
                                                          cdi.document_id,
                                                          cdi.name,
                                                          cdi.author,
                                                          !cdi._excluded,
                                                          cdi.created_date,
                                                          cdi.modified_date,
                                                          cdi.last_indexed_date,
                                                          cdi.State,
                                                          cdi.size,
                                                          cdi.error_info);
        ++count;
      }

      return index_docs;
    }

		/// <summary>
		/// Looks the collection up in the cache and hands that record to the shared index
		/// processor.
		/// </summary>
		public void IndexACollection(string col_id) 
    {
      Indexing.CacheCollectionInfo cci = RemoteDataCache.cache.GetCollectionInfo(col_id);
      IndexProcessor.Processor.IndexACollection(cci);
		}

    /// <summary>
    /// The document record is found by doc_id alone; col_id takes no part in the lookup.
    /// </summary>
    public void IndexADocument(string col_id, string doc_id) 
    {
      Indexing.CacheDocumentInfo cdi = RemoteDataCache.cache.GetDocumentInfo(doc_id);
      IndexProcessor.Processor.IndexADocument(cdi);
    }

    /// <summary>
    /// Resubmits the cached document through an IndexDocument request with its current state and
    /// author. The first boolean is true and the second false. RestoreADocument sends the same
    /// request with the first boolean false.
    /// </summary>
    public APSerializableIndexDocument RemoveADocument(string doc_id) 
    {
      Indexing.CacheDocumentInfo doc = RemoteDataCache.cache.GetDocumentInfo(doc_id);
      Request request = CommonObjects.Collection.Builder.Create_IndexDocument(doc.collection_id,
                                doc_id,
                                doc.name,
                                doc.State,
                                true,
                                false, 
                                doc.author);

      CommonObjects.Collection.Processor.AddRequest(request);
      request.Event.WaitOne();
      // The updated record from the processor is converted and returned; with no result the caller
      // gets null.
      if(request.Results.Count > 0) 
      {
        Indexing.CacheDocumentInfo doc2 = (Indexing.CacheDocumentInfo)request.Results[0];
        return new APSerializableIndexDocument( doc2.collection_id, 
                                                doc2.document_id, 
                                                doc2.name, 
                                                doc2.author,
                                                !doc2._excluded,
                                                doc2.created_date,
                                                doc2.modified_date,
                                                doc2.last_indexed_date,
                                                doc2.State,
                                                doc2.size,
                                                doc2.error_info);
      }
      else
      {
        return null;
      }
    }

    /// <summary>
    /// Mirror of RemoveADocument, differing only in the first boolean passed to
    /// Create_IndexDocument, which is false here.
    /// </summary>
    public APSerializableIndexDocument RestoreADocument(string doc_id) 
    {
      Indexing.CacheDocumentInfo doc = RemoteDataCache.cache.GetDocumentInfo(doc_id);
      Request request = CommonObjects.Collection.Builder.Create_IndexDocument(doc.collection_id,
                                                                               doc_id,
                                                                               doc.name,
                                                                               doc.State,
                                                                               false,
                                                                               false, 
                                                                               doc.author);

      CommonObjects.Collection.Processor.AddRequest(request);
      request.Event.WaitOne();
      if(request.Results.Count > 0) 
      {
        Indexing.CacheDocumentInfo doc2 = (Indexing.CacheDocumentInfo)request.Results[0];
        return new APSerializableIndexDocument( doc2.collection_id, 
                                                doc2.document_id, 
                                                doc2.name, 
                                                doc2.author,
                                                !doc2._excluded,
                                                doc2.created_date,
                                                doc2.modified_date,
                                                doc2.last_indexed_date,
                                                doc2.State,
                                                doc2.size,
                                                doc2.error_info);
      }
      else
      {
        return null;
      }
    }

		/// <summary>
		/// Queues the removal and waits for it; ExceptionToPropagate is not read here.
		/// </summary>
		public void RemoveACollection(string col_id) 
    {
      Request request = CommonObjects.Collection.Builder.Create_RemoveCollection(col_id);
      CommonObjects.Collection.Processor.AddRequest(request);

      request.Event.WaitOne();
		}

    /// <summary>
    /// Handles a folder within a collection in two phases. First, every cached document under the
    /// folder is sent an IndexDocument request with both booleans true, one at a time, each awaited
    /// before the next. Then one request names the folder itself, with its trailing backslash, an
    /// empty document id, state New and both booleans false. Returns the converted result of that
    /// last request, or null.
    /// </summary>
    public  APSerializableIndexDocument RemoveASubCollection(string base_coll_id, string name) 
    {
      APSerializableIndexDocument doc = null;

      Indexing.CacheDocumentInfo[] cdis = RemoteDataCache.cache.GetDocuments(base_coll_id);

      foreach(Indexing.CacheDocumentInfo cdi in cdis) 
      {
        // Matching on name plus backslash selects only entries inside the folder. With name
        // \\srv\docs\old, \\srv\docs\old\a.doc matches but \\srv\docs\older.doc does not.
        if(cdi.name.StartsWith(name + "\\")) 
        {
          Request request = CommonObjects.Collection.Builder.Create_IndexDocument(base_coll_id,
                            cdi.document_id,
                            cdi.name,
                            cdi.State,
                            true,
                            true, 
                            cdi.author);
          CommonObjects.Collection.Processor.AddRequest(request);
          request.Event.WaitOne();
        }

      }
      // The folder entry is sent only after every per-document request above has completed,
      // because each of those was awaited in turn.
      Request request2 = CommonObjects.Collection.Builder.Create_IndexDocument(base_coll_id,
                       "",
                       name + "\\",
                       Indexing.DocumentState.New,
                       false, false,
                       "");
      CommonObjects.Collection.Processor.AddRequest(request2);
      request2.Event.WaitOne();
      if(request2.Results.Count > 0) 
      {
        Indexing.CacheDocumentInfo cdi = (Indexing.CacheDocumentInfo)request2.Results[0];
        doc = new APSerializableIndexDocument(  cdi.collection_id, 
                                                cdi.document_id, 
                                                cdi.name, 
                                                cdi.author,
                                                !cdi._excluded,
                                                cdi.created_date,
                                                cdi.modified_date,
                                                cdi.last_indexed_date,
                                                cdi.State,
                                                cdi.size,
                                                cdi.error_info);
      }

      return doc;
		}

    /// <summary>
    /// Sends an IndexDocument request for the folder entry doc_id, with state Deleted and both
    /// booleans false, using the collection id and author from that entry's cached record. It then
    /// rewrites the owning collection in the cache.
    /// </summary>
    public void RestoreASubCollection(string doc_id, string name) 
    {
      Indexing.CacheDocumentInfo sdoc = RemoteDataCache.cache.GetDocumentInfo(doc_id);

      Request request = CommonObjects.Collection.Builder.Create_IndexDocument(sdoc.collection_id,
                         doc_id,
                         name + "\\",
                         Indexing.DocumentState.Deleted,
                         false, false, 
                         sdoc.author);

      CommonObjects.Collection.Processor.AddRequest(request);

      request.Event.WaitOne();

      Indexing.CacheCollectionInfo cci = RemoteDataCache.cache.GetCollectionInfo(sdoc.collection_id);
      // The collection is written back with its current id, originator and indexing date, plus
      // true as the final argument. GetDocuments re-fetches a collection's documents only when its
      // cached info has stale set.
      Indexing.RemoteDataCache.cache.UpdateCollection(cci.collection_id, cci.originator_id, cci.originator_name, cci.last_indexed_date, true);
    }

    /// <summary>
    /// Empties the cache one collection at a time, then stamps UpdateTime. A null list returns
    /// before UpdateTime is touched; an empty array removes nothing but still stamps the time.
    /// </summary>
    public void CleanCache() 
    {
      // get a list of all collections
      Indexing.CacheCollectionInfo[] cisws = RemoteDataCache.cache.GetCollections();

      if(cisws == null) return;

      // clean each one
      foreach(Indexing.CacheCollectionInfo ci in cisws) 
      {
        RemoteDataCache.cache.RemoveCollection(ci.collection_id);
      }

      RemoteDataCache.cache.UpdateTime = DateTime.Now;
    }

    /// <summary>
    /// Exposes the cache's UpdateTime, which CleanCache sets to the current local time.
    /// </summary>
    public DateTime CacheDateTime 
    {
      get 
      {
        return RemoteDataCache.cache.UpdateTime;
      }
    }

    /// <summary>
    /// Follows the same sequence as the two-argument overload: normalise, overlap checks against
    /// all index directories, add request, wrap the first result.
    /// </summary>
    public  IIndexCollection AddCollectonToIndex(string collection_name) 
    {
      BTPath path_utiltiy = new BTPath();
      string valid_path_to_collection = path_utiltiy.GetUNC(collection_name);

      if(valid_path_to_collection.Length == 0) 
        throw new Exception("Not a valid Path!!!");

      if(valid_path_to_collection.EndsWith("\\")) 
        valid_path_to_collection = valid_path_to_collection.Substring(0, valid_path_to_collection.Length - 1);
      string path = valid_path_to_collection.ToLower();

      Request request = CommonObjects.Collection.Builder.Create_GetIndexDirectories();
      CommonObjects.Collection.Processor.AddRequest(request);

      request.Event.WaitOne();

      if(request.ExceptionToPropagate != null)
        throw request.ExceptionToPropagate;

      foreach(CacheCollectionInfo existing_coll in (ArrayList)request.Results) 
      {
        string existing_path = existing_coll.name.ToLower();
        if(existing_path == path)
          throw new Exception("collection already added!!!");

        if(existing_path.StartsWith(path + "\\")) 
        {
          throw new Exception("You may not add this collection.  There is a collection that is a subset that already exists.");
        }
        if(path.StartsWith(existing_path + "\\")) 
        {
          throw new Exception("You may not add this collection.  It is a subset of an existing collection.");
        }
      }

      Request add_coll_req = CommonObjects.Collection.Builder.Create_AddCollection(valid_path_to_collection);
      CommonObjects.Collection.Processor.AddRequest(add_coll_req);

      add_coll_req.Event.WaitOne();

      if(add_coll_req.ExceptionToPropagate != null)
        throw add_coll_req.ExceptionToPropagate;

      CacheCollectionInfo cci = (CacheCollectionInfo)add_coll_req.Results[0];

      APSerializableIndexCollection ic =
          new APSerializableIndexCollection(cci.name,
                                            cci.collection_id,
                                            "",
                                            "",
                                            true,
                                            cci.last_indexed_date,
                                            new IndexCreator(cci.originator_id, cci.originator_name));

      return new IndexCollectionWrapper(ic, this);
    }

    /// <summary>
    /// Lists collections from the cache when it holds any. When the cache list is null or empty, it
    /// queries the index directories through the processor instead. The directory results are
    /// wrapped directly and are not stored in the cache here.
    /// </summary>
    public ArrayList GetIndexCollections() 
    {
      ArrayList collections = new ArrayList();

      // get a list of all cached collections
      Indexing.CacheCollectionInfo[] cisws = RemoteDataCache.cache.GetCollections();
      int count = 0;
      // if the list is empty, then fill it from the database
      if(cisws == null || cisws.Length == 0) 
      {
        Request request = CommonObjects.Collection.Builder.Create_GetIndexDirectories();
        CommonObjects.Collection.Processor.AddRequest(request);

        request.Event.WaitOne();

        // The error check covers only the directory request; the cached branch queues no request.
        if(request.ExceptionToPropagate != null)
          throw request.ExceptionToPropagate;

        foreach(CacheCollectionInfo cci in (ArrayList)request.Results) 
        {
          Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.APSerializableIndexCollection ic = new Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.APSerializableIndexCollection(
            cci.name, cci.collection_id, "", "", true, cci.last_indexed_date,
            new Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.IndexCreator(cci.originator_id, cci.originator_name) );
          collections.Add(ic);
          ++count;
        }

      }
      else
      {
        // otherwise return the cached collections
        foreach(Indexing.CacheCollectionInfo cci in cisws) 
        {
          Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.APSerializableIndexCollection ic = new Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.APSerializableIndexCollection(
            cci.name, cci.collection_id, "", "", true, cci.last_indexed_date,
          new Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.IndexCreator(cci.originator_id, cci.originator_name) );
          collections.Add(ic);
          ++count;
        }
      }

      // build the IndexCollectionWrapper list
      ArrayList return_list = new ArrayList();
      // Each collection gets a new IndexCollectionWrapper bound to this instance, so callers
      // receive wrappers rather than the serializable objects.
      foreach(Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.APSerializableIndexCollection icl in collections) 
      {
        return_list.Add(new IndexCollectionWrapper(icl, this));
      }
      return return_list;
    }

    /// <summary>
    /// Returns the first wrapper whose CollectionPath exactly equals name with a trailing backslash
    /// ensured, or null. For example, \\srv\docs is compared as \\srv\docs\. The comparison uses
    /// string equality, so it is case-sensitive. Each call runs GetIndexCollections again, which
    /// may queue a directory request.
    /// </summary>
    public object GetIndexCollectionByName(string name) 
    {
      ArrayList iccol = GetIndexCollections();
      foreach(IndexCollectionWrapper iccc in iccol) 
      {
        if(iccc.CollectionPath == (name.EndsWith("\\") ? name : name + "\\")) return iccc;
      }
      return null;
    }

    /// <summary>
    /// Starts a new thread that runs the processor's Kill and returns at once, without joining. A
    /// Thread created this way is a foreground thread, so it keeps the process alive until Kill
    /// returns.
    /// </summary>
    public void KillIndex() 
    {
      Thread thr = new Thread(new ThreadStart(KillProc));
      thr.Start();
    }

    /// <summary>
    /// Same pattern as KillIndex, but the thread calls the processor's KillProcThread instead.
    /// </summary>
    public void KillIndexThread() 
    {
      Thread thr = new Thread(new ThreadStart(KillProcThread));
      thr.Start();
    }

    static private void KillProc() 
    {
      Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.IndexProcessor.Processor.Kill();
    }

    static private void KillProcThread() 
    {
      Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing.IndexProcessor.Processor.KillProcThread();
    }

    /// <summary>
    /// Serialises cite records into a citation_list element with one citation element per entry.
    /// Each citation carries id, cite_text, start, length and three URL fields. No XML declaration
    /// is written because WriteStartDocument is never called.
    /// </summary>
    private string GetXML(ArrayList cite_list) 
    {
      StringWriter sw = new StringWriter();
      XmlTextWriter xw = new XmlTextWriter(sw);
      xw.WriteStartElement("citation_list");

      foreach(CiteInfo ci in cite_list) 
      {
        xw.WriteStartElement("citation");
        xw.WriteElementString("id",        ci.LocationInfo.ToString());
        xw.WriteElementString("cite_text", ci.CiteText.ToString());
        xw.WriteElementString("start",     ci.Start.ToString());
        xw.WriteElementString("length",    ci.Length.ToString());
        // Each § in the URL text is replaced with the letter s before it is written.
        xw.WriteElementString("wl_url",    ci.FindUrl.ToString().Replace("§", "s"));
        // Cites whose flag colour is Unknown get the literal placeholders noflag and nokc, so
        // every citation element always has both fields.
        if(ci.Flag.Color != FlagColor.Unknown) 
        {
          xw.WriteElementString("flag_icon_url", ci.Flag.Url.ToString().Replace("§", "s"));
          xw.WriteElementString("kc_url", ci.KeyCiteUrl.ToString().Replace("§", "s"));
        }
        else
        {
          xw.WriteElementString("flag_icon_url", "noflag");
          xw.WriteElementString("kc_url", "nokc");
        }
        xw.WriteEndElement();
      }
      xw.WriteEndElement();
      return sw.ToString();
    }

    /// <summary>
    /// Returns the cites found in the document chunks as XML from GetXML, or null when the request
    /// produced no results. A full garbage collection and a wait for pending finalizers run on the
    /// calling thread before the request is queued.
    /// </summary>
    public string GetCitesXML(DocumentChunk[] text, string docname) 
    {
      System.GC.Collect();
      System.GC.WaitForPendingFinalizers();
      Request request = CommonObjects.Collection.Builder.Create_GetFlagsXML(text, docname);
      CommonObjects.Collection.Processor.AddRequest(request);

      request.Event.WaitOne();
      
      if(request.ExceptionToPropagate != null)
        throw request.ExceptionToPropagate;

      // A null Results is passed back as null rather than as an empty citation_list.
      if(request.Results == null) 
        return null;

      ArrayList cite_list = request.Results; 

      string result = GetXML(cite_list);

      return result;
    }

    /// <summary>
    /// Same request flow as GetCitesXML, using the GetFlags request, but returns the raw result
    /// list without XML conversion or a forced collection.
    /// </summary>
    public ArrayList GetCites(DocumentChunk[] text, string docname) 
    {
      Request request = CommonObjects.Collection.Builder.Create_GetFlags(text, docname);
      CommonObjects.Collection.Processor.AddRequest(request);

      request.Event.WaitOne();
      
      if(request.ExceptionToPropagate != null)
        throw request.ExceptionToPropagate;

      return request.Results; 
    }

    /// <summary>
    /// Each get builds a new StateContainer and copies the processor's progress fields one by one.
    /// Every field is read separately from the shared processor at the time of the call.
    /// </summary>
    public IBriefToolsIndexState State 
    {
      get 
      {
        StateContainer sc = new StateContainer();
        IndexProcessor ip = IndexProcessor.Processor;
        sc.CurrentDocumentName = ip.CurrentDocumentName;
        sc.CurrentCollectionOwner = ip.CurrentCollectionOwner;
        sc.CurrentCollectionName = ip.CurrentCollectionName;
        sc.Status = ip.Status;
        sc.CurrentCollectionTotalDocs = ip.CurrentCollectionTotalDocs;
        sc.CurrentCollectionCompletedDocs = ip.CurrentCollectionCompletedDocs;
        sc.DocumentsTotalSize = ip.DocumentsTotalSize;
        sc.DocumentsRemaining = ip.DocumentsRemaining;
        sc.TotalFirmDocs = ip.TotalFirmDocs;
        sc.CollectionsInProcess = ip.CollectionsInProcess;
        return sc;
      }
    }

    /// <summary>
    /// The report is the string in the first slot of Results; the progress meter is passed to the
    /// request builder unchanged.
    /// </summary>
    public string ViewDocumentReport(DocumentChunk[] text, string docpathname, Minerex.West.Welvolia.Integration.ProgressMeter progress) 
    {
      Request request = CommonObjects.Collection.Builder.Create_GenerateReport(text, docpathname, progress);
      CommonObjects.Collection.Processor.AddRequest(request);

      request.Event.WaitOne();
      
      if(request.ExceptionToPropagate != null)
        throw request.ExceptionToPropagate;

      return (string)((ArrayList)request.Results)[0];
    }

    public string ViewDocumentReport(string filename) 
    {
      string returnString = "";
      return returnString;
    }

    /// <summary>
    /// Same flow as ViewDocumentReport with a MonitorDocument request; the first result is cast to
    /// the returned string.
    /// </summary>
    public string MonitorDocument(DocumentChunk[] text, string docpathname, Minerex.West.Welvolia.Integration.ProgressMeter progress) 
    {
      Request request = CommonObjects.Collection.Builder.Create_MonitorDocument(text, docpathname, progress);
      CommonObjects.Collection.Processor.AddRequest(request);

      request.Event.WaitOne();
      
      if(request.ExceptionToPropagate != null)
        throw request.ExceptionToPropagate;

      return (string)((ArrayList)request.Results)[0];
    }

    public string MonitorDocument(string filename) {
      string returnString = "";
      return returnString;
    }

    /// <summary>
    /// Looks up relationship data for a single cite. The trimmed cite is wrapped in a one-element
    /// list and sent through a new BTServiceHelper. The AdminToolPassword comes from a freshly
    /// constructed Config.
    /// </summary>
    public List<Minerex.West.BriefToolsII.ServiceIntegration.BTServiceIOObjects.BTCollectionInfo> GetRelationshipInfo(string cite) 
    {
      BTServiceHelper helper = new BTServiceHelper();
      return helper.RetrieveRelationshipInfo(new Config().AdminToolPassword, new List<string>(new string[] {cite.Trim()}));
    }
	}
}
