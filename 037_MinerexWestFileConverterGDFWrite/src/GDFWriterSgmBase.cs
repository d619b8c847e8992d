using System;
using System.IO;
using Minerex.West.FileConverter.DpChar;
using Minerex.West.Ffc.FfcUtilities;
using Minerex.West.FileConverter.Configuration;
using Minerex.West.FileConverter.WordPerfectConverter;

namespace Minerex.West.FileConverter.GDFWriters
{
    /// <summary>
    /// This is the base implementation of the GDF writer.
    /// It can output in the simpest form (SGML without map or with map).
    /// To be used as the base class for other GDF writers.
    /// Instance live for the duration of one conversion of a Windows file.
    /// </summary>
    public class GDFWriterSgmBase : IGDFWriter
    {
        #region Data Attributes
        /// <summary>
        /// Set from FontHandler; WriteChar dereferences it, so it must be assigned before the first
        /// character.
        /// </summary>
        protected DpFontWrapper m_font;
        protected MapFile m_map;
        protected MapFileXY m_mapXY;
        /// <summary>
        /// Per instance, so each writer writes to and closes only the stream its own InitWriter
        /// opened.
        /// </summary>
        protected TextWriter m_wrSgm;
        protected SgmTag m_sgmTag;
        protected int m_nCount;
        protected bool m_bCountingFrozen;
        #endregion Data Attributes

        #region IGDFWriter Members
        public virtual bool WriteChar(char c, int nPos)
        {
            // Only characters reported as written reach IncCounter's map entry, so map offsets
            // follow output characters rather than input characters.
            return IncCounter(WriteChar(c), nPos);
        }

        public virtual void BeginParag(int nPos)
        {
            // A count of -1 marks a paragraph start tied to its source position; negative
            // positions are never mapped.
            if (nPos >= 0 && m_map != null)
                m_map.Add(-1, nPos);
            // Counting restarts with each paragraph, so map counts are offsets within the current
            // paragraph.
            m_nCount = 0;
        }

        public virtual void EndParag(int nPos)
        {
            // An empty paragraph adds no end entry; after three written characters the end entry
            // is (3, nPos).
            if (m_nCount > 0 && nPos >= 0 && m_map != null)
                m_map.Add(m_nCount, nPos);
        }

        public virtual void FreezeCounting()
        {
            m_bCountingFrozen = true;
        }

        /// <summary>
        /// The caller passes how many output characters were produced while frozen, so later
        /// offsets stay aligned, e.g. count 4 plus 2 resumes at 6.
        /// </summary>
        public virtual void UnfreezeCounting(int nCount)
        {
            m_bCountingFrozen = false;
            m_nCount += nCount;
        }

        public virtual DpFontWrapper FontHandler
        {
            set { m_font = value; }
        }

        public virtual void Dispose()
        {
            m_wrSgm.Close();
            if (m_map != null)
                m_map.Dispose();
            if (m_mapXY != null)
                m_mapXY.Dispose();
        }

        public virtual void InitWriter(string sSgmFileName, string sMapFileName, SgmTag sgmTag)
        {
            m_wrSgm = new StreamWriter(sSgmFileName);
            if(!Str.IsEmpty(sMapFileName))
                m_map = new MapFile(sMapFileName, true);
            m_sgmTag = sgmTag;
        }

        public virtual bool WriteTag(bool bIsOpen, string sTagName, string sValue)
        {
            Writer.Write("<" + (bIsOpen ? sTagName : "/" + sTagName) + (sValue == null ? "" : "=" + sValue) + ">");
            // && binds tighter than ||: a line break follows closing p and table, opening and
            // closing header, footer, fntext and entext, and only opening cell.
            if (!bIsOpen && (sTagName == "p" || sTagName == "table")
                || sTagName=="header" || sTagName=="footer" || sTagName=="fntext" || sTagName=="entext"
                || (bIsOpen && sTagName=="cell"))
                Writer.WriteLine();
            return true;
        }
        #endregion IGDFWriter Members

        #region Implementation Methods

        #region Write methods
        /// <summary>
        /// Can be overriden to modify counting of chars within paragraphs
        /// </summary>
        protected virtual bool IncCounter(bool bWroteChar, int nPos)
        {
            /* verify if the char was actually output by the GDF Writer for inclusion in map*/
            if (!m_bCountingFrozen && bWroteChar)
            {
                // The offset is recorded before incrementing, so the first character of a
                // paragraph maps at 0.
                if (nPos >= 0 && m_map != null)
                    m_map.Add(m_nCount, nPos);
                m_nCount++;
            }
            return bWroteChar;
        }

        protected virtual bool WriteChar(char c)
        {
            return WriteDpChar(m_font.ConvertToDpChar(c));
        }

        protected virtual bool WriteDpChar(char c)
        {
            // Vertical tab, non-breaking space and tab fall back to a plain space when their tag
            // is turned off; this test must come before the control-character branches.
            if ((c == 11 && !m_sgmTag["eol"]) || (c == 160 && !m_sgmTag["hrdspace"]) || (c == '\t' && !m_sgmTag["tab"]))
                Writer.Write(' ');
            else if (c < '\t')
                Writer.Write("<chr=0>");
            else if (c == '>' || c == '<' || c < ' ' || c >= 127)
                Writer.Write(m_font.DpCharToSgm(c));
            else
                Writer.Write(c);
            return true;
        }
        #endregion Write methods

        #region Properties

        public MapFile MapFile
        {
            get { return m_map; }
        }

        public TextWriter Writer
        {
            get { return m_wrSgm; }
        }
        #endregion Properties

        #endregion Implementation Methods
    }
}
