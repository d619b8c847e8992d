/*
 * Models one worded part of a section reference as a link in a doubly linked chain: Next leads to
 * the outer scope, Prev leads back, and Head names the first link. GetText joins the parts with "
 * of ", so a two-link chain reads like "3-a of Exhibit A". AddTail appends after the last link,
 * and copying rebuilds the outer links through each subclass's CreateCopy. Fixup calls FixupOne on
 * each link from the tail back toward the head, feeding each result in as the next scope. It then
 * attaches the final element to the reference it was called on.
 */
using System;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    [Serializable]
    public class SectionReference : CrossReference
    {
        #region Attributes
        /// <summary>
        /// These are codes that GetWordString decodes through the WordEncoder of the head link's
        /// provision; Init sets them to 0.
        /// </summary>
        private uint m_wordCode;
        private uint m_stemWordCode;
        /// <summary>
        /// When set, GetWordString can uppercase a decoded word whose first character is a
        /// lowercase ASCII letter.
        /// </summary>
        private bool m_isCapped;
        private SectionReference m_next;
        private SectionReference m_prev;
        /// <summary>
        /// Set to this by the constructors and CopyFrom, and rewritten along the whole chain by
        /// AddTail.
        /// </summary>
        private SectionReference m_head;
        private bool m_canBeChained;
        /// <summary>
        /// Stays null until StartPoint is assigned; until then StartPoint reads Location.Start.
        /// </summary>
        private Point m_startPoint;
        private bool m_IsAttachTemplate;
        public static bool AllowXlawDocJargonToStartSecRef = false;
        #endregion Attributes

        #region Properties
        public bool IsAttachTemplate
        {
            get { return m_IsAttachTemplate; }
            set { m_IsAttachTemplate = value; }
        }

        public virtual SectionReferenceType Type
        {
            get { return SectionReferenceType.Unknown; }
        }

        public uint WordCode
        {
            get { return m_wordCode; }
            set { m_wordCode = value; }
        }

        public uint StemmedWordCode
        {
            get { return m_stemWordCode; }
            set { m_stemWordCode = value; }
        }

        public bool IsCapped
        {
            get { return m_isCapped; }
            set { m_isCapped = value; }
        }

        public SectionReference Next
        {
            get { return m_next; }
            set { m_next = value; }
        }

        public SectionReference Prev
        {
            get { return m_prev; }
            set { m_prev = value; }
        }

        public SectionReference Head
        {
            get { return m_head; }
            set { m_head = value; }
        }

        public SectionReference Tail
        {
            get
            {
                SectionReference r = this;
                // The walk runs to the last link of the chain, law parts included.
                while (r.Next != null)
                    r = r.Next;

                return r;
            }
        }

        public bool CanBeChained
        {
            get { return m_canBeChained; }
        }

        public Point StartPoint
        {
            get
            {
                if (null != m_startPoint)
                    return m_startPoint;

                return Location.Start;
            }
            set
            {
                if (null == m_startPoint)
                    m_startPoint = new Point();

                // The setter allocates its own Point once and calls CopyFrom on it with the value,
                // instead of storing the caller's instance.
                m_startPoint.CopyFrom(value);
            }
        }

        public override bool IsCrossDocument
        {
            get { return false; }
        }

        public override bool IsAttachmentReference
        {
            get { return false; }
        }

        /// <summary>
        /// This property and the three members below answer from the outer links, so a one-link
        /// SectionReference reports false or null unless a subclass overrides them.
        /// </summary>
        public override bool IsExternalReference
        {
            get
            {
                return (null != m_next && m_next.IsExternalReference);
            }
        }

        public override bool IsLawReference
        {
            get
            {
                return (null != m_next && m_next.IsLawReference);
            }
        }

        public override CrossDocumentReference DocumentReference
        {
            get
            {
                if (m_next != null)
                    return m_next.DocumentReference;

                return null;
            }
        }

        public override CrossLawReference LawReference
        {
            get
            {
                if (m_next != null)
                    return m_next.LawReference;

                return null;
            }
        }

        public override CrossReference ScopeReference
        {
            get
            {
                return Next;
            }
        }
        #endregion Properties

        #region Constructors
        protected SectionReference(uint aWordCode)
            : this(aWordCode, 0)
        {
        }

        protected SectionReference()
            : this(0, 0)
        {
        }

        /// <summary>
        /// Init runs before the codes are stored, and Head starts as this, so a new reference is a
        /// one-link chain.
        /// </summary>
        protected SectionReference(uint aWordCode, uint aStemWordCode)
        {
            Init();
            m_wordCode = aWordCode;
            m_stemWordCode = aStemWordCode;
            m_head = this;
        }
        #endregion Constructors

        #region Methods
        public virtual string GetPartText()
        {
            return GetPartText(false);
        }

        /// <summary>
        /// The base implementation logs and throws. Every subclass whose text is read through
        /// GetText, GetFullText or the parameterless overload must override it.
        /// </summary>
        public virtual string GetPartText(bool bLowerCase)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Error: SectionReference.GetPartText(): not overrided by derived class: ");
            sb.Append(GetType());
            Logger.Logger.Error(sb.ToString());

            throw new GeneralAnalyzerException(sb.ToString());
        }

        public string GetPartTextLowerCase()
        {
            return GetPartText(true);
        }

        public static int CompareText(object aObject1, object aObject2)
        {
            return 0;
        }

        public override string GetXdocInfoText()
        {
            return null;
        }

        /// <summary>
        /// Subclasses return a copy of their own type here; CopyFrom relies on it to duplicate the
        /// outer links.
        /// </summary>
        public virtual SectionReference CreateCopy()
        {
            return null;
        }

        /// <summary>
        /// Starts at this link, not at Head, and walks outward; parts "3-a" and "Exhibit A" on two
        /// links give "3-a of Exhibit A".
        /// </summary>
        public string GetText()
        {
            string sText = String.Empty;
            SectionReference r = this;
            while (r != null)
            {
                if (r != this)
                    sText += " of ";

                sText += r.GetPartText();
                r = r.Next;
            }

            return sText;
        }

        /// <summary>
        /// With no nickname, only this link's part is returned, and an attachment reference returns
        /// the nickname alone. Otherwise the result reads like "Section 2 of Lease" for part
        /// "Section 2" and nickname "Lease".
        /// </summary>
        public virtual string GetFullText()
        {
            string sText = string.Empty;
            string sDocNickName = string.Empty;
            GetDocNickname(ref sDocNickName);

            if (string.IsNullOrEmpty(sDocNickName))
            {
                sText = GetPartText();
            }
            else if (IsAttachmentReference)
            {
                sText = sDocNickName;
            }
            else
            {
                StringBuilder sbOut = new StringBuilder();
                sbOut.Append(GetPartText());
                sbOut.Append(' ');
                sbOut.Append("of");
                sbOut.Append(' ');
                sbOut.Append(sDocNickName);
                sText = sbOut.ToString();
            }

            return sText;
        }

        public void AddTail(SectionReference aRef)
        {
            // This appends after Tail, the last link of the chain.
            SectionReference tail = Tail;
            tail.Next = aRef;
            aRef.Prev = tail;
            // The loop starts from this link's head and follows Next, so every link of an appended
            // multi-link chain takes that head.
            aRef = m_head;
            while (aRef != null)
            {
                aRef.Head = m_head;
                aRef = aRef.Next;
            }
        }

        public Provision GetProvision()
        {
            // Uses the head link's provision; an alien reference is redirected to the first
            // provision in the document instead.
            Provision prov = (Provision)Head.Provision;
            if (IsAlien)
                return (Provision)DocumentRoot.Document.GetFirstDescendant(SourceElementType.PROVISION);

            return prov;
        }

        public string GetWord()
        {
            return GetWordString(m_wordCode);
        }

        public string GetStemWord()
        {
            return GetWordString(m_stemWordCode);
        }

        public void ProhibitChaining()
        {

        }

        /// <summary>
        /// For a chain "clause 3 of Exhibit A", the tail resolves with a null scope to the exhibit,
        /// then the head resolves within it. The final element is attached as this reference's
        /// source. A null from any link stops the walk, attaches nothing and returns false.
        /// </summary>
        public bool Fixup()
        {
            StorageSourceElement result = null;

            for (SectionReference aTail = Tail; aTail != null; aTail = aTail.Prev)
            {
                result = aTail.FixupOne(result);
                if (result == null)
                    break;
            }

            if (result != null)
                AttachToSource(result);

            return (result != null);
        }

        public bool HasThisBefore()
        {
            // Looks in the provision's jargon list for a THIS jargon before StartPoint, passing 1
            // as the last argument.
            if (null == Provision.JargonList.FindJargonTypeBefore(JargonTypes.THIS, StartPoint, 1))
                return false;

            return true;
        }

        /// <summary>
        /// Runs only this link's FixupOne, without walking the chain or attaching a source.
        /// </summary>
        public StorageSourceElement CallFixupOne(StorageSourceElement sse)
        {
            return FixupOne(sse);
        }

        public bool IsSourceAncestor()
        {
            return false;
        }

        #region DocCode/LawCode Utility methods
        /// <summary>
        /// Called from external code lives here because it knows
        /// whether the reference is a document or law code.
        /// sName:(out) go down 'this'' SectionReference chain
        /// until you find a RefType that belongs to the 1st
        /// found Document|Instrument type and what do they have in common:
        /// "short name", lets call it, "Nickname".So: look for this RefType
        /// and ask what is the Nickname.
        /// </summary>
        /// <param name="sName"></param>
        /// <returns></returns>
        public override bool GetDocNickname(ref string sName)
        {
            // Returns on the first link, starting here and moving outward, whose type is XDoc or
            // that counts as an attachment reference, and fills sName from that link's text. When
            // no link matches, sName is left as passed.
            for (SectionReference aSecRef = this; aSecRef != null; aSecRef = aSecRef.Next)
            {
                if ((aSecRef.Type == SectionReferenceType.XDoc)
                   || (aSecRef.IsAttachmentReference))
                {
                    aSecRef.GetElementText(out sName);
                    return true;
                }
            }
            return false;
        }


        public override bool GetLawNickname(ref string sName)
        {
            for (SectionReference aSecRef = this; aSecRef != null; aSecRef = aSecRef.Next)
            {
                // A link counts if it is a CrossLawReference or its Location is typed LAW_REF.
                if (aSecRef is CrossLawReference || aSecRef.Location.Type == LocationType.LAW_REF)
                {
                    aSecRef.GetElementText(out sName);
                    return true;
                }
            }
            return false;
        }
        #endregion DocCode/LawCode Utility methods
        #endregion Methods

        #region Implementation
        public override void SetProvisionChain(Provision prov)
        {
            // Recurses outward, so this link and every link after it get the same provision; links
            // before this one are untouched.
            this.Provision = prov;

            if (Next != null)
                Next.SetProvisionChain(prov);
        }

        public override int CountChainLength()
        {
            int count = 0;
            SectionReference secRef = this;
            while (null != secRef)
            {
                count++;
                secRef = secRef.Next;
            }

            return count;
        }

        public override void AddExternals(ref ElementList list)
        {
            // Both this method and AddLawRefs add this link and every outer link, whatever their
            // type.
            for (SectionReference aRef = this; aRef != null; aRef = aRef.Next)
                list.Add(aRef);
        }

        public override void AddLawRefs(ref ElementList list)
        {
            for (SectionReference aRef = this; aRef != null; aRef = aRef.Next)
                list.Add(aRef);
        }

        public void EliminateColoring()
        {
        }

        public virtual bool CanExcuse()
        {
            // Gives true only for a non-alien reference that meets three conditions. Its location
            // must lie within the provision's definitions or defined terms, must match no outer
            // link of the provision's section references, and no defined term of the provision may
            // point to it.
            if (IsAlien)
                return false;

            Provision prov = GetProvision();
            Location testLocation = Location;
            if (!(prov.Definitions.ContainsLocationWithin(testLocation) ||
                prov.DefinedTerms.ContainsLocationWithin(testLocation)))
                return false;

            foreach (SectionReference aRef in prov.SectionReferences)
            {
                // Starting at Next skips the head links themselves, so only outer links are
                // compared with this location.
                for (SectionReference chain = aRef.Next; chain != null; chain = chain.Next)
                {
                    if (chain.Location == Location)
                        return false;
                }
            }

            foreach (DefinedTerm dt in prov.DefinedTerms)
            {
                if (dt.SectionReference == this)
                    return false;
            }

            return true;
        }

        public void SetStartPoint(Point aPoint)
        {
        }

        public void CopyFrom(SectionReference aSrc)
        {
            if (null == aSrc)
                return;

            // Head is reset to this, and the source's outer links are copied one by one. Each
            // CreateCopy runs a copy constructor that calls CopyFrom again, so the whole chain
            // beyond the source is duplicated and appended.
            base.CopyFrom(aSrc);

            m_wordCode = aSrc.WordCode;
            m_stemWordCode = aSrc.StemmedWordCode;
            m_isCapped = aSrc.IsCapped;
            m_head = this;

            if (aSrc.Next != null)
                AddTail(aSrc.Next.CreateCopy());
        }

        public uint ExMemOwned()
        {
            return 0;
        }

        public virtual bool IsCrossInstrumentReference()
        {
            return false;
        }

        protected SectionReference(SectionReference aSrc)
        {
            // Init clears Next and Prev before CopyFrom, so AddTail appends the copied links
            // directly to this new link.
            Init();
            CopyFrom(aSrc);
        }

        protected override CrossReferenceList GetProvCrossRefList(Provision aProv)
        {
            return aProv.SectionReferences;
        }

        /// <summary>
        /// Unlinks only this link; Head and the neighbours' own Next and Prev are left as they
        /// were.
        /// </summary>
        protected virtual void Clear()
        {
            AttachToProvision(null);
            AttachToSource(null);
            m_next = null;
            m_prev = null;
        }

        /// <summary>
        /// Each subclass that takes part in Fixup must override this; the base logs and throws.
        /// </summary>
        protected virtual StorageSourceElement FixupOne(StorageSourceElement aScope)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Error: SectionReference.FixupOne(): not overrided by derived class: ");
            sb.Append(GetType());
            Logger.Logger.Error(sb.ToString());

            throw new GeneralAnalyzerException(sb.ToString());
        }

        /// <summary>
        /// Return a string associated with the passed in decoded ID
        /// </summary>
        /// <returns></returns>
        protected string GetWordString(uint aWordCode)
        {
            return GetWordString(aWordCode, true);
        }

        protected string GetWordString(uint wordCode, bool useIsCapped)
        //if UseIsCapped is false, it doesn't matter if IsCapped is true - 
        //if FALSE, we always return the case of the word as it is in the document; 
        //this is required for LawRefs right now - we want to keep that "IS"!
        {
            string sWord = string.Empty;

            // A missing provision or encoder gives the empty string.
            Provision prov = m_head.Provision;
            if (prov != null)
            {
                WordEncoder encoder = prov.Encoder;
                if (encoder != null)
                    sWord = encoder.Decode((int)wordCode);
            }

            char firstChar = '\0';
            if (!string.IsNullOrEmpty(sWord))
                firstChar = sWord[0];

            bool bLowercase = false;
            // Only a first character from 'a' to 'z' is uppercased: "section" with IsCapped
            // becomes "Section", while "3-a" stays as it is.
            if ('a' <= firstChar && firstChar <= 'z')
                bLowercase = true;

            if (useIsCapped && IsCapped && sWord.Length > 0 && bLowercase)
            {
                StringBuilder sb = new StringBuilder(sWord);
                sb[0] = char.ToUpper(firstChar);
                sWord = sb.ToString();
            }

            return sWord;
        }

        protected void SetElementText(string aElementText)
        {
        }

        /// <summary>
        /// Init leaves Head and IsAttachTemplate alone; the constructors and CopyFrom set Head.
        /// </summary>
        private void Init()
        {
            m_isCapped = false;
            m_wordCode = 0;
            m_stemWordCode = 0;
            m_next = null;
            m_prev = null;
            m_canBeChained = true;
            m_startPoint = null;
        }
        #endregion Implementation
    }
}
