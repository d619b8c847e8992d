namespace VALTEBEX.VELROVEX.Analyzer.Parser
{
	/// <summary>
	/// Summary description for TextPiece.
	/// </summary>
	public class TextPiece
	{
        #region members
        /// <summary>
        /// Location of beginning of a piece of text.
        /// </summary>
        private int m_start = -1;

        /// <summary>
        /// Location of end of a piece of text.
        /// </summary>
        private int m_end = -1;
        #endregion members

        #region Properties
        /// <summary>
        /// The beginning of a text piece.
        /// </summary>
        public int Start
        {
            get
            {
                return m_start;
            }
            set
            {
                m_start = value;
            }
        }

        /// <summary>
        /// The end of a text piece.
        /// </summary>
        public int End
        {
            get
            {
                return m_end;
            }
            set
            {
                m_end = value;
            }
        }

        /// <summary>
        /// The length of a text piece.
        /// </summary>
        public int Length
        {
            get
            {
                // An unset start (-1) means an empty piece, whatever End holds.
                if (m_start == -1)
                    return 0;

                // Both ends are inclusive, so Start 3 and End 5 give a length of 3.
                return m_end - m_start + 1;
            }
        }
        #endregion Properties


		/// <summary>
		/// The default piece has both ends at -1 and therefore length zero.
		/// </summary>
		public TextPiece():this(-1, -1)
		{
		}	

        public TextPiece(int nStart, int nEnd)
        {
            m_start = nStart;
            m_end = nEnd;
        }	
	}
}
