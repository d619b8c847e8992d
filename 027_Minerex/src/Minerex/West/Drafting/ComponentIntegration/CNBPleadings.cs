/*
 * Keeps a case's pleadings as a raw list filled at construction and builds CNBPleading wrappers
 * from it on demand, together with a UID-to-index lookup. Sort replaces the raw list with a sorted
 * one and drops both the array and the lookup, so the next read of Pleading or GetPleading
 * rebuilds them in the new order. TreeItems reads the raw list directly each time.
 */
using System.Collections.Generic;
using PortalObjectsLib;
using System.Collections;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;
namespace Minerex.West.Drafting.ComponentIntegration
{
    [ComVisible(true)]
    [DataContract]
    public class CNBPleadings
    {

        public PortalObjectsLib.ICNBCase _case;
        public ListDictionary _cnbPleadingsLookup;


        public CNBPleading[] _cnbPleadings;


        /// <summary>
        /// Holds the case's raw pleading objects in their current sort order; every wrapper, lookup
        /// index and tree node is derived from it.
        /// </summary>
        List<object> _pleadings = new List<object>();
        public TreeItem[] _treeItems;
	

        public CNBPleadings(PortalObjectsLib.ICNBCase iCase)
        {
            _case = iCase;
            CNBUtilities.FillList(CNBUtilities.GetEnumerator(_case, PortalObjectsLib.ECNBContentType.eCNBPleadingType), ref _pleadings);
        }

        [DataMember]
        public CNBPleading[] Pleading
        {
            get {

                // Built once per ordering; Sort clears this array so the next read rebuilds it
                // and its indices.
                if (_cnbPleadings == null)
                {
                    _cnbPleadingsLookup = new ListDictionary();
                    _cnbPleadings = new CNBPleading[_pleadings.Count];
                    for (int i = 0; i < _pleadings.Count; i++)
                    {
                        _cnbPleadings[i] = new CNBPleading(_case, (PortalObjectsLib.ICNBPleading)_pleadings[i]);
                        _cnbPleadingsLookup.Add(_cnbPleadings[i].UID, i);
                    }
                }
                return _cnbPleadings;
            }   
        }


        public void Sort(ECNBSortingField field, ECNBSortingDirection direction)
        {
            CNBUtilities.FillList(CNBUtilities.GetSortedEnumerator(_case, PortalObjectsLib.ECNBContentType.eCNBPleadingType, field, direction), ref _pleadings);
            _cnbPleadings = null;
            _cnbPleadingsLookup = null;
        }

        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }

        public ArrayList GetPleadingList()
        {
            return new ArrayList(Pleading);
        }


        /// <summary>
        /// If the array is null, the Pleading getter runs first, which also recreates the lookup
        /// cleared by Sort. A UID that is not present gives null from the ListDictionary indexer
        /// and raises an exception naming that UID; otherwise the stored boxed index is unboxed to
        /// pick the wrapper.
        /// </summary>
        public CNBPleading GetPleading(string id)
        {
            if (_cnbPleadings == null)
            {
                CNBPleading[] pleadings = Pleading;
            }
            if (_cnbPleadingsLookup[id] == null)
            {
                throw new System.Exception("Could not access Pleading " + id);
            }
            return _cnbPleadings[(int)_cnbPleadingsLookup[id]];
        }

        public TreeItem[] TreeItems
        {
            get 
            {
                // One node per raw item in current order, rebuilt on every read; the wrapper array
                // is not used.
                _treeItems = new TreeItem[_pleadings.Count];

                for (int i = 0; i < _pleadings.Count; i++)
                {

                    _treeItems[i] = CNBWrapper.GetTreeItem((PortalObjectsLib.ICNBPleading)_pleadings[i], "pleading", null, null);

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
