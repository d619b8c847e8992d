/*
 * Resolves a one-word reference to an attachment. Its text is its stemmed word, it counts as
 * cross-document and as an attachment reference, it keeps an optional CrossReferencedFile, and any
 * assigned Location is retyped ATTACHMENT_REF. FixupOne ignores the scope it is given. It matches
 * against the element after the document's first child, when the sibling count there is exactly
 * two.
 */
using System;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Implements the behavior of a single attachment reference
    /// pointing to an external file.
    /// </summary>
    [Serializable]
    public class SingleAttachmentReference : SectionReference
    {
        #region Properties
        public override SectionReferenceType Type
        {
            get { return SectionReferenceType.AttachSingle; }
        }

        public override bool IsCrossDocument
        {
            get { return true; }
        }

        public override bool IsAttachmentReference
        {
            get { return true; }
        }

        public override bool IsExternalReference
        {
            get
            {
                // True when the provision's section references include any reference at the same
                // Location that has no Source, which can be this reference itself while its Source
                // is null.
                CrossReferenceList refsList = GetProvision().SectionReferences;
                for (int i = 0; i < refsList.Count; i++)
                {
                    SectionReference r = (SectionReference)refsList[i];
                    if (r.Location == Location && r.Source == null)
                        return true;
                }

                return false;
            }
        }

        private CrossReferencedFile m_referencedFile;
        public override CrossReferencedFile ReferencedFile
        {
            get { return m_referencedFile; }
            set { m_referencedFile = value ; }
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
        public SingleAttachmentReference(uint aWordCode, uint aStemWordCode)
            : base(aWordCode, aStemWordCode)
        {
            Init();
        }

        /// <summary>
        /// Runs the parameterless base constructor and not Init; m_referencedFile keeps its default
        /// null.
        /// </summary>
        public SingleAttachmentReference(string aXdocInfo)
        {
        }
        #endregion Constructors

        #region Methods
        public override void GetElementText(out string sText)
        {
            sText = GetText();
        }

        public override SectionReference CreateCopy()
        {
            return new SingleAttachmentReference(this);   
        }

        public override string GetPartText()
        {
            return GetPartText(false);
        }

        /// <summary>
        /// Goes through GetStemWord, so with IsCapped a lowercase ASCII first letter is uppercased
        /// unless lowerCase is true.
        /// </summary>
        public override string GetPartText(bool lowerCase)
        {
            string word = GetStemWord();
            if (lowerCase)
                return word.ToLower();

            return word;
        }
        #endregion Methods

        #region Implementation
        protected SingleAttachmentReference()
        {
            Init();
        }

        /// <summary>
        /// The base copy constructor duplicates the outer chain; the file object itself is the same
        /// one the source holds.
        /// </summary>
        protected SingleAttachmentReference(SingleAttachmentReference aSrc)
            : base(aSrc)
        {
            m_referencedFile = aSrc.ReferencedFile;
        }

        protected override StorageSourceElement FixupOne(StorageSourceElement provisionScope)
        {
            StorageSourceElement attach = (StorageSourceElement)DocumentRoot.Document.Children[0];
            // GetSiblingCount on the first child must be 2 for a match; otherwise the result is
            // null, with no alien fallback.
            if (2 != attach.GetSiblingCount())
                return null;

            attach = attach.Next;
            UIntArray wCodes;
            attach.GetStemmedWordCodes(out wCodes);

            // This compares only the first stemmed word of the attachment with this reference's
            // stem. An empty word array gives no match.
            if (wCodes == null || wCodes.Count == 0 || wCodes[0] != StemmedWordCode)
            {
                // On a mismatch, an alien reference falls back to the first instrument in the
                // document.
                if (IsAlien)
                    return DocumentRoot.Document.GetFirstDescendant(SourceElementType.INSTRUMENT);

                return null;
            }

            return attach;
        }

        private void Init()
        {
            m_referencedFile = null;
        }
        #endregion Implementation
    }
}
