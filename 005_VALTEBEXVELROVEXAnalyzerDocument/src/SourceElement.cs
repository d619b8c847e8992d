/*
 * Adds to a MainElement what a referenced element needs: the list of cross references pointing at
 * it, optional Jargon, a list of its duplicates, and ExternSourceInfo. When ExternSourceInfo is
 * present it marks the element alien and replaces its text and page. Both constructors create a
 * new References list and set IsSource, from their argument or to true. IsReferredTo,
 * GetReferencesByLocation and HasRefElementWithin read References. HasRefElementWithin looks at an
 * element's duplicates instead of the element when it has any.
 */
using System;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	[Serializable]
	public class SourceElement : MainElement
	{
		#region Attributes
		private CrossReferenceList m_references;
	    private Jargon m_jargon;
	    private SourceElementList m_duplicatesList;
        private ExternSourceInfo m_externSourceInfo;
	    /// <summary>
	    /// -1 means not yet counted; GetSourceWordCount stores the first GetWordCount result, and
	    /// nothing in this class resets it.
	    /// </summary>
	    private int m_sourceWordCount = -1;
        #endregion Attributes

        #region Properties
        public Jargon Jargon
        {
            get { return m_jargon; }
            set { m_jargon = value; }
        }

        public ExternSourceInfo ExternSourceInfo
        {
            get { return m_externSourceInfo; }
            set { m_externSourceInfo = value; }
        }

        /// <summary>
        /// Any non-null ExternSourceInfo makes the element alien, which switches Page and both
        /// GetElementText methods to that info.
        /// </summary>
        public bool IsAlien
        {
            get { return null != m_externSourceInfo; }
        }

        public bool InEmbedInstrument
        {
            get
            {
                // Without a provision, the element is not treated as inside an embedded
                // instrument.
                if (Provision == null)
                    return false;

                return Provision.IsInEmbeddedInstrument;
            }
        }

        /// <summary>
        /// duplicates_list: duplicates list
        /// </summary>
        public SourceElementList DuplicatesList
        {
            get { return m_duplicatesList; }
            // The setter keeps its own list, creating it once, and copies the given list's
            // contents into it rather than storing that list.
            set
            {
                if (null == m_duplicatesList)
                    m_duplicatesList = new SourceElementList();

                m_duplicatesList.CopyFrom(value);
            }
        }

        /// <summary>
        /// references: composition of information about the current source
        /// </summary>
        public CrossReferenceList References
        {
            get { return m_references; }
            // Works like DuplicatesList: one owned list, refilled from the value.
            set
            {
                if (null == m_references)
                    m_references = new CrossReferenceList();

                m_references.CopyFrom(value);
            }
        }

        public override int Page
        {
            get
            {
                if (IsAlien)
                    return ExternSourceInfo.Page;

                return Location.Page;
            }
        }
        #endregion Properties

        #region Constructors
        public SourceElement()
		{
			m_jargon = null;
            m_externSourceInfo = null;
            // The parameterless form marks the element as a source and starts with empty
            // References and DuplicatesList and no Jargon or ExternSourceInfo.
            IsSource = true;
			m_references = new CrossReferenceList();
			m_duplicatesList = new SourceElementList();
		}

        /// <summary>
        /// Initializes the m_sourceElements members.
        /// </summary>
        /// <param name="jargon">Jargon element</param>
        /// <param name="sourceInfo">External source information</param>
        /// <param name="duplicatesList">SourceElement of duplicates</param>
        /// <param name="isSource">value to determine IsSource</param>
        public SourceElement(Jargon jargon,
            ExternSourceInfo sourceInfo,
            SourceElementList duplicatesList,
            Boolean isSource)
        {
            m_jargon = jargon;
            m_externSourceInfo = sourceInfo;
            IsSource = isSource;
            // No list exists yet at this point, so a new one is created and filled from
            // duplicatesList.
            if (null == m_duplicatesList)
                m_duplicatesList = new SourceElementList();

            m_duplicatesList.CopyFrom(duplicatesList);
            m_references = new CrossReferenceList();
        }
        #endregion Constructors

        #region Methods
        public void CopyFrom(SourceElement aSrc)
        {
            if (aSrc == this)
                return;

            base.CopyFrom(aSrc);
            
            // References is not copied. Jargon is shared with the source. ExternSourceInfo is
            // first taken over as is, then replaced by a new instance built from the source's when
            // that is non-null. The duplicates list becomes null when the source's is null;
            // otherwise it is refilled from it.
            m_jargon = aSrc.Jargon;
            m_externSourceInfo = aSrc.ExternSourceInfo;

            if (aSrc.DuplicatesList == null)
                m_duplicatesList = null;
            else
            {
                if (m_duplicatesList == null)
                    m_duplicatesList = new SourceElementList();

                m_duplicatesList.CopyFrom(aSrc.DuplicatesList);
            }

            if (null != aSrc.ExternSourceInfo)
                m_externSourceInfo = new ExternSourceInfo(aSrc.ExternSourceInfo);
        }

        public void RemoveFromDuplicateList()
        {
            if (m_duplicatesList == null)
                return;

            // This element is expected to be in its own duplicates list. Example: with [A, B] held
            // by B, removing B leaves [A]. Because one entry remains, A's DuplicatesList setter
            // receives null and this list is emptied.
            int index = m_duplicatesList.IndexOf(this);
            m_duplicatesList.RemoveAt(index);

            if (m_duplicatesList.Count == 1) 
            {
                m_duplicatesList[0].DuplicatesList = null;
                m_duplicatesList.Clear();
            }
        }

        public void SetExternSourceInfo(string sText, string sInsTitle, string sSecTitle, Int32 nPage)
        {
            m_externSourceInfo = new ExternSourceInfo (sText, sInsTitle, sSecTitle, nPage);
        }

        public virtual bool IsReferredTo()
        {
            if (m_references.IsEmpty)
                return false;
            else
                return true;
        }

       public virtual bool IsReferredTo(LocationType eType)
        {
            // Asks References whether any entry has the given location type.
            return m_references.HasLocationType(eType);
        }

        public void Dispose()
        {
        }

        /// <summary>
        /// return a list of @this's own elements that matches @type
        /// </summary>
        /// <param name="type"></param>
        /// <param name="refFiltered"></param>
        public void GetReferencesByLocation(LocationType type, ref CrossReferenceList refFiltered)
        {
            // Matching references are appended to the caller's list, which is not cleared first.
            foreach (Element e in References)
            {
                if (e.Location.Type == type)
                    refFiltered.Add(e);
            }
        }

        /// <summary>
        /// returns TRUE if there's at least one referenced source-element inside it.
        /// </summary>
        /// <param name="sourceElemList"></param>
        /// <returns></returns>
        public bool HasRefElementWithin(SourceElementList sourceElemList)
        {
            SourceElementList newList = new SourceElementList();
            // If no element of the list lies within this element's Location, the method returns
            // false at once.
            if (!sourceElemList.FindAllWithinLocation(Location, ref newList))
                return false;

            foreach (SourceElement anElement in newList)
            {
                // An element without duplicates is checked itself; one with duplicates is judged
                // by its duplicates only.
                if (anElement.DuplicatesList.IsEmpty)
                {
                    if (anElement.IsReferredTo())
                        return true;
                }
                else
                {
                    foreach (SourceElement subEl in anElement.DuplicatesList)
                    {
                        if (subEl.IsReferredTo())
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// search through @aNewList for a matching element
        /// </summary>
        /// <param name="aNewList"></param>
        /// <returns></returns>
        public virtual SourceElement FindMatch(SourceElementList aNewList)
        {
            return null;
        }

        /// <summary>
        /// if the following SourceElement has a SplitDTL() == TRUE'
        /// it is split into this element.Just return FALSE
        /// </summary>
        /// <returns></returns>
        public virtual bool IsAtSentStartAfterQuot()
        {
            return false;
        }

        public virtual bool SplitDTL()
        {
            return false;
        }

        public virtual void GetSourceStemmedCodes(
            out UIntArray wordArray)
        {
            GetStemmedWordCodes(out wordArray, false);
        }

        public virtual bool MatchesOriginalText(UIntArray otherArray)
        {
            return HasSameText(otherArray);
        }

        public int GetSourceWordCount()
        {
            if (-1 == m_sourceWordCount)
                m_sourceWordCount = GetWordCount();

            return m_sourceWordCount;
        }

        public string GetElementText()
        {
            // Alien elements return ExternSourceInfo.Text instead of the MainElement text;
            // ToString uses this method.
            if (IsAlien)
                return ExternSourceInfo.Text;

            return base.GetElementText();
        }

        public override void GetElementText(out string s)
        {
            if (IsAlien)
            {
                s = ExternSourceInfo.Text;
                return;
            }

            base.GetElementText(out s);
        }

        public override string ToString()
        {
            return GetElementText();
        }
        #endregion Methods
    }
}
