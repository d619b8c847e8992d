/*
 * Resolves a relative reference to a provision at a signed distance from an anchor. The inherited
 * GetAnchorElement picks the anchor from the scope passed in by Fixup, and a non-zero Offset
 * counts through the anchor's siblings in a flattened list. RelativeParagraphReference and
 * RelativeSentenceReference build on this class.
 */
using System;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    [Serializable]
    public class RelativeProvisionReference : RelativeSectionReference
    {
        #region Properties
        public override SectionReferenceType Type
        {
            get
            {
                return SectionReferenceType.RelativeProvision;
            }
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
        public RelativeProvisionReference(uint aWordCode, uint aStemWordCode)
            : base(aWordCode, aStemWordCode)
        {
        }

        public RelativeProvisionReference(string aXdocInfo)
            : base(aXdocInfo)
        {
        }
        #endregion Constructors

        #region Methods
        public override SectionReference CreateCopy()
        {
            return new RelativeProvisionReference(this);
        }
        #endregion Methods

        #region Implementation
        protected RelativeProvisionReference()
        {
        }

        protected RelativeProvisionReference(RelativeProvisionReference aSrc)
            : base(aSrc)
        {
        }

        protected override StorageSourceElement FixupOne(StorageSourceElement scope)
        {
            StorageSourceElement anchor = GetAnchorElement(scope);
            if (anchor == null)
                return null;

            StorageSourceElement result = null;
            // Offset 0 returns the anchor itself without building the list.
            if (Offset == 0)
                result = anchor;
            else
            {
                TreeNodeList list = new TreeNodeList();
                // The anchor's parent is flattened with the arguments false and 1, and the
                // anchor's position in that list plus Offset picks the target. For example, index
                // 3 with Offset -2 gives index 1. Index 3 with Offset 4 against an UpperBound of 5
                // gives 7, and the result stays null.
                anchor.Parent.Flatten(list, false, 1);
                int index = list.IndexOf(anchor);
                index += Offset;
                if (0 <= index && index <= list.UpperBound)
                    result = (StorageSourceElement)list[index];

                list.Clear();
            }

            return result;
        }
        #endregion Implementation
    }
}
