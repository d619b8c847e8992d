using System;
using System.Text;

using System.Collections;

using Minerex.West.FileConverter.FfcWom2003;
using Wrd = Word;
using Minerex.West.Ffc.FfcUtilities;
using FfcUtilities = Minerex.West.Ffc.FfcUtilities;
using System.Runtime.InteropServices;

namespace Minerex.West.FileConverter.FfcWom2003
{
	/// <summary>
	/// Represents a range with certain common char attributes. Single
	/// run does not contain thick/thin underscores and the like, fields
	/// (in SGML, SEG is applied instead), and symbols, unless this kind of a run 
	/// contains only this element.
	/// </summary>
	internal class RUN: SEGM
	{
		/// <summary>
		/// The run does not contain the other object types.
		/// </summary>
		internal bool IsWritable
		{
			get
			{
				// Footnote and endnote reference runs are written as reference tags, not as text.
				return Footnote == null && Endnote == null;
			}
		}
		
		/// <summary>
		/// Is a symbol run ?
		/// </summary>
		internal bool IsSymbol
		{
			get
			{
				return mySymbol != null;
			}
		}

		/// <summary>
		/// The run has some field in it.
		/// </summary>
		internal FIELD Field;

		/// <summary>
		/// Footnote, if any.
		/// </summary>
		internal FTN Footnote;

		/// <summary>
		/// Endnote if any.
		/// </summary>
		internal EDN Endnote;

		/// <summary>
		/// The symbol. Accessor settings the symbol set also
		/// the symbol textual value (instead of unavailable "(")
		/// </summary>
		internal Symbol Symbol
		{
			get
			{
				return mySymbol;
			}
			set
			{
				mySymbol = value;
				// Setting a symbol replaces the run text with the symbol's own text, so the value
				// must not be null.
				Text = mySymbol.Text; // Substitute the original character					
			}
		}
		// Attributes
		//
		private	Symbol	mySymbol;	// Disguised symbol, otherwise: null. 

		internal bool IsAutoNum
		{
			get
			{
				return myIsAutoNum;
			}
			set
			{
				myIsAutoNum = value;
			}
		}
		private bool myIsAutoNum;	// items autonumbered, if any
		internal bool IsToBeCalculated; // if this part must be calculated. In fact is the field to be calcd.

        //
		// Word's specific
		//
		internal PAGE PageStart; // Application. related
		internal string Text;		// Contents of run. Modifies of word range
		internal ArrayList ChAttrs;
		/// <summary>
		/// One processed flag per character attribute; the fixed size 31 is also relied on by the
		/// constructor and CopyAttrFrom.
		/// </summary>
		internal bool[] ChAttrDone = new bool[31];
		
		internal bool FieldDone = false; // if the field addition is done
		internal bool PageBrDone = false; // if the point process is done
		internal bool FtnDone = false;	// Footnote processed
		internal bool EdnDone = false;	// Endnote processed

		private static Encoding ourEnc = Encoding.ASCII;

		/// <summary>
		/// Particular constructor intended for footnote&amp;endnote references.
		/// Range shell(s) not to have any information, e.g. not point at some element
		/// to be really inserted into the document.
		/// </summary>
		internal RUN(Wrd.Range theRange): this(theRange.Start, theRange.End, theRange.Text)
		{
			// Reference runs are created with their field step already marked done.
			FieldDone = true;

			// Word reports a symbol-font character as "(", so the Insert Symbol dialog is read for
			// the selected range to get the real font and code.
			if (Text == "(")
			{
				theRange.Select(); // It should work unless error message pops up

				Wrd.Dialog lDialog = theRange.Application.Dialogs[(Wrd.WdWordDialog) Wrd.WdWordDialog.wdDialogInsertSymbol];
				string lFontName = (string)lDialog.GetType().InvokeMember("Font", System.Reflection.BindingFlags.GetProperty, null, lDialog, new object[] {});
				string lCharNum = (string)lDialog.GetType().InvokeMember("CharNum", System.Reflection.BindingFlags.GetProperty, null, lDialog, new object[] {});

				FfcUtilities.Logger.Write(LogLevel.Info,"Font name: {0}, char: {1}", lFontName, lCharNum, lCharNum);
				int lC = int.Parse(lCharNum);
				bool lIsCommonFont = lFontName == "(normal text)" || lFontName == "(latin text)";

				// A plain "(" in a normal text font stays ordinary text; anything else becomes a
				// symbol run with its font and code.
				if (! lIsCommonFont  || lC != 0x28 /* '(' */)
				{
					 Symbol= new Symbol(
													lIsCommonFont ? "": lFontName, (char)lC);
				}
				FfcUtilities.Logger.Write(LogLevel.Info,"Result Run: {0}", this);
			}


		}

		/// <summary>
		/// Copy constructor intended for run splitting.
		/// </summary>
		internal RUN(SEGM theSegm, string theText): this(theSegm.Start, theSegm.End, theText)
		{
		}

		/// <summary>
		/// Constructor, initializes only virgin values.
		/// </summary>
		internal RUN(int theStart, int theEnd, string theText): base(theStart, theEnd)
		{
			Text = theText == null ? "": theText;
			for (int i = 0; i < 31; i++)
				ChAttrDone[i] = false; // All chars are yet not processed

			// The trailing and leading bell signs (7) are cut off from runs
			while(Text.Length > 0 && Text[Text.Length - 1] == (char) 7)
			{
				Text = Text.Substring(0, Text.Length - 1);
			}
			
			while (Text.Length > 0 && Text[0] == (char) 7)
			{
			 Text = Text.Substring(1);

			 }

			FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "New run {0}", this);

		}

		/// <summary>
		/// Split run into two parts, with point border.
		/// </summary>
		internal void Split(int thePos, out RUN theRun1, out RUN theRun2)
		{
			// thePos is a document position; the text split offset is thePos - Start. If the text
			// is too short (a trimmed trailing character), the first part keeps all text.
			if (Text.Length > thePos - Start)
			{
				theRun1 = new RUN(new SEGM(Start, thePos), Text.Substring(0, thePos - Start));
				theRun2 = new RUN(new SEGM(thePos, End), Text.Substring(thePos - Start));
			}
			else
			{ // The trailing bell sign, anomaly. Treat aside
				theRun1 = new RUN(new SEGM(Start, thePos), Text);
				theRun2 = new RUN(new SEGM(thePos, End), "");
			}
			// Only the first part inherits the page start, so a page break is reported once.
			theRun1.CopyAttrFrom(this, true);
			theRun2.CopyAttrFrom(this, false);
			FfcUtilities.Logger.Write(LogLevel.Info, "Splitted into\n{0}\nand\n{1}", theRun1, theRun2);
		}



		/// <summary>
		/// Set Footnote or Endnote reference as processed
		/// </summary>
		internal void SetFtnEdnRefDone(bool theIsFtn)
		{
			if (theIsFtn)
				FtnDone = true;
			else 
				EdnDone = true;
		}

		/// <summary>
		/// Set footnote or endnote reference
		/// </summary>
		internal void SetFtnEdnRef(bool theIsFtn, object theRef)
		{
			if (theIsFtn)
				Footnote = (FTN) theRef;
			else 
				Endnote = (EDN) theRef;
		}

		/// <summary>
		/// Extract the textual value. It is for search tasks.
		/// </summary>
		/// <param name="theMaxNoChars"> To extract at most this number of chars, 0 for all</param>
		/// <param name="CurNoChars">Number of chars extracted</param>
		/// <remarks>
		/// Escapes regexp specific chars, wild card for not counted elements. E.g. symbols, 
		/// fields, footnotes and autonumbers, if any returns .*. Symbols appear in Word as
		/// single '(' which could not be found by Find
		/// </remarks>
		internal string GetTextForSearch(int theMaxNoChars, ref int CurNoChars)
		{
			int lLen;
			StringBuilder lSb = new StringBuilder();
			bool lEscSmth = false;
			FfcUtilities.Logger.Write(LogLevel.Info, "Get text for search for {0}\nMax: {1}, cur: {2}", this,theMaxNoChars, CurNoChars);
			char c = '\0';
			string lText = Field != null ? ((char) '\u0013') + Field.CodeText + ((char) '\u0015') : (IsSymbol ? "(": Text);
			int lN = lText.Length;
			if (lN == 0)
				return "";
			// With a limit, only the remaining budget is used, e.g. max 10 with 7 used leaves 3.
			lLen = theMaxNoChars > 0 ? theMaxNoChars - CurNoChars : lN;
			if (lLen > lN)
				lLen = lN;
			FfcUtilities.Logger.Write(LogLevel.Info, "n: {0}", lLen);
			// An exhausted budget yields a single wildcard and counts it as one character.
			if (lLen == 0)
			{
				CurNoChars++;
				return ".*";
			}
			else if (lLen < 0)
			{
				return "";
			}

			for (int i = 0; i < lLen && ! lEscSmth; i++)
			{
				c = lText[i];
				if (c < ' ' || c >= (char) 127 || c == '\\' || c == '.' || c == '?' || c == '*' 
					|| c == '(' || c == ')' || c == '[' || c == ']' || c == '}' || c == '{' || c == '$' || c == '^' || c == '+')
					lEscSmth = true;
			}

			if (lEscSmth)
			{
				for (int i = 0; i < lLen; i++)
				{
					c = lText[i];
					// Paragraph marks and character 7 are skipped because they join across
					// separate runs, but they still occupy budget.
					if (c == '\r' || c == 7)
						continue; // these chars unite over the disjoint runs

					if (c < ' ' || c >= (char) 127)

						lSb.Append("\\u" + ((uint) c).ToString("X4").Replace(' ', '0'));
					else
					{
						if (c == '\\' || c == '.' || c == '?' || c == '*' || c == '(' || c == ')' || c == '[' || c == ']' || c == '}' || c == '{' || c == '$' || c == '^' || c == '+')
							lSb.Append("\\");
						lSb.Append(c);
					}
					CurNoChars++;
				}
				if (lLen < lN)
				{
					lSb.Append(".*");
					CurNoChars++;
				}
				return lSb.ToString();
			}
			else
			{
				// The fast path counts the taken characters plus one for a trailing wildcard when
				// text was cut.
				CurNoChars += (lLen + (lLen < lN ? 1: 0));
                return lLen >= lN ? lText : lText.Substring(0, lLen) + ".*";
			}
			

		}

		/// <summary>
		/// Test if attribute is true for this run abput this attribute
		/// </summary>
		internal bool TestAttr(EChAttr theChAttr)
		{
			return ChAttrs != null && ChAttrs.Contains(theChAttr);
		}


		/// <summary>
		/// Copy transferable attitbutes from the other, specify point included or not
		/// </summary>
		private void CopyAttrFrom(RUN theOther, bool theInclPageBr)
		{
			Field 		= theOther.Field;
			mySymbol		= theOther.mySymbol;
			FieldDone 	= theOther.FieldDone;
			PageBrDone	 	= theOther.PageBrDone;
			FtnDone			= theOther.FtnDone;
			EdnDone 		= theOther.EdnDone;
			IsAutoNum 	= theOther.IsAutoNum;
			Footnote			= theOther.Footnote;
			Endnote		= theOther.Endnote;

			if (theOther.ChAttrs != null)
				ChAttrs 	= new ArrayList(theOther.ChAttrs); 

			if (theInclPageBr)
				PageStart = theOther.PageStart;

			// A fresh flag array stops the split parts sharing flags with the original run.
			ChAttrDone = new bool[31];
			for (int i = 0; i < 31; i++)
				ChAttrDone[i] = theOther.ChAttrDone[i];
		}

		/// <summary>
		/// Test if this run is element not to be counted, such as symbols, field, 
		/// footnotes and autonumbered items.
		/// </summary>
		internal bool IsNotCounted
		{
			get
			{
				return Field != null || IsAutoNum || Footnote != null || Endnote != null ;
			}
		}

		/// <summary>
		/// Add a character attribute.
		/// </summary>
		internal void AddAttr(EChAttr theChAttr)
		{
			if (ChAttrs == null)
				ChAttrs = new ArrayList();
			ChAttrs.Add(theChAttr);
		}

		/// <summary>
		/// Validate run extent, e.g. characters of the run correspond to the range,
		/// add new runs for differ characters out.
		/// </summary>
		internal bool Validate(Wrd.Range theRange, LinkedList.Enumerator theEnum)
		{
			Wrd.Range lRange = null;
			ArrayList lChRuns = null;
			RUN lRun;

			FfcUtilities.Logger.Write(LogLevel.Info, "Validate {0}, text len: {1}", this, Text.Length);
			
			// Uncounted and symbol runs are accepted without checking extent.
			if (IsNotCounted || IsSymbol)
				return true;
			
			ArrayList lSymbolRuns = new ArrayList();
			// The run is valid when its text fills its range and no disguised symbol is inside.
			if (Text.Length == End - Start && ! FindSymbols(theRange, lSymbolRuns))
			{
				FfcUtilities.Logger.Write(LogLevel.Info,"ok");
				return true;
			}

			// Returning false tells the caller new runs were inserted after this one.
			if (lSymbolRuns.Count > 0)
			{
				DivideBySymbolRuns(theEnum, lSymbolRuns);
				return false;
			}

			lRange = theRange.Duplicate;
			lRange.Start = this.Start;
			lRange.End = this.End;

			FfcUtilities.Logger.Write(LogLevel.Warning, "Goto char level: {0}", this);

			int lLast;
			
			// Get chars level
			//
			lLast = this.Start - 1;
			foreach (Wrd.Range lCh in lRange.Characters)
			{
				if (lChRuns == null)
					lChRuns = new ArrayList();
				lRun = new RUN(lCh);
				// A character starting at or before the previous one ends the scan.
				if (lRun.Start <= lLast)
					break; // It was end of word chars
				lChRuns.Add(lRun);
				lLast = lRun.Start;
			}

			// Creat separated chars runs and put them inserted in the linked list
			// after this run. The runs must be added reversible not to shift the enumerator
			// 
			if (lChRuns == null)
				End = Start;
			else
			{
				int lN = lChRuns.Count;
				// Runs are inserted in reverse because each AddAfter places its item right after
				// the current position, so reverse order leaves them in document order.
				for (int i = lN - 1; i >= 0; i--)
				{
					lRun = (RUN) lChRuns[i];
					// Start is recomputed from the text length so trimmed characters do not widen
					// the run.
					lRun.Start = lRun.End - lRun.Text.Length;
					theEnum.AddAfter(lRun);
				}
			}

			return false;
		}

        /// <summary>
        /// Write run contents to SGM including character attributes and text.
        /// </summary>
        internal bool WriteToSgm(Wrd.Range theParRange, 
						ref RUN theLastRun, 	// last run in SGML entity - this char attributes are used for formatting
																// only new differ attributes are added. At finsh of paragraoh all off is added
						PAPX thePapx, 					// paragraph's attributes
						SgmWriter theSgm,		// SGML writer instance with helpers
						SortedList theSections, // Table of sections <SEGM, SECTION>
						ref bool theBeginPar, 	// For restoration of the indents, to track the beginning
						ref bool theBeginParStrict)	// For restoration of the indents, to track the beginning
        {
			char c = '\0';
			Wrd.Range lParRange = null;
			float lCurPageLeftBord = 0;
			SECTION lPrevSect = null;
			float lPageLeftBord = 0;

			int lN = this.Text.Length;	// text length, which is normally eq to End - Start

			CHP 	lCurChp = new CHP(this),		// For bold, italic and underlining
						lPrevChp = new CHP(theLastRun);
			
			bool	lU = lCurChp.Under,	// underlining, and additional attributes
						lPU = lPrevChp.Under;

			bool lAdd = false; // This flag determines if any ACTUAL attribute for character had gone.
			bool lWasMeaningful = false;
			bool lCurIsMeaningfulChar = false; // rule: non-whitespace or actually underlined chars
								// attributes added only on the meaningful chars, because there
								// are white space chars removed beside and there is no sense to apply
								// the attributes on them

			FfcUtilities.Logger.Write(LogLevel.Info, "Write to SGM: {0}, Prev. Run: {1}. Papx: {2}",this, theLastRun, thePapx);

			// Reference runs emit only their reference tag and return false, leaving the last
			// formatted run unchanged.
			if (! this.IsWritable)
			{
				// Footnote & endnote references
				//
				if (Footnote != null)
					theSgm.WriteTag("fnref", Footnote.No.ToString());
				else if (Endnote != null)
					theSgm.WriteTag("enref", Endnote.No.ToString());
				return false;
			}
			
			if (!IsSymbol) // For symbols the fonts are made on demand in SgmWriter.write
				theSgm.Font.FontName = lCurChp.FontName;
			
			for (int j = 0; j < lN; j++)
	        {
			c = Text[j];

			// A character is meaningful when it is not a paragraph, page or section mark and is
			// either non-blank or underlined in this or the previous run.
			lCurIsMeaningfulChar = ! (c == '\r' || c == (char) 12 || c == (char) 14 || c == (char) 15)
				&& (! (c == ' ' || c == '\t' || c == '\u00A0') || lU || lPU);

			if (lWasMeaningful == false && lCurIsMeaningfulChar == true)
				lAdd = true;

			// Restore paragraph indents, if required
			//
			if (theBeginPar && lCurIsMeaningfulChar) // tail spaces were ignored
				{
					if (! theBeginParStrict)
					{
						if (lPrevSect == null)
							lPrevSect = (SECTION) theSections[new SEGM(Start + j, Start + j)];

						if (lPrevSect != null)
						{
							lPageLeftBord = lPrevSect.PageLeft;
						}

						lParRange = theParRange.Duplicate;
						lParRange.Start = Start + j;
						lParRange.End = Start + j;

						// The first line indent is recomputed only for left aligned and justified paragraphs

						if (thePapx.jc == 3 || thePapx.jc == 0)
						{
							lCurPageLeftBord = (float) lParRange.Information[Wrd.WdInformation.wdHorizontalPositionRelativeToPage];

							FfcUtilities.Logger.Write(LogLevel.Info, "PAP: {0}, Relative to Page: {1} - {2}", thePapx, lCurPageLeftBord, lPageLeftBord);

							// The first-line offset is recomputed from the actual horizontal
							// position: (position - page left) in twips minus the left indent,
							// e.g. (108 - 72) * 20 - 360 = 360.
							thePapx.dxaLeft1 = (int) ((lCurPageLeftBord - lPageLeftBord) * 20) - thePapx.dxaLeft;

							FfcUtilities.Logger.Write(LogLevel.Info, "fixed dxaLeft1: {0}", thePapx.dxaLeft1);
						}
					}

					thePapx.WriteSgm(theSgm); 

					theBeginParStrict = theBeginPar = false;

					FfcUtilities.Logger.Write(LogLevel.Info, "char# {0}: meaningful starts", j);
				}
			else // If meaningfus sequence is interrupted
				theBeginParStrict = false;

			// Hard page break detection
			//
			bool lHardBreak = false;

			// Characters 12 and 14 are breaks; one that begins a continuous section right after it
			// is a section boundary, not a hard page break.
			if (c == (char) 12 || c == (char) 14)
			{

				// find the section the break is assigned to.
				//
				lPrevSect = (SECTION) theSections[new SEGM(Start + j + 1, Start + j + 1)];	// page breaks always at the end of the section

				FfcUtilities.Logger.Write(LogLevel.Info, "Section# {0} found for break on {1}", lPrevSect == null ? - 1: lPrevSect.No, Start + j + 1);

				if (lPrevSect == null || lPrevSect.Start != Start + j + 1 || lPrevSect.SectionStart != Wrd.WdSectionStart.wdSectionContinuous)
				{
					// Hard break is any break not assigned to the continuous section
					//
					FfcUtilities.Logger.Write(LogLevel.Info,"It is hard page break");
					lHardBreak = true;
				}
				else
				{
					FfcUtilities.Logger.Write(LogLevel.Info,"It is not a hard page break");
				}
			}

			// Write character attributes only on start of characters
			//
			if (lAdd) // before the meaningful character
			{
				WriteCharAttr(lCurChp, lPrevChp, theSgm);
				
				lAdd = false; 
				 lWasMeaningful = true;
			}
				WriteChar(theSgm, c, lHardBreak);
		}	// for all chars

			// Only a run with visible content becomes the reference for attribute differences of
			// the next run.
			if (lWasMeaningful)
				theLastRun = this; 	// Need to assign atributes to subsequent elements that does not have them

			return true;
        }

		internal void CleanUpChp(SgmWriter theSgm)
		{
						CHP lCurChp = new CHP(this);		// For bold, italic and underlining
          if (lCurChp.Under)
					theSgm.WriteTag(false, "u");

				if (lCurChp.Italic)
					theSgm.WriteTag(false, "i");
           
				if (lCurChp.Bold)
					theSgm.WriteTag(false, "b");

		}
        /// <summary>
        /// Initialize the particular character.
        /// </summary>
        internal void WriteChar(SgmWriter theSgm, char theC, bool theIsHardPageBreak)
        {
			if (theIsHardPageBreak)
            {

				theSgm.WriteTag(true, "hpb");
				theSgm.WriteTag(false, "hpb");
			}
			// A character the writer reports as not written is marked by a nocount pair.
			if (! theSgm.WriteChar(theC, 0))
			{
				theSgm.WriteTag(true, "nocount");
				theSgm.WriteTag(false, "nocount", "-1");
			}
		}

		/// <summary>
		/// Represent as a string.
		/// </summary>
		public override string ToString()
		{
			StringBuilder lSb = new StringBuilder();
			lSb.Append(base.ToString() + " - in table?  - Fld: " + Field + "Page Br: " + PageStart + "auto num? " + IsAutoNum + ": " + Text + "(attr: " + FfcUtilities.Formats.ToString(ChAttrs) + (IsSymbol ? ", symb: " + Symbol.ToString(): "") + ") To be recalc ? "
				+ IsToBeCalculated + ", ready flags: f? " + FieldDone + ", pb? " + PageBrDone + ", ftn? " + FtnDone + ", edn? " + EdnDone + "\n");
			return lSb.ToString();
		}

		/// <summary>
		/// Iterate run caracter per character container and find symbol "(" runs within
		/// A symbol run range is the point where symbol disguised as "(" starts
		/// </summary>
		/// <param name="theRange">Whole run of this character container</param>
		/// <param name="theSymbolRuns">Output parameter: returns symbol runs, if any.</param>
		internal bool FindSymbols(Wrd.Range theRange, ArrayList theSymbolRuns)
		{
			ArrayList lParPossibleOnly = new ArrayList();

			int lInd = -1;

			// Each "(" in the text is checked against the document; if one reads differently the
			// run no longer matches and true is returned at once.
			while ((lInd = Text.IndexOf('(', lInd + 1)) >= 0)
			{
				Wrd.Range lCh = theRange.Duplicate;
				lCh.Start = Start + lInd;
				lCh.End = Start + lInd + 1;
				if (lCh.Text != "(")
				{
					lParPossibleOnly.Clear();
					return true;
				}
				lParPossibleOnly.Add(lCh);
			}

			RUN lRun;
			bool lIsSymbolSpecific = false;
			foreach (Wrd.Range lR in lParPossibleOnly)
			{
				lRun = new RUN(lR);
				if (lRun.IsSymbol)
				{
					theSymbolRuns.Add(lRun);
					lIsSymbolSpecific = true;
				}
			}
			lParPossibleOnly.Clear();
			return lIsSymbolSpecific;
		}

		/// <summary>
		/// Divide by symbols under the same font (such as GreekSymbols implicitly invoked)
		/// </summary>
		/// <param name="theSymbolRuns">With this range</param>
		/// <param name="theEnum">Enumerator of the linked gruop (LinkedList class) of the current
		/// its SGML instances. Does not move, just points, new items will be added in proper
		/// position with this enumerator. Also this enumerator moves to the end after this call</param>
		internal void DivideBySymbolRuns (LinkedList.Enumerator theEnum, ArrayList theSymbolRuns)
		{
			int lN = theSymbolRuns.Count;
			int lLast;
			int lI = this.End;
			RUN lRun;
			// Symbol runs are processed from the end so pieces are inserted in document order,
			// with plain-text gaps between them.
			for (int i = lN - 1; i >= 0; i--)
			{
				lRun = (RUN) theSymbolRuns[i];
				lLast = lRun.End;
				if (lI > lLast)
				{
					theEnum.AddAfter(new RUN(lLast, lI, Text.Substring(lLast - Start, lI - lLast)));
				}
				theEnum.AddAfter(lRun);
				lI = lRun.Start;
			}
			if (lI > Start)
			{
				theEnum.AddAfter(new RUN(Start, lI, Text.Substring(0, lI - Start)));
			}
		}

		/// <summary>
		/// Nested class for character formatting
		/// </summary>
		private class CHP
		{
			internal CHP(RUN theRun)
			{
				int lN = 0;
				Bold = Italic = Under = false;
				FontName = "";

				if (theRun == null)
					return;
			
				lN = theRun.ChAttrs == null ? 0: theRun.ChAttrs.Count;
				EChAttr lAttr = EChAttr.eBold;
				string lFontName = null;


				for (int i = 0; i < lN; i++)
				{
					lAttr = (EChAttr) theRun.ChAttrs[i];
					FfcUtilities.Logger.Write(LogLevel.Info, "proc. attr: {0}", lAttr);
					switch (lAttr)
					{
						case EChAttr.eBold: Bold = true; break;
						case EChAttr.eItalic: Italic = true; break;
						case EChAttr.eUnder: case EChAttr.eUnderThick: Under = true; break;
						// Any attribute other than bold, italic or underline is taken as a symbol
						// font; unknown ones give an empty name.
						default:
							
							FfcUtilities.Logger.Write(LogLevel.Info, "font detected");
							lFontName = (string) WordHandle.SymbolicFontNamesByChAttr[lAttr];
							FontName = lFontName == null ? "": lFontName;
							break;
					}
				}
			}
		
			internal bool Bold;
			internal bool Italic;
			internal bool Under;
			internal string FontName;
		}
		
		/// <summary>
		/// Write (reasonable difference in) character attributes.
		/// </summary>
		private static void WriteCharAttr(CHP theChp, CHP theChpPrev, SgmWriter theSgm)
		{
				// Closing tags come before opening ones, closing u, i, b and opening b, i, u, so
				// nesting stays balanced.
				if (! theChp.Under && theChpPrev.Under)
					theSgm.WriteTag(false, "u");

				if (! theChp.Italic && theChpPrev.Italic)
					theSgm.WriteTag(false, "i");
			
				if (! theChp.Bold && theChpPrev.Bold)
					theSgm.WriteTag(false, "b");

				if (theChp.Bold && ! theChpPrev.Bold)
					theSgm.WriteTag("b");

				if (theChp.Italic && ! theChpPrev.Italic)
					theSgm.WriteTag("i");

				if (theChp.Under && ! theChpPrev.Under)
					theSgm.WriteTag("u");
		}
	}	// class RUN

}
