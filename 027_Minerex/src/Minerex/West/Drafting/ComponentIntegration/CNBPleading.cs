/*
 * Wraps one pleading of a case as a serializable snapshot, copying its fields at construction.
 * Annotations are fetched lazily by finding the pleading again on the case by UID and are kept
 * after that. TreeItems reports a single annotations node carrying their count.
 */
using System;
using System.Globalization;
using PortalObjectsLib;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;
namespace Minerex.West.Drafting.ComponentIntegration
{
    [ComVisible(true)]
    [DataContract]
    public class CNBPleading
    {
        private PortalObjectsLib.ICNBPleading _pleading;
        private PortalObjectsLib.ICNBCase _case;
        CNBAnnotations _cnbAnnotations;
        TreeItem[] _treeItems;

        /// <summary>
        /// Values are copied once, so they do not follow later changes to the pleading object.
        /// </summary>
        public CNBPleading(PortalObjectsLib.ICNBCase iCase, PortalObjectsLib.ICNBPleading iPleading)
        {
            _case = iCase;
            _pleading = iPleading;
            UID = _pleading.UID;
            Title = _pleading.Title;
            Type = _pleading.type;
            DateTime = _pleading.Date;
            Author = _pleading.Author;
            HasDate = _pleading.HasDate;
            HasOCR = _pleading.HasOCR;
            Recipient = _pleading.Recipient;

        }


        [DataMember]
        public string UID { get; set; }

        [DataMember]
        public string Title { get; set; }


        [DataMember]
        public string Type { get; set; }


        [DataMember]
        public DateTime DateTime { get; set; }


        [DataMember]
        public string Author { get; set; }


        [DataMember]
        public bool HasDate { get; set; }


        [DataMember]
        public bool HasOCR { get; set; }


        [DataMember]
        public string Recipient { get; set; }


        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }


        /// <summary>
        /// The en-US culture is created with user overrides off, so the output is the same on any
        /// machine regardless of its regional settings.
        /// </summary>
        public string FormatDateTime(string format)
        {
            DateTimeFormatInfo formatInfo = new CultureInfo("en-US", false).DateTimeFormat;
            return this.DateTime.ToString(format, formatInfo);
        }

        public CNBAnnotations Annotations
        {
            get
            {
                if (_cnbAnnotations == null)
                {
                    // The lookup goes through the case by UID and the result is cast to the
                    // pleading interface, so the cast throws if the found object does not
                    // implement it.
                    PortalObjectsLib.ICNBPleading cnbPleading = (PortalObjectsLib.ICNBPleading)_case.Find(PortalObjectsLib.ECNBContentType.eCNBPleadingType, UID);

                    _cnbAnnotations = new CNBAnnotations(cnbPleading, "pleading");

                }
                return _cnbAnnotations;
            }
        }

        public TreeItem[] TreeItems
        {
            get
            {
                // Rebuilt on each read; the count comes from the cached Annotations, whose first
                // load happens here if nothing else has read it yet.
                _treeItems = new TreeItem[1];


                _treeItems[0] = CNBWrapper.GetTreeItem(Annotations._annotations.Count, "annotations", this.UID, "pleading");

                return _treeItems;
            }
        }
        public string TreeItemsToJsonString()
        {
            return TreeItems.ToJsonString();
        }
    }
}
