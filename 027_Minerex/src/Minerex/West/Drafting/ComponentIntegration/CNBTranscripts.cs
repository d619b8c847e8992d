/*
 * Keeps a case's transcripts as a raw list filled from an enumerator at construction, and builds
 * CNBTranscript wrappers plus a UID-to-index lookup from it on demand. Sort refills the list from
 * a sorted enumerator and clears the wrapper array, so the next read of Transcript rebuilds both
 * in the new order. GetTranscript resolves a UID through the lookup, and TreeItems builds nodes
 * straight from the raw list.
 */
using System.Collections;
using PortalObjectsLib;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;

namespace Minerex.West.Drafting.ComponentIntegration
{
    [ComVisible(true)]
    [DataContract]
    public class CNBTranscripts
    {

        public PortalObjectsLib.ICNBCase _case;
        public ListDictionary _cnbTransciptsLookup;

        public CNBTranscript[] _cnbTranscripts;
        /// <summary>
        /// Raw transcript objects in their current order; the wrapper array, the lookup and the
        /// tree nodes are all derived from it.
        /// </summary>
        public List<object> _transcripts = new List<object>();
        public TreeItem[] _treeItems;

        public CNBTranscripts(PortalObjectsLib.ICNBCase iCase)
        {
            _case = iCase;
            CNBUtilities.FillList(CNBUtilities.GetEnumerator(_case, PortalObjectsLib.ECNBContentType.eCNBTranscriptType), ref _transcripts);
        }

        [DataMember]
        public CNBTranscript[] Transcript
        {
            get {
                // Wrappers and the UID lookup are built once per ordering; Sort clears this
                // array so the next read rebuilds it in the new order.
                if (_cnbTranscripts == null)
                {
                    _cnbTransciptsLookup = new ListDictionary();
                    _cnbTranscripts = new CNBTranscript[_transcripts.Count];
                    for (int i = 0; i < _transcripts.Count; i++)
                    {
                        _cnbTranscripts[i] = new CNBTranscript(_case, (PortalObjectsLib.ICNBTranscript)_transcripts[i]);
                        // The index stored for each UID matches its position in the array just
                        // built; ListDictionary.Add throws on a repeated UID.
                        _cnbTransciptsLookup.Add(_cnbTranscripts[i].UID, i);
                    }
                }
                return _cnbTranscripts;
            }    
        }

        /// <summary>
        /// Replaces the raw list from a sorted enumerator and clears the cached wrapper array.
        /// </summary>
        public void Sort(ECNBSortingField field, ECNBSortingDirection direction)
        {
            CNBUtilities.FillList(CNBUtilities.GetSortedEnumerator(_case, PortalObjectsLib.ECNBContentType.eCNBTranscriptType, field, direction), ref _transcripts);
            _cnbTranscripts = null;
        }

        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }

        public ArrayList GetTranscriptList()
        {
            return new ArrayList(Transcript);
        }

        /// <summary>
        /// Builds the array and lookup first if they are missing. With UIDs "x" and "y" stored at 0
        /// and 1, GetTranscript("y") returns the second wrapper, and an unknown UID throws with
        /// that id in the message.
        /// </summary>
        public CNBTranscript GetTranscript(string id)
        {
            if (_cnbTranscripts == null)
            {
                CNBTranscript[] transcripts = Transcript;
            }
            if (_cnbTransciptsLookup[id] == null)
            {
                    throw new System.Exception("Could not access Transcript " + id);
            }
            return _cnbTranscripts[(int)_cnbTransciptsLookup[id]];
        }

        public TreeItem[] TreeItems
        {
            get 
            {
                // Rebuilt on every read from the raw list, so its order follows the latest Sort.
                _treeItems = new TreeItem[_transcripts.Count];

                for (int i = 0; i < _transcripts.Count; i++)
                {

                    _treeItems[i] = CNBWrapper.GetTreeItem((PortalObjectsLib.ICNBTranscript)_transcripts[i], "transcript", null, null);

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
