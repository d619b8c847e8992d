/*
 * Wraps one transcript of a case as a serializable snapshot, copying its descriptive fields at
 * construction. Annotations and exhibits are each loaded lazily by finding the transcript on the
 * case by UID, then kept in fields. TreeItems turns their counts into two tree nodes, so reading
 * it forces both loads. The JSON methods serialize either the snapshot or that tree.
 */
using System;
using System.Globalization;
using PortalObjectsLib;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using Minerex.West.DataAccess;

namespace Minerex.West.Drafting.ComponentIntegration
{
    [DataContract]
    [ComVisible(true)]
    public  class CNBTranscript
    {
        // Private flat fields
        PortalObjectsLib.ICNBCase _case;
        PortalObjectsLib.ICNBTranscript _transcipt;
        CNBAnnotations _cnbAnnotations;
        CNBExhibits _cnbExhibits;
        TreeItem[] _treeItems;

        /// <summary>
        /// Copies each value once, so later changes on the transcript object are not reflected; the
        /// stored transcript reference is only read here.
        /// </summary>
        public CNBTranscript(PortalObjectsLib.ICNBCase iCase, PortalObjectsLib.ICNBTranscript iTranscript)
        {
            _case = iCase;
            _transcipt = iTranscript;
            UID = _transcipt.UID;
            Title = _transcipt.Title;
            Type = _transcipt.type;
            Status = _transcipt.Status;
            LastName = _transcipt.LastName;
            FirstName = _transcipt.FirstName;
            Volume = _transcipt.Volume;
            DateTime = _transcipt.Date;
            TakingAttorney = _transcipt.TakingAttorney;
            For = _transcipt.For;
            Comment = _transcipt.Comments;
            IsSigned = _transcipt.IsSigned;
            HasVideo = _transcipt.HasVideo;

        }


        [DataMember]
        public string UID { get; set; }

        [DataMember]
        public string Title { get; set; }

        [DataMember]
        public string Type { get; set; }

        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string LastName { get; set; }

        [DataMember]
        public string FirstName { get; set; }

        [DataMember]
        public string Volume { get; set; }

        [DataMember]
        public DateTime DateTime { get; set; }

        [DataMember]
        public string TakingAttorney { get; set; }

        [DataMember]
        public string For { get; set; }

        [DataMember]
        public string Comment { get; set; }

        [DataMember]
        public bool IsSigned { get; set; }

        [DataMember]
        public bool HasVideo { get; set; }




        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }


        /// <summary>
        /// Uses an en-US culture with user overrides disabled, so a format such as "dddd" gives
        /// English day names independent of the current thread culture.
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
                    // Each lazy property runs its own Find on the case, so the first reads of
                    // Annotations and of Exhibits each cost one lookup; a found object that is not
                    // a transcript makes the cast throw.
                    PortalObjectsLib.ICNBTranscript cnbTranscript = (PortalObjectsLib.ICNBTranscript)_case.Find(PortalObjectsLib.ECNBContentType.eCNBTranscriptType, UID);

                    _cnbAnnotations = new CNBAnnotations(cnbTranscript, "transcript");
                }
                return _cnbAnnotations;

            }

        }


        public CNBExhibits Exhibits
        {
            get
            {
                if (_cnbExhibits == null)
                {
                    PortalObjectsLib.ICNBTranscript cnbTranscript = (PortalObjectsLib.ICNBTranscript)_case.Find(PortalObjectsLib.ECNBContentType.eCNBTranscriptType, UID);

                    _cnbExhibits = new CNBExhibits(cnbTranscript, "transcript");

                }
                return _cnbExhibits;

            }
        }


        public TreeItem[] TreeItems
        {
            get
            {
                // Always two nodes, annotations first and exhibits second, built fresh on each
                // read from the counts of the cached collections.
                _treeItems = new TreeItem[2];


                _treeItems[0] = CNBWrapper.GetTreeItem(Annotations._annotations.Count, "annotations", this.UID, "transcript");

                _treeItems[1] = CNBWrapper.GetTreeItem(Exhibits._exhibits.Count, "exhibits", this.UID, "transcript");

                return _treeItems;
            }
        }
        public string TreeItemsToJsonString()
        {
            return TreeItems.ToJsonString();
        }

    }
}
