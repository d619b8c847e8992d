using System;
using Minerex.West.Ffc.FfcUtilities;
using Minerex.West.FileConverter.WordPerfectConverter;

using Minerex.West.FileConverter.GDFWriters;
using Minerex.West.FileConverter.Configuration;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// Provides one-symbol-oriented writing on the level of 
    /// TRANSPUBs and STATPUBs with paragraph boundaries detection 
    /// and formulae juxtaposition.
    /// </summary>
    public class SgmWriter : GDFWriterContainer
    {
        internal bool IsInNocount { get { return m_bInNocount; } }
        public bool IsOutputAllowed{ get{ return m_bOutputAllowed; }set{m_bOutputAllowed = value;} }
        public bool IsWordBreakAllowed{ get{ return m_bWordBreakAllowed; }set{m_bWordBreakAllowed = value;} }

        public int Counter { get { return m_Counter; } set { m_Counter = value; } }

        internal SgmTag TagAllowed { get { return m_sgmTag; } }

        private int      m_Counter = 1;
        #region private fields
        /// <summary>
        /// Indicator that fragment of text under nocount tags 
        /// so far prohibited.
        /// </summary>
        private bool     m_bInNocount;
        /// <summary>
        /// Indicator that normal text can be placed on out.sgm fp.
        /// So far it is allowed also in nocount fragments.
        /// </summary>
        private bool     m_bOutputAllowed;
        /// <summary>
        /// An ability to put space into normal text.
        /// </summary>
        private bool     m_bWordBreakAllowed;
        /// <summary>
        /// File address in source file of current output character block.
        /// </summary>
        private int      m_Fc;
        private int      m_Count;
        /// <summary>
        /// Counter for character having non-zero font index, soft page 
        /// boundary, code 31 or code 241.
        /// </summary>
        private int      m_CountSpecial;
        /// <summary>
        /// Map file assigning SGML character positions (count of characters not
        /// involved in formations, no spaces are always assumed in other formations) 
        /// to file addresses.
        /// </summary>
        private MapFile  m_MapPar;
        #endregion// private fields

        public SgmWriter()
        {
        }

        /// <summary>Constructor.  Generates an offset-character mapping file.
        /// <param name="sMapFileName">Name of a file to contain offset association.</param>
        /// </summary>
        public SgmWriter(string sMapFileName)
        {
            m_Fc = 0;
            m_Count = 0;
            m_CountSpecial = 0;
            m_bWordBreakAllowed = false;

            m_MapPar = new MapFile(sMapFileName, true);
        }

        /// <summary>Constructor.  Generates an offset-character mapping
        /// in the given stream.
        /// <param name="theMemoryStream">Stream to contain association map</param>
        /// </summary>
        public SgmWriter(System.IO.MemoryStream theMemoryStream)
        {
            m_Fc = 0;
            m_Count = 0;
            m_CountSpecial = 0;
            m_bWordBreakAllowed = false;

            m_MapPar = new MapFile(theMemoryStream, true);
        }

        #region Tags handling

        public bool WriteTag(bool bIsOpen, TagType tagType)
        {
            string sTagName = Util.GetEnumLiteral(tagType);
            
            return base.WriteTag(bIsOpen, sTagName, null);
        }

        public bool WriteTag(TagType tagType, string sValue)
        {
            string sTagName = Util.GetEnumLiteral(tagType);

            return base.WriteTag(sTagName, sValue);
        }

        public bool WriteTag(bool bIsOpen, string sTagName)
        {
            return base.WriteTag(bIsOpen, sTagName, null);
        }

        //
        // WriteTagForce may be used to write tags which we don't want to control
        //

        public void WriteTagForce(TagType tagType)
        {
            string sTagName = Util.GetEnumLiteral(tagType);
            WriteTagForce(true, sTagName, null);
        }

        public void WriteTagForce(bool bIsOpen, TagType tagType)
        {
            string sTagName = Util.GetEnumLiteral(tagType);
            WriteTagForce(bIsOpen, sTagName, null);
        }

        public void WriteTagForce(bool bIsOpen, TagType tagType, string sValue)
        {
            string sTagName = Util.GetEnumLiteral(tagType);
            WriteTagForce(bIsOpen, sTagName, sValue);
        }

        /// <summary>
        /// Returns the count of characters written only when already inside nocount; when this call
        /// opens the fragment itself it closes it too and returns 0.
        /// </summary>
        public int WriteInNocount(string sStr, int nSizeInFile)
        {
            // Remembers whether the caller already opened nocount, so nested calls neither open
            // nor close it a second time.
            bool bWasNocount = m_bInNocount;
            int nLen = sStr.Length;
            int nLenOut = 0;

            if (!bWasNocount)
                BeginNocount();

            for (int i = 0; i < nLen; ++i)
                if (WriteChar(sStr[i], 0))
                    nLenOut++;

            if (!bWasNocount)
                EndNocount(nLenOut, nSizeInFile);
            
            return (bWasNocount ? nLenOut: 0);
        }
        #endregion

        #region nocount handling methods
        public void BeginNocount()
        {
            WriteTagForce(TagType.nocount);
            
            m_bInNocount = true;

            FreezeCounting();
        }
        internal void EndNocount(int nNoCharacters, int nSizeInFile)
        {
            Minerex.West.Ffc.FfcUtilities.Logger.Write(LogLevel.Verbose, "end nocount for {0} char, size {1}", nNoCharacters, nSizeInFile);
            
            // The closing tag carries characters written minus bytes consumed, e.g. 3 characters
            // from 5 bytes gives "-2".
            WriteTagForce(false, TagType.nocount, (nNoCharacters - nSizeInFile).ToString());
                    
            // Must follow the closing tag so counting resumes only after the nocount fragment is
            // complete.
            UnfreezeCounting(nSizeInFile);

            m_bInNocount = false;
        }
        #endregion

        /// <summary>
        /// Increment position counter according to characters 
        /// writing, change font, write text characters in out.sgm.
        /// Derived from GenericWriter.WriteChar.
        /// </summary>
        /// <param name="c">char to write</param>
        /// <param name="Fc">File Address of a character source.</param>
        public void WriteChar(char c, int Fc, ushort TabStop)
        {
            if (!base.WriteChar(c, TabStop))
                return;

            // A map entry is written only when the source address jumps; consecutive characters
            // from adjacent bytes extend the current fragment without a new line.
            if (Fc != m_Fc && m_MapPar != null)
                m_MapPar.AddFragment(m_Count, Fc);

            // Expecting the next character one byte further on, so a run of contiguous source
            // bytes yields a single fragment entry.
            m_Fc = Fc + 1;
            m_Count++;

            m_bWordBreakAllowed = false;
        }//WriteChar()

        /// <summary>
        /// The unknown tag type is never allowed, regardless of the tag table.
        /// </summary>
        public bool IsTagAllowed(TagType tagType)
        {
            if (tagType == TagType.unknown)
                return false;

            string sTagName = Util.GetEnumLiteral(tagType);

            return m_sgmTag[sTagName];
        }

        #region Overloading from GDFWriterContainer
        /// <summary>
        /// Starts a new map paragraph; character counts restart at zero for each paragraph.
        /// </summary>
        public void BeginParag(int Fc)
        {
            m_Fc =
                Fc;

            if (m_MapPar != null)
                m_MapPar.AddParagraph(Fc);

            m_Count = m_CountSpecial = 0;

            base.BeginParag(Fc);
        }

        public void EndParag(int Fc)
        {
            // Flushes the trailing fragment; an empty paragraph adds no entry.
            if (m_Count != 0 && m_MapPar != null)
                m_MapPar.AddFragment(m_Count, Fc);

            base.EndParag(Fc);
        }

        public void EndDoc()
        {
            // Disposing the map writes its pending entry and closes or flushes the output.
            if (m_MapPar != null)
                m_MapPar.Dispose();
            m_MapPar = null;
        }
        #endregion

        #region Quoting

        /// <summary>
        /// Return string embraced in quotation marks - double quotes
        /// inside string are escaped with a backslash.
        /// </summary>
        /// <param name="Str">String to quote.</param>
        public  static  string MakeQuoted(string Str)
        {
            return MakeQuoted(Str, String.Empty);
        }

        /// <summary>
        /// A null or empty prefix is ignored; every double quote in Str is preceded by a backslash.
        /// </summary>
        public  static  string MakeQuoted(string Str, string Pref)
        {
            string result = String.Empty;

            if (!String.IsNullOrEmpty(Pref))     
                result = Pref;

            result += '\"';

            foreach (char c in Str)
            {
                if (c == '\"') result += '\\';    /* any '"' --> '\"' */
                result += c;
            }

            result += '\"';

            return result;
        }//MakeQuoted()
        #endregion

        /// <summary>
        /// Releases the map before the base container so the map is finalized even if the base
        /// disposal fails.
        /// </summary>
        public virtual void Dispose()
        {
            if (m_MapPar != null)
            {
                m_MapPar.Dispose();
                m_MapPar = null;
            }
            base.Dispose();
        }
    }//SgmWriter
}//Namespace
