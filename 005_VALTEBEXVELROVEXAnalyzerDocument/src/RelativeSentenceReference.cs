/*
 * Reports the SentenceRelative type and inherits anchor data, copying and location handling from
 * RelativeProvisionReference. Its FixupOne throws NotImplementedException, so
 * SectionReference.Fixup raises that exception instead of returning false once its walk from the
 * tail reaches this link; CallFixupOne throws the same way.
 */
using System;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    [Serializable]
    public class RelativeSentenceReference : RelativeProvisionReference
    {
        #region Properties
        public override SectionReferenceType Type
        {
            get { return SectionReferenceType.SentenceRelative; }
        }
        #endregion Properties

        #region Constructors
        public RelativeSentenceReference(uint aWordCode, uint aStemWordCode)
            : base(aWordCode, aStemWordCode)
        {
        }

        public RelativeSentenceReference(string aXdocInfo)
            : base(aXdocInfo)
        {
        }
        #endregion Constructors

        #region Methods
        /// <summary>
        /// The protected copy constructor goes through the base copies, which carry over Anchor,
        /// Offset, OffsetWordCode and the outer chain links.
        /// </summary>
        public override SectionReference CreateCopy()
        {
            return new RelativeSentenceReference(this);
        }
        #endregion Methods

        #region Implementation
        protected RelativeSentenceReference()
        {
        }

        protected RelativeSentenceReference(RelativeSentenceReference aSrc)
            : base(aSrc)
        {
        }

        protected override StorageSourceElement FixupOne(StorageSourceElement aProvScope)
        {
            throw new System.NotImplementedException("RelativeSentenceReference.FixupOne(): unimplemented");
        }
        #endregion Implementation
    }
}
