using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    /// Holds a paragraph's range as sentence and word positions, plus its text. A value of -1 marks
    /// a bound that has not been set yet.
    /// </summary>
    public class ParagraphText
    {
        private int    m_nBeginSentence;
        private int    m_nBeginWord;
        private int    m_nEndSentence;
        private int    m_nEndWord;
        private string m_sText = string.Empty;

        public int BeginSentence
        {
            get { return m_nBeginSentence; }
            set { m_nBeginSentence = value; }
        }

        public int EndSentence
        {
            get { return m_nEndSentence; }
            set { m_nEndSentence = value; }
        }

        public int BeginWord
        {
            get { return m_nBeginWord; }
            set { m_nBeginWord = value; }
        }

        public int EndWord
        {
            get { return m_nEndWord; }
            set { m_nEndWord = value; }
        }

        public string Text
        {
            get { return m_sText; }
            set { m_sText = value; }
        }

        public ParagraphText(int nBeginSentence, int nBeginWord, int nEndSentence, int nEndWord) :
            this(nBeginSentence, nBeginWord, nEndSentence, nEndWord, string.Empty)
        { }

        /// <summary>
        /// The end word is left at -1, so a range built here has no upper word bound until EndWord
        /// is set.
        /// </summary>
        public ParagraphText(int nBeginSentence, int nBeginWord, int nEndSentence) :
            this(nBeginSentence, nBeginWord, nEndSentence, -1, string.Empty)
        { }

        public ParagraphText(int nBeginSentence, int nBeginWord) :
            this(nBeginSentence, nBeginWord, -1, -1, string.Empty)
        { }

        public ParagraphText(int nBeginSentence) :
            this(nBeginSentence, -1, -1, -1, string.Empty)
        { }

        public ParagraphText() :
            this(-1, -1, -1, -1, string.Empty)
        { }

        public ParagraphText(int nBeginSentence, int nBeginWord, int nEndSentence, int nEndWord, string sText)
        {
            m_nBeginSentence = nBeginSentence;
            m_nBeginWord = nBeginWord;
            m_nEndSentence = nEndSentence;
            m_nEndWord = nEndWord;
            m_sText = sText;
        }

        /// <summary>
        /// Copies every field of the source. A null source throws in CopyFrom.
        /// </summary>
        public ParagraphText(ParagraphText aSrc)
        {
            CopyFrom(aSrc);
        }

        /// <summary>
        /// Copying from itself does nothing. The method returns this so calls can be chained.
        /// </summary>
        public ParagraphText CopyFrom(ParagraphText aSrc)
        {
            if (aSrc != this)
            {
                m_nBeginSentence = aSrc.m_nBeginSentence;
                m_nBeginWord = aSrc.m_nBeginWord;
                m_nEndSentence = aSrc.m_nEndSentence;
                m_nEndWord = aSrc.m_nEndWord;
                m_sText = aSrc.m_sText;
            }
            return this;
        }
    }

    /// <summary>
    /// Used as a stack of open paragraphs. Lookups scan in order and return the first match.
    /// </summary>
    public class ParagraphTextList: LazyLoadList<ParagraphText>
    {
        public void Push(ParagraphText paragraphText)
        {
            Add(paragraphText);
        }

        /// <summary>
        /// Closes the range before adding it, so an entry pushed here always has both end bounds
        /// set.
        /// </summary>
        public void Push(ParagraphText paragraphText, int nEndSentence, int nEndWord)
        {
            paragraphText.EndSentence = nEndSentence;
            paragraphText.EndWord = nEndWord;
            Push(paragraphText);
        }

        /// <summary>
        /// Returns null on an empty list instead of throwing.
        /// </summary>
        public ParagraphText Pop()
        {
            ParagraphText result = null;
            int count = Count;
            if (count > 0)
            {
                result = this[count - 1];
                RemoveLast();
            }
            return result;
        }

        /// <summary>
        /// Needs an exact match on both begin sentence and begin word. On a miss, index is left
        /// equal to Count.
        /// </summary>
        public ParagraphText FindBeginText(int nBeginSentence, int nBeginWord, ref int index)
        {
            index = 0;
            while (index < Count)
            {
                ParagraphText paratext = this[index];
                if ((paratext.BeginSentence == nBeginSentence) &&
                    (paratext.BeginWord == nBeginWord))
                {
                    return paratext;
                }
                index += 1;
            }
            return null;
        }

        /// <summary>
        /// Sentence and word bounds are compared separately, not as (sentence, word) pairs.
        /// Example: a range from sentence 1 word 5 to sentence 3 word 2 rejects a paragraph ending
        /// at sentence 2 word 9, because 9 &gt; 2.
        /// </summary>
        public ParagraphText FindWithinText(ParagraphText srcText, ref int index)
        {
            index = 0;
            while (index < Count)
            {
                ParagraphText paratext = this[index];
                if ((paratext.BeginSentence >= srcText.BeginSentence) &&
                    (paratext.BeginWord >= srcText.BeginWord) &&
                    (paratext.EndSentence <= srcText.EndSentence) &&
                    (paratext.EndWord <= srcText.EndWord))
                {
                    return paratext;
                }
                index += 1;
            }
            return null;
        }

        /// <summary>
        /// Uses the same separate comparisons as FindWithinText. A word number above the range's
        /// end word fails even when the sentence lies strictly inside the range.
        /// </summary>
        public ParagraphText FindWordWithin(int nSentence, int nWord)
        {
            for (int index = 0; index < Count; index += 1)
            {
                ParagraphText paratext = this[index];
                if ((paratext.BeginSentence <= nSentence) &&
                    (paratext.BeginWord <= nWord) &&
                    (paratext.EndSentence >= nSentence) &&
                    (paratext.EndWord >= nWord))
                {
                    return paratext;
                }
            }
            return null;
        }

        /// <summary>
        /// Removes only the first contained entry that is found, not every match.
        /// </summary>
        public bool RemoveParagraphText(ParagraphText srcText)
        {
            int index = -1;
            if (FindWithinText(srcText, ref index) != null)
            {
                RemoveAt(index);
                return true;
            }
            return false;
        }
    }
}
