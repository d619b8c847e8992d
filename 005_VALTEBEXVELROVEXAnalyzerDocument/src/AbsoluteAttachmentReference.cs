using System;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.SgmFormatter;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Class        : AbsoluteAttachmentReference
    /// Description  : Contains information concerning an absolute section reference, which is a reference to
    ///                the entire section.
    /// </summary>

    public class AbsoluteAttachmentReference : AbsoluteSectionReference
    {
        /// <summary>Returns the xml type of this element (SectionReferenceType.AttachAbsolute)</summary>
        override public SectionReferenceType Type
        {
            get { return SectionReferenceType.AttachAbsolute; }
        }

        /// <summary>Returns true if this element is a cross document sectionReference.
        ///     (all AttachmentElements are cross documents.)</summary>
        override public bool IsCrossDocument
        {
            get { return true; }
        }

        /// <summary>Returns true if this element is a attachment reference</summary>
        override public bool IsAttachmentReference
        {
            get { return true;}
        }

        /// <summary>Determines if an Absolute section reference instance is in the document</summary>
        /// <returns>Boolean => if the section reference instance is a match or not</returns>
        override public bool IsExternalReference
        {
            get
            {
                // Searches its own provision's references for one of the same type, same Location,
                // the identical SectionNumber object and no Source.
                CrossReferenceList list = GetProvision().SectionReferences;
                for (int i = 0; i < list.Count; i++)
                {
                    if (this.Type == ((SectionReference)list[i]).Type)
                    {

                        AbsoluteAttachmentReference attechRef = (AbsoluteAttachmentReference)list[i];
                        if ( this.Location == attechRef.Location
                          && (object)this.SectionNumber == (object)attechRef.SectionNumber
                          && attechRef.Source == null
                          )
                        {
                            return true;
                        }
                    }   // if
                }   // for
                return false;
            }//get
        }

        /// <summary>Returns or sets the CrossReferenceFile this node points to</summary>
        override public CrossReferencedFile ReferencedFile
        {
            get { return m_referencedFile; }
            set { m_referencedFile = value; }
        }

        /// <summary>Gets or sets the element's location.</summary>
        override public Location Location
        {
            get { return base.Location; }
            set
            {
                base.Location = value;
                // Every assigned location is retyped as an attachment reference; the setter
                // changes the type on the object it is given.
                Location.Type = LocationType.ATTACHMENT_REF;
            }
        }

        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="aWordCode"></param>
        /// <param name="aStemWordCode"></param>
        public AbsoluteAttachmentReference(uint aWordCode, uint aStemWordCode)
            : base(aWordCode, aStemWordCode)
        {
            Init();
        }

        public AbsoluteAttachmentReference(string aXdocInfo)
            : base(aXdocInfo)
        {
        }

        /// <summary>
        /// CreateCopy
        /// </summary>
        /// <remarks>Virtual copy constructor</remarks>
        /// <returns></returns>
        override public SectionReference CreateCopy()
        {
            return new AbsoluteAttachmentReference(this);
        }

        #region functions stubbed out for future enhancement

        /// <summary>
        /// Determines if this SectionReference has Attachment Jargon that is the same attachment 
        /// type as in the characteristics.
        /// </summary>
        public bool HasSameAttachmentJargon(AbsoluteAttachmentReference otherRef)
        {
            // Always returns false.
            return false;
        }

        public bool HasSameOrder(AbsoluteAttachmentReference otherRef)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// Constructors
        /// </summary>
        protected AbsoluteAttachmentReference()
        {
            Init();
        }
        protected AbsoluteAttachmentReference(AbsoluteAttachmentReference aSrc):
            base(aSrc)
        {
            m_referencedFile = aSrc.ReferencedFile;
        }   //constructor

        /// <summary>
        /// FixupOne, virtual function
        /// </summary>
        /// <param name="aProvScope"></param>
        /// <returns></returns>
        protected override StorageSourceElement FixupOne(StorageSourceElement aProvScope)
        {
            int nSectionNumberParts = SectionNumber.PartCount;
            // Walks only the direct children of the document root, in order, and returns the first
            // one whose section number has the same part count, matches at level 5, and whose
            // first stemmed word equals this reference's.
            for (StorageSourceElement match = (StorageSourceElement)DocumentRoot.Document.GetChild(0); 
                                                            match != null; match = match.Next)
            {
                SectionNumberText matchSN = match.NodeText;
                if (matchSN != null && matchSN.PartCount == nSectionNumberParts &&
                    SectionNumber.IsSame(matchSN, 5))
                {
                    UIntArray words;
                    match.GetStemmedWordCodes(out words);
                    if (words[0] == StemmedWordCode)
                        return match;
                }
            }

            // not found; fall back to the instrument for alien references
            if (IsAlien)
            {
                return DocumentRoot.Document.GetFirstDescendant(SourceElementType.INSTRUMENT);
            }
            
            return null;
        } // FixupOne

        /// <summary>
        /// Init, main initializer
        /// </summary>
        private void Init()
        {
            m_referencedFile = null;

        }   // Init

        //
        //  variables
        //
        private CrossReferencedFile m_referencedFile;
    }
}
