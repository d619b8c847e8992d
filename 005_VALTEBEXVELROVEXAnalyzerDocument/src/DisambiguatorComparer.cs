/*
 * Holds a snapshot of three neighbouring section-number texts (previous, current and next), each
 * paired with its SectionNumberStyle, plus a separate default style. The constructor sets all
 * seven values once, and the getter-only properties expose them with no way to change them
 * afterwards.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    public class DisambiguatorComparer
    {
        #region Fields

        private string m_previous;
        private SectionNumberStyle m_previousStyle;

        private string m_text;
        private SectionNumberStyle m_style;

        private string m_nextText;
        private SectionNumberStyle m_nextStyle;

        /// <summary>
        /// Not tied to any one of the three texts; it comes from the constructor's last argument.
        /// </summary>
        private SectionNumberStyle m_defaultStyle;
        #endregion

        #region Properties

        /// <summary>
        /// The properties read as pairs taken from consecutive constructor arguments: Prev with
        /// PrevStyle, Text with Style, and Next with NextStyle.
        /// </summary>
        public string Prev
        {
            get
            {
                return m_previous;
            }
        }
        public SectionNumberStyle PrevStyle
        {
            get
            {
                return m_previousStyle;
            }
        }
        public string Text
        {
            get
            {
                return m_text;
            }
        }
        public SectionNumberStyle Style
        {
            get
            {
                return m_style;
            }
        }
        public string Next
        {
            get
            {
                return m_nextText;
            }
        }
        public SectionNumberStyle NextStyle
        {
            get
            {
                return m_nextStyle;
            }
        }
        public SectionNumberStyle DefaultStyle
        {
            get
            {
                return m_defaultStyle;
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// default constructor. Calls the constructor
        /// with empty parameters. These should never
        /// get set to a real value, or the behavior may
        /// have unforeseen results. 
        /// </summary>
        public DisambiguatorComparer()
            : this(string.Empty, SectionNumberStyle.None,
            string.Empty, SectionNumberStyle.None,
            string.Empty, SectionNumberStyle.None,
            SectionNumberStyle.None)
        {
        }
        /// <summary>
        /// Stores each argument as given with no null or range checks, so a null text comes back
        /// unchanged from Prev, Text or Next.
        /// </summary>
        public DisambiguatorComparer(string aPrev,
        SectionNumberStyle aPrevStyle, string aText, SectionNumberStyle aStyle,
        string aNext, SectionNumberStyle aNextStyle, 
        SectionNumberStyle aDefaultStyle)
        {
            m_previous = aPrev;
            m_previousStyle = aPrevStyle;

            m_text = aText;
            m_style = aStyle;

            m_nextText = aNext;
            m_nextStyle = aNextStyle;

            m_defaultStyle = aDefaultStyle;
        }
        #endregion
    }
}
