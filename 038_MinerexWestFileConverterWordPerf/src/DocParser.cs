using System;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// DocParser
    /// </summary>
    /// <example>
    /// 2007.04.24 Parserは操作すべきStreamをパラメタ受けすべき。(基本的には固有情報を持っていない)
    ///	Char型で文字を受けているが、文字コードとしては XCHARを用いて５バイトを
    ///	利用することを前提にしているものもあり、移植段階でリファクタリングすべし。
    ///</example>
    public class DocParser
    {
        private DocHeader m_PrefixO;
        private GenericDocStream m_StmG;
        private DocFunction m_Fnc;
        private byte m_Char;
        private byte m_Level;
        private bool m_bFullFile;
        private Int64 m_MaxFc;
        private int m_Fc;
        private UInt16 m_Size;
        private int m_FcInit;


        /// <summary>
        /// Gets or sets the max fc.
        /// </summary>
        /// <value>
        /// The max fc.
        /// </value>
        public Int64 MaxFc
        {
            get { return m_MaxFc; }
            set { m_MaxFc = value; }
        }

        /// <summary>
        /// Gets the char.
        /// </summary>
        /// <value>
        /// The char.
        /// </value>
        public byte Char
        {
            get { return m_Char; }
        }

        /// <summary>
        /// Gets the FNC.
        /// </summary>
        /// <value>
        /// The FNC.
        /// </value>
        public DocFunction Fnc
        {
            get { return m_Fnc; }
        }

        /// <summary>
        /// Gets the begin fc.
        /// </summary>
        /// <value>
        /// The begin fc.
        /// </value>
        public int BeginFc
        {
            // m_Fc is relative to the offset this parser was given, so adding m_FcInit yields the
            // position in the stream.
            get { return m_Fc + m_FcInit; }
        }

        /// <summary>
        /// Gets the size.
        /// </summary>
        /// <value>
        /// The size.
        /// </value>
        public UInt16 Size
        {
            get { return m_Size; }
        }

        /// <summary>
        /// Gets the header.
        /// </summary>
        /// <value>
        /// The header.
        /// </value>
        public DocHeader Header
        {
            get { return m_PrefixO; }
        }

        /// <summary>
        /// Gets the STM.
        /// </summary>
        /// <value>
        /// The STM.
        /// </value>
        public GenericDocStream Stream
        {
            get { return m_StmG; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocParser"/> class.
        /// </summary>
        /// <param name="stmG">The STM G.</param>
        /// <param name="level">The level.</param>
        /// <param name="fullFile">if set to <c>true</c> [full file].</param>
        public DocParser(GenericDocStream stmG, byte level, bool fullFile) : this(stmG, level, fullFile, 0) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocParser"/> class.
        /// </summary>
        /// <param name="stmG">The STM G.</param>
        /// <param name="level">The level.</param>
        public DocParser(GenericDocStream stmG, byte level) : this(stmG, level, true, 0) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocParser"/> class.
        /// </summary>
        /// <param name="stmG">The STM G.</param>
        public DocParser(GenericDocStream stmG) : this(stmG, 0, true, 0) { }

        /// <summary>
        /// Initializes a new instance of the <see cref="DocParser"/> class.
        /// </summary>
        /// <param name="stmG">The STM G.</param>
        /// <param name="level">The level.</param>
        /// <param name="fullFile">if set to <c>true</c> [full file].</param>
        /// <param name="fcInit">The fc init.</param>
        public DocParser(GenericDocStream stmG, byte level, bool fullFile,
            int fcInit)
        {
            m_PrefixO = new DocHeader();
            m_Fnc = new DocFunction();
            this.m_StmG = stmG;
            m_Level = level;
            m_bFullFile = fullFile;
            m_Char = 0;
            m_Fc = 0;
            m_Size = 0;
            m_FcInit = fcInit;
            Init();
        }

        //////////////////////////////////////////////////////////////////////
        // (VISUAL C++では、 MBCS文字を途中までで読まぬように判定する問題のために、 
        // ReadNext()を呼ぶようになっているが、それは、いらない問題だと思われる。
        // しかし、X5対応以前のWPDでは、 そういう心配があるかもしれない。)
        //////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Go text begin
        /// </summary>
        /// <remarks>$TITLE=L01</remarks>
        public void GoTextBegin()
        {
            // With a header the text begins at FCDoc; without one it begins at offset 0.
            GoTo(m_bFullFile ? m_PrefixO.FCDoc : 0);
        }

        /// <summary>
        /// Go to
        /// </summary>
        /// <param name="fc">The fc.</param>
        /// <remarks>$TITLE=L01</remarks>
        public void GoTo(int fc)
        {
            m_Fc = fc;
            m_StmG.SetReadOffset(m_Fc);
        }

        /// <summary>
        /// Reads the next.
        /// </summary>
        /// <param name="allowConversion">if set to <c>true</c> [allow conversion].</param>
        /// <returns></returns>
        public ParseCode ReadNext(bool allowConversion)
        {
            return ReadNext(allowConversion, false);
        }

        /// <summary>
        /// Reads the next.
        /// </summary>
        /// <returns></returns>
        public ParseCode ReadNext()
        {
            return ReadNext(true, false);
        }

        /// <summary>
        /// Read next code.
        /// </summary>
        /// <param name="allowConversion">if set to <c>true</c> if allow some conversion (for 0xF900+x)</param>
        /// <param name="fncOnPlace">if set to <c>true</c> [FNC on place].</param>
        /// <returns></returns>
        /// <remarks>
        /// $TITLE=L01
        /// [ParseCode] fnc(even in Text) is returned as it is</remarks>
        /// <example>
        /// The string is in <code>Func.GetContent()</code>, so that we can use
        /// <code>Func.GetContent()</code> in the succeeding processes.
        ///
        /// To use this function, call <code>GoTo</code> function in advance to move read pointer
        /// to required area.
        ///
        /// <code>
        /// GenericDocStream Stream = ...;
        /// 
        /// DocParser parser = new DocParser(Stream, 0);
        /// parser.GoTextBegin();
        ///
        /// ParseCode code;
        /// while ((code = parser.ReadNext()) != ParseCode.END) {
        ///     if (code == ParseCode.CHAR)
        ///     {
        ///         Console.WriteLine(Char.ConvertFromUtf32(parser.Char));
        ///     }
        ///     else if (code == ParseCode.FNC)
        ///     {
        ///         Console.WriteLine("L:" + parser.Fnc.GetContent().Length);
        ///     }
        ///     else if (code == ParseCode.SKIP)
        ///     {
        ///         Console.WriteLine("0");
        ///     }
        /// }
        /// </code>
        /// </example>
        public ParseCode ReadNext(bool allowConversion, bool fncOnPlace)
        {
            m_Fc = m_StmG.CurrentOffset;
            m_Size = 1;

            // END comes at the header file size or at the end of the stream, whichever comes
            // first.
            if (m_Fc >= m_MaxFc || m_StmG.Read(out m_Char, 1, false) == 0)
            {
                return ParseCode.END;
            }

            // At level 0 codes from 0x82 are functions, and 0x98 to 0xB3 are skipped when
            // conversion is allowed; at other levels everything from 0x80 up is a function.
            if (m_Level == 0)
            {
                //  unsigned char チェック = (char) チェック
                if (m_Char == 0x00 || allowConversion && m_Char >= 0x98 && m_Char < 0xB4)
                {
                    // LN 99/4/15 Omit Ignore Header/Footer/Endnote/Pageheaders tag
                    return ParseCode.SKIP;
                }
                else if (m_Char >= 0x82)
                {
                    // After this the parser is placed past the function, and Char is 0.
                    ReadFnc(fncOnPlace);
                    return ParseCode.FNC;
                }
                else
                {
                    if (allowConversion)
                        DecodeWpSpecific();

                    // Decoding can produce 0 (from Table2), and that is reported as SKIP, not as a
                    // character.
                    if (m_Char == 0x00)
                        return ParseCode.SKIP;
                    else
                        return ParseCode.CHAR;
                }
            }
            else
            {
                if (m_Char >= 0x80)
                {
                    ReadFnc(fncOnPlace);
                    return ParseCode.FNC;
                }
                else
                {
                    if (allowConversion)
                        DecodeWpSpecific();

                    if (m_Char == 0x00)
                        return ParseCode.SKIP;
                    else
                        return ParseCode.CHAR;
                }
            }
        }

        #region ============================== Prvate And Protected Function ==============================

        /// <summary>
        /// Initializes this instance.
        /// </summary>
        private void Init()
        {
            if (m_bFullFile)
            {
                // Reads the header from offset 4 with a length of up to 0xffff; MaxFc then comes
                // from its file size.
                m_PrefixO.FillUp((GenericDocStream)m_StmG, 4, (DataObjectLength)0xffff);	// incldue the size of PRefix, which IS 08.14
                bool IsSupportedVersion = m_PrefixO.IsSupportedVersion;
                MaxFc = m_PrefixO.FileSize;
            }
            else
                MaxFc = 0x7fffffff;
        }

        /// <summary>
        /// Reads the FNC.
        /// </summary>
        /// <param name="bOnPlace">if set to <c>true</c> [b on place].</param>
        /// <remarks>TeXtの取得</remarks>
        private void ReadFnc(bool bOnPlace)
        {
            // Must come before Init and FillUp, so the function offsets are built on the same base
            // as the parser's.
            m_Fnc.SetFcInit(m_FcInit);

            m_Fnc.Init(m_Char, m_Level);
            m_Fnc.FillUp(ref m_StmG, bOnPlace);

            m_Char = 0;
            // Stored relative to m_FcInit, so BeginFc adds it back.
            m_Fc = m_Fnc.BeginFc - m_FcInit;
            m_Size = m_Fnc.Size;
        }

        // table to alter '"'.   set 6F00, 
        private byte[] Table1 = new byte[] {
			229, 197, 230, 198, 228, 196, 225, 224, 226, //   1 -   9
			227, 195, 231, 199, 235, 233, 201, 232, 234, //  10 -  18
			237, 241, 209, 248, 216, 245, 213, 246, 214, //  19 -  27
			252, 220, 250, 249, 223 };					  //  28 -  32
		// table to alter '~'.  set B080   
		private byte[] Table2 = new byte[] { 32, 160, 0 };
		private void DecodeWpSpecific()
		{
			//decode one char. return the followings
			//	LoNIF SkipChar 	0-255	allowConversion! = 0, or did not But iHangul 
			//	LoKSC	SkipChar	kanji area   allowConversion! = 0 	
			//	LoKSC 	!0	only Form Randtion code(0xAF  kNextLine )

			//NIF---------------------------------------
			if (m_Char >= 0x01 && m_Char <= 0x20)
			{
				// Bytes 1 to 32 map through Table1, so byte 1 becomes 229 and byte 32 becomes 223.
				m_Char = Table1[m_Char-1]; // only one byte
				return;
			}
			//KSC---------------------------------------
			else if (m_Char >= 0x80)
			{
				// Only 0x80 to 0x82 fit Table2; the callers pass less than 0x80 here, so this
				// branch is not reached from ReadNext.
				m_Char = Table2[m_Char-0x80]; // only one byte
			}
			//SPACE		
			//other file  JIS-0208  256-65535	allowConversion = 0 or 1
			else
				return;
		}
        #endregion
    }
}
