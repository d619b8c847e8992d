/*
 * Holds a case's documents as a raw list of document objects filled at construction and turns them
 * into CNBDocument wrappers on demand. The Document property builds the wrapper array and a
 * UID-to-index lookup together on first read. Sort refills the raw list from a sorted enumerator
 * and clears the array, so the next read rebuilds it in the new order. GetDocument finds wrappers
 * by UID, and TreeItems builds tree nodes straight from the raw list.
 */
using PortalObjectsLib;
using System.Collections;
using System.Collections.Specialized;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;
namespace Minerex.West.Drafting.ComponentIntegration
{
    [ComVisible(true)]
    [DataContract]
    public class CNBDocuments
    {
   
        public PortalObjectsLib.ICNBCase _case;
        public ListDictionary _cnbDocumentsLookup;

        public CNBDocument[] _cnbDocuments;

        public List<object> _documents = new List<object>();
        public TreeItem[] _treeItems;

        public CNBDocuments(PortalObjectsLib.ICNBCase iCase)
        {

            _case = iCase;
            ICNBEnumerator docEnumerator = CNBUtilities.GetEnumerator(_case, PortalObjectsLib.ECNBContentType.eCNBDocumentType);
            CNBUtilities.FillList(docEnumerator, ref _documents);
        }

        [DataMember]
        public CNBDocument[] Document
        {
            get 
            {
                // Cached after the first build; Sort clears it, so its order and the
                // lookup indices are rebuilt on the next read.
                if (_cnbDocuments == null)
                {
                    _cnbDocumentsLookup = new ListDictionary();
                    _cnbDocuments = new CNBDocument[_documents.Count];
                    for (int i = 0; i < _documents.Count; i++)
                    {
                        _cnbDocuments[i] = new CNBDocument(_case, (PortalObjectsLib.ICNBDocument)_documents[i]);
                        // ListDictionary.Add throws if a UID occurs twice, so duplicate UIDs in
                        // the case make this build fail.
                        _cnbDocumentsLookup.Add(_cnbDocuments[i].UID, i);
                    }
                }
                return _cnbDocuments;
            }   
        }

        public void Sort(ECNBSortingField field, ECNBSortingDirection direction)
        {
            CNBUtilities.FillList(CNBUtilities.GetSortedEnumerator(_case, PortalObjectsLib.ECNBContentType.eCNBDocumentType, field, direction), ref _documents);
            _cnbDocuments = null;
        }

        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }

        public ArrayList GetDocumentList()
        {
            return new ArrayList(Document);
        }


        /// <summary>
        /// Reading Document first makes sure the array and lookup exist. For UIDs "a", "b", "c" in
        /// that order, the lookup holds a→0, b→1, c→2, so GetDocument("b") returns the second
        /// wrapper; a UID not in the lookup gives null from the indexer and throws.
        /// </summary>
        public CNBDocument GetDocument(string id)
        {
            if (_cnbDocuments == null)
            {
                CNBDocument[] documents = Document;
            }
            if (_cnbDocumentsLookup[id] == null)
            {
                throw new System.Exception("Could not access Document " + id);
            }
            return _cnbDocuments[(int)_cnbDocumentsLookup[id]];
        }


        public TreeItem[] TreeItems
        {
            get 
            {

                // Built from the raw list rather than the wrapper array, so it reflects the latest
                // Sort even before Document is read again; it is rebuilt on every read.
                _treeItems = new TreeItem[_documents.Count];

                for (int i = 0; i < _documents.Count; i++)
                {

                    _treeItems[i] = CNBWrapper.GetTreeItem((PortalObjectsLib.ICNBDocument)_documents[i], "document", null, null);

                }
                return _treeItems;
            }
        }

        public string TreeItemsToJsonString()
        {
            return TreeItems.ToJsonString();
        }


    }
}
