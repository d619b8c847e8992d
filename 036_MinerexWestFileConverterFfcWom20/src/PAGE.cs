using System;
using System.Text;
using System.Collections;

using Minerex.West.FileConverter.FfcWom2003;

using Wrd = Word;
using Minerex.West.Ffc.FfcUtilities;
using FfcUtilities = Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.FfcWom2003
{
	/// <summary>
	/// A page.
	/// </summary>
	/// <remarks>
	/// The page break location demarks a page
	/// </remarks>
	internal class PAGE: SEGM
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		internal PAGE(int theStart, SECTION theSection, PAGE thePrev, SgmWriter theSgmWriter): base(thePrev == null ? 0: thePrev.End, theStart, thePrev)
		{
			// The page registers itself with its section before any later page can be created, so
			// the first page of a section is the one added while the section's page list is still
			// empty.
			mySgmWriter = theSgmWriter;
			Section = theSection;
			if (Section.Pages.Count == 0)
				IsFirstInSection = true;

			Section.Pages.Add(this);
			FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "new {0}", this);
		}

#region ----------------------------- Numbers -------------------------------

		#region ------------------------ Formatting -------------------------
		/// <summary>
		/// Format the page number: shortcut.
		/// </summary>
		/// <param name="theLastHeaderNumbs">Array of the ast header numbers for each level -- for chapter number add-on.</param>
		/// <param name="theLastHeaderTemplates">Array of list templates for each level -- for chapter number truncation</param>
		/// <remarks>
		/// Chapter part is truncated from beginning and ending according to the list template:
		/// Prefix out of numbers are deleted from the beginning, and surfix out of numbers is deleted from the end
		/// </remarks>
		private void FormatPageNo(string[] theLastHeaderNumbs, string[] theLastHeaderTemplates)
		{

			SECTION section = Section;

			StringBuilder lRes = new StringBuilder();
			string lChNum = null;
			FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "Page break, section# {0}", section.No);
			FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "Start of page# {0}. Inc ch? {1}, Lev? {2}, Sep? {3}, Style? {4}", No,
				section.IncludeChapterNumber, 		section.HeadingLevelForChapter,section.ChapterPageSeparator, section.NumberStyle);

			// A chapter prefix is built only when the section asks for it and names a heading
			// level above zero; otherwise the page number stands alone.
			if (section.IncludeChapterNumber && section.HeadingLevelForChapter > 0)
			{

				// Form the chapter number
				//
				lChNum = theLastHeaderNumbs[section.HeadingLevelForChapter];

				// Truncate prefix and suffix
				//
				lRes.Append(PAGE.CutOffPrefSuff (lChNum, theLastHeaderTemplates[section.HeadingLevelForChapter]));

				// Add the separator
				//
				switch(section.ChapterPageSeparator)
				{
					case Word.WdSeparatorType.wdSeparatorColon: lRes.Append(':'); break;
					case Word.WdSeparatorType.wdSeparatorPeriod: lRes.Append('.'); break;
					// Any separator other than colon or period becomes a hyphen, e.g. chapter 4
					// page 7 gives "4-7".
					default: lRes.Append('-'); break;
				}
			}
			// Paginate
			//
			Auton.WriteNumb(lRes, No, Auton.GetNfc((short)section.NumberStyle));

			FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "Page# formatted: {0}",  lRes);
			FormattedNo = lRes.ToString();
		}

		#endregion ------------------- Formatting --------------------------
		#region ------------------------ Writing ------------------------

		/// <summary>
		/// Write the number to SGM.
		/// </summary>
		/// <remarks>
		/// The page number gets refs to header and footer. Page numbers may be within SEG segment,
		/// this allows to restore them later
		/// </remarks>
		internal void WriteNo(string[] theLastHeaderNumbs, string[] theLastHeaderTemplates)
		{
			HDD lHeader = null;
			HDD lFooter = null;

			// The formatted number is computed once and cached; later calls reuse it even if the
			// header arrays have changed since.
			if (FormattedNo == null)
			{
				FormatPageNo(theLastHeaderNumbs, theLastHeaderTemplates);
			}

			lHeader = Section.GetHeader(this);
			lFooter = Section.GetFooter(this);


			// If header or footer tags off, do not make references
			//
			if (lHeader != null 	&& ! WordHandle.SgmTag["header"])
				lHeader = null;

			if (lFooter != null	&& ! WordHandle.SgmTag["footer"])
				lFooter = null;

            
			string lHeaderStr = "";
			string lFooterStr = "";

			if (lHeader != null)
			{
				lHeaderStr = " header=" + lHeader.No;
			}

			if (lFooter != null)
			{
				lFooterStr = " footer=" + lFooter.No;
			}

			// pg_num carries the raw number plus optional references, e.g. "3 header=2 footer=5";
			// pg carries the quoted formatted text.
			mySgmWriter.WriteTag("pg_num", No.ToString() + lHeaderStr + lFooterStr);
			mySgmWriter.WriteTag("pg", Escape(FormattedNo));
		}

		/// <summary>
		/// Escape with quotes and backslashes.
		/// </summary>
		private static string Escape(string theStr)
		{
			StringBuilder lSb = new StringBuilder();
			lSb.Append('"');
			// Strings without a double quote are wrapped unchanged, so a backslash in them is not
			// doubled.
			if (theStr.IndexOf('"') == -1)
				lSb.Append(theStr);
			else for (int i = 0, l = theStr.Length; i < l; i++)
			     {
			             char lC = theStr[i];
				     switch (lC)
				     {
				         case '"': lSb.Append("\\\""); break;
					 case '\\': lSb.Append("\\\\"); break;
					 default: lSb.Append(lC); break;
				     }
			     }
			lSb.Append('"');
			return lSb.ToString();
		}
		#endregion ------------------ Writing ------------------------

		#region ------------------- Setters and getters --------------------------
		/// <summary>
		/// Cut off the prefix and tail of the serial number to show only the sign
		/// of the current level.
		/// </summary>
		/// <param name="theChNum">Current serial number.</param>
		/// <param name="theListTemplate">The list (paragraph) template.</param>
		/// 
		/// <remarks>
		/// Cuts the left and the right parts outside %... fields of the template, e.g.
		/// for template :%1 from entire serial number 1.2.4 only 4 will stay.
		/// </remarks>
		private static string CutOffPrefSuff(string theChNum, string theListTemplate)
		{
			// Positions of each '%' followed by a digit 1-9 in the template, in ascending order.
			ArrayList lBracedInds = PAGE.GetHotIndexes(theListTemplate); // keys of braces

			if (lBracedInds.Count > 0)
			{

				// lLast points at the digit after the last '%', so characters after it in the
				// template count as suffix.
				int lLast = (int) lBracedInds[lBracedInds.Count - 1] + 1;	// char after last %.
				int lFirst = (int) lBracedInds[0];	// first % key

				FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "ChNum: {0}, First: {1}, Last: {2}", theChNum, lFirst, lLast);

				// Truncate the right if any
				//
				if (theListTemplate.Length - 1 /* last index */ > lLast)
				{
					 theChNum = theChNum.Substring(0, 
					             theChNum.Length - (theListTemplate.Length - 1 - lLast));
				}

				// The number of characters before the first '%' is cut from the start; e.g.
				// template ":%1" drops one leading character.
				if (lFirst > 0)
				{
					theChNum = theChNum.Substring(lFirst);
				}
				FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "Result: {0}", theChNum);
			}
			return theChNum;
		}

		/// <summary>
		/// Get the keys of braces in the list template.
		/// </summary>
		private static ArrayList GetHotIndexes(string theListTemplate)
		{
			ArrayList lRes = new ArrayList();
			int lLen = theListTemplate.Length;
			int lStart = 0;
			// Get braces
			//

			int lInd = -1;
			// Scanning stops before the final character, because a trailing '%' cannot be followed
			// by a digit.
			while (lStart < lLen - 1 && (lInd = theListTemplate.IndexOf('%', lStart)) != -1)
			{
				FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "Ind: {0} of {1}", lInd, lLen);
				if (lInd < lLen - 1)
				{
					char lNext = theListTemplate[lInd + 1];
					FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "Char: {0}", lNext);
					if (lNext >= '1' && lNext <= '9')
					{
						lRes.Add(lInd); // It is the braced part, get it
						FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "add ind: {0}", lInd);
					}
					else
					{
					 FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "oy oy oy");
					}
				}
				// Restarting just past the found '%' lets "%%1" register the second '%' as the
				// field start.
				lStart = lInd + 1;	// Continue searching for the % from this point
			}
			FfcUtilities.Logger.Write(FfcUtilities.LogLevel.Info, "Hot indexes of {0}: {1}", theListTemplate, lRes);
			return lRes;
		}
		#endregion ------------------------ Setters and getters -----------------
#endregion ------------------------ Numbers -------------------------

#region ------------------------ Auxillary -----------------------------

		/// <summary>
		/// Represent as string.
		/// </summary>
		public override string ToString()
		{
			return string.Format("Page# {0} ({1}). Formatted: {2}", No, base.ToString(), FormattedNo);
		}
#endregion ------------------------ Auxillary -------------------------

#region ------------------------ Attributes -------------------------
		/// <summary>
		/// The page number.
		/// </summary>
		internal int No;

		/// <summary>
		/// The final nice page number.
		/// </summary>
		internal string FormattedNo;

		internal SECTION Section;
		internal bool IsFirstInSection;
		internal bool IsLinkedToRun; // A helper flag for other parts to recognize if the page
                                // starts already processed run.
#endregion--------------- Attributes -------------

#region ------------------------ My own -------------------------
		/// <summary>
		/// SGM helper.
		/// </summary>
		SgmWriter mySgmWriter;
#endregion ------------------------ My own -------------------------

	}	// class PAGE

}
