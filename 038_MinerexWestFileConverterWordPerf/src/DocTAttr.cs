/*
 * Tracks the text attributes wanted now against those last written, plus paragraph, table, row and
 * cell nesting, margins, alignment and pending tabs, and turns changes into tags through an
 * SgmWriter. Setters such as SetBold, SetStyle or SetOverrideIndent only update ta_new or the
 * margin fields and mark m_bTaChanged. Tags come out lazily: WriteChar opens a paragraph if
 * needed, then WriteAttributes writes paragraph attributes once per paragraph and diffs ta_new
 * against ta_old in WriteTextAttrChange. Tabs are held by SuspendTab and flushed by
 * WriteSuspendedTab before underline changes, line breaks and inserted text. Paragraph,
 * SetTableRow and SetTable close inner structures before opening new ones.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

using Minerex.West.FileConverter.DpChar;
using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
	/// <summary>
	/// HideLevel comes from DocTHide; Init resets it to 0 together with the rest of the state.
	/// </summary>
	public class DocTAttr : DocTHide
	{
		internal bool IsSup
		{
			get { return ta_new.m_Superscript; }
		}

		internal bool WasSup
		{
			get { return ta_old.m_Superscript; }
		}

		internal bool IsSub
		{
			get { return ta_new.m_Subscript; }
		}

		internal bool WasSub
		{
			get { return ta_old.m_Subscript; }
		}

		internal bool IsItalic
		{
			get { return ta_new.m_Italic; }
		}

		internal bool WasItalic
		{
			get { return ta_old.m_Italic; }
		}

		internal bool IsBold
		{
			get { return ta_new.m_Bold; }
			// This setter writes ta_new directly and, unlike SetBold, leaves m_bTaChanged
			// untouched, so the change is emitted only once something else marks attributes as
			// changed.
			set { ta_new.m_Bold = value; }
		}

		internal bool WasBold
		{
			get { return ta_old.m_Bold; }
		}

		public bool IsCaption
		{
			get { return ta_new.m_Caption; }
		}

		public bool WasCaption
		{
			get { return ta_old.m_Caption; }
		}

		public DocStyle ParagStyle
		{
			get { return m_StylePar; }
		}

		public DocStyle CharStyle
		{
			get { return (DocStyle)m_StyleStack.GetTop(); }
		}

		public ParagraphAlignment ParagAlign
		{
			get { return m_ParagAlign; }
		}

		/// <summary>
		/// While true, the next visible write reapplies the paragraph alignment as line alignment
		/// in WriteAttributes and then clears the flag.
		/// </summary>
		public bool NewLine
		{
			get { return m_bNewLine;  }
			set { m_bNewLine = value; }
		}

		public bool IsInParag
		{
			get { return m_bInParag; }
		}

		public bool IsInTable
		{
			get { return m_bInTable; }
		}

		public bool IsInRow
		{
			get { return m_bInRow; }
		}

		public bool IsInCell
		{
			get { return m_bInCell; }
		}

		public bool IsParagAttrWritten
		{
			get { return m_bParagAttrWritten; }
		}

		public bool IsTextAttrChanged
		{
			get { return m_bTaChanged; }
		}

		/// <summary>
		/// True from paragraph start until the first visible character; it gates SetOverrideIndent,
		/// the counting of leading tabs and the recording of leading spaces.
		/// </summary>
		public bool ParagraphBegin
		{
			get { return m_bParagBegin; }
			set { m_bParagBegin = value; }
		}

		public DocFont FontHandler
		{
			set { m_font = value; }
			get { return m_font; }
		}

		public SgmWriter SgmWriter
		{
			set { m_sgm = value; }
			get { return m_sgm; }
		}

		/// <summary>
		/// Snapshot of character attributes plus override margin, override indent and character
		/// style; ta_new holds the wanted state and ta_old what was last written.
		/// </summary>
		private class ta
		{
			public bool				m_Italic;
			public bool				m_Bold;
			public bool				m_Underlined;
			public bool				m_DblUnderlined;
			public bool				m_Subscript;
			public bool				m_Superscript;
			public ushort			m_LeftMargine;
			public ushort			m_Indent;
			public bool				m_Caption;
			public bool				m_bTabUndelined;
			public bool				m_bSpaceUndelined;
			public byte				m_UndelineStyle;
			public SystemIndexes	m_StyleSysIndex;
			public string			m_StyleName;

			public void Init()
			{
				m_Italic = 
					m_Bold =
					m_Caption  = 
					m_Underlined = 
					m_DblUnderlined = 
					m_Subscript = 
					m_Superscript = false;
				m_Indent = 0;
				m_bTabUndelined = false;
				m_LeftMargine = 0;
				// Spaces default to taking the underline, while tabs default to not taking it
				// (m_bTabUndelined is false above).
				m_bSpaceUndelined = true;
				m_UndelineStyle = 0;
				m_StyleSysIndex = SystemIndexes.UNDEFINED;
				m_StyleName = String.Empty;
			}

			public ta()
			{
				m_StyleName = String.Empty;
				Init();
			}

			/// <summary>
			/// Used to save ta_new before a temporary reset so it can be restored with CopyFrom
			/// afterwards.
			/// </summary>
			public ta(ta other)
			{
				m_StyleName = String.Empty;
				CopyFrom(other);
			}

			public ta CopyFrom(ta other)
			{
				m_Italic	    = other.m_Italic;
				m_Bold		    = other.m_Bold;
				m_Underlined    = other.m_Underlined;
				m_DblUnderlined = other.m_DblUnderlined;
				m_Subscript		= other.m_Subscript;
				m_Superscript   = other.m_Superscript;
				m_LeftMargine	= other.m_LeftMargine;
				m_Indent		= other.m_Indent;
				m_Caption		= other.m_Caption;
				m_bTabUndelined = other.m_bTabUndelined;
				m_bSpaceUndelined = other.m_bSpaceUndelined;
				m_UndelineStyle = other.m_UndelineStyle;
				m_StyleSysIndex = other.m_StyleSysIndex;
				// A null or empty name is stored as String.Empty so that later IsNullOrEmpty tests
				// and comparisons treat both alike.
				if (!String.IsNullOrEmpty(other.m_StyleName))
				    m_StyleName = other.m_StyleName;
                else  m_StyleName = String.Empty;
				return this;
			}
		}

		/// <summary>
		/// Records one suspended tab (its Fc and tab stop) in m_TabFcL in arrival order;
		/// WriteSuspendedTab walks the entries with GetNext.
		/// </summary>
		private class TAB_FC : DocCell
		{
			public int Fc
			{
				get { return m_TabFc; }
			}

			public ushort TabStop
			{
				get { return m_TabStop; }
			}

			private int		m_TabFc;
			private ushort	m_TabStop;

			public TAB_FC(int TabFc, ushort TabStop)
			{
				m_TabFc = TabFc;
				m_TabStop = TabStop;
			}
		}

		private SgmWriter			m_sgm;
		private DocFont				m_font;
		private DocHeader			m_PrefixO;
		private bool				m_bInParag;
		/// <summary>
		/// Last alignment written as a j tag; UNKNOWN after Init makes the first WriteParagAlign
		/// emit a tag.
		/// </summary>
		private ParagraphAlignment	m_AlignPrev;
		/// <summary>
		/// m_ParagAlign governs the current paragraph, m_ParagAlignCur is restored outside cells
		/// when a paragraph opens, and m_LineAlign is the value WriteParagAlign actually writes.
		/// </summary>
		private ParagraphAlignment	m_ParagAlign;
		private ParagraphAlignment	m_ParagAlignCur;
		private ParagraphAlignment	m_LineAlign;
		private int					m_PageWidth;
		private int					m_BindingWidth;
		private int					m_ParagIndent;
		private int					m_ParagLeftMargine;
		/// <summary>
		/// Adjust values are added to the base margins when the margins are computed.
		/// </summary>
		private int					m_ParagLeftMargineAdjust;
		/// <summary>
		/// Last written margin in twips; -1 makes the first computed value differ so it is written.
		/// </summary>
		private int					m_ParagLeftMarginePrev;
		private int					m_ParagRightMargine;
		private int					m_ParagRightMargineAdjust;
		private int					m_ParagRightMarginePrev;
		/// <summary>
		/// When set, the override values kept in ta_new replace the computed margin or indent and
		/// are written by WriteTextAttrChange instead of WriteParagAttr.
		/// </summary>
		private bool				m_bLeftMargineOverriden;
		private bool				m_bIndentOverriden;
		private bool				m_bInTable;
		private bool				m_bInRow;
		private bool				m_bRowHeader;
		private bool				m_bInCell;
		private bool				m_bParagAttrWritten;
		private bool				m_bTaChanged;
		private bool				m_bParagBegin;
		private string				m_ParagStyleName;
		private bool				m_bNewLine;
		private DocSpace			m_space;
		private List<short>			m_Tabs;
		private List<byte>			m_TabsAttr;
		private ushort				m_NoTabs;
		/// <summary>
		/// Tab suspension state: usual tabs count up and back tabs count down, unusual tabs count
		/// separately, and m_BeginParagNoTabs counts net tabs before the first visible character.
		/// </summary>
		private bool				m_bTabSuspended;
		private short				m_TabSuspendCount;
		private short				m_UnusualTabSuspendCount;
		private short				m_BeginParagNoTabs;
		/// <summary>
		/// Character passed to the last WriteTextAttrChange; the "was underlined" tests are
		/// evaluated against it.
		/// </summary>
		private ushort				m_char;
		/// <summary>
		/// Fc where the outermost dead zone began, or -1 when outside one; m_DeadZoneLevel counts
		/// how deeply the zones are nested.
		/// </summary>
		private int					m_FcDeadZoneBegin;
		private ushort				m_DeadZoneLevel;

		private DocStyle m_StylePar = new DocStyle();
		private DocStack m_StyleStack = new DocStack();
		private DocStack m_OutlineStack = new DocStack();
		private ta		ta_new = new ta();
		private ta		ta_old = new ta();

		private CHP		m_SpaceChp = new CHP();
		private PAP		m_SpacePap = new PAP();

		private DocSpace m_JustKeepTemporaryWindowOpen = new DocSpace();			

		/// <summary>
		/// Holds TAB_FC entries for the tabs currently suspended.
		/// </summary>
		private DocList	m_TabFcL = new DocList();

		public DocTAttr()
		{
		}

		/// <summary>
		/// The font handler is created here and shared with the writer, and m_StylePar is rebuilt
		/// around the parser header before Init resets the rest.
		/// </summary>
		public DocTAttr(SgmWriter Writer, DocParser Parser)
		{
			m_sgm = Writer;
			m_sgm.FontHandler = m_font = new DocFont(Writer.TagAllowed);
			m_Tabs = null;
			m_TabsAttr = null;
			m_space = null;
			m_PrefixO = Parser.Header;
			m_StylePar = new DocStyle(m_PrefixO, m_sgm);
			m_JustKeepTemporaryWindowOpen = new DocSpace(m_SpacePap, 0);
			m_ParagStyleName = null;
			Init();
		}

		/// <summary>
		/// Resets all per-document state; the page width and margin defaults are in the same units
		/// as the setters and are passed through Util.ToTwips when written.
		/// </summary>
		public void Init()
		{
			m_bInParag = false;
			m_AlignPrev = ParagraphAlignment.UNKNOWN;
			m_ParagAlignCur = m_ParagAlign = m_LineAlign = ParagraphAlignment.LEFT;
			m_PageWidth = 10200;
			m_BindingWidth = 0;
			m_ParagIndent = 0;
			m_ParagLeftMargine = 1200;
			m_ParagLeftMargineAdjust = 0;
			m_ParagLeftMarginePrev = -1;
			m_ParagRightMargine = 1200;
			m_ParagRightMargineAdjust = 0;
			m_ParagRightMarginePrev = -1;
			m_bLeftMargineOverriden = false;
			m_bIndentOverriden = false;
			m_bInTable = false;
			m_bInRow = false;
			m_bRowHeader = false;
			m_bInCell = false;
			m_bParagAttrWritten = false;
			m_bTaChanged = false;
			m_ParagStyleName = String.Empty;
			m_bNewLine = false;
			m_NoTabs = 0;
			m_bTabSuspended = false;
			m_TabSuspendCount = 0;
			m_UnusualTabSuspendCount = 0;
			m_BeginParagNoTabs = 0;
			m_FcDeadZoneBegin = -1;
			m_DeadZoneLevel = 0;
			m_char = 0;
			m_Tabs = null;
			m_TabsAttr = null;
			m_ParagStyleName = string.Empty;
			m_TabFcL.Clear();
			ta_old.Init();
			ta_new.Init();
			HideLevel = 0;
			m_SpaceChp.Init();
			m_SpacePap.Init();
			m_space = null;
			m_StylePar.Clear();
			m_StyleStack.Clear();
			m_OutlineStack.Clear();
		}

		/// <summary>
		/// Returns false while text is superscript or subscript and the writer does not allow the
		/// matching tag.
		/// </summary>
		public bool IsOutputAllowed()
		{
			return (!IsSup || m_sgm.IsTagAllowed(TagType.sup)) &&
			       (!IsSub || m_sgm.IsTagAllowed(TagType.sub));
		}

		public void Paragraph(bool bOn, int Fc)
		{
			Paragraph(bOn, Fc, false);
		}

		/// <summary>
		/// A close request with no open paragraph first opens one through EnsureParagraph, so an
		/// empty p pair is produced. Closing saves ta_new, resets it and writes the change so every
		/// inline tag is closed before p ends. It then clears ta_old and m_char and restores
		/// ta_new, and because opening sets m_bTaChanged, the same attributes reopen at the next
		/// character.
		/// </summary>
		public void Paragraph(bool bOn, int Fc, bool bCell)
		{
			Logger.Write(LogLevel.Debug, "{0}, Fc: {1}, {2}in parag,",
				       bOn ? "on" : "off", Fc, m_bInParag ? "" : "not ");
			Logger.Write(LogLevel.Debug, "{0}in cell",
				       m_bInCell ? "" : "not ");
			
			if (!bOn)
				EnsureParagraph(Fc);

			if (m_bInParag)
			{
				ta temp = new ta(ta_new);

				ta_new.Init();
				m_bIndentOverriden =
				m_bLeftMargineOverriden =
				m_bTabSuspended = false;
				m_TabSuspendCount = m_UnusualTabSuspendCount = 0;
			   
				m_TabFcL.Clear();
				m_bTaChanged = true;
				WriteTextAttrChange();
				ta_old.Init();
				m_char = 0;
				ta_new.CopyFrom(temp);
			
				// The paragraph style tag is closed only if WriteParagAttr already opened it.
				if (!String.IsNullOrEmpty(m_ParagStyleName))
				{
					if (m_bParagAttrWritten)
					{
						m_sgm.WriteTag(false, TagType.style);
						m_ParagStyleName = String.Empty;
					}
				}

				m_sgm.EndParag(Fc);
				m_sgm.WriteTagForce(false, TagType.p);
				m_bInParag = false;
			}
			// A cell closes only when bCell is passed, so plain paragraph breaks inside a cell
			// keep the cell open.
			if (bCell && m_bInCell)
			{
				m_sgm.WriteTag(false, TagType.cell);
				m_bInCell = false;
			}

			if (bOn)
			{
				if (bCell && !m_bInCell)
				{
					m_sgm.WriteTag(true, TagType.cell);
					m_bInCell = true;
					// A new cell starts centred in a header row and left-aligned otherwise;
					// outside cells the document alignment from m_ParagAlignCur is restored.
					m_ParagAlign = m_bRowHeader ? ParagraphAlignment.CENTER : ParagraphAlignment.LEFT;
				}
				if (!m_bInCell)
					m_ParagAlign = m_ParagAlignCur;
				m_sgm.WriteTagForce(true, TagType.p);
				m_sgm.BeginParag(Fc);
				m_bInParag = true;
				m_bTaChanged = true;
				m_bParagAttrWritten = false;
				// Leading-space tracking restarts for every paragraph, and m_bParagBegin and
				// m_bNewLine make the first visible character write alignment and paragraph
				// attributes.
				m_SpaceChp.Init();
				m_SpacePap.Init();
				m_space = new DocSpace(m_SpacePap, 0);
				m_BeginParagNoTabs = 0;
				m_bParagBegin = m_bNewLine = true;
			}
		}

		/// <summary>
		/// Closes paragraph, cell, row and table from the inside out; with bOn false it only
		/// closes, and with bOn true it opens a fresh table.
		/// </summary>
		public void SetTable(bool bOn, int Fc)
		{
			Logger.Write(LogLevel.Debug, "{0}, Fc: {1}, {2}in parag, ",
				       bOn ? "on" : "off", Fc, m_bInParag ? "" : "not ");
			Logger.Write(LogLevel.Debug, "{0}in table, {1}in row, {2}in cell",
				       m_bInTable ? "" : "not ",
				       m_bInRow ? "" : "not ",
				       m_bInCell ? "" : "not ");

			if (m_bInParag)
				Paragraph(false, Fc);
			if (m_bInCell)
			{
				m_sgm.WriteTag(false, TagType.cell);
				m_bInCell = false;
			}
			if (m_bInRow)
			{
				m_sgm.WriteTag(false, TagType.row);
				m_bInRow = false;
			}
			if (m_bInTable)
			{
				m_sgm.WriteTag(false, TagType.table);
				m_bInTable = false;
			}

			if (bOn)
			{
				m_sgm.WriteTag(true, TagType.table);
				m_bInTable = true;
			}
		}

		/// <summary>
		/// Closes any open paragraph, cell and row before opening the new row; m_bRowHeader is
		/// cleared afterwards, so SetRowHeader must follow the row start.
		/// </summary>
		public void SetTableRow(bool bOn, int Fc)
		{
			Logger.Write(LogLevel.Debug, "{0}, Fc: {1}, {2}in parag",
				       bOn ? "on" : "off", Fc, m_bInParag ? "" : "not ");
			Logger.Write(LogLevel.Debug, "{0}in row, {1}in cell",
				       m_bInRow ? "" : "not ", m_bInCell ? "" : "not ");

			if (m_bInParag)
				Paragraph(false, Fc);
			if (m_bInCell)
			{
				m_sgm.WriteTag(false, TagType.cell);
				m_bInCell = false;
			}
			if (m_bInRow)
				m_sgm.WriteTag(false, TagType.row);
			m_bInRow = false;

			if (bOn)
			{
				m_sgm.WriteTag(true, TagType.row);
				m_bInRow = true;
			}
			m_bRowHeader = false;
		}

		/// <summary>
		/// Returns whether a paragraph was already open, opening a non-cell paragraph if not.
		/// </summary>
		public bool EnsureParagraph(int Fc)
		{
			bool	bWasInParag = m_bInParag;
			if (!m_bInParag)
				Paragraph(true, Fc, false);
			return bWasInParag;
		}

		/// <summary>
		/// Outline styles are pushed onto m_OutlineStack for WriteParagAttr and GetListUniqNo. A
		/// paragraph style replaces m_StylePar; after visible text it is written at once (after
		/// flushing attributes), otherwise WriteParagAttr writes it. Other styles are character
		/// styles pushed onto m_StyleStack, and their quoted name goes into ta_new for
		/// WriteTextAttrChange to compare.
		/// </summary>
		public void SetStyle(StyleType styleType, DocFunction docFunction)
		{
			if (styleType == StyleType.Out)
			{
				DocStyle style = new DocStyle(m_PrefixO, m_sgm);
				style.Set(styleType, docFunction);
				m_OutlineStack.Push(style);
			}
			else if (styleType == StyleType.Par)
			{
				m_StylePar.Set(styleType, docFunction);
				m_ParagStyleName = String.Empty;
				if (m_StylePar.IsSet)
				{
					m_ParagStyleName = m_StylePar.MakeNameQuoted();
					if (m_bInParag && !m_bParagBegin)
					{
						WriteTextAttrChange();
						m_sgm.WriteTag(TagType.style, m_ParagStyleName);
					}
					if (m_StylePar.IsCaption)
						ta_new.m_Caption = true;
				}
				m_bTaChanged = true;
			}
			else
			{
				DocStyle style = new DocStyle(m_PrefixO, m_sgm);

				style.Set(styleType, docFunction);
				// The name is cleared before the push, so a style that is not set leaves no name
				// while m_StyleSysIndex keeps its previous value.
				ta_new.m_StyleName = String.Empty;
				m_StyleStack.Push(style);
				if (style.IsSet)
				{
					ta_new.m_StyleName = style.MakeNameQuoted();
					ta_new.m_StyleSysIndex = (SystemIndexes)style.SysIndex;
					if (style.IsCaption)
						ta_new.m_Caption = true;
				}
				m_bTaChanged = true;
			}
		}

		/// <summary>
		/// Undoes SetStyle per kind. Clearing a paragraph style resets m_StylePar and ta_new's
		/// system index but leaves m_ParagStyleName for Paragraph to close. Clearing a character
		/// style pops the stack and takes name and system index from the new top; if the stack is
		/// empty it only clears the name.
		/// </summary>
		public void ClearStyle(StyleType Type)
		{
			if (Type == StyleType.Out)
			{
				if (!m_OutlineStack.IsEmpty())
					m_OutlineStack.Pop();
			}
			else if (Type == StyleType.Par)
			{
				if (m_StylePar.IsCaption && ta_new.m_Caption)
					ta_new.m_Caption = false;
			    m_StylePar.Clear();
				ta_new.m_StyleSysIndex = SystemIndexes.UNDEFINED;
				m_bTaChanged = true;
			}
			else
			{
				ta_new.m_StyleName = String.Empty;
				if (!m_StyleStack.IsEmpty())
				{
					DocStyle style = (DocStyle)m_StyleStack.Pop();
					if (style.IsCaption && ta_new.m_Caption)
						ta_new.m_Caption = false;
				    style = null;
				if (!m_StyleStack.IsEmpty())
				{
					DocStyle style1 = (DocStyle)m_StyleStack.GetTop();
					if (style1.IsSet)
					{
						ta_new.m_StyleName = style1.MakeNameQuoted();
						ta_new.m_StyleSysIndex = (SystemIndexes)style1.SysIndex;
					}
				}
				else
					ta_new.m_StyleSysIndex = SystemIndexes.UNDEFINED;
				}
				m_bTaChanged = true;
			}
		}

		/// <summary>
		/// Inside a cell only the current paragraph alignment changes, so the document alignment in
		/// m_ParagAlignCur returns at the next paragraph outside cells.
		/// </summary>
		public void SetParagAlign(ParagraphAlignment AlignValue)
		{
			Logger.Write(LogLevel.Debug, "parag and line align: {0}", AlignValue);
			m_LineAlign = m_ParagAlign = AlignValue;
			if (!m_bInCell)
				m_ParagAlignCur = AlignValue;
		}

		/// <summary>
		/// Written immediately only once paragraph attributes are out; otherwise WriteParagAttr
		/// writes it with the others.
		/// </summary>
		public void SetLineAlign(ParagraphAlignment AlignValue)
		{
			m_LineAlign = AlignValue;
			Logger.Write(LogLevel.Debug, "line align: {0}", m_LineAlign);
			if (m_bParagAttrWritten)
				WriteParagAlign();
		}

		public void SetLeftMargine(int Margine)
		{
			m_ParagLeftMargine = Margine;
		}

		/// <summary>
		/// An override from ta_new replaces base plus adjustment; for example base 1200 and adjust
		/// 300 give 1500 before conversion to twips.
		/// </summary>
		public int GetLeftMargine()
		{
			int Margine = m_bLeftMargineOverriden ? ta_new.m_LeftMargine :
		    m_ParagLeftMargine + m_ParagLeftMargineAdjust;

			Logger.Write(LogLevel.Debug, "is {0}overriden, left: {1}, left adjust: {2}",
				m_bLeftMargineOverriden ? "" : "not ",
				m_ParagLeftMargine, m_ParagLeftMargineAdjust);
			Logger.Write(LogLevel.Debug, "override val: {0}, result: {1}",
				ta_new.m_LeftMargine, Margine);

		    return Util.ToTwips(Margine);
		}

		public int GetParagLeftMargine()
		{
		    return m_ParagLeftMargine + m_ParagLeftMargineAdjust;
		}

		public void SetRightMargine(int Margine)
		{
			m_ParagRightMargine = Margine;
		}

		/// <summary>
		/// Page width minus right margin, its adjustment and binding width; with the Init defaults
		/// 10200 - (1200 + 0 + 0) = 9000 before conversion to twips.
		/// </summary>
		public int GetRightMargine()
		{
		    int Margine = m_PageWidth - (m_ParagRightMargine +
			                             m_ParagRightMargineAdjust +
			                             m_BindingWidth);

			Logger.Write(LogLevel.Debug, "Page width: {0}, Par right mar: {1}, adj: {2}",
				m_PageWidth, m_ParagRightMargine, m_ParagRightMargineAdjust);
			Logger.Write(LogLevel.Debug, "BindW: {0} result: {1}",
				m_BindingWidth, Margine);
		    return Util.ToTwips(Margine);
		}

		public void SetRightMargineAdjust(int Margine)
		{
			m_ParagRightMargineAdjust = Margine;
		}

		public void SetLeftMargineAdjust(int Margine)
		{
			m_ParagLeftMargineAdjust = Margine;
		}

		public void SetPageWidth(int Width)
		{
			m_PageWidth = Width;
		}

		public void SetBindingWidth(int Width)
		{
			m_BindingWidth = Width;
		}

		public void SetParagIndent(int Indent)
		{
			m_ParagIndent = Indent;
		}

		/// <summary>
		/// The indent is the override from ta_new or left margin plus adjustment plus indent,
		/// converted to twips. While leading spaces are tracked and alignment is left or full,
		/// m_SpacePap receives the left margin and the first-line offset, and the result is
		/// replaced by m_space.GetDlmValue().
		/// </summary>
		public int GetParagIndent()
		{
		    int indent = m_bIndentOverriden ? ta_new.m_Indent :
		        m_ParagLeftMargine + m_ParagLeftMargineAdjust + m_ParagIndent;
		    indent = Util.ToTwips(indent);

		    if (m_space != null)
				{
			if (m_ParagAlign == ParagraphAlignment.LEFT ||
			    m_ParagAlign == ParagraphAlignment.FULL ||
			    m_ParagAlign == ParagraphAlignment.FULL_ALL)
						{
					m_SpacePap.SetIndent(GetLeftMargine(), 
												 indent - GetLeftMargine());

			indent = m_space.GetDlmValue();
					}
				}

		    return indent;
		}

		public void SetFontSize(ushort Size)
		{
			m_SpaceChp.SetFontSize(Size);
		}

		public void SetItalic(bool bOn)
		{
			SetTextAttr(ref ta_new.m_Italic, bOn);
		}

		public void SetUnderlined(bool bOn)
		{
			// Pending tabs are flushed first so they are written with the underline state in force
			// before this change.
			WriteSuspendedTab();
			SetTextAttr(ref ta_new.m_Underlined, bOn);
		}

		public void SetDblUnderlined(bool bOn)
		{
			WriteSuspendedTab();
			SetTextAttr(ref ta_new.m_DblUnderlined, bOn);
		}

		/// <summary>
		/// Marks attributes as changed even when the value is the same.
		/// </summary>
		public void SetTabUnderlined(bool bTabUndelined)
		{
			ta_new.m_bTabUndelined = bTabUndelined;
			m_bTaChanged = true;
		}

		public void SetSpaceUnderlined(bool bSpaceUndelined)
		{
			ta_new.m_bSpaceUndelined = bSpaceUndelined;
			m_bTaChanged = true;
		}

		public void SetUndelineStyle(byte Style)
		{
			ta_new.m_UndelineStyle = Style;
			m_bTaChanged = true;
		}

		public void SetBold(bool bOn)
		{
			SetTextAttr(ref ta_new.m_Bold, bOn);
		}

		public void SetSub(bool bOn)
		{
			SetTextAttr(ref ta_new.m_Subscript, bOn);
		}

		public void SetSup(bool bOn)
		{
			SetTextAttr(ref ta_new.m_Superscript, bOn);
		}

		/// <summary>
		/// Honoured only for left and full alignments; in other cases the call is ignored.
		/// </summary>
		public void SetOverrideLeftMargine(ushort Value)
		{
			Logger.Write(LogLevel.Debug, "Par align: {0}, val: {1}",
				                           m_ParagAlign, Value);
			if (m_ParagAlign == ParagraphAlignment.LEFT ||
			    m_ParagAlign == ParagraphAlignment.FULL ||
			    m_ParagAlign == ParagraphAlignment.FULL_ALL)
			{
				m_bLeftMargineOverriden = true;
				ta_new.m_LeftMargine = Value;
				m_bTaChanged = true;
				Logger.Write(LogLevel.Debug, "overriden");
			}
		}

		public void SetOverrideIndent(ushort indent)
		{
			Logger.Write(LogLevel.Debug, "Par align: {0}, Indent: {1}, {2}paragraph begin",
				m_ParagAlign, indent, m_bParagBegin ? "" : "not ");
			// The nested if has no braces, so both conditions must hold: paragraph begin and left
			// or full alignment. Clearing m_space drops leading-space tracking for this paragraph.
			if (m_bParagBegin)
			   if (m_ParagAlign == ParagraphAlignment.LEFT ||
			       m_ParagAlign == ParagraphAlignment.FULL ||
			       m_ParagAlign == ParagraphAlignment.FULL_ALL)
			{
				m_bIndentOverriden = true;
				ta_new.m_Indent = indent;
				m_bTaChanged = true;
				if (m_space != null)
					 m_space.Clear();
				Logger.Write(LogLevel.Debug, "overriden");
			}
		}

		public void LineBreak(int Fc)
		{
			Logger.Write(LogLevel.Debug, "Par align: {0}, Fc: {1}",
				m_ParagAlign, Fc);
			// Pending tabs go out before the break, and the break character 0x0B uses an Fc moved
			// to the dead-zone start when needed.
			WriteSuspendedTab();
			WriteChar((char)0x0B, GetFixedFc(Fc));
			if (m_space != null && m_bParagBegin)
			{
				if (m_ParagAlign == ParagraphAlignment.LEFT
					|| m_ParagAlign == ParagraphAlignment.FULL
					|| m_ParagAlign == ParagraphAlignment.FULL_ALL)
				{
					m_space.LineBreak();
				}	   
			}
		}

		public void SuspendTab(ushort TabPos, bool bUsual, bool bBackTab, int Fc)
		{
			Logger.Write(LogLevel.Debug, "Pos: {0}, {1}usual, Fc: {2}",
				TabPos, bUsual ? "" : "un", Fc);
			// Net tabs before the first visible character feed the outline level in
			// WriteParagAttr.
			if (m_bParagBegin)
				m_BeginParagNoTabs += (short)(bBackTab ? -1 : +1);

			// Inside a dead zone the tab is written at once without counting instead of being
			// suspended.
			if (m_FcDeadZoneBegin > 0)
			{
				Logger.Write(LogLevel.Debug, "in dead zone");
				m_sgm.WriteInNocount("\t", 0);
			}
			else
			{
			m_bTabSuspended = true;
			if (bUsual)
				m_TabSuspendCount += (short)(bBackTab ? -1 : +1);
			else
				++m_UnusualTabSuspendCount;
				Logger.Write(LogLevel.Debug, "usual count: {0}, unusual count: {1}",
					m_TabSuspendCount, m_UnusualTabSuspendCount);
			// The list is grown to the target count: the usual count when there are no unusual
			// tabs and the count is not negative, otherwise 1. For tab then back tab the count
			// goes 1 then 0, so the list keeps one entry and nothing is written on flush.
			short oCount = (short)m_TabFcL.Length;
			int tCount = m_UnusualTabSuspendCount == 0 && m_TabSuspendCount >= 0 ?
				m_TabSuspendCount : 1;
			if (oCount < tCount)
			{
				TAB_FC tabFc = new TAB_FC(Fc, TabPos);
				m_TabFcL.AddTail(tabFc);
			}
			}
		}

		/// <summary>
		/// When both counts are non-zero in total, unusual tabs or a negative usual count produce
		/// one tab from the first entry; otherwise one tab per counted usual tab, walking the list
		/// in order (three tabs give three tabs at their recorded Fc and stops). The state is reset
		/// in every case.
		/// </summary>
		public void WriteSuspendedTab()
		{
			if (m_bTabSuspended)
			{
				Logger.Write(LogLevel.Debug, "usual count: {0}, unusual count: {1}",
					m_TabSuspendCount, m_UnusualTabSuspendCount);
				if (m_UnusualTabSuspendCount + m_TabSuspendCount != 0)
				{
					TAB_FC tabFc = (TAB_FC)m_TabFcL.Head;
					if (m_UnusualTabSuspendCount != 0 || m_TabSuspendCount < 0)
					{
					// it may be tab+backtab in empty Dp table cell or simply tab+backtab
					WriteChar('\t', tabFc.Fc, tabFc.TabStop);
					}
					else
					{
					for (short i = 0 ; i < m_TabSuspendCount; ++i)
					{
					WriteChar('\t', tabFc.Fc, tabFc.TabStop);
					tabFc = (TAB_FC)tabFc.GetNext();
					}
					}
				}
			}
			m_bTabSuspended = false;
			m_TabSuspendCount = m_UnusualTabSuspendCount = 0;
			m_TabFcL.Clear();
		}

		public void WriteChar(char c, int Fc)
		{
			WriteChar(c, Fc, 0);
		}

		/// <summary>
		/// Attributes are written with the actual character, so the underline rules for spaces and
		/// tabs apply to it. A space at paragraph start is recorded with the current bold, italic
		/// and font name for GetParagIndent.
		/// </summary>
		public void WriteChar(char c, int Fc, ushort TabStop)
		{
			Logger.Write(LogLevel.Debug, 
						"c: 0x{0:x4}, ({1})", c, (sbyte)c);
			Logger.Write(LogLevel.Debug, "Fc: {0}, tab stop: {1}", Fc, TabStop);
			EnsureParagraph(Fc);
			WriteAttributes((ushort)c);
			m_sgm.WriteChar(c, Fc, TabStop);
			if (c == ' ' && m_bParagBegin && m_space != null)
			{
				Logger.Write(LogLevel.Debug, "space at start of paragraph");
				m_SpaceChp.SetBoldItalic(ta_new.m_Bold, ta_new.m_Italic);
			    DocFont font = new DocFont(FontHandler.FontName);
				m_space.AddSpace(m_SpaceChp, font);
			}
		}

		public char ConvertWPToDpChar(char ch, byte chSet)
		{
			return FontHandler.ConvertWPToDpChar(ch, chSet);
		}

		public void SetRowHeader(bool bOn)
		{
			m_bRowHeader = bOn;
			m_ParagAlign = bOn ? ParagraphAlignment.CENTER : ParagraphAlignment.LEFT;
		}

		/// <summary>
		/// Zones nest; only the outermost begin records its Fc, and only the matching outermost end
		/// clears it.
		/// </summary>
		public void DeadZoneBegin(int Fc)
		{
			if (m_DeadZoneLevel++ == 0)
				m_FcDeadZoneBegin = Fc;
		}

		public void DeadZoneEnd()
		{
			if (--m_DeadZoneLevel == 0)
				m_FcDeadZoneBegin = -1;
		}

		/// <summary>
		/// Positions past the zone start map to the start: a zone beginning at 500 turns Fc 620
		/// into 500 and leaves 400 unchanged.
		/// </summary>
		public int GetFixedFc(int Fc)//some FcPic were moved inside dead zone
		{
			if (m_FcDeadZoneBegin > 0 && Fc > m_FcDeadZoneBegin)
			{
				Logger.Write(LogLevel.Debug, 
					"move <Fc> to beginning of the dead zone: {0} -> {1}",
					Fc, m_FcDeadZoneBegin);
				return m_FcDeadZoneBegin;
			}
			return Fc;
		}

		/// <summary>
		/// Resets attributes so all inline tags close, writes the text uncounted, and then restores
		/// ta_new against a cleared ta_old so every active attribute is reopened straight after.
		/// </summary>
		public void InsertObjectText(int Fc, String SgmText, ushort FncSize, int NoChar)
		{
			WriteSuspendedTab();
			EnsureParagraph(Fc);
			ta temp = new ta(ta_new);

			ta_new.Init();
			m_bTaChanged = true;
			WriteTextAttrChange();
			m_sgm.WriteInNocount(SgmText, FncSize);
			ta_new.CopyFrom(temp);
			ta_old.Init();
			m_bTaChanged = true;
			WriteTextAttrChange();
		}

		public void WriteNumListBegin(byte Level)
		{
			char[] sBuffer = new char[30];
            String GuiID = new String(sBuffer);


			// The identifier is level and list number, for example level 2 with top outline number
			// 7 gives "2/7", and "2/1" when no outline style is active.
			GuiID = String.Format("{0:D}/{1:D}", Level, GetListUniqNo());
			Logger.Write(LogLevel.Debug, GuiID);

			m_sgm.WriteTag(TagType.auto, GuiID);
		}

		public void WriteNumListEnd()
		{
			m_sgm.WriteTag(false, TagType.auto);
		}

		/// <summary>
		/// Closes inline attributes around the reference but keeps margin and indent equal in
		/// ta_new and ta_old, so no margin or indent tags change. ta_old is left cleared and
		/// m_bTaChanged set, so the attributes reopen at the next write. A negative Fc skips
		/// opening a paragraph.
		/// </summary>
		public void WriteSubdRefForMerge(int Fc, SubddocumentCode SubdCode, ushort SubdNo)
		{
			Logger.Write(LogLevel.Debug, "Fc: {0}, SubdCode: {1}, SubdNo: {2}",
				Fc, (int)SubdCode, SubdNo);
			WriteSuspendedTab();
			if (Fc >= 0) EnsureParagraph(Fc);
		    ta temp = new ta(ta_new);

			ta_new.Init();
			ta_new.m_LeftMargine = temp.m_LeftMargine;
			ta_new.m_Indent      = temp.m_Indent;
			m_bTaChanged = true;
			WriteTextAttrChange();
			ta_old.Init();
			ta_old.m_LeftMargine = temp.m_LeftMargine;
			ta_old.m_Indent = temp.m_Indent;
			ta_new.CopyFrom(temp);
			m_bTaChanged = true;
		}

		public void WriteAttributes()
		{
			WriteAttributes(0);
		}

		/// <summary>
		/// An underline transition against m_char marks a change. Spaces and tabs with no underline
		/// on either side write nothing and keep paragraph-begin state, so leading whitespace is
		/// still counted as leading.
		/// </summary>
		public void WriteAttributes(ushort c)
		{
			bool bUndNow = IsUnderlined(c), bUndPrev = WasUnderlined(m_char);
			bool bDblUndNow = IsDblUnderlined(c), bDblUndPrev = WasDblUnderlined(m_char);
			if (bUndNow != bUndPrev || bDblUndNow != bDblUndPrev)
				m_bTaChanged = true;
			if ((c != ' ' && c != '\t') || (bUndNow || bUndPrev || bDblUndNow || bDblUndPrev))
			{
				if (m_bNewLine)
				{
					SetLineAlign(m_ParagAlign);
					m_bNewLine = false;
				}
				if (!IsParagAttrWritten)
					WriteParagAttr();
				if (IsTextAttrChanged)
					WriteTextAttrChange(c);
				ParagraphBegin = false;
			}
		}

		/// <summary>
		/// Written once per paragraph in the order alignment, left margin, right margin, indent,
		/// style and outline. Overridden margin or indent are left to WriteTextAttrChange. Without
		/// a paragraph style the outline level is leading tabs capped at 8 plus 1, so 2 tabs give 3
		/// and 12 give 9; level 0 writes no tag.
		/// </summary>
		public void WriteParagAttr()
		{
			if (m_bParagAttrWritten)
				return;
			WriteParagAlign();
			if (!m_bLeftMargineOverriden)
				WriteLeftMargine();
			WriteRightMargine();
			if (!m_bIndentOverriden)
				m_sgm.WriteTag(TagType.dlm, GetParagIndent().ToString());
			if (!String.IsNullOrEmpty(m_ParagStyleName))
				m_sgm.WriteTag(TagType.style, m_ParagStyleName);
			if (!m_OutlineStack.IsEmpty())
			{
				byte level = 0;
				if (m_StylePar.IsSet)
					level = ((DocStyle)m_OutlineStack.GetTop()).GetChildStyleLevel(m_StylePar);
				else
					level = (byte)(Math.Min(m_BeginParagNoTabs, (short)8) + 1);
				if (level != 0)
					m_sgm.WriteTag(TagType.outline, level.ToString());
			}
			m_bParagAttrWritten = true;
		}

		public void WriteTextAttrChange()
		{
			WriteTextAttrChange(0);
		}

		public void WriteTextAttrChange(ushort c)
		{
            // Nothing is written unless a setter or paragraph change marked attributes as changed.
            if (!m_bTaChanged) return;
            Logger.Write(LogLevel.Debug, "c: 0x{0} ({1})", c, (sbyte)c);
            if (m_bLeftMargineOverriden)
                WriteLeftMargine();
            if (m_bIndentOverriden && ta_new.m_Indent != ta_old.m_Indent)
                m_sgm.WriteTag(TagType.dlm, GetParagIndent().ToString());
            String oldStyle = ta_old.m_StyleName,
                    newStyle = ta_new.m_StyleName;
            int cmp = 0;
            SystemIndexes ccNew = ta_new.m_StyleSysIndex,
                          ccOld = ta_old.m_StyleSysIndex;

            // Tags close in the order sup, sub, d, u, i, b, caption and open in the reverse order
            // below, so tags stay nested; old bold+italic to new bold+underlined closes i and
            // opens u.
            WriteAttrChangeToOff(IsSup, WasSup, TagType.sup);
            WriteAttrChangeToOff(IsSub, WasSub, TagType.sub);
            WriteAttrChangeToOff(IsDblUnderlined(c), WasDblUnderlined(m_char), TagType.d);
            WriteAttrChangeToOff(IsUnderlined(c), WasUnderlined(m_char), TagType.u);
            WriteAttrChangeToOff(IsItalic, WasItalic, TagType.i);
            WriteAttrChangeToOff(IsBold, WasBold, TagType.b);
            WriteAttrChangeToOff(IsCaption, WasCaption, TagType.caption);
            // Caption tags tied to a system index close before the style switch and open after it.
            if (ccOld != ccNew)
            {
                if (ccOld == SystemIndexes.FIGURE_NO ||
                        ccOld == SystemIndexes.TABLE_NO ||
                        ccOld == SystemIndexes.TEXTBOX_NO ||
                        ccOld == SystemIndexes.USERBOX_NO ||
                        ccOld == SystemIndexes.EQUATION_NO)
                    m_sgm.WriteTag(false, TagType.caption);
            }
            if (!String.IsNullOrEmpty(oldStyle))
            {
                // cmp is set only when both names are present, so an empty old name relies on the
                // IsNullOrEmpty test below instead.
                if (String.IsNullOrEmpty(newStyle) || (cmp = String.Compare(oldStyle, newStyle)) != 0)
                    m_sgm.WriteTag(false, TagType.style);
            }
            if (!String.IsNullOrEmpty(newStyle))
            {
                if (String.IsNullOrEmpty(oldStyle) || cmp != 0)
                    m_sgm.WriteTag(TagType.style, newStyle);
            }
            if (ccOld != ccNew)
            {
                if (ccNew == SystemIndexes.FIGURE_NO ||
                        ccNew == SystemIndexes.TABLE_NO ||
                        ccNew == SystemIndexes.TEXTBOX_NO ||
                        ccNew == SystemIndexes.USERBOX_NO ||
                        ccNew == SystemIndexes.EQUATION_NO)
                    m_sgm.WriteTag(TagType.caption, GetSystemIdxValue(ccNew));
            }
            WriteAttrChangeToOn(IsCaption, WasCaption, TagType.caption);
            WriteAttrChangeToOn(IsBold, WasBold, TagType.b);
            WriteAttrChangeToOn(IsItalic, WasItalic, TagType.i);
            WriteAttrChangeToOn(IsUnderlined(c), WasUnderlined(m_char), TagType.u);
            WriteAttrChangeToOn(IsDblUnderlined(c), WasDblUnderlined(m_char), TagType.d);
            WriteAttrChangeToOn(IsSub, WasSub, TagType.sub);
            WriteAttrChangeToOn(IsSup, WasSup, TagType.sup);

            // ta_old now matches what was written, and m_char records the character so the next
            // "was underlined" test uses it.
            ta_old.CopyFrom(ta_new);
            m_bTaChanged = false;
            m_char = c;
        }

		private bool IsUnderlined(ta attr)
		{
			return IsUnderlined(attr, 0);
		}

		/// <summary>
		/// A zero character gives false, so the parameterless overloads report no underline. When
		/// both single and double are set with style 0, only double counts; for example u is not
		/// written but d is. Spaces and tabs count only when their flags allow.
		/// </summary>
		private bool IsUnderlined(ta attr, ushort c)
		{
			if (       c != '\0'
				   && attr.m_Underlined
				   && (!attr.m_DblUnderlined || attr.m_UndelineStyle != 0)
				   && (attr.m_UndelineStyle == 0 || attr.m_UndelineStyle == 6)
				   && (c != ' '  || attr.m_bSpaceUndelined)
				   && (c != '\t' || attr.m_bTabUndelined)
				   )
				return  true;
			else
				return  false;
		}

		private bool IsDblUnderlined(ta attr)
		{
			return IsDblUnderlined(attr, 0);
		}

		private bool IsDblUnderlined(ta attr, ushort c)
		{
			if (       c != '\0'
				   && attr.m_DblUnderlined
				   && attr.m_UndelineStyle == 0
				   && (c != ' '  || attr.m_bSpaceUndelined)
				   && (c != '\t' || attr.m_bTabUndelined)
				   )
				return  true;
			else
				return  false;
		}

		public bool IsUnderlined()
		{
			return IsUnderlined(0);
		}

		public bool IsUnderlined(ushort c)
		{
			return IsUnderlined(ta_new, c);
		}

		public bool WasUnderlined()
		{
			return WasUnderlined(0);
		}

		public bool WasUnderlined(ushort c)
		{
			return IsUnderlined(ta_old, c);
		}

		public bool IsDblUnderlined()
		{
			return IsDblUnderlined(0);
		}

		public bool IsDblUnderlined(ushort c)
		{
			return IsDblUnderlined(ta_new, c);
		}

		public bool WasDblUnderlined()
		{
			return WasDblUnderlined(0);
		}

		public bool WasDblUnderlined(ushort c)
		{
			return IsDblUnderlined(ta_old, c);
		}

		/// <summary>
		/// Turning on marks a change even when already on; turning off marks a change only when the
		/// attribute was on.
		/// </summary>
		private void SetTextAttr(ref bool attr, bool on)
		{
			if (on)
			{
				attr = true;
				m_bTaChanged = true;
			}
			else if (attr)
			{
				attr = false;
				m_bTaChanged = true;
			}
		}

		private void WriteAttrChangeToOn(bool bAttrIsOn, bool bAttWasOn,
										   TagType tagType)
		{
			if (bAttrIsOn && !bAttWasOn)
			{
			string tagLiteral = Util.GetEnumLiteral<TagType>(tagType);
				m_sgm.WriteTag(true, tagLiteral);
			}
		}

		private void WriteAttrChangeToOff(bool bAttrIsOn, bool bAttWasOn,
										   TagType tagType)
		{
			if (!bAttrIsOn && bAttWasOn)
			{
			string tagLiteral = Util.GetEnumLiteral<TagType>(tagType);
				m_sgm.WriteTag(false, tagLiteral);
			}
		}

		private void WriteParagAlign()
		{
			// m_AlignPrev survives paragraph breaks, so consecutive paragraphs with the same
			// alignment get a single j tag.
			if (m_LineAlign != m_AlignPrev)
			{
				Logger.Write(LogLevel.Debug, "changed");
				m_sgm.WriteTag(TagType.j, GetAlignValue(m_LineAlign));
				m_AlignPrev = m_LineAlign;
			}
		}

		private int GetListUniqNo()
		{
			// Uses the top outline style's number, or 1 when no outline style is active.
			int n = m_OutlineStack.IsEmpty() ? 1 :
				     ((DocStyle)m_OutlineStack.GetTop()).OutlineUniqNo;
			Logger.Write(LogLevel.Debug, "n = {0}", n);
			return  n;
		}

		private String GetListName()
		{
			String sName = m_OutlineStack.IsEmpty() ? "System Unknown" : 
						 ((DocStyle)m_OutlineStack.GetTop()).Name;
			return sName;
		} 

		private String GetAlignValue(ParagraphAlignment pa)
		{
			switch (pa)
			{
			case ParagraphAlignment.CENTER:		return "c";
			case ParagraphAlignment.LEFT:		return "l";
			case ParagraphAlignment.RIGHT:		return "r";
			case ParagraphAlignment.FULL:		return "f";
			case ParagraphAlignment.FULL_ALL:	return "a";
			// DECIMAL is written as "r" like RIGHT, and unlisted values give an empty string.
			case ParagraphAlignment.DECIMAL:	return "r";
			default:							 return String.Empty;
			}
		}

		private String GetSystemIdxValue(SystemIndexes si)
		{
			switch (si)
			{
			case SystemIndexes.FIGURE_NO:		return "Figure";
			case SystemIndexes.TABLE_NO:		return "Table";
			case SystemIndexes.TEXTBOX_NO:		return "TextBox";
			case SystemIndexes.USERBOX_NO:		return "UserBox";
			case SystemIndexes.EQUATION_NO:		return "Equation";
			default:							return String.Empty;
			}
		}

		private void WriteLeftMargine()
		{
			int leftMargine = GetLeftMargine();
			// The last value written carries over across paragraphs, so an unchanged margin is not
			// written again.
			if (leftMargine != m_ParagLeftMarginePrev)
			{
				Logger.Write(LogLevel.Debug, "changed");
				m_sgm.WriteTag(TagType.lm, leftMargine.ToString());
				m_ParagLeftMarginePrev = leftMargine;
			}
		}

		private void WriteRightMargine()
		{		  
		    int rightMargine = GetRightMargine();
			if (rightMargine != m_ParagRightMarginePrev)
			{
				m_sgm.WriteTag(TagType.rm, rightMargine.ToString());
				m_ParagRightMarginePrev = rightMargine;
			}
		}
	}
}
