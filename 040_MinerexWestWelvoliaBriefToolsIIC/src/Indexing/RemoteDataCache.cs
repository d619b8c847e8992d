/*
 * Keeps a process-wide, in-memory cache of collections and their documents as two DataTables in
 * one DataSet, reached through the static singleton cache. Each table has its own
 * ReaderWriterLock, and methods that need both take coll_lock before doc_lock and release them in
 * reverse order. Document rows point to their collection only through the collection_id string,
 * and each collection row carries a stale flag that document lookups copy into every
 * CacheDocumentInfo they build. Lookups are DataTable.Select filter strings, with single quotes in
 * ids doubled by Quote. UpdateTime starts as the creation time and callers may reset it.
 */
using System;
using System.Collections;
using System.Data;
using System.Threading;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    class RemoteDataCache
    {
        private DataSet data_dict;
        private DataTable collection_table;
        private DataTable document_table;
        private ReaderWriterLock coll_lock, doc_lock;
        /// <summary>
        /// One hour, from the (days, hours, minutes, seconds, milliseconds) constructor.
        /// </summary>
        public static readonly TimeSpan Lifespan = new TimeSpan(0, 1, 0, 0, 0); //1hour,no minutes,...

        /// <summary>
        /// Initialized once when the class is first used; the private constructor prevents other
        /// instances.
        /// </summary>
        public static readonly RemoteDataCache cache = new RemoteDataCache();//singleton instance

        private DateTime CacheUpdateTime;
        private RemoteDataCache()
        {
            data_dict = new DataSet();
            collection_table = data_dict.Tables.Add("collections");
            document_table = data_dict.Tables.Add("documents");

            // Both writer locks are held while columns are added, and each is released as soon as
            // its table's schema is complete.
            coll_lock = new ReaderWriterLock();//NO locks until creation is done
            doc_lock = new ReaderWriterLock();

            coll_lock.AcquireWriterLock(Timeout.Infinite);
            doc_lock.AcquireWriterLock(Timeout.Infinite);

            // Column order matters: AddCollection and UpdateCollection write rows positionally,
            // and UpdateCollection reads index 4 as last_indexed_date.
            collection_table.Columns.Add("collection_id", Type.GetType("System.String"));
            collection_table.Columns.Add("name", Type.GetType("System.String"));
            collection_table.Columns.Add("originator_id", Type.GetType("System.String"));
            collection_table.Columns.Add("originator_name", Type.GetType("System.String"));
            collection_table.Columns.Add("last_indexed_date", Type.GetType("System.DateTime"));
            collection_table.Columns.Add("stale", Type.GetType("System.Boolean"));
            coll_lock.ReleaseWriterLock();

            // Also positional: AddDocument and UpdateDocument build rows in this order,
            // UpdateDocumentState writes index 3 (state), and RemoveCollection reads index 0
            // (document_id).
            document_table.Columns.Add("document_id", Type.GetType("System.String"));
            document_table.Columns.Add("collection_id", Type.GetType("System.String"));
            document_table.Columns.Add("name", Type.GetType("System.String"));
            document_table.Columns.Add("state", Type.GetType("System.Int32"));
            document_table.Columns.Add("author", Type.GetType("System.String"));
            document_table.Columns.Add("modified_date", Type.GetType("System.DateTime"));
            document_table.Columns.Add("created_date", Type.GetType("System.DateTime"));
            document_table.Columns.Add("size", Type.GetType("System.Int32"));
            document_table.Columns.Add("last_indexed_date", Type.GetType("System.DateTime"));
            document_table.Columns.Add("excluded", Type.GetType("System.Boolean"));
            document_table.Columns.Add("error_info", Type.GetType("System.String"));
            doc_lock.ReleaseWriterLock();

            CacheUpdateTime = DateTime.Now;//record creation of cache
        }

        public DateTime UpdateTime
        {
            get { return CacheUpdateTime; }

            set { CacheUpdateTime = value; }
        }

        /// <summary>
        /// Doubles single quotes so that an id such as O'Neil becomes O''Neil inside the quoted
        /// literal of a Select filter. Null is returned unchanged.
        /// </summary>
        private static string Quote(string value)
        {
            return value == null ? value : value.Replace("'", "''");
        }

        /// <summary>
        /// Returns null when no document row matches. If several rows share the id, the last one
        /// wins. This takes coll_lock before doc_lock, which keeps the
        /// coll_lock-then-doc_lock order.
        /// </summary>
        public CacheDocumentInfo GetDocumentInfo(string id)
        {
            CacheDocumentInfo ret = null;
            coll_lock.AcquireReaderLock(Timeout.Infinite);
            doc_lock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                DataRow[] documents = document_table.Select(
                    String.Format("document_id = '{0}'", Quote(id)));

                foreach (DataRow d in documents)
                {
                    // GetCollectionInfo takes a reader lock on coll_lock again, which
                    // ReaderWriterLock allows for a thread that already holds one. If the
                    // document's collection row is missing, GetCollectionInfo returns null and
                    // reading stale throws; the finally block still releases both locks.
                    ret = new CacheDocumentInfo(d,
                        GetCollectionInfo((string)d["collection_id"]).stale);
                }
            }
            finally
            {
                doc_lock.ReleaseReaderLock();
                coll_lock.ReleaseReaderLock();
            }

            return ret;
        }

        public CacheCollectionInfo GetCollectionInfo(string id)
        {
            CacheCollectionInfo ret = null;
            coll_lock.AcquireReaderLock(Timeout.Infinite);
            // The lock covers only the Select, and the row is wrapped after release. If several
            // rows share the id, the first one is used.
            DataRow[] collections = collection_table.Select(
                String.Format("collection_id = '{0}'", Quote(id)));
            coll_lock.ReleaseReaderLock();

            if (collections.Length > 0)
            {
                ret = new CacheCollectionInfo((DataRow)collections[0]);
            }

            return ret;
        }

        public CacheCollectionInfo[] GetCollections()
        {
            coll_lock.AcquireReaderLock(Timeout.Infinite);
            DataRow[] collections = collection_table.Select();
            coll_lock.ReleaseReaderLock();

            // With no collection rows, infos stays null and the loop never runs, so callers get
            // null rather than an empty array.
            CacheCollectionInfo[] infos = null;

            if (collections.Length > 0)
            {
                infos = new CacheCollectionInfo[collections.Length];
            }

            int index = 0;
            foreach (DataRow c in collections)
            {
                infos.SetValue(new CacheCollectionInfo(c), index);
                index++;
            }

            return infos;
        }

        public CacheDocumentInfo[] GetDocuments(string coll_id)
        {
            CacheDocumentInfo[] infos;
            coll_lock.AcquireReaderLock(Timeout.Infinite);
            doc_lock.AcquireReaderLock(Timeout.Infinite);
            try
            {
                DataRow[] documents = document_table.Select(
                     String.Format("collection_id = '{0}'", Quote(coll_id)));

                infos = new CacheDocumentInfo[documents.Length];
                // A collection with no documents gives an empty array. An unknown coll_id makes
                // GetCollectionInfo return null, so reading stale throws.
                bool stale = GetCollectionInfo(coll_id).stale;

                int index = 0;
                foreach (DataRow d in documents)
                {
                    infos.SetValue(new CacheDocumentInfo(d, stale), index);
                    index++;
                }
            }
            finally
            {
                doc_lock.ReleaseReaderLock();
                coll_lock.ReleaseReaderLock();
            }
            return infos;
        }

        public void AddCollection(string cid, string name, string orig_id, string orig_name, DateTime last_idx_date)
        {
            coll_lock.AcquireWriterLock(Timeout.Infinite);

            collection_table.NewRow();
            // A new collection always starts with stale = true. AcceptChanges marks the row
            // Unchanged so that the table carries no pending edits.
            collection_table.Rows.Add(new object[] { cid, name, orig_id, orig_name, last_idx_date, true });
            collection_table.AcceptChanges();

            coll_lock.ReleaseWriterLock();
        }

        /// <summary>
        /// Sets stale when the new last_idx_date is later than the stored one or when go_stale is
        /// true, and otherwise writes stale = false even if it was true before. Example: stored
        /// 09:00 and new 10:00 gives true; stored 09:00, new 09:00 and go_stale false gives false.
        /// The name column is kept. An unknown cid makes select[0] throw, and the finally block
        /// releases the lock.
        /// </summary>
        public bool UpdateCollection(string cid, string orig_id, string orig_name, DateTime last_idx_date, bool go_stale)
        {
            bool updated = false;
            bool stale = false;

            coll_lock.AcquireWriterLock(Timeout.Infinite);
            try
            {

            DataRow[] select = collection_table.Select(
                  String.Format("collection_id = '{0}'", Quote(cid)));

            DataRow row = select[0];

            DateTime last_index = (DateTime)row.ItemArray.GetValue(4);

            if ((last_idx_date > last_index) || go_stale)//these events cause table to go stale
            {
                stale = true;
            }

            object[] vals = new object[] { cid, row.ItemArray[1], orig_id, orig_name, last_idx_date, stale };

            // Assigning ItemArray replaces all six columns in one step.
            row.ItemArray = vals;

            row.AcceptChanges();

            collection_table.AcceptChanges();
            }
            finally
            {
                coll_lock.ReleaseWriterLock();
            }

            return updated;
        }

        public bool RemoveCollection(string cid)
        {
            return RemoveCollection(cid, true);
        }

        /// <summary>
        /// Holds the coll_lock writer lock throughout. For each matching collection it gathers
        /// document ids under doc_lock, releases doc_lock, then removes each document through
        /// RemoveDocument, which takes doc_lock itself. When xcoll is false the documents are
        /// cleared but the collection row stays. The method returns true even when nothing matched.
        /// </summary>
        public bool RemoveCollection(string cid, bool xcoll)
        {
            coll_lock.AcquireWriterLock(Timeout.Infinite);

            DataRow[] select = collection_table.Select(
                 String.Format("collection_id = '{0}'", Quote(cid)));

            foreach (DataRow row in select)
            {
                // doc_lock is taken while coll_lock is held, the same coll-then-doc order that the
                // readers use.
                doc_lock.AcquireWriterLock(Timeout.Infinite);

                DataRow[] d_select = document_table.Select(
                    String.Format("collection_id = '{0}'", Quote(cid)));//kill all documents

                //tricky loop
                //must hold doc_lock to remove docs
                //must release doc_lock to remove collections (avoid deadlocks)

                ArrayList doc_names = new ArrayList();
                foreach (DataRow d_row in d_select)
                {
                    doc_names.Add(d_row.ItemArray.GetValue(0));
                }
                doc_lock.ReleaseWriterLock();

                // RemoveDocument selects by document_id alone, so rows in other collections that
                // share one of these ids are removed as well.
                foreach (String d_name in doc_names)
                {
                    RemoveDocument(d_name);
                }

                if (xcoll)
                {
                    // Rows.Remove deletes the row and detaches it at once.
                    collection_table.Rows.Remove(row);//kill only this collection
                }
            }

            collection_table.AcceptChanges();

            coll_lock.ReleaseWriterLock();

            return true;
        }

        /// <summary>
        /// There is no duplicate check and no check that cid exists. Adding the same id twice
        /// leaves two rows, and GetDocumentInfo then returns the last of them. The state enum is
        /// stored as its int value.
        /// </summary>
        public bool AddDocument(string id, string cid, string name, DocumentState state,
            string author, DateTime mod_date, DateTime create_date, int sz,
            DateTime last_idx_date, bool excluded, string err)
        {
            bool updated = false;

            doc_lock.AcquireWriterLock(Timeout.Infinite);


            document_table.Rows.Add(new object[] { id, cid, name, (int)state,
                    author, mod_date,
                    create_date, sz, last_idx_date,
                    excluded, err });

            document_table.AcceptChanges();

            doc_lock.ReleaseWriterLock();

            return updated;
        }

        /// <summary>
        /// Removes every row with this id, and returns true even when no row matched.
        /// </summary>
        public bool RemoveDocument(string id)
        {
            doc_lock.AcquireWriterLock(Timeout.Infinite);

            DataRow[] select = document_table.Select(
                 String.Format("document_id = '{0}'", Quote(id)));

            foreach (DataRow row in select)
            {
                document_table.Rows.Remove(row);
            }

            document_table.AcceptChanges();

            doc_lock.ReleaseWriterLock();

            return true;
        }

        /// <summary>
        /// Writes column 3 on every matching row. An unknown id changes nothing and still returns
        /// true.
        /// </summary>
        public bool UpdateDocumentState(string id, int state)
        {
            doc_lock.AcquireWriterLock(Timeout.Infinite);

            DataRow[] select = document_table.Select(
                 String.Format("document_id = '{0}'", Quote(id)));

            foreach (DataRow row in select)
            {
                row[3] = state;

                row.AcceptChanges();
            }

            document_table.AcceptChanges();

            doc_lock.ReleaseWriterLock();

            return true;
        }

        /// <summary>
        /// Replaces every column of the first matching row, including collection_id, so it can move
        /// a document to another collection. Duplicate rows after the first are left as they are.
        /// An unknown id makes [0] throw, and the finally block releases the lock.
        /// </summary>
        public bool UpdateDocument(string id, string cid, string name, int state,
            string author, DateTime mod_date, DateTime create_date, int sz,
            DateTime last_idx_date, bool excluded, string err)
        {
            bool updated = false;

            doc_lock.AcquireWriterLock(Timeout.Infinite);

            try
            {
                DataRow row = document_table.Select(
                     String.Format("document_id = '{0}'", Quote(id)))[0];

                row.ItemArray = new object[] { id, cid, name, state, author, mod_date,
                    create_date, sz, last_idx_date, excluded, err};

                document_table.AcceptChanges();
            }
            finally
            {
                doc_lock.ReleaseWriterLock();
            }

            return updated;
        }

        public void Init()
        {
        }
    }
}
