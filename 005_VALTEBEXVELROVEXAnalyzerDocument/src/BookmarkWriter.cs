/*
 * Writes a text file of bookmark open and close records for analyzed locations, one line per
 * record, holding paragraph and character deltas, a colour triple and a flag string.
 * WriteListToFile drives a fixed sequence: Initialize opens the output and resets position state,
 * and FillUpLists reads colour, insert, flag and limit settings from AnalyzerParameter.
 * BuildOpenCloseBookmarks then turns each selected Location into a linked opener and closer, and
 * CountBookmarks checks the result against the configured limits. RemoveFlaggedBookmarks drops
 * entries that need no output, WriteToFile emits the lines and Cleanup closes the writer.
 * Positions are encoded relative to the last written line and reduced by no-count spans, and a
 * stack of open bookmarks supplies the colour to restore at each closer.
 */
using System;
using System.Text;
using System.IO;
using System.Linq;

using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
	public class BookmarkWriter
	{
		/// <summary>
		/// With an empty file name, WriteListToFile returns true at once, so the null location and
		/// no-count lists are never touched.
		/// </summary>
		public BookmarkWriter()
			: this(String.Empty, null, null)
		{
		}

		public BookmarkWriter(
			string bookmarkFile,
			LocationList bookmarkedLocations,
			NoCountList nocounts)
		{
			m_bookmarkFile = bookmarkFile;
			m_bookmarkedLocations = bookmarkedLocations;
			m_nocounts = nocounts;

			// The logging check is made once here and cached, so every later stage log in this
			// writer depends on the setting at construction time.
			m_isStageLogged = Logger.Logger.IsStageLogged(LogStage.WRITE_BOOKMARKS);
			if (m_isStageLogged)
				Logger.Logger.LogStage(LogStage.WRITE_BOOKMARKS,
									   "Bookmark writer created!");
		}

		public LocationList BookmarkedLocations
		{
			get { return m_bookmarkedLocations; }
			set { m_bookmarkedLocations = value; }
		}

		/// <summary>
		/// True when CountBookmarks had to fall back past the first counter, or when even the last
		/// counter exceeded the limits.
		/// </summary>
		public bool MaxBMNumberExceeded
		{
			get
			{
				return m_noBookmarksWereInserted || m_tooManyLabelBookmarks;
			}
		}

		public bool IsDealProofMode
		{
			get
			{
				return (Configuration.Configuration.Instance.Mode == AnalyzerMode.DEAL_PROOF);
			}
		}

		public bool IsProcessingContractExpressWithIncludedTemplate
		{
			get
			{
				return (Configuration.Configuration.Instance.IsAEContractExpressDocument &&
					   Configuration.Configuration.Instance.IncludedTemplateDetailsList.Count > 0 &&
					   Configuration.Configuration.Instance.IncludedTemplateDetailsList.Any(a => a.Analyzed));
			}
		}

		/// <summary>
		/// This property and the two after it are true only in Deal Proof mode; in other modes
		/// FillUpLists falls through to the generic limit parameter names.
		/// </summary>
		public bool IsMsWord2003
		{
			get
			{
				return (Configuration.Configuration.Instance.AnalyzerDocumentType ==
						EWordProcessor.WORD_DOC &&
						Configuration.Configuration.Instance.Mode ==
						AnalyzerMode.DEAL_PROOF);
			}
		}

		public bool IsMsWord2007
		{
			get
			{
				return (Configuration.Configuration.Instance.AnalyzerDocumentType ==
						EWordProcessor.WORD_DOCX &&
						Configuration.Configuration.Instance.Mode ==
						AnalyzerMode.DEAL_PROOF);
			}
		}

		public bool IsWordPerfect
		{
			get
			{
				return (Configuration.Configuration.Instance.AnalyzerDocumentType ==
						EWordProcessor.WORD_PERFECT &&
						Configuration.Configuration.Instance.Mode ==
						AnalyzerMode.DEAL_PROOF);
			}
		}

		#region Public Methods

		/// <summary>
		/// Returns false only when every counter exceeds the limits; the output file has already
		/// been created by Initialize in that case but receives no lines. An empty or null file
		/// name skips all work and still returns true.
		/// </summary>
		public bool WriteListToFile()
		{
			if (m_bookmarkFile != null && m_bookmarkFile != String.Empty)
			{
				if (m_isStageLogged)
					Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS,
												 "Writing bookmarks to file: {0}",
												 m_bookmarkFile);
				// Initialize must run first, because it opens m_writer and creates the bookmark
				// list that the later steps fill and read.
				Initialize();

				FillUpLists();

				BuildOpenCloseBookmarks();

				// CountBookmarks needs the sorted list and the limits read by FillUpLists, so it
				// cannot move ahead of either call.
				CountBookmarks();
				if (m_noBookmarksWereInserted)
				{
					if (m_isStageLogged)
						Logger.Logger.LogStage(LogStage.WRITE_BOOKMARKS,
											   "No bookmarks inserted");
					Cleanup();
					return false;
				}

				RemoveFlaggedBookmarks();

				WriteToFile();

				Cleanup();
			}
			return true;
		}

		#endregion Public Methods

		#region Private methods

		/// <summary>
		/// Resets per-run state so one writer can be used for several runs. m_noCountPos is set to
		/// -1 when there are no no-count entries, which WriteToFile treats as "no adjustment".
		/// </summary>
		private void Initialize()
		{
			m_bookmarkList = new BookmarkList();
			m_hasFlag = false;
			m_lastPara = 0;
			m_lastChar = 0;
			m_removeAllBookmarksAndFlags = false;

			if (m_nocounts.Count > 0)
				m_noCountPos = 0;
			else
				m_noCountPos = -1;

			try
			{
				// StreamWriter creates the file or overwrites it; a failure is logged and rethrown
				// to the caller of WriteListToFile.
				m_writer = new StreamWriter(m_bookmarkFile);
			}
			catch (Exception ex)
			{
				Logger.Logger.ErrorFormat("Cannot open bookmark file for writing: {0}. " +
										  "Status {1}",
										  m_bookmarkFile,
										  ex.Message);
				throw ex;
			}
		}

		private void FillUpLists()
		{
			m_colorList = new StringList();
			m_colors = AnalyzerParameter.GetValue("Style:Color", true);
			if (m_isStageLogged)
				Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS,
											 "Style:Color: {0}",
											 m_colors.ToString());
			// Distinct removes enum members that share a value, so each numeric location type gets
			// one entry in each per-type list below. Entries are appended in value order and read
			// back later by (int)type.
			Array locTypes = Enum.GetValues(typeof(LocationType)).Cast<int>().Distinct().ToArray();
			foreach (int locByte in locTypes)
			{
				string colorString = AnalyzerParameter.GetValue("Colors:" + locByte, String.Empty);
				if (m_isStageLogged)
					Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS,
												 "Colors:{0} {1}",
												 locByte,
												 colorString);
				int red, green, blue;
				// An empty setting gives the triple "0 0 0", and the exact string "FFFFFFFF" gives
				// a triple containing -2. Any other value is split into three two-digit hex
				// fields, each converted by HexStringToBase10Int.
				if (String.IsNullOrEmpty(colorString))
				{
					red = 0;
					green = 0;
					blue = 0;
				}
				else if (String.CompareOrdinal(colorString, "FFFFFFFF") == 0)
				{
					red = 0;
					green = 0;
					blue = -2;
				}
				else
				{
					string redString = colorString.Substring(0, 2);
					string greenString = colorString.Substring(2, 2);
					string blueString = colorString.Substring(4, 2);
					blue = HexStringToBase10Int(redString);
					red = HexStringToBase10Int(greenString);
					green = HexStringToBase10Int(blueString);
				}
				// The list stores the triple as a space-separated string, which GetRGB later
				// parses back into three integers.
				m_colorList.Add(blue + " " + red + " " + green);
			}

			m_insertElements = new LazyLoadStack<bool>();
			m_useHyperlinks = true;
			m_useHyperlinksRefDoc = true;
			m_maxAllowedBookmarkChars = 0;
			foreach (int locByte in locTypes)
			{
				bool insert = AnalyzerParameter.GetValue("Insert Bookmarks:" + locByte, false);
				if (m_isStageLogged)
					Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS, "Insert Bookmarks:{0} {1}", locByte,
												 insert.ToString());
				// This location type never gets a bookmark, whatever its setting says.
				if ((LocationType)locByte == LocationType.USELESS_DUPE_PARENTHETICAL)
					m_insertElements.Add(false);
				else
					m_insertElements.Add(insert);
			}

			string maxBookmarksAttribute = String.Empty;
			// The limit parameter name depends on the target format: "...Word" for .doc in Deal
			// Proof mode, "...Wp" for WordPerfect in Deal Proof mode, and the generic name
			// otherwise. The defaults are 7500 bookmarks and 150000 characters.
			if (IsMsWord2003)
				maxBookmarksAttribute = "maxAllowedBookmarksWord";
			else if (IsWordPerfect)
				maxBookmarksAttribute = "maxAllowedBookmarksWp";
			else
				maxBookmarksAttribute = "maxAllowedBookmarks";
			m_maxAllowedBookmarks = AnalyzerParameter.GetValue("Insert Bookmarks:" + maxBookmarksAttribute, 7500);
			if (m_isStageLogged)
				Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS, "Insert Bookmarks:{0} {1}", maxBookmarksAttribute,
											 m_maxAllowedBookmarks);

			string maxBookmarkCharsAttribute = String.Empty;
			if (IsMsWord2003)
				maxBookmarkCharsAttribute = "maxAllowedBookmarkCharsWord";
			else if (IsWordPerfect)
				maxBookmarkCharsAttribute = "maxAllowedBookmarkCharsWp";
			else
				maxBookmarkCharsAttribute = "maxAllowedBookmarkChars";
			m_maxAllowedBookmarkChars = AnalyzerParameter.GetValue("Insert Bookmarks:" + maxBookmarkCharsAttribute,
																   150000);

			if (m_isStageLogged)
				Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS,
											 "Insert Bookmarks:{0} {1}",
											 maxBookmarkCharsAttribute,
											 m_maxAllowedBookmarkChars);

			m_useHyperlinks = AnalyzerParameter.GetValue("Insert Bookmarks:UseHyperlinks", false);
			if (m_isStageLogged)
				Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS,
											 "Insert Bookmarks:UseHyperlinks: {0}",
											 m_useHyperlinks.ToString());

			m_useHyperlinksRefDoc = AnalyzerParameter.GetValue("Insert Bookmarks:23", false);
			if (m_isStageLogged)
				Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS,
											 "Insert Bookmarks:23: {0}",
											 m_useHyperlinksRefDoc.ToString());

			m_priorCharLength = 0;
			m_maxAllowedBookmarkChars -= m_priorCharLength;

			// Both flag tables force FLAG_OFF to false and ALL_OTHERS to true, and read every
			// other flag option from configuration. They are indexed by (int)FlagOptionType in
			// BuildOpenCloseBookmarks.
			m_insertFlags = new LazyLoadStack<bool>();
			foreach (FlagOptionType fot in Enum.GetValues(typeof(FlagOptionType)).Cast<FlagOptionType>().Distinct())
			{
				if (fot == FlagOptionType.FLAG_OFF)
					m_insertFlags.Add(false);
				else if (fot == FlagOptionType.ALL_OTHERS)
					m_insertFlags.Add(true);
				else
				{
					bool insert = AnalyzerParameter.GetValue("Insert Flags:" + (int)fot, false);
					if (m_isStageLogged)
						Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS,
													 "Insert Flags: {0}",
													 insert.ToString());
					m_insertFlags.Add(insert);
				}
			}
			// This setting defaults to true. When it is false, BuildOpenCloseBookmarks clears the
			// bookmark name of numeration-flagged locations and skips them.
			m_useHyperlinksNumeration = AnalyzerParameter.GetValue("Insert Flags:2", true);
			if (m_isStageLogged)
				Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS,
											 "Insert Flags:2: {0}",
											 m_useHyperlinksNumeration.ToString());

			m_flagMarkersList = new LazyLoadStack<bool>();
			foreach (FlagOptionType fot in Enum.GetValues(typeof(FlagOptionType)).Cast<FlagOptionType>().Distinct())
			{
				if (fot == FlagOptionType.FLAG_OFF)
					m_flagMarkersList.Add(false);
				else if (fot == FlagOptionType.ALL_OTHERS)
					m_flagMarkersList.Add(true);
				else
				{
					bool flagMarker = AnalyzerParameter.GetValue("Flag Markers:" + (int)fot, false);
					if (m_isStageLogged)
						Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS,
													 "Flag Markers:{0} {1}",
													 fot,
													 flagMarker.ToString());
					m_flagMarkersList.Add(flagMarker);
				}
			}

			m_flagMarkers = AnalyzerParameter.GetValue("Flag Markers:flagMarkers", false);
			if (m_isStageLogged)
				Logger.Logger.LogStageFormat(LogStage.WRITE_BOOKMARKS,
											 "Flag Markers:flagMarkers: {0}",
											 m_flagMarkers.ToString());
		}

		/// <summary>
		/// Each location that needs either a hyperlink bookmark or a flag marker becomes two
		/// Bookmark entries, an opener at its start and a closer at its end, linked through Opener
		/// and Closer. The list is then sorted and same-position pairs are reordered.
		/// </summary>
		private void BuildOpenCloseBookmarks()
		{
			m_tooManyDTBookmarks = false;
			m_tooManyPhraseBookmarks = false;
			m_noBookmarksWereInserted = false;
			m_tooManyLabelBookmarks = false;
			
			// Each successive counter is built with a longer skip list (see the m_skipLocTypes
			// fields), so later counters drop more location types when counting.
			BookmarkCounter counter1 = new BookmarkCounter(m_skipLocTypes1);
			BookmarkCounter counter2 = new BookmarkCounter(m_skipLocTypes2);
			BookmarkCounter counter3 = new BookmarkCounter(m_skipLocTypes3);
			BookmarkCounter counter4 = new BookmarkCounter(m_skipLocTypes4);

			m_counters = new BookmarkCounter[] {counter1, counter2, counter3, counter4};
			foreach (Location bl in m_bookmarkedLocations)
			{
				LocationType type = bl.Type;
				FlagOptionType flagOption = bl.GetFlagOptionType();

				bool useBookmark = false;
				bool useFlagMarker = false;

				if (flagOption == FlagOptionType.NUMERATION && !m_useHyperlinksNumeration)
				{
					bl.Bookmark = String.Empty;
					continue;
				}
				if (m_useHyperlinks)
				{
					// A bookmark is wanted only when hyperlinks are enabled and either the
					// location type or its flag option is switched on. For example, with
					// UseHyperlinks true, a type set to false and a flag option set to true still
					// gives useBookmark = true.
					if ((bool)m_insertElements[(int)type] ||
						(bool)m_insertFlags[(int)flagOption])
						useBookmark = true;
				}

				if (m_flagMarkers)
				{
					if ((bool)m_flagMarkersList[(int)flagOption])
						useFlagMarker = true;
				}

				// A location that needs neither a bookmark nor a flag marker produces no entries
				// at all.
				if (!useBookmark && !useFlagMarker)
					continue;

				string colorString = String.Empty;
				// "-2 0 0" is the triple used when colouring is off or the location has no colour.
				if (m_colors && bl.HasColor)
					colorString = m_colorList[(int)type];
				else
					colorString = "-2 0 0";

				switch (type)
				{
				case LocationType.DEFINED_TERM:
					if (m_tooManyDTBookmarks)
						continue;
					break;

				case LocationType.CONFORMING_PHRASE:
					if (m_tooManyPhraseBookmarks)
						continue;
					break;

				case LocationType.LABEL:
					if (m_tooManyLabelBookmarks)
						continue;
					break;
				}

				Bookmark bk = new Bookmark();
				bk.BookmarkLocation = bl;

			    // With an included template in a ContractExpress document, opener and closer both
			    // take the same non-continuous paragraph number instead of the start and end
			    // paragraphs.
			    bk.OffsetParagraph = IsProcessingContractExpressWithIncludedTemplate ? bl.ContractExpressNonContinousParaNum : bl.Start.OffsetParagraph;
			    bk.OffsetCharacter = bl.Start.OffsetCharacter;
				bk.IsFlagged = useFlagMarker;
				// A flag-only entry stays in the list with DoNotBookmark set, so WriteToFile can
				// still emit its flag line under the name "0".
				bk.DoNotBookmark = !useBookmark;
				int red, green, blue;
				GetRGB(colorString, out red, out green, out blue);
				bk.Red = red;
				bk.Green = green;
				bk.Blue = blue;

				m_bookmarkList.Add(bk);

				Bookmark closer = new Bookmark();
				bk.Closer = closer;
				closer.BookmarkLocation = bl;
				closer.Opener = bk;

			    closer.OffsetParagraph = IsProcessingContractExpressWithIncludedTemplate ? bl.ContractExpressNonContinousParaNum : bl.End.OffsetParagraph;
			    closer.OffsetCharacter = bl.End.OffsetCharacter;
				m_bookmarkList.Add(closer);
			}

			m_bookmarkList.SortBookmarks();
			// Sorting alone can leave a zero-length pair with its closer first, so the pair order
			// is fixed afterwards.
			EnsureClosersAfterOpeners();
		}

		/// <summary>
		/// Tries the counters in order and stops at the first whose bookmark and character totals
		/// are both within the limits. If it is not the first counter, m_tooManyLabelBookmarks is
		/// set; if even the last counter fails, m_noBookmarksWereInserted is set and
		/// WriteListToFile returns false.
		/// </summary>
		private void CountBookmarks()
		{
			for (int cnt = 0; cnt < m_counters.Length; cnt++)
			{
				BookmarkCounter counter = m_counters[cnt];
				counter.Count(ref m_bookmarkList);
				int numBookmarks = counter.NoBookmarks;
				int numChars = counter.NoChars;
				if (numBookmarks <= m_maxAllowedBookmarks &&
					numChars <= m_maxAllowedBookmarkChars )
					break;
				else
				{
					if (cnt < m_counters.Length - 1)
						m_tooManyLabelBookmarks = true;
					else
						m_noBookmarksWereInserted = true;
				}
			}
		}

		/// <summary>
		/// Entries that are filtered out or unbookmarked get a zero colour. Those without a flag
		/// are replaced by null in the list, and WriteToFile skips the null slots.
		/// </summary>
		private void RemoveFlaggedBookmarks()
		{
			// First, we consider whether "filtered out" makes some bookmarks
			// unnecessary
			for (int ii = 0; ii < m_bookmarkList.Count; ii++)
			{
				Bookmark bookmarkItem = m_bookmarkList[ii];
				if (bookmarkItem.IsFilteredOut)
					bookmarkItem.DoNotBookmark = true;

				if (bookmarkItem.DoNotBookmark)
				{
					// Mess the bookmark up just in case, to make sure it
					// doesn't get recognized
					bookmarkItem.Red = 0;
					bookmarkItem.Green = 0;
					bookmarkItem.Blue = 0;

					// Remove Unnecessary Bookmarks because they have been filtered out
					// and aren't needed;  closers only needed if matching opener is there
					if (!bookmarkItem.IsFlagged)
					{
						m_bookmarkList[ii] = null;
						bookmarkItem = null;
					}
				}
			}
		}

		/// <summary>
		/// Emits one line per record as "&lt;name&gt;&lt;O|C&gt; deltaPara deltaChar r g b flag".
		/// Deltas are measured from the last written line, and the character base restarts at 0 on
		/// a new paragraph. For example, a previous line at paragraph 3, character 10 followed by
		/// one at paragraph 3, character 25 gives "0 15"; a following one at paragraph 5, character
		/// 4 gives "2 4".
		/// </summary>
		private void WriteToFile()
		{
			LazyLoadStack<Bookmark> stack = new LazyLoadStack<Bookmark>();
			for (int ii = 0; ii < m_bookmarkList.Count; ii++)
			{
				Bookmark bookmarkItem = m_bookmarkList[ii];
				if (bookmarkItem == null)
					continue;
				int deltaPara = bookmarkItem.OffsetParagraph - m_lastPara;
				if (deltaPara > 0)
					m_lastChar = 0;

				// The no-count cursor only moves forward across the bookmarks of this loop, so
				// each no-count entry is passed at most once per run.
				int noNoCounts = 0;
				if (m_noCountPos != -1)
				{
					NoCount nocount = m_nocounts[m_noCountPos];
				    while (m_noCountPos < m_nocounts.Count - 1)
				    {
				        var nextNoCount = m_nocounts[m_noCountPos + 1];
                        // Bookmarks get misplaced when there is no counting between current bookmark and previous bookmark:
				        // if nextNoCount.StartPosition == bookmarkItem.OffsetCharacter
				        // then index has to move forward by one in m_noCountPos so that possible no count before current bookmark is not missed
				        if (nextNoCount.ParagraphNumber > bookmarkItem.OffsetParagraph ||
				            (nextNoCount.ParagraphNumber >= bookmarkItem.OffsetParagraph
				             && nextNoCount.StartPosition >= bookmarkItem.OffsetCharacter
				             && (!bookmarkItem.BookmarkLocation.IsTableCapped)
				             || // Condition to prevent the problem of Bookmark Char position getting increased in the presence of a long table, although it is empty before the bookmark.
				             (nextNoCount.ParagraphNumber == bookmarkItem.OffsetParagraph
				              && nextNoCount.StartPosition > bookmarkItem.OffsetCharacter
				              && bookmarkItem.BookmarkLocation.IsTableCapped)))
				             // Condition to exclude the no-count for preceding word in a paragraph when the bookmark is at the location of a table capitalized with TABLE flag.
				            break;

				        m_noCountPos++;
				        nocount = m_nocounts[m_noCountPos];
				    }

				    // Only the no-count span found in the bookmark's own paragraph is subtracted.
				    // For example, a span at paragraph 5, start 2, length 3 moves a bookmark at
				    // paragraph 5, character 10 to character 7. For table-capped locations, a span
				    // starting exactly at the bookmark also counts.
				    if (nocount.ParagraphNumber == bookmarkItem.OffsetParagraph &&
                        nocount.StartPosition < bookmarkItem.OffsetCharacter)
                        noNoCounts = nocount.NumCharacters;
                    else if (nocount.ParagraphNumber == bookmarkItem.OffsetParagraph &&
                             nocount.StartPosition <= bookmarkItem.OffsetCharacter &&
                             bookmarkItem.BookmarkLocation.IsTableCapped)
                        // Problem: In Table location, the beginning of a is the same as the beginning of the Table it contains:
                        // Solution: this noNoCounts property is included in only the characters preceding the beginning of the table as a whole
					    noNoCounts = nocount.NumCharacters;
				}
				// Clamping stops a no-count span longer than the bookmark offset from producing a
				// negative position.
				int offsetCharacter = bookmarkItem.OffsetCharacter - noNoCounts;
				if (offsetCharacter < 0)
					offsetCharacter = 0;

				int deltaChar = offsetCharacter - m_lastChar;
				int remRed, remGreen, remBlue;
				// A record whose adjusted position falls before the last written one gets no line
				// and leaves the open-bookmark stack unchanged.
				if (deltaChar >= 0)
				{
					// At the same position as the last line, m_hasFlag records whether any record
					// there was flagged. In Deal Proof mode, further flags at that position are
					// cleared, so one flag is written per spot.
					if (deltaPara == 0 && deltaChar == 0)
					{
						// For all documents except Deal Proof, leave flag bookmark on.
						if (IsDealProofMode && m_hasFlag && bookmarkItem.IsFlagged)
							bookmarkItem.IsFlagged = false;
						if (!m_hasFlag)
							m_hasFlag = bookmarkItem.IsFlagged;
					}
					else
						m_hasFlag = bookmarkItem.IsFlagged;

					remRed = bookmarkItem.Red;
					remGreen = bookmarkItem.Green;
					remBlue = bookmarkItem.Blue;
					// An opener is pushed on the stack. A closer removes its opener and reports
					// the colour of the innermost bookmark still open, or 0 0 0 when none remain,
					// so the output resumes the enclosing colour. A closer whose opener is not on
					// the stack is skipped.
					if (bookmarkItem.Opener == null)
						stack.Add(bookmarkItem);
					else
					{
						int openIndex = stack.IndexOf(bookmarkItem.Opener);
						if (-1 == openIndex)
							continue;
						stack.RemoveAt(openIndex);
						if (stack.Count == 0)
						{
							remRed = 0;
							remGreen = 0;
							remBlue = 0;
						}
						else
						{
							Bookmark parentBk = stack[stack.Count - 1];
							remRed = parentBk.Red;
							if (remRed < 0)
								remRed = 0;
							remGreen = parentBk.Green;
							remBlue = parentBk.Blue;
						}
					}
					// Items that have a bookmark produce a line, and so does the opener of a
					// flag-only location, named "0". The position bases are advanced only when a
					// line is written.
					if (!(bookmarkItem.DoNotBookmark &&
						  bookmarkItem.IsCloser))
					{
						StringBuilder sb = new StringBuilder();
						if (bookmarkItem.DoNotBookmark)
							sb.Append('0');
						else
							sb.Append(bookmarkItem.BookmarkLocation.Bookmark);
						if (bookmarkItem.IsOpener)
							sb.Append('O');
						else
							sb.Append('C');
						sb.Append(' ');
						sb.Append(deltaPara);
						sb.Append(' ');
						sb.Append(deltaChar);
						sb.Append(' ');
						sb.Append(remRed);
						sb.Append(' ');
						sb.Append(remGreen);
						sb.Append(' ');
						sb.Append(remBlue);
						string flagString = "0";
						if (bookmarkItem.IsFlagged && !m_removeAllBookmarksAndFlags)
						{
							flagString = bookmarkItem.BookmarkLocation.GetErrorFlagBookmarkString();
						}
						sb.Append(' ');
						sb.Append(flagString);
						m_writer.WriteLine(sb.ToString());
						m_lastPara = bookmarkItem.OffsetParagraph;
						m_lastChar = offsetCharacter;
					}
				}
			}
		}

		/// <summary>
		/// Flushes and closes the writer opened by Initialize and empties the list, so the same
		/// instance can run WriteListToFile again.
		/// </summary>
		private void Cleanup()
		{
			m_writer.Flush();
			m_writer.Close();
			m_bookmarkList.Clear();
		}

		/// <summary>
		/// For a pair whose opener and closer share a paragraph and character, the closer must not
		/// precede the opener, or WriteToFile would not find the opener on its stack. The two
		/// entries are swapped, and DefinitelyComesAfterOpener marks the closer as done.
		/// </summary>
		private void EnsureClosersAfterOpeners()
		{
			for (int ii = 0; ii < m_bookmarkList.Count; ii++)
			{
				Bookmark bookmarkItem = m_bookmarkList[ii];
				if (bookmarkItem != null &&
					bookmarkItem.Opener != null &&
					!bookmarkItem.DefinitelyComesAfterOpener)
				{
					Bookmark opener = bookmarkItem.Opener;
					if (opener.OffsetParagraph == bookmarkItem.OffsetParagraph &&
						opener.OffsetCharacter == bookmarkItem.OffsetCharacter)
					{
						int openerIndex = m_bookmarkList.IndexOf(opener);
						if (ii < openerIndex)
						{
							m_bookmarkList[ii] = opener;
							m_bookmarkList[openerIndex] = bookmarkItem;
						}
						bookmarkItem.DefinitelyComesAfterOpener = true;
					}
				}
			}
		}

		/// <summary>
		/// Parses a space-separated triple such as "12 34 56" into three integers. Null or empty
		/// gives 0, 0, 0; a wrong number of parts or a non-integer part is logged and raised as
		/// BookmarkException.
		/// </summary>
		private void GetRGB(string colorStr,
							out int red,
							out int green,
							out int blue)
		{
			red = 0;
			green = 0;
			blue = 0;
			if (!String.IsNullOrEmpty(colorStr))
			{
				StringList colors = new StringList(colorStr);
				if (colors.Count != 3)
				{
					string msg = "Bad color specification:  " + colorStr;
					Logger.Logger.Error(msg);
					throw new BookmarkException(msg);
				}
				try
				{
					red = Int32.Parse(colors[0]);
					green = Int32.Parse(colors[1]);
					blue = Int32.Parse(colors[2]);
				}
				catch (FormatException)
				{
					string msg = "Bad color specification:  " + colorStr;
					Logger.Logger.Error(msg);
					throw new BookmarkException(msg);
				}
			}
		}

		/// <summary>
		/// Parses a base-16 string, so "1F" gives 31. Any conversion failure yields 0 instead of an
		/// exception.
		/// </summary>
		private int HexStringToBase10Int(string hex)
		{
			int b = 0;
			try
			{
				b = Convert.ToInt32(hex, 16);
			}
			catch
			{
				b = 0;
			}
			return b;
		}

		#endregion Private methods

		#region members

		private StreamWriter m_writer;
		private string m_bookmarkFile = String.Empty;

		private LocationList m_bookmarkedLocations;
		private NoCountList m_nocounts;
		private BookmarkList m_bookmarkList;

		private bool m_hasFlag;
		/// <summary>
		/// m_lastPara and m_lastChar hold the position of the last written line and are the base
		/// for the deltas in WriteToFile.
		/// </summary>
		private int m_lastPara;
		private int m_lastChar;
		private bool m_removeAllBookmarksAndFlags;

		/// <summary>
		/// Index of the current entry in m_nocounts, or -1 when the list is empty.
		/// </summary>
		private int m_noCountPos;

		private int m_priorCharLength;

		private LazyLoadStack<bool> m_insertElements;
		private LazyLoadStack<bool> m_insertFlags;
		private LazyLoadStack<bool> m_flagMarkersList;
		private bool m_useHyperlinks;
		private bool m_useHyperlinksRefDoc;
		private int m_maxAllowedBookmarks;
		private int m_maxAllowedBookmarkChars;
		private bool m_useHyperlinksNumeration;
		private bool m_flagMarkers;
		private bool m_colors;

		private bool m_tooManyDTBookmarks;
		private bool m_tooManyPhraseBookmarks;
		private bool m_noBookmarksWereInserted;
		private bool m_tooManyLabelBookmarks;

		/// <summary>
		/// These four skip lists feed the counters from least to most restrictive; each one adds a
		/// location type to those skipped by the one before.
		/// </summary>
		private readonly LocationType[] m_skipLocTypes1 = new LocationType[]{LocationType.NULL};
		private readonly LocationType[] m_skipLocTypes2 = new LocationType[]{LocationType.LABEL, LocationType.NULL};
		private readonly LocationType[] m_skipLocTypes3 = new LocationType[]{LocationType.LABEL, LocationType.DEFINED_TERM, LocationType.NULL};
		private readonly LocationType[] m_skipLocTypes4 = new LocationType[]{LocationType.LABEL, LocationType.DEFINED_TERM, LocationType.CONFORMING_PHRASE, LocationType.NULL};
		private StringList m_colorList;
		private bool m_isStageLogged;
		private BookmarkCounter[] m_counters;

		#endregion members
	}
}
