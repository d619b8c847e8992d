/*
 * Holds a snapshot of indexing progress for IBriefToolsIndexState: the current collection and
 * document, counts, total size, a status string and the collections in process. Every property is
 * a plain get/set without validation or locking. Nothing here ties CurrentCollectionCompletedDocs
 * to CurrentCollectionTotalDocs or DocumentsRemaining, so whoever fills the object keeps them
 * consistent.
 */
using System;

namespace Minerex.West.Welvolia.BriefToolsII.CiteRecognition.Indexing
{
    public class StateContainer : IBriefToolsIndexState
    {
        private String _current_docname;
        private String _current_owner;
        private String _current_name;
        private String _status;
        private String[] _collections_inprocess;
        private int _current_totaldocs;
        private int _current_completeddocs;
        private long _docs_totalsize;
        private int _docs_remaining;
        private int _total_firmdocs;

        /// <summary>
        /// Fields start as null for strings and the array, and 0 for the counts and size.
        /// </summary>
        public StateContainer() { }

        public String CurrentDocumentName
        {
            get { return _current_docname; }
            set { _current_docname = value; }

        }

        public int CurrentCollectionTotalDocs
        {
            get { return _current_totaldocs; }
            set { _current_totaldocs = value; }
        }

        public int TotalFirmDocs
        {
            get { return _total_firmdocs; }
            set { _total_firmdocs = value; }
        }

        public String CurrentCollectionOwner
        {
            get { return _current_owner; }
            set { _current_owner = value; }
        }

        public int CurrentCollectionCompletedDocs
        {
            get { return _current_completeddocs; }
            set { _current_completeddocs = value; }
        }

        /// <summary>
        /// A long, unlike the int counts, so totals past int range fit.
        /// </summary>
        public long DocumentsTotalSize
        {
            get { return _docs_totalsize; }
            set { _docs_totalsize = value; }
        }

        public String CurrentCollectionName
        {
            get { return _current_name; }
            set { _current_name = value; }
        }

        public int DocumentsRemaining
        {
            get { return _docs_remaining; }
            set { _docs_remaining = value; }
        }

        public String Status
        {
            get { return _status; }
            set { _status = value; }
        }

        /// <summary>
        /// Returns and stores the array reference itself, so element changes made by either side
        /// show through.
        /// </summary>
        public String[] CollectionsInProcess
        {
            get { return _collections_inprocess; }
            set { _collections_inprocess = value; }
        }
    }
}
