using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Jargon;

namespace VALTEBEX.VELROVEX.Analyzer.Document
{
    /// <summary>
    /// The provisions of a document, an instrument or a sub-instrument, in reading order.
    /// Pages are told apart by PageFromDocStart; a provision that holds page breaks ends on a later page.
    /// </summary>
    public class ProvisionList : LazyLoadList<Provision>
    {
        private static Configuration.Configuration Config { get { return Configuration.Configuration.Instance; } }

        /// <summary>Text pages (page labels) of this list numbered in roman numerals.</summary>
        public List<string> m_romanPageNum
        {
            get
            {
                return this.Where(p => p.TextPage != null && Regex.IsMatch(p.TextPage.Trim(), "^[ivxlc]+$", RegexOptions.IgnoreCase))
                           .Select(p => p.TextPage).Distinct().ToList();
            }
        }

        #region Pages

        private static int FirstPage(Provision prov) { return prov.PageFromDocStart; }

        private static int LastPage(Provision prov)
        {
            return prov.PageFromDocStart + (prov.IsEmbedded ? 0 : prov.PageBreakList.Count);
        }

        private static bool IsShort(Provision prov)
        {
            return prov.Location.CharsCount <= Config.CoverPageIdentification_CoverPageCharsInShortProv;
        }

        /// <summary>First and last index of the provisions on the page where the provision at pos starts.</summary>
        private void GetPageRange(int pos, out int first, out int last)
        {
            int page = FirstPage(base[pos]);
            first = pos;
            while (first > 0 && FirstPage(base[first - 1]) == page)
                first--;
            last = pos;
            while (last < Count - 1 && FirstPage(base[last + 1]) == page)
                last++;
        }

        public bool IsAtTopOfPage(int pos)
        {
            bool bSkipped = false;
            return IsAtTopOfPage(pos, false, ref bSkipped, false);
        }

        public bool IsAtTopOfPage(int pos, bool bSkipShort, ref bool bSkipped)
        {
            return IsAtTopOfPage(pos, bSkipShort, ref bSkipped, false);
        }

        /// <summary>
        /// True when nothing precedes the provision at pos on its page. With bSkipShort, short lines
        /// (page headers) above it are passed over, and with bSkipCentered centered title lines too;
        /// bSkipped tells whether any line was passed over.
        /// </summary>
        public bool IsAtTopOfPage(int pos, bool bSkipShort, ref bool bSkipped, bool bSkipCentered)
        {
            bSkipped = false;
            if (pos < 0 || pos >= Count)
                return false;
            int page = FirstPage(base[pos]);
            for (int i = pos - 1; i >= 0 && LastPage(base[i]) >= page; i--)
            {
                Provision prev = base[i];
                if (FirstPage(prev) == page && ((bSkipShort && IsShort(prev)) || (bSkipCentered && prev.IsJustified)))
                {
                    bSkipped = true;
                    continue;
                }
                return false;
            }
            return true;
        }

        public bool IsAtTopOfPageShort(int pos)
        {
            return IsAtTopOfPage(pos) && IsShort(base[pos]);
        }

        public bool IsAtBottomOfPageShort(int pos)
        {
            if (pos < 0 || pos >= Count || !IsShort(base[pos]))
                return false;
            return pos == Count - 1 || FirstPage(base[pos + 1]) > LastPage(base[pos]);
        }

        public void GotoStartOfPage(ref int pos)
        {
            if (pos < 0 || pos >= Count)
                return;
            int last;
            GetPageRange(pos, out pos, out last);
        }

        /// <summary>Moves pos to the first provision of the next (or previous) page; false when there is none.</summary>
        public bool GotoNextOrPrevPage(ref int pos, bool bNext)
        {
            if (pos < 0 || pos >= Count)
                return false;
            int first, last;
            GetPageRange(pos, out first, out last);
            if (bNext)
            {
                if (last + 1 >= Count)
                    return false;
                pos = last + 1;
                return true;
            }
            if (first == 0)
                return false;
            GetPageRange(first - 1, out first, out last);
            pos = first;
            return true;
        }

        /// <summary>
        /// True when the page of the provision at pos looks like a table of contents (or list of
        /// schedules): mostly short lines, with section jargon or numbers, ending with page numbers.
        /// On success pos is moved to the last provision of the page; when a following page is not
        /// part of it, pos goes back to the last provision of the page before, so it ends the block.
        /// </summary>
        public bool IsPagePartOfTOC(ref int pos, bool bIsSubsequentPage, JargonTypes jargonType)
        {
            if (pos < 0 || pos >= Count)
                return false;
            int first, last;
            GetPageRange(pos, out first, out last);
            bool bRoman = m_romanPageNum.Contains(base[pos].TextPage);
            bool bSchedules = jargonType == JargonTypes.SchedulesExhibits;
            Configuration.Configuration c = Config;
            int longProv = bSchedules && bRoman ? (bIsSubsequentPage ? c.SchedulesIdentification_SchedulesRomanPageLongProvSuppl : c.SchedulesIdentification_SchedulesRomanPageLongProv)
                                                : (bIsSubsequentPage ? c.TOCIdentification_TOCLongProvSuppl : c.TOCIdentification_TOCLongProv);
            double minShort, minSecJarg, minNumbered, minPgNumbered;
            if (bSchedules && bRoman)
            {
                minShort = bIsSubsequentPage ? c.SchedulesIdentification_SchedulesRomanPagePercentShortSuppl : c.SchedulesIdentification_SchedulesRomanPagePercentShort;
                minSecJarg = c.SchedulesIdentification_SchedulesRomanPagePercentSecJarg;
                minNumbered = c.SchedulesIdentification_SchedulesRomanPagePercentNumbered;
                minPgNumbered = c.SchedulesIdentification_SchedulesRomanPagePercentPgNumbered;
            }
            else if (bRoman)
            {
                minShort = bIsSubsequentPage ? c.TOCIdentification_TOCMinPercentShortProvsSupplRomanPage : c.TOCIdentification_TOCMinPercentShortProvsWhenRomanpage;
                minSecJarg = c.TOCIdentification_TOCMinSectionWordProvsWhenRomanPage;
                minNumbered = c.TOCIdentification_TOCMinPercentProvsWithSectionNumbers;
                minPgNumbered = c.TOCIdentification_TOCPercentPgNumbered;
            }
            else
            {
                minShort = bIsSubsequentPage ? c.TOCIdentification_TOCPercentShortSuppl : c.TOCIdentification_TOCPercentShort;
                minSecJarg = c.TOCIdentification_TOCPercentSecJarg;
                minNumbered = c.TOCIdentification_TOCPercentNumbered;
                minPgNumbered = c.TOCIdentification_TOCPercentPgNumbered;
            }

            int total = 0, shortCount = 0, secJarg = 0, numbered = 0, pgNumbered = 0;
            for (int i = first; i <= last; i++)
            {
                Provision prov = base[i];
                if (prov.IsEmbedded)
                    continue;
                total++;
                if (prov.Location.CharsCount <= longProv) shortCount++;
                if (prov.HasSectionJargon) secJarg++;
                if (prov.SectionNumbers.Count > 0 || prov.HasNumberAtStart()) numbered++;
                if (prov.HasNumberAtEnd()) pgNumbered++;
            }
            if (total == 0)
                return false;
            double n = total;
            bool bIsTOC = shortCount / n >= minShort &&
                          (secJarg / n >= minSecJarg || numbered / n >= minNumbered) &&
                          pgNumbered / n >= minPgNumbered;
            if (bIsTOC)
                pos = last;
            else if (bIsSubsequentPage && first > 0)
                pos = first - 1;
            return bIsTOC;
        }

        /// <summary>
        /// A title (cover) page: a few provisions, most of them short, few numbered or ending with a number.
        /// A page followed by a table of contents needs no minimum count of provisions.
        /// </summary>
        public bool IsPageTitlePage(int pos, bool isContinuedWithTOC)
        {
            if (pos < 0 || pos >= Count)
                return false;
            int first, last;
            GetPageRange(pos, out first, out last);
            Configuration.Configuration c = Config;
            int total = last - first + 1;
            if (total > c.CoverPageIdentification_CoverPageMaxProvsInPage ||
                (!isContinuedWithTOC && total < c.CoverPageIdentification_CoverPageMinProvsInPage))
                return false;
            int shortCount = 0, numbered = 0, numberEnding = 0;
            for (int i = first; i <= last; i++)
            {
                Provision prov = base[i];
                if (IsShort(prov)) shortCount++;
                if (prov.IsNumbered) numbered++;
                if (prov.HasNumberAtEnd()) numberEnding++;
            }
            double n = total;
            return shortCount / n >= c.CoverPageIdentification_CoverPageMinPercentShortProvs &&
                   numbered / n <= c.CoverPageIdentification_CoverPageMaxPercentNumberedProvs &&
                   numberEnding / n <= c.CoverPageIdentification_CoverPageMaxPercentNumberEndingProvs;
        }

        private void CountCenteredLines(int pos, out int lines, out int centered, out bool bHeaderCentered)
        {
            lines = centered = 0;
            bHeaderCentered = false;
            if (pos < 0 || pos >= Count)
                return;
            int first, last;
            GetPageRange(pos, out first, out last);
            bHeaderCentered = base[first].IsJustified;
            for (int i = first; i <= last; i++)
            {
                int provLines = Math.Max(1, base[i].Lines.Count);
                lines += provLines;
                if (base[i].IsJustified)
                    centered += provLines;
            }
        }

        /// <summary>
        /// A cover page made of centered lines: at most CoverPageMaxAllowedCenteredLines of them, and
        /// at least CoverPageMaxAllowedPercentageCenteredLines of the page's lines.
        /// bIsPageHeaderCentered tells whether the page opens with a centered line.
        /// </summary>
        public bool IsCenteredLinesCoverPage(int pos, out bool bIsPageHeaderCentered)
        {
            int lines, centered;
            CountCenteredLines(pos, out lines, out centered, out bIsPageHeaderCentered);
            return lines > 0 && centered <= Config.CoverPageIdentification_CoverPageMaxAllowedCenteredLines &&
                   (double)centered / lines >= Config.CoverPageIdentification_CoverPageMaxAllowedPercentageCenteredLines;
        }

        /// <summary>A title page whose centered lines stay under the share a centered-lines cover page has.</summary>
        public bool IsCoverPagewithLessCenteredLines(int pos)
        {
            int lines, centered;
            bool bHeader;
            CountCenteredLines(pos, out lines, out centered, out bHeader);
            return lines > 0 && centered > 0 &&
                   (double)centered / lines < Config.CoverPageIdentification_CoverPageMaxAllowedPercentageCenteredLines &&
                   IsPageTitlePage(pos, false);
        }

        /// <summary>The number of columns (distinct cell numbers) of the table holding the provision.</summary>
        private int GetTableColumnCount(Provision prov)
        {
            return this.Where(p => p.IsTableProvision && p.TableNumber == prov.TableNumber).Select(p => p.CellNumber).Distinct().Count();
        }

        public bool IsInOneColumnTable(Provision prov)
        {
            return prov.IsTableProvision && GetTableColumnCount(prov) == 1;
        }

        public bool IsInTwoColumnTable(Provision prov)
        {
            return prov.IsTableProvision && GetTableColumnCount(prov) == 2;
        }

        #endregion

        #region Hierarchy

        /// <summary>
        /// Hangs the provisions under the sub-instrument as one chain linked through Next (the
        /// parent lists only its head) and lets NumerationNode.Build nest them by their numbering.
        /// </summary>
        public void BuildHierarchy(SubInstrument subInstrument, SectionNumberTextList knownSecNums)
        {
            if (IsEmpty)
                return;
            Provision prev = null;
            foreach (Provision prov in this)
            {
                ((TreeNode)prov).Prev = prev;
                prov.Next = null;
                if (prev != null)
                    prev.Next = prov;
                prev = prov;
            }
            subInstrument.AddChild(Head);
            Head.Build(knownSecNums ?? new SectionNumberTextList());
        }

        /// <summary>
        /// Moves each embedded provision's text out of its parent: the last child first, so each
        /// child keeps what lies between its start and the next child's start.
        /// </summary>
        public void SplitChildProvisions()
        {
            for (int i = Count - 1; i >= 0; i--)
            {
                Provision child = base[i];
                Provision parent = child.ParentProvision;
                if (parent == null || parent == child)
                    continue;
                Provision next = (i + 1 < Count && base[i + 1].ParentProvision == parent) ? base[i + 1] : null;
                parent.SplitChild(child, next);
            }
        }

        /// <summary>Moves the provisions from pos on into list.</summary>
        public void Split(ProvisionList list, int pos)
        {
            if (pos < 0 || pos >= Count)
                return;
            list.AddRange(GetRange(pos, Count - pos));
            RemoveRange(pos, Count - pos);
        }

        /// <summary>Gives unnumbered titles a pseudo number, so the hierarchy nests the text below under them.</summary>
        private static void SetPseudoTitle(Provision prov, string number)
        {
            prov.SetPseudoNumeration(number);
            prov.StartsPseudoHierarchy = true;
        }

        private bool CanTakePseudoNumber(Provision prov)
        {
            return !prov.IsNumbered && !prov.IsEmbedded && !prov.ExcludeFromPseudoHierarchy && !prov.ExcludeFromEdgarStyleHierarchy();
        }

        /// <summary>
        /// Numbers the financial statement titles ("Consolidated Balance Sheets", ...) of the list.
        /// With bTopOfPageOnly only titles at the top of a page count.
        /// </summary>
        public bool BuildFinancialTitlesHierarchy(bool bIsForm10K, bool bTopOfPageOnly = false)
        {
            int titles = 0;
            for (int pos = 0; pos < Count; pos++)
            {
                Provision prov = base[pos];
                if (!CanTakePseudoNumber(prov) || !prov.IsFinancialTitle())
                    continue;
                if (bTopOfPageOnly && !IsAtTopOfPage(pos))
                    continue;
                if (bIsForm10K && titles > 0 && prov.ExcludeFrom10KEdgarStyleHierarchy(base[0]))
                    continue;
                prov.IsFinancialClause = true;
                SetPseudoTitle(prov, (++titles).ToString() + ".");
            }
            return titles > 0;
        }

        /// <summary>
        /// Risk factors: short centered or title-only lines are categories ("1."), provisions starting
        /// with a sub-title are the factors under them ("(a)").
        /// </summary>
        public bool BuildRiskHierarchy()
        {
            int categories = 0, factors = 0;
            foreach (Provision prov in this)
            {
                if (!CanTakePseudoNumber(prov))
                    continue;
                if (IsShort(prov) && (prov.IsJustified || prov.IsHeaderSubTitle))
                {
                    prov.IsRiskCategory = true;
                    SetPseudoTitle(prov, (++categories).ToString() + ".");
                    factors = 0;
                }
                else if (prov.HasSubTitle)
                {
                    prov.IsRiskFactor = true;
                    SetPseudoTitle(prov, "(" + ToAlpha(++factors) + ")");
                }
            }
            return categories + factors > 0;
        }

        private static string ToAlpha(int n)
        {
            return new string((char)('a' + (n - 1) % 26), (n - 1) / 26 + 1);
        }

        /// <summary>Numbers the unnumbered sub-titles of a 10-K item as "order.n".</summary>
        public bool Build10KItemHierarchy(int order)
        {
            int titles = 0;
            foreach (Provision prov in this)
            {
                if (CanTakePseudoNumber(prov) && prov.IsHeaderSubTitle && IsShort(prov))
                {
                    SetPseudoTitle(prov, order + "." + (++titles));
                }
            }
            return titles > 0;
        }

        /// <summary>Keeps the plain text of the list out of the pseudo hierarchy.</summary>
        public void MatchExcludeFromPseudoHierarchy()
        {
            foreach (Provision prov in this)
            {
                if (!prov.IsNumbered || prov.ExcludeFromEdgarStyleHierarchy())
                    prov.ExcludeFromPseudoHierarchy = true;
            }
        }

        /// <summary>The next main numeration at or after pos whose section jargon starts with "Part" or "Item".</summary>
        public Provision FindNextPartItemNumeration(int pos)
        {
            for (int i = Math.Max(pos, 0); i < Count; i++)
            {
                Provision prov = base[i];
                string jargon = prov.SectionJargonText;
                if (prov.IsMainNumeration && prov.HasSectionJargon && !string.IsNullOrEmpty(jargon) &&
                    (jargon.StartsWith("Part", StringComparison.OrdinalIgnoreCase) || jargon.StartsWith("Item", StringComparison.OrdinalIgnoreCase)))
                    return prov;
            }
            return null;
        }

        #endregion

        #region Marking

        public void MarkRecitals(ProvisionType provType)
        {
            ProvisionType recitalType = provType == ProvisionType.NORMAL ? ProvisionType.RECITAL : provType;
            foreach (Provision prov in this)
            {
                if (prov.ProvisionType == ProvisionType.NORMAL)
                    prov.ProvisionType = recitalType;
                prov.MarkIfRecital();
            }
            for (int i = Count - 1; i >= 0; i--)
            {
                Provision prov = base[i];
                if (prov.IsFinalRecital() || prov.IsFinalRecitalBeforeArticle(this))
                {
                    prov.SetProvisionType(ProvisionType.FINAL_RECITAL);
                    break;
                }
            }
        }

        /// <summary>
        /// True when the area holds a notice block: something that starts a notice ("if to Buyer:")
        /// and at least NoticeMinPercentShortProvs short (address) lines.
        /// </summary>
        public bool CheckForNotices()
        {
            if (IsEmpty)
                return false;
            int shortCount = this.Count(p => p.GetContentBearingWordCount() <= Config.DocumentAnalysis_MaxNoticeProvisionLength);
            return this.Any(p => p.CanBeNoticeSectionStart()) &&
                   (double)shortCount / Count >= Config.NoticeSectionIdentification_NoticeMinPercentShortProvs;
        }

        public void MarkNotices()
        {
            foreach (Provision prov in this)
            {
                prov.ProvisionType = ProvisionType.NOTICE;
            }
        }

        /// <summary>Gives back to the text the numbered sections that were taken in with a notice block.</summary>
        public void UncheckNotices()
        {
            foreach (Provision prov in this)
            {
                if (prov.ProvisionType == ProvisionType.NOTICE && prov.IsMainNumeration && prov.HasSubTitle &&
                    !prov.IsValidNoticesSubClause())
                    prov.ProvisionType = ProvisionType.NORMAL;
            }
        }

        /// <summary>Embedded provisions of a notice provision are notices too.</summary>
        public void ExpandNotices()
        {
            foreach (Provision prov in this)
            {
                if (prov.IsEmbedded && prov.ParentProvision != null && prov.ParentProvision.ProvisionType == ProvisionType.NOTICE)
                    prov.ProvisionType = ProvisionType.NOTICE;
            }
        }

        public Provision FindSignatureSectionStart()
        {
            return this.FirstOrDefault(p => p.ProvisionType == ProvisionType.SIGNATURE && p.IsStartOfSignatureSection)
                   ?? this.FirstOrDefault(p => p.IsSignatureStart(this));
        }

        /// <summary>
        /// Marks the signature section: from the first signature start to the end of the list. A
        /// section longer than TooLongSigSec pages is kept as an orphan start only.
        /// </summary>
        public void MarkSignatureProvisions()
        {
            int start = FindIndex(p => p.IsSignatureStart(this));
            if (start < 0)
                return;
            Provision startProv = base[start];
            startProv.IsStartOfSignatureSection = true;
            if (Tail.PageFromDocStart - startProv.PageFromDocStart > Config.SignatureIdentification_TooLongSigSec)
            {
                startProv.IsOrphanSignatureSection = true;
                return;
            }
            for (int i = start; i < Count; i++)
            {
                base[i].ProvisionType = ProvisionType.SIGNATURE;
            }
        }

        /// <summary>
        /// Splits the signature part of the list into signature blocks, each opened by a provision
        /// that IsSignatureBlockStart accepts; returns null when there is none.
        /// </summary>
        public List<ElementList> MarkSignatureProvisionsForInstrumentLevel(Instrument instrument)
        {
            List<ElementList> blocks = null;
            ElementList block = null;
            Provision prevStart = null;
            bool isPreSignatureBlock = false;
            foreach (Provision prov in this)
            {
                int provPos = 0;
                if (prov.IsSignatureBlockStart(this, prevStart, ref isPreSignatureBlock, ref provPos))
                {
                    block = new ElementList();
                    block.HeadSignatureBlock = prov;
                    (blocks ?? (blocks = new List<ElementList>())).Add(block);
                    prevStart = prov;
                    prov.IsStartOfSignatureSection = true;
                }
                if (block != null)
                {
                    prov.ProvisionType = ProvisionType.SIGNATURE;
                    block.Add(prov);
                }
            }
            return blocks;
        }

        /// <summary>From each questions-and-answers start on, the provisions are in the Q&amp;A section.</summary>
        public void MarkQuestionsAnswersProvisions()
        {
            bool bInSection = false;
            foreach (Provision prov in this)
            {
                if (!bInSection && prov.IsQuestionsAnswersStart(this))
                    bInSection = true;
                prov.IsInQuestionsAnswersSection = bInSection;
            }
        }

        /// <summary>Removes draft marks, seals and bare date lines.</summary>
        public void CleanDraftsAndDates()
        {
            int draftWords = Config.DraftLines_DraftLength;
            RemoveAll(p => !p.IsEmbedded &&
                (p.IsDate() || p.IsMultiLineDraft(draftWords) ||
                 (p.ContainsJargon(JargonTypes.DRAFT) && p.GetContentBearingWordCount() < draftWords)));
        }

        /// <summary>Removes the provisions from start to end (both included) into the document's deleted provisions.</summary>
        public void RemoveProvisions(int start, int end)
        {
            start = Math.Max(start, 0);
            end = Math.Min(end, Count - 1);
            if (start > end)
                return;
            DocumentRoot.Document?.DeletedProvisions.AddRange(GetRange(start, end - start + 1));
            RemoveRange(start, end - start + 1);
        }

        public void SortByLocation()
        {
            Sort(new CompareProvisionLocations());
        }

        /// <summary>Puts back the deleted table provisions lying between the provisions at secStart and nextPos.</summary>
        public bool InsertTableDefSecProvisions(int secStart, int nextPos, ProvisionList deletedProvisions)
        {
            return InsertTableDefSecProvisions(secStart, base[nextPos], deletedProvisions);
        }

        /// <summary>Puts back the deleted table provisions lying after the provision at secStart.</summary>
        public bool InsertLastTableDefSecProvisions(int secStart, ProvisionList deletedProvisions)
        {
            return InsertTableDefSecProvisions(secStart, null, deletedProvisions);
        }

        private bool InsertTableDefSecProvisions(int secStart, Provision next, ProvisionList deletedProvisions)
        {
            Provision start = base[secStart];
            if (start == null)
                return false;
            CompareProvisionLocations comparer = new CompareProvisionLocations();
            List<Provision> found = deletedProvisions.Where(p => p.IsTableProvision && !p.IsEmbedded &&
                comparer.Compare(p, start) > 0 && (next == null || comparer.Compare(p, next) < 0)).ToList();
            if (found.Count == 0)
                return false;
            found.Sort(comparer);
            int at = next == null ? Count : IndexOf(next);
            InsertRange(at, found);
            foreach (Provision prov in found)
            {
                deletedProvisions.Remove(prov);
            }
            return true;
        }

        #endregion

        public string ToXml()
        {
            StringBuilder xmlBuilder = new StringBuilder();
            xmlBuilder.Append("<provisionList>");
            foreach (Provision prov in this)
            {
                xmlBuilder.Append(prov.ToXml());
            }
            xmlBuilder.Append("</provisionList>");
            return xmlBuilder.ToString();
        }
    }
}
