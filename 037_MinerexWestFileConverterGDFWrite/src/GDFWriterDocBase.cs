namespace Minerex.West.FileConverter.GDFWriters
{
using System;
using DpChar = Minerex.West.FileConverter.DpChar;
using Minerex.West.FileConverter.Configuration;

	/// <summary>
	/// This is the GDF writer for output to DOM (XAW). Output always goes to a TmbDpTxtDoc specified
	/// by the user through InitTextExtractorDoc.
	/// Classes which specialize this class have to provide simpler ways for processing
	/// tags. Namely one simply needs to call AddParStyle, AddGlobStyle, ProcCharStyle, NewLine etc.,
	/// without worrying about sGML tags and their parameters.
	/// </summary>
	public class GDFWriterDocBase : IGDFWriter
    {
		#region enums
		/// <summary>
		/// Holds one finished run until the next position is known, so its end can be set before it
		/// goes into the paragraph.
		/// </summary>
		protected struct LAST_RUN
		{
			internal string sText;
			internal int nStart, nEnd;
			internal StyleInfoBase Styles;

			internal bool IsEmpty { get { return sText == null; } }

			internal void AddTo(ICurrParagraph doc)
			{
				doc.AddTextRunToCurrParag(sText, nStart, nEnd, Styles);
			}

			internal void Init(int nPos)
			{
				sText = null;
				nStart = nPos;
				nEnd = nPos;
				Styles = null;
			}
		}
		#endregion enums
		#region Data Attributes
		protected ICurrParagraph m_CurrParag;
		protected DpChar.DpFontWrapper m_font;
		protected bool m_bUndelrined;
		protected StyleInfoBase m_CurrParStyles;
		protected StyleInfoBase m_CurrWordStyles;
		protected StyleInfoBase m_AddtoNextStyles;
		protected StyleInfoBase m_GlobalWordStyles;
		protected int m_nCurrTableLevel, m_nCurrRowNo, m_nCurrCellNumber;
		protected bool m_bInsideCell, m_bBeginPar=true;
		protected int m_nCurrParInCellNumber, m_nNoEols;
		protected int m_nCurrHeaderNo=-1, m_nCurrFooterNo=-1, m_nCurrFootNoteNo=-1;
		protected int m_nStartParagPos, m_nEndParagPos;
		protected System.Text.StringBuilder m_sTextBuffer = new System.Text.StringBuilder();
		protected LAST_RUN m_LastRun;

		private static System.Collections.Hashtable m_tagCategories = new System.Collections.Hashtable();
		private static System.Collections.Hashtable m_tagStyles = new System.Collections.Hashtable();
		#endregion Data Attributes

		static GDFWriterDocBase()
		{
			RegisterTagsDefault();
		}

        #region Forced Overrides
		private static void RegisterTagsDefault()
		{
            // Global
			RegisterTag("fontface", EnumStyleTypes.VELROVEX_FONTTYPE, ETagCateg.eGlobProp);
			RegisterTag("fontsize", EnumStyleTypes.VELROVEX_FONTSIZE, ETagCateg.eGlobProp);
			// Character
			RegisterTag("b", EnumStyleTypes.VELROVEX_BOLD, ETagCateg.eCharProp);
			RegisterTag("i", EnumStyleTypes.VELROVEX_ITALICS, ETagCateg.eCharProp);
			RegisterTag("u", EnumStyleTypes.VELROVEX_UNDERLINED, ETagCateg.eCharProp);
			RegisterTag("d", EnumStyleTypes.VELROVEX_UNDERLINED, ETagCateg.eCharProp);
			RegisterTag("a", EnumStyleTypes.VELROVEX_ORDEREDLIST, ETagCateg.eCharProp);
			// Anchor
			RegisterTag("anchr", EnumStyleTypes.None, ETagCateg.eAnchor); // VELROVEX_INTRALINK, VELROVEX_EXTRALINK
			RegisterTag("anchn", EnumStyleTypes.VELROVEX_INTRALINKBOOKMARK, ETagCateg.eAnchor);
			// Paragraph
			RegisterTag("p", EnumStyleTypes.None, ETagCateg.eParag);
			RegisterTag("dlm", EnumStyleTypes.VELROVEX_INDENTATION, ETagCateg.eParProp);
			RegisterTag("j", EnumStyleTypes.VELROVEX_JUSTIFICATION, ETagCateg.eParProp);
			// Block
			RegisterTag("table", EnumStyleTypes.VELROVEX_TABLE, ETagCateg.eBlock);
			RegisterTag("row", EnumStyleTypes.VELROVEX_TABLEROW, ETagCateg.eBlock);
			RegisterTag("cell", EnumStyleTypes.VELROVEX_TABLECELL, ETagCateg.eBlock);
			RegisterTag("header", EnumStyleTypes.VELROVEX_HEADER, ETagCateg.eBlock);
			RegisterTag("footer", EnumStyleTypes.VELROVEX_FOOTER, ETagCateg.eBlock);
			RegisterTag("fntext", EnumStyleTypes.VELROVEX_FOOTNOTE, ETagCateg.eBlock);
            // End Of Line
            RegisterTag("eol", EnumStyleTypes.VELROVEX_SPACEBEFORE, ETagCateg.eEol);
		}

		/// <summary>
		/// Registers a tag.
		/// <remarks>
		///	Careful!
		///	This is still work in progress.
		///	It currently has very limited use (XML->TMB) and depends on
		///	<see cref="GetTagStyle"/>, <see cref="GetTagCategory"/>,
		///	<see cref="WriteTagInParag"/>, and <see cref="WriteTagOutOfParag"/>.
		///	So if the new tag is not processed as expected, code in those methods
		///	needs to be adjusted.
		/// </remarks>
		/// </summary>
		/// <param name="sName">the tag's name, without 'n' suffix or '_'</param>
		/// <param name="style">the corresponding VELROVEX style</param>
		/// <param name="Categ">category</param>
		public static void RegisterTag(string sName, EnumStyleTypes style, ETagCateg Categ)
		{
			m_tagCategories[sName] = Categ;
			m_tagStyles[sName] = style;
		}

		/// <summary>
		/// Unregister a tag.
		/// </summary>
		/// <param name="sName">the tag's name, without 'n' suffix or '_'</param>
		public static void UnregisterTag(string sName)
		{
			m_tagCategories.Remove(sName);
			m_tagStyles.Remove(sName);
		}
		#endregion Forced Overrides

		#region Overriden methods
		public virtual void InitTextExtractorDoc(ICurrParagraph TxtExtrDoc)
		{
			m_CurrParag = TxtExtrDoc;
			m_CurrParStyles = m_CurrParag.CreateStyleInfo();
			m_CurrParStyles.SetStyleValue(EnumStyleTypes.VELROVEX_JUSTIFICATION, "l");
			m_CurrParStyles.SetStyleValue(EnumStyleTypes.VELROVEX_INDENTATION, "0");
			m_GlobalWordStyles = m_CurrParag.CreateStyleInfo();
		}

        /// <summary>
        /// Start of a paragraph
        /// </summary>
		public virtual void BeginParag(int nPos)
		{
			// The pending run starts empty at the paragraph start.
			m_LastRun.Init(m_nStartParagPos = nPos);
		}

        /// <summary>
        /// End of a paragraph
        /// </summary>
		public virtual void EndParag(int nPos)
		{
			// Order matters: close the pending run at nPos, flush pending line breaks, append the
			// paragraph break with space-after 5, then push that break as a run of zero width at
			// the same position.
			PushLastRun(m_nEndParagPos = nPos);
			ContinueLine();
            m_sTextBuffer.Append("\n\n");
			// m_CurrWordStyles is created by StartParagraph, which must run before the first
			// EndParag.
			m_CurrWordStyles.SetStyleValue(EnumStyleTypes.VELROVEX_SPACEAFTER, "5");
			AddTextRun();
			PushLastRun(m_nEndParagPos);
		}

        /// <summary>
        /// Called to write one character
        /// </summary>
		public virtual bool WriteChar(char c, int nPos)
		{
			// FontHandler must be set before writing.
			return WriteDpChar(m_font.ConvertToDpChar(c), nPos);
		}

        /// <summary>
        /// Called to write one decoded character
        /// </summary>
		protected virtual bool WriteDpChar(char c, int nPos)
		{
			// The previous run ends at this character's position, so each run extends up to the
			// next written character.
			PushLastRun(nPos);
			// Leading blanks keep the paragraph-start state unless underlined, so paragraph styles
			// arriving after them still apply to the whole paragraph.
			if (m_bUndelrined || (c != ' ' && c != '\xA0' && c != '\t' && c != '\xB'))
				m_bBeginPar = false;
			if (c == (char)150 || c == (char)151) // prevent shifting between different Word fonts
				c = '-';
			// Vertical tab is treated as a line break, not as text.
			if (c == '\xB')
				NewLine();
			else
			{
				ContinueLine();
				// Anything outside printable ASCII becomes a space.
				if(c <= ' ' || c >= 127 || char.IsControl(c))
					c = ' ';
                m_sTextBuffer.Append(c);
			}
            return true;
		}

        /// <summary>
        /// Called to write tag
        /// </summary>
		public virtual bool WriteTag(bool bIsOpen, string sTagName, string sValue)
        {
			// The same tag is handled differently outside and inside a paragraph; block tags only
			// matter outside one.
			if(!m_CurrParag.IsInsideCurrParagraph)
				WriteTagOutOfParag(bIsOpen, sTagName, sValue);
			else
				WriteTagInParag(bIsOpen, sTagName, sValue);
            return true;
        }

        public virtual void FreezeCounting() { }
        public virtual void UnfreezeCounting(int nCount) { }

        /// <summary>
        /// Sets fond handler
        /// </summary>
        public DpChar.DpFontWrapper FontHandler
        {
            set { m_font = value; }
        }

        public virtual void Dispose()
        { }

        #region For typed overrides

        #region tags
        protected virtual void WriteTagOutOfParag(bool bIsOpen, string sTagName, string sValue)
        {
			switch (GetTagCategory(sTagName))
			{
				case ETagCateg.eBlock: UpdBlockElements(bIsOpen, sTagName, sValue); break;
				case ETagCateg.eParag: if (bIsOpen) StartParagraph(); break;
			}
		}

		protected virtual void WriteTagInParag(bool bIsOpen, string sTagName, string sValue)
		{
			switch (GetTagCategory(sTagName))
			{
				case ETagCateg.eParag: if (!bIsOpen)
						EndParagraph(true);
					break;
				case ETagCateg.eParProp:	if (bIsOpen)AddParStyle(sTagName, sValue);	break;
				case ETagCateg.eGlobProp:	if (bIsOpen)AddGlobStyle(sTagName, sValue);	break;
				case ETagCateg.eCharProp:	ProcCharStyle(bIsOpen, sTagName, sValue, false); break;
				case ETagCateg.eAnchor:		ProcCharStyle(bIsOpen, sTagName, sValue, true); break;
                case ETagCateg.eEol:        NewLine(); break;
			}
		}

		protected virtual void StartParagraph()
		{
			// Clears text left from outside any paragraph so it does not open the new one.
			m_sTextBuffer.Length = 0;	// Eliminate any spurious characters
			m_CurrParag.StartCurrParagraph();
			m_nNoEols=0;
			m_bBeginPar = true;   // the paragraph will surely begin with text or soft hyphen
			foreach (EnumStyleTypes style in m_CurrParStyles.Keys)
				m_CurrParag.AddStyleToCurrParag(style, m_CurrParStyles.StyleValue(style));
			if (m_nCurrFooterNo != -1)
				m_CurrParag.AddStyleToCurrParag(EnumStyleTypes.VELROVEX_FOOTER, (m_nCurrFooterNo).ToString());
			if (m_nCurrHeaderNo != -1)
				m_CurrParag.AddStyleToCurrParag(EnumStyleTypes.VELROVEX_HEADER, (m_nCurrHeaderNo).ToString());
			if (m_nCurrFootNoteNo != -1)
				m_CurrParag.AddStyleToCurrParag(EnumStyleTypes.VELROVEX_FOOTNOTE, m_nCurrFootNoteNo.ToString());
			// Zero table, row or cell numbers mean outside a table and add no style.
			if (m_nCurrTableLevel > 0)
				m_CurrParag.AddStyleToCurrParag(EnumStyleTypes.VELROVEX_TABLE, (m_nCurrTableLevel).ToString());
			if (m_nCurrRowNo > 0)
				m_CurrParag.AddStyleToCurrParag(EnumStyleTypes.VELROVEX_TABLEROW, (m_nCurrRowNo).ToString());
			if (m_nCurrCellNumber > 0)
				m_CurrParag.AddStyleToCurrParag(EnumStyleTypes.VELROVEX_TABLECELL, (m_nCurrCellNumber).ToString());
            m_CurrWordStyles = m_CurrParag.CreateStyleInfo(); // New style to be used for this paragraph
		}

		protected virtual void EndParagraph(bool bWithStyles)
		{
			if (bWithStyles)
				foreach (EnumStyleTypes style in m_CurrParStyles.Keys)
					m_CurrParag.AddStyleToCurrParag(style, m_CurrParStyles.StyleValue(style));
            m_CurrParag.EndCurrParagraph();  // Ends the previous paragraph
			// Counting starts at 1 when a cell opens, so 1 at cell close means the cell held no
			// paragraph.
			if (m_bInsideCell)
                m_nCurrParInCellNumber++;
		}

		protected virtual void UpdBlockElements(bool bIsOpen, string sTagName, string sValue)
		{
			switch (sTagName)
			{
				case "table":
					if (!bIsOpen)
						m_nCurrTableLevel--;
					else
						m_nCurrTableLevel++;
					// Opening or closing a table resets row and cell numbering.
					m_nCurrRowNo = m_nCurrCellNumber = 0;
					break;
				case "row":
					if (bIsOpen)
						m_nCurrRowNo++;
					m_nCurrCellNumber = 0;
					break;
				case "cell":
					if (bIsOpen)
					{
						m_nCurrCellNumber++;
						m_bInsideCell = true;
						m_nCurrParInCellNumber = 1;
					}
					else
					{
						// [XAW] if an empty cell, start paragraph, insert space and end paragraph straight away
						if (m_nCurrParInCellNumber == 1)
						{
							StartParagraph();
							BeginParag(0);
							m_sTextBuffer.Append(' ');
							EndParag(0);
							EndParagraph(false);
						}
					}
					break;
				case "footer":
					if (bIsOpen)
						m_nCurrFooterNo = int.Parse(sValue);
					else
						m_nCurrFooterNo = -1;
					break;
				case "fntext":
					if (bIsOpen)
						m_nCurrFootNoteNo = int.Parse(sValue);
					else
						m_nCurrFootNoteNo = -1;
					break;
				case "header":
					if (bIsOpen)
						m_nCurrHeaderNo = int.Parse(sValue);
					else
						m_nCurrHeaderNo = -1;
					break;
				default:
					break;
			}
		}

		protected virtual void AddGlobStyle(string sTagName, string sValue)
		{
			// Buffered text is flushed first so it keeps the old global styles.
			AddTextRun();	// Global changes should affect all future words
			EnumStyleTypes style = GetTagStyle(true, sTagName, sValue);
			if (style != EnumStyleTypes.None)
				m_GlobalWordStyles.SetStyleValue(style, sValue);
		}

		protected virtual void AddParStyle(string sTagName, string sValue)
		{
			EnumStyleTypes style = GetTagStyle(true, sTagName, sValue);
			if (style != EnumStyleTypes.None)
			{
				// Before any text the value becomes a paragraph style; after text it applies only
				// to following words.
				if (m_bBeginPar)
					m_CurrParStyles.SetStyleValue(style, sValue);
				else
				{
					AddTextRun();
					m_CurrWordStyles.SetStyleValue(style, MakeStyleValue(sValue));
				}
			}
		}

		/// <summary>
		/// Processes a character style marker, such as &lt;u&gt;,&lt;i&gt;.
		/// </summary>
		/// <param name="bIsOpen"></param>
		/// <param name="sTagName"></param>
		/// <param name="sValue"></param>
		/// <param name="bPropagateForEmpty"><c>true</c> if the style shall apply to the next run in any case,
		/// even if no text is included</param>
		protected virtual void ProcCharStyle(bool bIsOpen, string sTagName, string sValue, bool bPropagateForEmpty)
		{
			EnumStyleTypes style = GetTagStyle(bIsOpen, sTagName, sValue);
			bool bBufferEmpty = m_sTextBuffer.Length == 0;
			if (style != EnumStyleTypes.None)
			{
				// Text written so far is flushed so the style change starts at a run boundary.
				if (!bBufferEmpty)
					AddTextRun();
				if (bIsOpen)
				{
					m_CurrWordStyles.SetStyleValue(style, MakeStyleValue(sValue));
					if (style == EnumStyleTypes.VELROVEX_UNDERLINED)
						m_bUndelrined = true;
				}
				else
				{
					// Always close underline (even if found within an empty tag)
					if (style == EnumStyleTypes.VELROVEX_UNDERLINED)
						m_bUndelrined = false;
					// A closed anchor with no text passes its style to the next run so the link is
					// not lost.
					if (bBufferEmpty)
					{
						if (bPropagateForEmpty)
						{
							PropagateToNextRun(style);
							m_bBeginPar=false;
						}
					}
					// The style is removed only after it has been propagated.
					m_CurrWordStyles.Remove(style);
				}
			}
		}

		protected virtual void NewLine()
		{
			AddTextRun();	// Add text, else a run including a CR and one without may have the same start on the screen
			m_nNoEols++;	// Must write CRs with the next char - otherwise the current count is lost
		}

		protected virtual void ContinueLine()
		{
			int nEol = -1;
			// One break gives space-before 0; n breaks give (n-1)*5, e.g. 3 breaks give 10 and
			// three newlines.
			if (m_nNoEols == 1)
				nEol = 0;
			else if (m_nNoEols > 1)
				nEol = (m_nNoEols - 1) * 5;
			if (nEol >= 0)
			{
				m_CurrWordStyles.SetStyleValue(EnumStyleTypes.VELROVEX_SPACEBEFORE, nEol.ToString());
				for(int i=0; i<m_nNoEols; i++)
					m_sTextBuffer.Append("\n");
			}
			m_nNoEols = 0;
		}

		protected virtual void PushLastRun(int nPos)
		{
			if (!m_LastRun.IsEmpty)
			{
				m_LastRun.nEnd = nPos;
				m_LastRun.AddTo(m_CurrParag);
				m_LastRun.Init(nPos);
			}
		}

		protected virtual void PropagateToNextRun(EnumStyleTypes style)
		{
			if (m_AddtoNextStyles == null)
				m_AddtoNextStyles = m_CurrParag.CreateStyleInfo();  // Make sure the below adds to this object
			// An already propagated value is never overwritten.
			if (!m_AddtoNextStyles.ContainsKey(style) && m_CurrWordStyles.ContainsKey(style))
				m_AddtoNextStyles.SetStyleValue(style, m_CurrWordStyles.StyleValue(style));
		}

		protected static ETagCateg GetTagCategory(string sTagName)
		{
			object ret = m_tagCategories[sTagName];
			if(ret != null)
				return (ETagCateg)ret;
			return ETagCateg.eNone;
		}

		protected virtual EnumStyleTypes GetTagStyle(bool bIsOpen, string sTagName, string sValue)
		{
			// Computes the VELROVEX style associated to a given tag
			EnumStyleTypes result = EnumStyleTypes.None;
			if (sTagName == "anchr")
			{
				if (bIsOpen)
				{
					if (sValue != null)		// otherwise this shouldn't really be an anchor
					{
						// A value starting with "#" is an internal link; anything else is
						// external.
						if(sValue.StartsWith("#")) // "http://.." "file://.."
							result = EnumStyleTypes.VELROVEX_INTRALINK;
						else
							result = EnumStyleTypes.VELROVEX_EXTRALINK;
					}
				}
				else if (m_CurrWordStyles.ContainsKey(EnumStyleTypes.VELROVEX_INTRALINK))
					result = EnumStyleTypes.VELROVEX_INTRALINK;	// Close tag doesn't have attribute
				else
					result = EnumStyleTypes.VELROVEX_EXTRALINK;
			}
			else
				result = (EnumStyleTypes)m_tagStyles[sTagName];
			return result;
		}
		#endregion tags

		protected virtual void AddTextRun()
		{
			if (m_sTextBuffer.Length > 0)
			{
				m_LastRun.sText = m_sTextBuffer.ToString();
				m_LastRun.Styles = m_CurrParag.CreateStyleInfo();
				// Precedence: global styles first, then propagated styles, then current word
				// styles overwrite both.
				m_GlobalWordStyles.CopyStyleInfo(m_LastRun.Styles);
				if (m_AddtoNextStyles != null)
				{
					m_AddtoNextStyles.CopyStyleInfo(m_LastRun.Styles, true /* Overwrite Values */);
					m_AddtoNextStyles = null;
				}
				m_CurrWordStyles.CopyStyleInfo(m_LastRun.Styles, true /* Overwrite Values */);
				// Space-before applies only to the first run after the breaks.
				m_CurrWordStyles.Remove(EnumStyleTypes.VELROVEX_SPACEBEFORE);
				m_sTextBuffer.Length = 0;
			}
		}

		private static string MakeStyleValue(string sValue)
		{
			// Styles given without a value are stored as "true".
			return sValue == null ? "true" : sValue;
		}
		#endregion typed overrides
        #endregion Overrides
	}
}
