#region Directives

using System;
using System.Text;

#endregion

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// Represents a point along a provisions return values.
    /// </summary>
    public class Point : IComparable
    {
        #region Member Variables

        private Boolean m_open;
        private Int32 m_paragraph;
        private Int32 m_sentence;
        private Int32 m_word;
        private Int32 m_page;
        private Int32 m_character;
        #endregion

        #region Read-only Properties

        public Boolean Open { get { return m_open; } }

        #endregion

        #region Read-Write Properties

        public Int32 OffsetPage
        {
            get { return m_page; }
            set { m_page = value; }
        }

        public Int32 OffsetParagraph
        {
            get { return m_paragraph; }
            set { m_paragraph = value; }
        }

        public Int32 OffsetSentence
        {
            get { return m_sentence; }
            set { m_sentence = value; }
        }

        public Int32 OffsetWord
        {
            get { return m_word; }
            set { m_word = value; }
        }

        public Int32 OffsetCharacter
        {
            get { return m_character; }
            set { m_character = value; }
        }

        /// <summary>
        /// A word offset of -1 marks a point before the first word of its sentence.
        /// </summary>
        public Boolean StartsSentence
        {
            get { return (m_word == -1); }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates an invalid location point for default list initialization.
        /// </summary>
        public Point()
            : this(false, 0, 0, 0) { }

        /// <summary>
        /// Creates an invalid location point for default list initialization.
        /// </summary>
        /// <param name="isStartPoint">Specifies if this is for use as a starting point.</param>
        public Point(Boolean isStartPoint)
            : this(isStartPoint, 0, 0, 0) { }

        /// <summary>
        /// Creates a new location point object.
        /// </summary>
        /// <param name="isStartPoint">Specifies if this is a "start" location point.</param>
        /// <param name="paragraphOffset">The zero-based offset point in the paragraph array.</param>
        /// <param name="sentenceOffset">The zero-based offset point into the sentence.</param>
        /// <param name="wordOffset">The zero-based offset point into the word.</param>
        public Point(Boolean isStartPoint, Int32 paragraphOffset, Int32 sentenceOffset, Int32 wordOffset)
        {
            m_paragraph = paragraphOffset;
            m_sentence = sentenceOffset;
            m_word = wordOffset;
            m_open = isStartPoint;
            m_character = 0;
            m_page = 0;
        }

        /// <summary>
        /// Creates a new location point object by copying an existing location point object.
        /// </summary>
        /// <param name="point">An existing location point object</param>
        public Point(Point point)
        {
            CopyFrom(point);
        }//Constructor

        /// <summary>
        ///  Copies the specified source location point variable into this object.
        /// </summary>
        /// <param name="source">The source location point object.</param>
        public void CopyFrom(Point source)
        {
            m_open = source.Open;
            m_paragraph = source.OffsetParagraph;
            m_sentence = source.OffsetSentence;
            m_word = source.OffsetWord;
            m_page = source.OffsetPage;
            m_character = source.OffsetCharacter;
        }//CopyFrom
        #endregion

        #region Methods

        public void IncrementWord()
        {
            m_word = m_word + 1;
        }//IncrementWord

        public void DecrementWord()
        {
            m_word = m_word - 1;
        }//DecrementWord

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            return builder.ToString();
        }//ToString

        /// <summary>
        /// Order is paragraph, then sentence, then word; page, character and the open flag are
        /// ignored, and the result is always -1, 0 or 1.
        /// </summary>
        public Int32 CompareTo(object rhs)
        {
            Int32 result = 0;
            // A non-Point argument throws an invalid cast exception.
            Point rhsPoint = (Point)rhs;

            result = m_paragraph - rhsPoint.m_paragraph;
            if (result != 0) {
                return (result < 0) ? -1 : 1;
            }//endif we can determine a less than or greater than postion

            result = m_sentence - rhsPoint.m_sentence;
            if (result != 0) {
                return (result < 0) ? -1 : 1;
            }//endif we can determine a less than or greater than postion

            result = m_word - rhsPoint.m_word;
            if (result != 0) {
                return (result < 0) ? -1 : 1;
            }//endif we can determine a less than or greater than postion

            return 0;
        }//CompareTo
        #endregion

        #region Boolean Comparison Operators

        public static Boolean operator ==(Point lhs, Point rhs)
        {
            Boolean isEqual = false;

            // Null operands are equal only when both are null; the casts to object avoid calling
            // this operator again.
            if ((object)lhs == null || (object)rhs == null)
                isEqual = (Object.Equals(lhs, null) && Object.Equals(rhs, null));
            else if (lhs.CompareTo(rhs) == 0)
                isEqual = true;

            return isEqual;
        }//operator::op_Equality

        public static Boolean operator !=(Point lhs, Point rhs)
        {
            return (!(lhs == rhs));
        }//operator::op_Inequality

        /// <summary>
        /// The ordering operators throw on a null left operand.
        /// </summary>
        public static Boolean operator <(Point lhs, Point rhs)
        {
            return (lhs.CompareTo(rhs) < 0);
        }//operator::op_LessThan

        public static Boolean operator <=(Point lhs, Point rhs)
        {
            return (lhs.CompareTo(rhs) <= 0);
        }//operator::op_LessThanOrEqual

        public static Boolean operator >(Point lhs, Point rhs)
        {
            return (lhs.CompareTo(rhs) > 0);
        }//operator::op_GreaterThan

        public static Boolean operator >=(Point lhs, Point rhs)
        {
            return (lhs.CompareTo(rhs) >= 0);
        }//operator::op_GreaterThanOrEqual

        public override Boolean Equals(Object obj)
        {
            Point p = obj as Point;

            if (p == (Point)null)
                return false;

            // Equality uses the same three offsets as CompareTo.
            return m_paragraph == p.m_paragraph && m_sentence == p.m_sentence && m_word == p.m_word;
        }

        public override int GetHashCode()
        {
            unchecked { return (m_paragraph * 397 ^ m_sentence) * 397 ^ m_word; }
        }
        #endregion
    }

    /// <summary>
    /// Container class for the Point object.
    /// </summary>
    public class PointList : Common.LazyLoadList<Point>
    {
        #region Constructors

        /// <summary>
        /// Default constructor
        /// </summary>
        public PointList()
            : base() { }

        #endregion

        #region Methods

        #endregion
    }//PointList
}//namespace VALTEBEX.VELROVEX.Analyzer
