using System;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>This class contains details of a date tag in the VELROVEX Analyzer XML</summary>
    public class Date : MainElement
    {
        #region ========== M E M B E R  V A R I A B L E S ==========

        /// <summary>Day of the date</summary>
        private int m_day = 0;

        /// <summary>Month of the date</summary>
        private int m_month = 0;

        /// <summary>Year of the date</summary>
        private int m_year = 0;

        /// <summary>Weekday of the date</summary>
        private string m_weekDay = string.Empty;

        /// <summary>Is document date or not</summary>
        private bool m_dateOfMainDoc = false;

        /// <summary>Is  this date comparable to other dates in the same document</summary>
        private bool m_comparable = false;

        /// <summary>Date Type like Voting date or Effective date etc</summary>
        private DateType m_dayType = DateType.Unknown;

        /// <summary>Actual full date</summary>
        private DateTime m_date;

        /// <summary>Label text before the date text, ex. "Dated:"</summary>
        private string m_dateLabel;

        #endregion

        #region ========== P R O P E R T I E S ==========

        /// <summary>Gets or sets Day of the date</summary>
        public int Day
        {
            get { return m_day; }
            set { m_day = value; }
        }

        /// <summary>Gets or sets Month of the date</summary>
        public int Month
        {
            get { return m_month; }
            set { m_month = value; }
        }

        /// <summary>Gets or sets Year of the date</summary>
        public int Year
        {
            get { return m_year; }
            set { m_year = value; }
        }

        /// <summary>Gets or sets WeekDay of the date</summary>
        public string WeekDay
        {
            get { return m_weekDay; }
            set { m_weekDay = value; }
        }

        /// <summary>Gets or sets whether document date or not</summary>
        public bool MainDocumentDate
        {
            get { return m_dateOfMainDoc; }
            set { m_dateOfMainDoc = value; }
        }

        /// <summary>Gets or sets whether this date comparable to other dates in the same document</summary>
        public bool IsComparable
        {
            get { return m_comparable; }
            set { m_comparable = value; }
        }

        /// <summary>Gets/sets superscript text attached to the date ex. "B.E.1, Day 1, year 2, Month 3"</summary>
        public string SuperScriptText
        {
            get;
            set;
        }

        ///<summary>The type of the date like Voting date or Effective date</summary>
        public DateType DatesType
        {
            get { return m_dayType; }
            set { m_dayType = value; }
        }

        /// <summary>Actual full date</summary>
        public DateTime RealDate
        {
            get { return m_date; }
            set { m_date = value; }
        }

        /// <summary>Label text before the date text, ex. "Dated:"</summary>
        public string DateLabel
        {
            get { return m_dateLabel; }
            set { m_dateLabel = value; }
        }

        #endregion

        #region ========== C O N S T R U C T O R S  /  D E S T R U C T O R ==========

        /// <summary>Default Constructor</summary>
        public Date()
        {
            // initialize
            Init();
        }

        /// <summary>Constructor: a copy of Date design pattern</summary>
        public Date(Date aSrc)
        {
            // Copies only the base fields plus day, month, year and the two flags. WeekDay,
            // SuperScriptText, DatesType, RealDate and DateLabel keep their default values on the
            // new instance.
            CopyFrom(aSrc);
        }

        #endregion

        #region ========== C L A S S  M E T H O D S ==========

        /// <summary>copy from the given source, this copy is for Date</summary>
        /// <param name="source">source to copy from</param>
        public void CopyFrom(Date source)
        {
            // if source is equal to this, don't do anything
            if (source == this)
                return;

            // call base class' copyFrom
            base.CopyFrom(source);

            // get Day, Month, Year, MainDocumentDate, and Comparable
            m_day = source.Day;
            // The target's day, month and year are overwritten even when the source values are
            // zero, so an unset source clears a set target.
            m_month = source.Month;
            m_year = source.Year;
            m_dateOfMainDoc = source.MainDocumentDate;
            m_comparable = source.IsComparable;
        }

        /// <summary>Get element text (Override base class' method)</summary>
        /// <param name="s">string to return</param>
        public override void GetElementText(out string s)
        {
            // if (Document type is Diff, use ToString
            if (Configuration.Configuration.Instance.Mode == AnalyzerMode.Diff)
                s = ToString();
            // else, call the base class' method
            else
                base.GetElementText(out s);
        }

        /// <summary>Override: return string value of Date</summary>
        /// <returns>Returns either the xml text of this date or string value after translated properly</returns>
        public override string ToString()
        {
            // ToString needs all three of day, month and year above zero to produce a short date;
            // if any one is zero it falls back to the element's XML text.
            DateTime dt;
            string ret;
            // If we have the day, month and year for this date, then return the date only in short format e.g 6/3/2010
            // Otherwise, return the XML text for this date
            if (m_day > 0 && m_month > 0 && m_year > 0)
            {
                try
                {
                    // Day, month and year are each checked only for being positive, so a
                    // combination like 31/2/2020 reaches the DateTime constructor and throws
                    // ArgumentOutOfRangeException here.
                    dt = new DateTime(m_year, m_month, m_day);
                    // The "d" format follows the current culture, e.g. year 2010, month 6, day 3
                    // gives 6/3/2010 under en-US and 03/06/2010 under en-GB.
                    ret = dt.ToString("d");
                }
                catch (ArgumentOutOfRangeException)
                {
                    // An impossible date gives null rather than the XML text, so callers of
                    // ToString must handle a null result.
                    ret = null;
                }
            }
            else
                return GetElementText();

            return ret;
        }

        #region ========== Helper Methods ==========

        /// <summary>initialize</summary>
        private void Init()
        {
            // initialize day, month, and year
            m_day = 0;
            // These values restate the field initializers, so a Date built by the default
            // constructor always starts out with no parts set.
            m_month = 0;
            m_year = 0;

            // initialize main document, and comparable
            m_dateOfMainDoc = false;
            m_comparable = false;

            // initialize weekday
            m_weekDay = string.Empty;
        }
        #endregion
        #endregion
    }
}
