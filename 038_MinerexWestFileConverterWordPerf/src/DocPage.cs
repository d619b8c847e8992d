using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Minerex.West.FileConverter.GDFWriters;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
    /// <summary>
    /// DocPage
    /// </summary>
    /// <remarks>Sep 15 2004 Prt enhancement page number</remarks>
    public class DocPage
    {
        /// <summary>
        /// Level index into the second dimension of the page tables; valid values are 0 to 4.
        /// </summary>
        private byte m_CurLevel;
        private string m_Format;
        private int m_NoPagesTotal;

        /// <summary>
        /// Gets or sets the current level.
        /// </summary>
        /// <value>
        /// The current level.
        /// </value>
        public byte CurrentLevel
        {
            get { return m_CurLevel; }
            set { m_CurLevel = value; }
        }

        /// <summary>
        /// Gets or sets the format.
        /// </summary>
        /// <value>
        /// The format.
        /// </value>
        public string Format
        {
            get { return m_Format; }
            set { m_Format = value; }
        }

        /// <remarks>Memo: Argument of array are first:page type, second:level</remarks>
        int[,] m_PageNo = new int[4, 5];
        /// <summary>
        /// Method values index m_formats, so they must stay below 7; SetMethod masks them with 7
        /// and wraps a result of 7 to 0.
        /// </summary>
        byte[,] m_Method = new byte[4, 5];
        /// <summary>
        /// Holds the number style for total pages, one entry per level 0 to 4.
        /// </summary>
        byte[] m_MethodTotalPage = new byte[5];

        /// <summary>
        /// table for number style.
        /// </summary>
        /// <remarks>m_Method to m_formats cast table</remarks>
        NumberFormatCode[] m_formats = new NumberFormatCode[] {
			NumberFormatCode.ARABIC, 
			NumberFormatCode.LETTER_COMPACT_WP_LOWER,
			NumberFormatCode.LETTER_COMPACT_WP_UPPER,
			NumberFormatCode.ROMAN_LOWER,
			NumberFormatCode.ROMAN_UPPER,
			NumberFormatCode.ARABIC,
			NumberFormatCode.ARABIC_WITH_0 
		};

        /// <summary>
        /// Bytes the page break codes.
        /// </summary>
        private byte[] PageBreakCodes = new byte[] { 
			0xB4, 0xB5, 0xCA, 0xBA, 0xCD, 0xB7, 0xBD, 0xC0,
			0xC1, 0xC3, 0xC7, 0xC8, 0x00 };

        /// <summary>
        /// Initializes a new instance of the <see cref="DocPage"/> class.
        /// </summary>
        public DocPage()
        {
            // Every counter starts at page 1 and every method at 0, which m_formats maps to Arabic
            // numbering.
            m_CurLevel = 0;
            m_NoPagesTotal = 0;
            m_Format = null;

            //m_PageNo 全要素を1で初期化
            //m_Method	"0"(Arabic numbering)等で初期化
            for (int i = 0; i < 4; i++)
            {
                for (int j = 0; j < 5; j++)
                {
                    m_PageNo[i, j] = 1;
                    m_Method[i, j] = 0;
                }
                // Runs only for i = 0 to 3, so m_MethodTotalPage[4] keeps its default of 0, the
                // same value.
                m_MethodTotalPage[i] = 0;
            }
            return;
        }

        /// <summary>
        /// inc page count
        /// </summary>
        /// <remarks>Default Level is CurLev</remarks>
        public void Inc()
        {
            Inc((byte)0, m_CurLevel);
        }

        /// <summary>
        /// Increments the specified type.
        /// </summary>
        /// <param name="Type">The type.</param>
        public void Inc(byte Type)
        {
            Inc(Type, m_CurLevel);
        }

        /// <summary>
        /// Increments the specified type.
        /// </summary>
        /// <param name="Type">The type.</param>
        /// <param name="Level">The level.</param>
        public void Inc(byte Type, byte Level)
        {
            // No bounds check: Type must be below 4 and Level below 5, or an
            // IndexOutOfRangeException is thrown.
            m_PageNo[Type, Level]++;
        }

        /// <summary>
        /// Decrements this instance.
        /// </summary>
        public void Dec()
        {
            Dec((byte)0, m_CurLevel);
        }

        /// <summary>
        /// Decrements the specified type.
        /// </summary>
        /// <param name="Type">The type.</param>
        public void Dec(byte Type)
        {
            Dec(Type, m_CurLevel);
        }

        /// <summary>
        /// Decrements the specified type.
        /// </summary>
        /// <param name="Type">The type.</param>
        /// <param name="Level">The level.</param>
        public void Dec(byte Type, byte Level)
        {
            // The count never drops below zero; a decrement at 0 is ignored, though negative
            // values set by SetNo stay as they are.
            int NoPage = m_PageNo[Type, Level];
            if (NoPage != 0)
            {
                m_PageNo[Type, Level]--;
            }
            return;
        }

        /// <summary>
        /// Gets the no.
        /// </summary>
        /// <returns></returns>
        public int GetNo()
        {
            return GetNo((byte)0, m_CurLevel);
        }

        /// <summary>
        /// Gets the no.
        /// </summary>
        /// <param name="Type">The type.</param>
        /// <returns></returns>
        public int GetNo(byte Type)
        {
            return GetNo(Type, m_CurLevel);
        }

        /// <summary>
        /// Gets the no.
        /// </summary>
        /// <param name="Type">The type.</param>
        /// <param name="Level">The level.</param>
        /// <returns></returns>
        public int GetNo(byte Type, byte Level)
        {
            return m_PageNo[Type, Level];
        }

        /// <summary>
        /// Sets the no.
        /// </summary>
        /// <param name="Count">The count.</param>
        public void SetNo(int Count)
        {
            SetNo(0, m_CurLevel, Count);
        }

        /// <summary>
        /// Sets the no.
        /// </summary>
        /// <param name="Type">The type.</param>
        /// <param name="Count">The count.</param>
        public void SetNo(PageNoType Type, int Count)
        {
            SetNo(Type, m_CurLevel, Count);
        }

        /// <summary>
        /// Sets the no.
        /// </summary>
        /// <param name="Type">The type.</param>
        /// <param name="Level">The level.</param>
        /// <param name="Count">The count.</param>
        public void SetNo(PageNoType Type, byte Level, int Count)
        {
            // Type is cast to byte, so PageNoType values must stay within 0 to 3.
            m_PageNo[(byte)Type, Level] = Count;
        }

        /// <summary>
        /// Sets the method.
        /// </summary>
        /// <param name="Method">The method.</param>
        public void SetMethod(byte Method)
        {
            SetMethod(0, m_CurLevel, Method);
        }

        /// <summary>
        /// Sets the method.
        /// </summary>
        /// <param name="Type">The type.</param>
        /// <param name="Method">The method.</param>
        public void SetMethod(PageNoType Type, byte Method)
        {
            SetMethod(Type, m_CurLevel, Method);
        }

        /// <summary>
        /// Sets the method total page.
        /// </summary>
        /// <param name="Method">The method.</param>
        public void SetMethodTotalPage(byte Method)
        {
            SetMethodTotalPage(m_CurLevel, Method);
        }

        /// <summary>
        /// Sets the method total page.
        /// </summary>
        /// <param name="Level">The level.</param>
        /// <param name="Method">The method.</param>
        public void SetMethodTotalPage(byte Level, byte Method)
        {
            m_MethodTotalPage[Level] = (byte)((Method & 7) % m_formats.Length);
        }

        /// <summary>
        /// Sets the method.
        /// </summary>
        /// <param name="Type">The type.</param>
        /// <param name="Level">The level.</param>
        /// <param name="Method">The method.</param>
        public void SetMethod(PageNoType Type, byte Level, byte Method)
        {
            // Only the low three bits are kept, for example a method of 9 becomes 1.
            m_Method[(byte)Type, Level] = (byte)((Method & 7) % m_formats.Length);
        }

        /// <summary>
        /// Make formatted page no
        /// </summary>
        /// <returns></returns>
        public string MakeFormattedPageNo(DocParser Parser)
        {
            StringBuilder builder = new StringBuilder();
            //	A bRewind flag is not added, because this is called out of a cycle.
            if (m_Format == null || m_Format.Length == 0)
                return SgmWriter.MakeQuoted(GetNo().ToString());

            // In the format string, each of F900 to F903 stands for a page counter type and F906
            // for the total page count; other characters are copied as they are.
            foreach (char ch in m_Format)
            {
                XCHAR xchar = new XCHAR(ch);

                if (xchar.xchar >= 0xF900 && xchar.xchar < 0xF904) // F900+xで対応
                {
                    // Assumes XCHAR.ASCII yields 0x20 plus the offset from F900, giving a type
                    // index from 0 to 3.
                    byte pnt = (byte)(xchar.ASCII - 0x20);
                    DocAutonumber.WriteNumb(builder, m_PageNo[pnt, m_CurLevel], m_formats[m_Method[pnt, m_CurLevel]]);
                }
                else if (xchar.xchar == 0xF906)
                {
                    // The total is counted once and cached, so the first call rescans the whole
                    // document.
                    DocAutonumber.WriteNumb(builder, GetNoPagesTotal(Parser), m_formats[m_MethodTotalPage[m_CurLevel]]);
                }
                else
                {
                    builder.Append(ch);
                }
            }

            return SgmWriter.MakeQuoted(builder.ToString());
        }

        #region ============================== protected And Private Function ==============================

        /// <summary>
        /// Gets the no pages total.
        /// </summary>
        /// <param name="Parser">The parser.</param>
        /// <returns></returns>
        /// <remarks>関数		: CDocPage::GetNoPagesTotal
        /// 概要		: 文書の総ページを数える
        /// 注意		: GoTextBegin後に呼ばれる
        /// 		: この関数は，Phase02_{L,M,H}のどれかでしか呼ばれていない。
        /// 		: 従って，
        /// 		: 外部からL07 LinkというFuncをDocに付け替えた時など，
        /// 		: WP6.1の「Total Pages」を使用して，
        /// 		: すぐ後にそのPageを使った時に，もう一回計算してしまう問題がある。
        /// </remarks>
        private int GetNoPagesTotal(DocParser docParser)
        {
            // Zero means not yet counted, so a document whose count comes out as zero is scanned
            // again on every call.
            if (m_NoPagesTotal != 0)
                return m_NoPagesTotal;

            //	Initial value
            DocTHide Hide = new DocTHide();
            int[] NoPagesTotal = new int[5];

            // Each level starts at one page, since the first page has no break before it.
            for (byte i = 0; i < 5; i++)
                NoPagesTotal[i] = 1;	// standard value

            byte Lev = 0;						//    "LEVEL 1"のLevel

            //－－－	前処理
            int FcBegin = docParser.Stream.CurrentOffset;
            // Parsing moves the shared stream, so the start offset is saved above and restored
            // after the scan.
            docParser.GoTextBegin();

            //－－－	１本スキャンする
            for (ParseCode ParserCode = ParseCode.BEGIN; ParserCode != ParseCode.END; ParserCode = docParser.ReadNext())
            {
                //------	FNC切り出し 
                if (ParserCode == ParseCode.FNC)
                {
                    DocFunction Fnc = docParser.Fnc;
                    if (Fnc.IsActive)
                    {
                        // Hidden functions are skipped, so their breaks do not count as pages.
                        if (Hide.IsHidden(Fnc))
                            continue;

                        byte FncCode = Fnc.FncCode;
                        Byte SubFnc = Fnc.SubFncCode;

                        //------	DELRTNを変換する。
                        //------	DELRTN，ENDRTN 
                        if (FncCode == 208 && SubFnc <= 40)
                            FncCode = (byte)(208 - SubFnc);

                        //------	Page Break 
                        if (FncCode >= 180 && FncCode < 208)
                        {
                            // The trailing 0x00 in the list can never match here, because FncCode
                            // is at least 180.
                            foreach (byte ThisFncCode in PageBreakCodes)
                                if (ThisFncCode == FncCode)
                                {
                                    NoPagesTotal[Lev]++;
                                    break;
                                }
                        }
                        else
                        {
                            switch (FncCode)
                            {
                                //------	Levelling 
                                case 0xD8:
                                    // Needs at least two header bytes and the start of the size
                                    // list; shorter data is skipped.
                                    if (SubFnc != 2 || Fnc.InfoSize < 2 + 2)
                                        continue;

                                    //	long
                                    byte FirLev = Fnc.GetContent()[1];
                                    byte NumLev = Fnc.GetContent()[0];
                                    byte[] NoPageList = Util.SubArray(Fnc.GetContent(), 2, Fnc.GetContent().Length - 2); // ←CDocPage::GetNoPagesTotalでは、情報サイズが足りるかチェックされており、エラーになったらFNC全体を読み飛ばしているので、存在チェック必要ないかも。
                                    List<short> sizes = Util.ToListOf<short>(NoPageList, BitConverter.ToInt16);
                                    for (byte i = 0; i < NumLev; i++)
                                    {
                                        // Stops when the level passes 4 or the list runs out, for
                                        // example first level 3 with 4 levels writes only levels 3
                                        // and 4.
                                        if (FirLev + i >= NoPagesTotal.Length || i >= sizes.Count)
                                            break;
                                        NoPagesTotal[FirLev + i] = sizes[i];
                                    }
                                    break;

                                //	長さのチェックは Levels から行われている．
                                //------	New Page Number 
                                case 0xDB:
                                    //	long
                                    if (SubFnc != 2 || Fnc.InfoSize < 1)
                                        continue;

                                    //	info->Info
                                    byte NewPageNoLev = Fnc.GetContent()[0];
                                    if (NewPageNoLev >= NoPagesTotal.Length)
                                        continue;

                                    NoPagesTotal[NewPageNoLev]++;
                                    break;

                                //------	Force OddPage No / Force EvenPage No 
                                case 0xDC:
                                    //	char
                                    if (SubFnc != 2 || Fnc.InfoSize < 1)
                                        continue;

                                    //	info->Info
                                    byte FrcOddEvenLev = Fnc.GetContent()[0];
                                    if (FrcOddEvenLev >= NoPagesTotal.Length)
                                        continue;

                                    // Never goes below zero, as in Dec.
                                    if (NoPagesTotal[FrcOddEvenLev] != 0)
                                        NoPagesTotal[FrcOddEvenLev]--;
                                    break;
                            }
                        }
                    }
                }
            }   //for each char

            //－－－	後処理
            docParser.Stream.SetReadOffset(FcBegin);

            // Only the level 0 total is returned and cached, although counts are kept for all five
            // levels.
            return m_NoPagesTotal = NoPagesTotal[Lev];
        }
        #endregion
    }
}
