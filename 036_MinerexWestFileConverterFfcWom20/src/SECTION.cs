/*
 * Models one Word section for the converter. The constructor reads the page setup and stores each
 * existing header and footer, keyed by its Word index. It also copies the page-number settings
 * from one of them. NumeratePages must then be called section by section, each call taking the
 * previous call's return value, so that every PAGE in Pages gets its No. GetHeader and GetFooter
 * then use that number and IsFirstInSection to pick the matching variant.
 */
namespace Minerex.West.FileConverter.FfcWom2003
{
	using System.Text;
	using System.Collections;
	using Minerex.West.Ffc.FfcUtilities;
	using Minerex.West.Ffc.Exception;
    using Minerex.West.FileConverter.Configuration;
	using Word;

	class SECTION : SEGM
	{
		/// <summary>
		/// Word reports the page setup flags as integers where -1 means true, so the flags are
		/// compared with this value.
		/// </summary>
		static int ourTrue = -1;

		internal int No;
		internal ArrayList Pages = new ArrayList();
		internal bool FirstHddDiff, EvenHddDiff;
		internal WdSectionStart SectionStart;
		internal Hashtable Headers = new Hashtable();
		internal Hashtable Footers = new Hashtable();

		// Page number generation
		
		// Section Start Number
		internal int StartingNumber = 1;
		internal bool RestartNumberingAtSection;
		// Lookahead definition of where text begins on page
		internal float PageLeft;
		// Style of page numbering for footers and headers and page layout
		internal WdPageNumberStyle NumberStyle;
		internal bool IncludeChapterNumber;
		internal int HeadingLevelForChapter;
		internal WdSeparatorType ChapterPageSeparator;

		internal SECTION(int theNo, Section theSection, SECTION thePrev)
			: base(theSection.Range, thePrev)
		{
			// Get the Number of the Wordsection
			No = theNo; 
			PageSetup thePageSetup = theSection.PageSetup;
			// Get the difference of first page and even
			FirstHddDiff = thePageSetup.DifferentFirstPageHeaderFooter == ourTrue;
			EvenHddDiff = thePageSetup.OddAndEvenPagesHeaderFooter == ourTrue;
			SectionStart = thePageSetup.SectionStart;

			// to avoid error-0x800a03ec
			PageLeft = thePageSetup.LeftMargin;

			// First-page and even-page variants are read only when their flag is set, while the
			// primary one is always tried. Add skips any header or footer whose Exists is false,
			// so any key may be absent from the tables.
			if (FirstHddDiff)
			{
				Add(true, theSection.Headers, WdHeaderFooterIndex.wdHeaderFooterFirstPage, Headers);
			}
			if (EvenHddDiff)
			{
				Add(true, theSection.Headers, WdHeaderFooterIndex.wdHeaderFooterEvenPages, Headers);
			}
			Add(true, theSection.Headers, WdHeaderFooterIndex.wdHeaderFooterPrimary, Headers);
			if (FirstHddDiff)
			{
				Add(false, theSection.Footers, WdHeaderFooterIndex.wdHeaderFooterFirstPage, Footers);
			}
			if (EvenHddDiff)
			{
				Add(false, theSection.Footers, WdHeaderFooterIndex.wdHeaderFooterEvenPages, Footers);
			}
			Add(false, theSection.Footers, WdHeaderFooterIndex.wdHeaderFooterPrimary, Footers);

			// The page numbers of the different headers/footers are concentrated in one section
			PageNumbers myPageNumbers = null;
			foreach (HDD hdd in Headers.Values)
			{
				if (hdd.PageNumbs != null)
				{
					myPageNumbers = hdd.PageNumbs;
					break;
				}
			}
			if (myPageNumbers == null)
			{
				foreach (HDD hdd in Footers.Values)
				{
					if (hdd.PageNumbs != null)
					{
						myPageNumbers = hdd.PageNumbs;
						break;
					}
				}
			}
			if (myPageNumbers != null)
			{
				PageNumbers thePageNumbers = myPageNumbers;
				RestartNumberingAtSection = thePageNumbers.RestartNumberingAtSection;
				StartingNumber = thePageNumbers.StartingNumber;
				NumberStyle = thePageNumbers.NumberStyle;
				IncludeChapterNumber = thePageNumbers.IncludeChapterNumber;
				// heading 0 = level 1 etc., so we have to add one if IncludeChapterNumber
				HeadingLevelForChapter = IncludeChapterNumber ? thePageNumbers.HeadingLevelForChapter + 1 : 0;
				ChapterPageSeparator = thePageNumbers.ChapterPageSeparator;
			}
			Logger.Write(LogLevel.OwnDocumentStructureWriter, "new {0}", this);
		}

		/// <summary>
		/// Returns the number of the section's last page, which the caller passes into the next
		/// section. An empty section passes theLastPageNo through unchanged.
		/// </summary>
		internal int NumeratePages(int theLastPageNo)
		{
			int nextPageNo = RestartNumberingAtSection ? StartingNumber : theLastPageNo + 1;
			Logger.Write(LogLevel.OwnDocumentStructureWriter, "Section\n{0}.\nNumber pages from {1}\n{2}", this, nextPageNo, Pages);
			
			if (Pages.Count == 0)
			{
				return theLastPageNo;
			}

			// Page Number Start not always at Section Start => count up
			if ((SectionStart == WdSectionStart.wdSectionContinuous || SectionStart == WdSectionStart.wdSectionNewColumn)
				&& (((PAGE)Pages[0]).Start > Start))	//Ist die erste Page nicht gleich dem Section-Start, so ist es nicht eine new Page 
			{
				// Here the section does not begin a new page. When it restarts numbering, the
				// count starts one above StartingNumber, so 1 becomes 2.
				if (RestartNumberingAtSection)
				{
					nextPageNo++;
				}
			}
			// Odd-page and even-page starts skip one number to reach the right parity. After page
			// 4 with no restart, next is 5, so an even-page section starts at 6 while an odd-page
			// section keeps 5.
			if ((SectionStart == WdSectionStart.wdSectionEvenPage) && (nextPageNo % 2 == 1))
			{
				nextPageNo++;
			}
			if ((SectionStart == WdSectionStart.wdSectionOddPage) && (nextPageNo % 2 == 0))
			{
				nextPageNo++;
			}
			int lastPageNo = nextPageNo; // = actual page number
			foreach (PAGE page in Pages)
			{
				page.No = nextPageNo++;
				lastPageNo = page.No;
				Logger.Write(LogLevel.OwnDocumentStructureWriter, "Number {0} assigned to page {1}-{2}", page.No, page.Start, page.End);
			}
			Logger.Write(LogLevel.OwnDocumentStructureWriter, "Last Page# of section {0}: {1}", No, lastPageNo);
			return lastPageNo;
		}

		void Add(bool theIsHeader, HeadersFooters theHeadFooters, WdHeaderFooterIndex theIndex, Hashtable theHdds)
		{
			HeaderFooter hf = theHeadFooters.Item(theIndex);
			if (hf.Exists)
			{
				HDD hdd = new HDD(theIsHeader, hf);
				theHdds.Add(theIndex, hdd);
			}
		}

		/// <summary>
		/// The first-page variant applies only to the section's first page; otherwise even numbers
		/// pick the even-page variant. Page numbers must already have been assigned by
		/// NumeratePages.
		/// </summary>
		WdHeaderFooterIndex GetIndex(int thePageNo, bool theFirstInSection)
		{
			if (FirstHddDiff && theFirstInSection)
			{
				// use first header / footer
				return WdHeaderFooterIndex.wdHeaderFooterFirstPage;
			}
			else
			{
				if (EvenHddDiff && thePageNo % 2 == 0)
				{
					return WdHeaderFooterIndex.wdHeaderFooterEvenPages;
				}
				return WdHeaderFooterIndex.wdHeaderFooterPrimary;
			}
		}

		/// <summary>
		/// Returns null when no header was stored under the chosen index, for example when the
		/// first-page flag is set but that header does not exist.
		/// </summary>
		internal HDD GetHeader(PAGE thePage)
		{			
			return (HDD)Headers[GetIndex(thePage.No, thePage.IsFirstInSection)];
		}

		internal HDD GetFooter(PAGE thePage)
		{
			return (HDD)Footers[GetIndex(thePage.No, thePage.IsFirstInSection)];
		}

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.AppendFormat(
				"Sect#: {0}({5}){1}{2}\nHeaders:\n{3}\nFooters:\n{4}\n", 
				No,
				FirstHddDiff ? ", first diff" : "",
				EvenHddDiff ? ", even diff" : "",
				Formats.ToString(Headers),
				Formats.ToString(Footers),
				base.ToString()
			);
			sb.AppendFormat("Sect. Start: {0}, Restart: {1} (from {2})\n", 
				SectionStart,
				RestartNumberingAtSection,
				StartingNumber);
			sb.AppendFormat("Numer Style {0}, ch incl: {1}, lev: {2}, sep: {3}\n",
				NumberStyle,
				IncludeChapterNumber,
				HeadingLevelForChapter,
				ChapterPageSeparator);			 
			return sb.ToString();
		}
	}
}
