/*
 * Resolves a relative reference to an element at attachment level rather than to a provision. It
 * reports the AttachRelative type, keeps an optional CrossReferencedFile and retypes any assigned
 * Location as ATTACHMENT_REF. SectionReference.Fixup drives FixupOne from the tail of a chain
 * toward its head. This class resolves only as the tail link: it chooses a start element by the
 * inherited Anchor, moves Offset siblings from it, and has a fallback for alien references.
 */
using System;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    [Serializable]
    public class RelativeAttachmentReference : RelativeSectionReference
    {
        #region Properties
        public override SectionReferenceType Type
        {
            get { return SectionReferenceType.AttachRelative; }
        }

        private CrossReferencedFile m_referencedFile;
        public override CrossReferencedFile ReferencedFile
        {
            get { return m_referencedFile; }
            set { m_referencedFile = value; }
        }

        public override bool IsCrossDocument
        {
            get { return false; }
        }

        public override bool IsAttachmentReference
        {
            // Reports itself as an attachment reference only while HasSource is false.
            get { return !HasSource; }
        }

        public override Location Location
        {
            get
            {
                return base.Location;
            }
            set
            {
                base.Location = value;
                Location.Type = LocationType.ATTACHMENT_REF;
            }
        }
        #endregion Properties

        #region Constructors
        public RelativeAttachmentReference(uint aWordCode, uint aStemWordCode)
            : base(aWordCode, aStemWordCode)
        {
            Init();
        }

        /// <summary>
        /// This path does not run Init, so the location type is set here directly; m_referencedFile
        /// keeps its default null.
        /// </summary>
        public RelativeAttachmentReference(string aXdocInfo)
            : base(aXdocInfo)
        {
            Location.Type = LocationType.ATTACHMENT_REF;
        }
        #endregion Constructors

        #region Methods
        public override SectionReference CreateCopy()
        {
            return new RelativeAttachmentReference(this);
        }

        public void CopyFrom(RelativeAttachmentReference aSrc)
        {
        }
        #endregion Methods

        #region Implementation
        protected RelativeAttachmentReference()
        {
        }

        protected RelativeAttachmentReference(RelativeAttachmentReference aSrc)
            : base(aSrc)
        {
            m_referencedFile = aSrc.ReferencedFile;
        }

        protected override StorageSourceElement FixupOne(StorageSourceElement provisionScope)
        {
            // Fixup passes null only to the tail link, so a non-null scope means an outer link
            // exists, and returning null stops the chain's resolution.
            if (null != provisionScope)
                return null;

            StorageSourceElement anchor = GetProvision();

            StorageSourceElement inst;
            StorageSourceElement absoluteAnchor = null;

            // First takes the document ancestor's first child, Last takes its last child, and
            // Current takes the nearest instrument ancestor of the provision.
            switch (Anchor)
            {
                case RelativeAnchor.First:
                    inst = anchor.GetAncestor(SourceElementType.DOCUMENT);
                    absoluteAnchor = (StorageSourceElement)inst.Children[0];
                    break;

                case RelativeAnchor.Current:
                    absoluteAnchor = anchor.GetAncestor(SourceElementType.INSTRUMENT);
                    break;

                case RelativeAnchor.Last:
                    inst = anchor.GetAncestor(SourceElementType.DOCUMENT);
                    absoluteAnchor = (StorageSourceElement)inst.Children[inst.ChildCount - 1];
                    break;
            }

            anchor = (StorageSourceElement)absoluteAnchor.GetSiblingAt(Offset);

            // For an alien reference with no element at that offset, this falls back to the first
            // instrument of the document.
            if (anchor == null && IsAlien)
                return DocumentRoot.Document.GetFirstDescendant(SourceElementType.INSTRUMENT);

            return anchor;
        }

        private void Init()
        {
            m_referencedFile = null;
        }
        #endregion Implementation
    }
}
