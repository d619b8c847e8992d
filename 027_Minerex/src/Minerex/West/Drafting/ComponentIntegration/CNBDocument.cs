/*
 * Wraps one document of a case as a serializable snapshot, copying its fields from the document
 * object at construction. Annotations are loaded lazily by looking the document up again on the
 * case by UID and are then cached. TreeItems builds a one-node tree entry holding the annotation
 * count. The JSON methods serialize either the snapshot or that tree.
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
    public class CNBDocument
    {
        private PortalObjectsLib.ICNBCase _case;
        private PortalObjectsLib.ICNBDocument _document;
        private CNBAnnotations _cnbAnnotations;
        private TreeItem[] _treeItems;

        /// <summary>
        /// Copies every DataMember value from the document once; the document reference is stored,
        /// but the Annotations lookup goes back through the case instead.
        /// </summary>
        public CNBDocument(PortalObjectsLib.ICNBCase iCase, PortalObjectsLib.ICNBDocument iDocument)
        {
            _case = iCase;
            _document = iDocument;
            UID = _document.UID;
            Title = _document.Title;
            Type = _document.type;
            DateTime = _document.Date;
            Author = _document.Author;
            HasDate = _document.HasDate;
            HasOCR = _document.HasOCR;
            Recipient = _document.Recipient;
            BatesEnd = _document.BatesEnd;
            BatesStart = _document.BatesStart;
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

        [DataMember]
        public string BatesEnd { get; set; }

        [DataMember]
        public string BatesStart { get; set; }

        public string ObjToJsonString()
        {
            return this.ToJsonString();
        }


        /// <summary>
        /// Formats with an en-US culture created with user overrides off, so month names, day names
        /// and separators do not depend on the thread culture or local settings; for example,
        /// "MMMM" gives the English month name.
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
                    PortalObjectsLib.ICNBDocument cnbDocument = (PortalObjectsLib.ICNBDocument)_case.Find(PortalObjectsLib.ECNBContentType.eCNBDocumentType, UID);

                    _cnbAnnotations = new CNBAnnotations(cnbDocument, "document");

                }
                return _cnbAnnotations;
            }
        }

         public TreeItem[] TreeItems
        {
            get
            {
                // A new one-element array is built on every read; because it reads Annotations,
                // the first call triggers the case lookup.
                _treeItems = new TreeItem[1];


                _treeItems[0] = CNBWrapper.GetTreeItem(Annotations._annotations.Count, "annotations", this.UID, "document");

                return _treeItems;
            }
        }
        public string TreeItemsToJsonString()
        {
            return TreeItems.ToJsonString();
        }

    }
}
