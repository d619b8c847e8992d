/*
 * Reports the ParaRelative type and resolves through the anchor chosen by the inherited
 * GetAnchorElement. A non-zero Offset then moves by paragraphs from the anchor's provision, rather
 * than through the flattened list used by RelativeProvisionReference.
 */
using System;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    [Serializable]
    public class RelativeParagraphReference : RelativeProvisionReference
    {
        #region Properties
        public override SectionReferenceType Type
        {
            get { return SectionReferenceType.ParaRelative; }
        }
        #endregion Properties

        #region Constructors
        public RelativeParagraphReference(uint aWordCode, uint aStemWordCode)
            : base(aWordCode, aStemWordCode)
        {
        }

        public RelativeParagraphReference(string aXdocInfo)
            : base(aXdocInfo)
        {
        }
        #endregion Constructors

        #region Methods
        public override SectionReference CreateCopy()
        {
            return new RelativeParagraphReference(this);
        }
        #endregion Methods

        #region Implementation
        protected RelativeParagraphReference()
        {
        }

        protected RelativeParagraphReference(RelativeParagraphReference aSrc)
            : base(aSrc)
        {
        }

        protected override StorageSourceElement FixupOne(StorageSourceElement scope)
        {
            // No anchor means null, which makes SectionReference.Fixup stop and report failure.
            StorageSourceElement anchor = GetAnchorElement(scope);
            if (anchor == null)
                return null;

            StorageSourceElement result = null;
            if (Offset == 0)
                result = anchor;
            else
            {
                // For a non-zero Offset the anchor must be a Provision for this cast. An embedded
                // provision is replaced by its parent provision, requested with true, before the
                // distance is applied.
                Provision prov = (Provision)anchor;
                if (prov.IsEmbedded)
                    prov = prov.GetParentProvision(true);

                result = prov.GetParagraphAtDistance(Offset);
            }

            return result;
        }
        #endregion Implementation
    }
}
