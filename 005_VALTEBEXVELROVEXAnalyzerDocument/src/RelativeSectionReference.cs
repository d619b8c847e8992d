using System;
using System.Collections.Generic;
using System.Text;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Base class for relative references. Anchor picks the starting point (First, Current or
    /// Last), and Offset is a signed step away from it.
    /// </summary>
    [Serializable]
    public class RelativeSectionReference : SectionReference
    {
        #region Attributes
        private RelativeAnchor m_anchor;
        private int m_offset;
        private uint m_offsetWordCode;
        #endregion Attributes

        #region Properties
        public RelativeAnchor Anchor
        {
            get { return m_anchor; }
            set { m_anchor = value; }
        }

        public int Offset
        {
            get { return m_offset; }
            set { m_offset = value; }
        }

        public uint OffsetWordCode
        {
            get { return m_offsetWordCode; }
            set { m_offsetWordCode = value; }
        }
        #endregion Properties

        #region Constructors
        protected RelativeSectionReference()
        {
        }

        protected RelativeSectionReference(uint aWordCode, uint aStemWordCode)
            : base(aWordCode, aStemWordCode)
        {
        }

        /// <summary>
        /// This constructor does not call a base constructor with arguments or set Anchor, Offset
        /// or OffsetWordCode. It starts with default values, zero Offset and the first enum
        /// member as its anchor.
        /// </summary>
        protected RelativeSectionReference(string aXdocInfo)
        {
        }

        protected RelativeSectionReference(RelativeSectionReference aSrc)
        {
            CopyFrom(aSrc);
        }
        #endregion Constructors

        #region Methods
        public override void GetElementText(out string sText)
        {
            sText = GetText();
        }

        /// <summary>
        /// for S List purposes, only the last two words count
        /// </summary>
        /// <returns></returns>
        public override string GetPartText(bool bLowerCase)
        {
            StringBuilder sb = new StringBuilder();
            // The text is the offset word, then a space, then the stem word.
            sb.Append(GetOffsetWord());
            sb.Append(' ');
            sb.Append(GetStemWord());
            if (bLowerCase)
                return sb.ToString().ToLower();

            return sb.ToString();
        }

        public override string GetXdocInfoText()
        {
            return null;
        }

        public string GetOffsetWord()
        {
            // The offset word keeps its case as written in the document. IsCapped does not apply
            // to it.
            return GetWordString(m_offsetWordCode, false);
        }

        public void CopyFrom(RelativeSectionReference aSrc)
        {
            if (null == aSrc)
                return;

            base.CopyFrom(aSrc);
            m_anchor = aSrc.m_anchor;
            m_offset = aSrc.m_offset;
            m_offsetWordCode = aSrc.m_offsetWordCode;
        }

        public uint exSizeofThis()
        {
            return 0;
        }
        #endregion Methods

        #region Implementation
        /// <summary>
        /// a relative reference has 4 types:
        /// Paragraph: @scope is known; returns @scope
        /// Current: @scope is a provision; returns @scope
        ///          @scope is not a provision; result is abstract
        /// First:
        ///      @scope is provision or not:
        ///      ParaRelative: one step into the document according to reference type: subinstrument or paragraph
        ///      !ParaRelative: scope either k provision or it is to the left of the document root
        ///                      example: See Exhibit A Outline 1 to Section 3-a-1
        ///                      See clause 3-a-1 of Exhibit A Outline 1 to Section 3-a
        ///          for the latter case, one step to the right of the current IS as defined by Last&Offset==0
        ///                      only one step?
        /// Last:
        ///      if k scope is NIL,
        ///      @scope is provision or the last subinstrument of root:
        ///          1st instrument of root -> 1st provision in this instrument
        ///                                 -> (1st provision bearing this id)
        ///          last instrument of root -> last provision in last instrument
        ///                                  -> (last provision bearing this offset)
        ///      @scope is a subinstrument:
        ///          1st instrument of root -> 1st provision in this instrument
        ///                                 -> (1st provision bearing this id)
        ///          last instrument of root -> !!! last provision in this instrument!!!
        ///                                  -> (last provision bearing this offset)
        /// </summary>
        /// <returns></returns>
        protected StorageSourceElement GetAnchorElement(StorageSourceElement scope)
        {
            // A null scope means this is the last link of the chain, so resolution starts from the
            // head's provision.
            StorageSourceElement result = scope;
            Provision prov = Head.Provision;

            RelativeAnchor aType = m_anchor;
            switch (aType)
            {
                case RelativeAnchor.Current:
                    if (result == null)
                        result = prov;
                    else if (!result.IsProvision)
                        return null;
                    break;

                case RelativeAnchor.First:
                    if (result == null)
                        result = (StorageSourceElement)prov.GetAncestor(SourceElementType.SUBINSTRUMENT);
                    else if (!result.IsProvision)
                    {
                        // A non-provision scope is narrowed to the subinstrument that holds its
                        // leftmost deepest element.
                        result = (StorageSourceElement)result.GetLeftmostDeepest();
                        result = (StorageSourceElement)result.GetAncestor(SourceElementType.SUBINSTRUMENT);
                    }
                    // A paragraph reference whose scope is already a provision keeps it. Otherwise
                    // the loop descends to the first child.
                    if (SectionReferenceType.ParaRelative != Type || !result.IsProvision)
                    {
                        while (result != null)
                        {
                            if (result.ChildCount > 0) // descend
                            {
                                result = (StorageSourceElement)result.GetChild(0);
                                break;
                            }
                            result = (StorageSourceElement)result.Next;
                            // If no child is found before a numbered sibling, the walk stops and
                            // the result is null, because numbered elements end the unnumbered
                            // run.
                            if (result != null && result.IsNumbered)
                                result = null;
                        }
                    }
                    break;

                case RelativeAnchor.Last:
                    if (result == null)
                        result = (StorageSourceElement)prov.GetAncestor(SourceElementType.SUBINSTRUMENT);
                    else if (!result.IsProvision)
                    {
                        result = (StorageSourceElement)result.GetRightmostDeepest();
                        result = (StorageSourceElement)result.GetAncestor(SourceElementType.SUBINSTRUMENT);
                    }
                    // Last goes to the last child when there is one, then to the last sibling at
                    // that level. A null result from GetAncestor above would throw here.
                    int i = result.ChildCount;
                    if (i > 0)
                        result = (StorageSourceElement)result.GetChild(i - 1);
                    result = (StorageSourceElement)result.GetLastSibling();
                    break;
            }

            return result;
        }

        private void Init()
        {
            
        }
        #endregion Implementation
    }
}
