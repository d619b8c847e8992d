using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
    /// <summary>
    /// A skipped run of characters, recorded at a sentence and word position. A word value of -1
    /// means the run comes before the sentence's first word.
    /// </summary>
    public class Skip
    {
        private int m_nSentence;
        private int m_nWord;
        private int m_nChars;

        public int Sentence { get { return m_nSentence; } }
        public int Word { get { return m_nWord; } }
        public int Chars { get { return m_nChars; } }

        public Skip()
            : this(0, -1, 0)
        { }

        public Skip(int nSentence, int nWord, int nChars)
        {
            m_nSentence = nSentence;
            m_nWord = nWord;
            m_nChars = nChars;
        }
    }

    public class SkipArray : LazyLoadList<Skip>
    {
        public void Add(int nSentence, int nWord, int nChars)
        {
            Add(new Skip(nSentence, nWord, nChars));
        }

        /// <summary>
        /// Entries must be sorted by sentence, then by word. The scan stops at the first entry past
        /// the given position. Example: skips of 3 at (0,1) and 4 at (1,0) give 3 for position
        /// (0,5) and 7 for (1,2).
        /// </summary>
        public int SkippedCharacterCount(int nSentence, int nWord)
        {
            var skippedCharactersCount = 0;
            for (int index = 0, count = Count; index < count; index++)
            {
                if (this[index].Sentence < nSentence || (this[index].Sentence == nSentence && this[index].Word <= nWord))
                {
                    skippedCharactersCount += this[index].Chars;
                }
                else
                {
                    break;
                }
            }
            return skippedCharactersCount;
        }
    }
}
