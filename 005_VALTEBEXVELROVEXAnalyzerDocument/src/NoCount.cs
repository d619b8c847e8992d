namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Records one span of text that is excluded from counting. It holds where the span starts, how
    /// many characters it covers and the paragraph it starts in.
    /// </summary>
    public class NoCount
    {
        private int m_startPosition;
        private int m_numCharacters;
        private int m_paragraphNumber;

        public int StartPosition
        {
            get { return m_startPosition; }
            set { m_startPosition = value; }
        }
        public int NumCharacters
        {
            get { return m_numCharacters; }
            set { m_numCharacters = value; }
        }

        public int ParagraphNumber
        {
            get { return m_paragraphNumber; }
            set { m_paragraphNumber = value; }
        }

        /// <summary>
        /// Default Constructor for the <c>NoCount<c> class.
        /// Initializes the StartPosition, NumCharacters, and ParagraphNumber variables to zero.
        /// </summary>
        public NoCount() : this(0, 0, 0)
        { }


        /// <summary>
        /// Constructor for the <c>NoCount<c> class.
        /// </summary>
        /// <param name="startPos">the character position where the no-count section is</param>
        /// <param name="numChars">the number of characters in the no-count section</param>
        /// <param name="paraNum">the paragraph number for the start of the no-count section</param>
        public NoCount(int startPos, int numChars, int paraNum)
        {
            // The values are stored as given with no range check, so a negative or zero length
            // passes through unchanged.
            m_startPosition = startPos;
            m_numCharacters = numChars;
            m_paragraphNumber = paraNum;
        }
    }
}
