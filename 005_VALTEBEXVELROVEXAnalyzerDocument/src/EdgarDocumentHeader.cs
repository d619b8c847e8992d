namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// EDGAR Document header
    /// </summary>
    public class EdgarDocumentHeader
    {
        #region Private Instance Fields

        /// <summary>
        /// Sequence and paragraph default to 0 and are never range-checked, so negative or
        /// duplicate values are kept as given.
        /// </summary>
        private int m_nSequence;

        private int m_nParagraph;

        private int m_nDescrJargonType;

        private string m_sType;

        private string m_sDescription;
        #endregion

        #region Public Instance Properties

        /// <summary>
        /// Sequence Number as it appears in the primary.html
        /// </summary>
        public int Sequence
        {
            get { return m_nSequence; }
            set { m_nSequence = value; }
        }

        /// <summary>
        /// Paragraph Number in the source document
        /// </summary>
        public int Paragraph
        {
            get { return m_nParagraph; }
            set { m_nParagraph = value; }
        }

        /// <summary>
        /// Descriptive Jargon Index DescrJargonIndex Code
        /// e.g. FSFBase, MANDConceptIds, MANDText etc.
        /// </summary>
        public int DescrJargonType
        {
            get { return m_nDescrJargonType; }
            set { m_nDescrJargonType = value; }
        }

        /// <summary>
        /// Type from EDGAR Document Header e.g. EX-101.SCH
        /// </summary>
        public string Type
        {
            get { return m_sType; }
            set { m_sType = value; }
        }

        /// <summary>
        /// Description of the document type from EDGAR Document Header
        /// </summary>
        public string Description
        {
            get { return m_sDescription; }
            set { m_sDescription = value; }
        }
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the EdgarDocumentHeader class
        /// with default members
        /// </summary>
        public EdgarDocumentHeader()
            : this(0, 0, -1, string.Empty, string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the EdgarDocumentHeader class
        /// </summary>
        /// <param name="nSequence">Sequence in the file</param>
        /// <param name="nParagraph">Paragraph  in the file</param>
        /// <param name="nDescrJargonType">Descriptive JargonType</param>
        /// <param name="sType">Type like DOCUMENT etc.</param>
        /// <param name="sDescription">Description</param>
        public EdgarDocumentHeader(
            int nSequence,
            int nParagraph,
            int nDescrJargonType,
            string sType,
            string sDescription)
        {
            // The parameterless constructor passes sequence 0, paragraph 0, jargon type -1 and
            // empty strings, so a default header has non-null Type and Description.
            m_nSequence = nSequence;
            m_nParagraph = nParagraph;
            // A value of -1 here comes from the parameterless constructor; code reading headers
            // can expect it on headers built without a category code.
            m_nDescrJargonType = nDescrJargonType;
            // Type and Description are stored as given, so a null passed here stays null and only
            // the parameterless constructor guarantees empty strings.
            m_sType = sType;
            m_sDescription = sDescription;
        }
        #endregion
    }
}
