/*
 * Turns the analyzed document in DocumentRoot.Document into parallel lists for on-screen lists and
 * reports. Many Get methods walk the instruments from GetChild(0) through Next, gather elements of
 * one location type with AddToList, drop repeated texts, sort, and build one tab-separated row per
 * element while an object list receives the element at the same position. Rows are put together
 * from shared pieces: FormatElementText for the element's words, FormatElementSection for its
 * section, AddPageNumber for its page, and GetLinks, FormatLinks or FormatElementInList for the
 * references of a source element. Expansion widths, length limits and report options are read from
 * AnalyzerParameter by the constructor, and these formatters use them on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Diagnostics;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
    /// <summary>
    /// Methods share this instance's fields, so a result can depend on earlier calls on the same
    /// instance: GetTOC leaves m_showAllTOCLevels set for FormatSectionIndented and overrides
    /// s_pageNumbersEnabled while its loop runs, and GetCCBDefinitions appends to tempDefinedTerms.
    /// </summary>
    public class DataAccess
    {
        /// <summary>
        /// Bases spaced 1024 apart; only FIRST_MISC_STR feeds the IDS_SRC values below.
        /// </summary>
        private const int FIRST_WARNING_STR = 1024;
        private const int FIRST_ERROR_STR = 2048;
        private const int FIRST_INFO_STR = 3072;
        private const int FIRST_QUESTION_STR = 4096;
        private const int FIRST_COMBO_STR = 5120;
        private const int FIRST_MISC_STR = 6144;
        /// <summary>
        /// The IDS_SRC values are 6144 plus 45, 46 and 47, that is 6189, 6190 and 6191.
        /// GetSourceText only compares them with each other to choose a tag, so they need to stay
        /// distinct.
        /// </summary>
        private const int IDS_SRC_DEFINITION = 0 + FIRST_MISC_STR + 45;
        private const int IDS_SRC_DEFAULT = 0 + FIRST_MISC_STR + 46;
        private const int IDS_SRC_REFERENCED = 0 + FIRST_MISC_STR + 47;

        /// <summary>
        /// Phrase widening in content-bearing words, before and after. FormatLinks and
        /// FormatElementInList pass the before value negated.
        /// </summary>
        private int m_expandedPhraseBefore = 1;
        private int m_expandedPhraseAfter = 1;
        /// <summary>
        /// Open-issue widening that GetCCBIncompletions applies to the element it stores with each
        /// issue row.
        /// </summary>
        private int m_expandedOpenIssueBefore = 3;
        private int m_expandedOpenIssueAfter = 3;
        /// <summary>
        /// Set by every GetTOC call from its argument and read by FormatSectionIndented, which
        /// takes no parameter for it.
        /// </summary>
        private bool m_showAllTOCLevels;
        /// <summary>
        /// Deepest TOC level that FormatSectionIndented keeps when rows may be dropped; the
        /// settings give 5 by default.
        /// </summary>
        private int m_maxTOCLevelsNumber;
        /// <summary>
        /// Largest content-bearing word count, 7 by default, of a heading provision that GetTOC
        /// will turn into a pseudo-heading row.
        /// </summary>
        private int m_britishStyleTitle = 7;
        /// <summary>
        /// Character limit for the snippet that AddTextToEmptyTitle takes after a provision's
        /// label.
        /// </summary>
        private int m_headingTextLength = 25;
        /// <summary>
        /// Character limit passed to StringUtil.AbbreviateText for risk-factor titles in the
        /// outline TOC.
        /// </summary>
        private int m_riskTitleLength = 50;

        /// <summary>
        /// Public switch that AddPageNumber and every row builder read before adding a page column.
        /// GetTOC sets it to its hasPageNumbers argument while its loop runs and restores it
        /// afterwards.
        /// </summary>
        public bool s_pageNumbersEnabled = true;
        /// <summary>
        /// Report-hyperlink option from General:HyperlinkedReports, read only through
        /// IsOptionsGeneralReportHyperlink.
        /// </summary>
        private bool m_hyperlinkedReports;
        /// <summary>
        /// Turns on the extra heading rows that GetTOC builds from a short heading provision
        /// standing just before a provision.
        /// </summary>
        private bool m_isShowPseudoHeading;
        /// <summary>
        /// Together with m_analyzeCrossDoc, decides in GetCrossReference and
        /// GetAttachTemplateReference whether an analyzed file is listed from its own section list.
        /// </summary>
        private bool m_isHyperLinksInfo;
        private bool m_isIgnoreReportHyperlink;
        private bool m_analyzeCrossDoc = false;
        private int m_countFlag = 1;
        /// <summary>
        /// Public list that GetCCBDefinitions appends defined-term texts to. Nothing here clears
        /// it, so it grows with each call.
        /// </summary>
        public List<string> tempDefinedTerms = new List<string>();


        /// <summary>
        /// Settings are read once, here, so an instance does not see later changes to
        /// AnalyzerParameter.
        /// </summary>
        public DataAccess()
        {
            InitConfigurableVars();
        }

        /// <summary>
        /// Selects which list a call builds or filters. GetLocationType maps only a few members to
        /// location types. The other members matter only where a method compares indexType
        /// directly, such as Definitions and SecRefs in the cross-reference methods.
        /// </summary>
        public enum IndexType
        {
            Definitions,
            OpenIssues,
            TOCStandard,
            TOCDetailed,
            SecRefs,
            CrossRefDocs,
            Flags,
            FlagsReport,
            Phrases,
            UserLocalPhrases,
            UserGlobalPhrases,
            UserLocalDontCatchs,
            UserGlobalDontCatchs,
            ConformingPhrases,
            NonconformingPhrases,
            ReffedFile,
            Links,
            RefCases,
            RefLaws,
            RefCasesLaws,
            RefSecondSrc,
            DTFlags,
            NumerFlags,
            UnpairedFlags,
            RefFlags,
            Undefined,
            CustomFlags,
        }

        //e Get the LINKS of Source element.
        //returns FALSE on error.
        public bool GetLinks(Element elementObj, ref string[] stringLinks, ref List<Element> listLinks, IndexType indexType, bool isReport)
        {
            // Produces one row string for each cross-reference of elementObj that passes the
            // index-type filter, in location order, and appends each accepted reference to
            // listLinks. Row i matches listLinks[i] only if listLinks starts empty. The row layout
            // depends on the call: phrase reports show widened phrase text, section and page;
            // other reports show section and page; lists use FormatLinks. elementObj must be a
            // SourceElement because it is cast to one. False comes back when it is null or when no
            // reference passes the filter.
            List<string> tempStringLinks = new List<string>();
            StringBuilder tempText = new StringBuilder();

            // Hyperlink bookmarks are considered only for reports, and only when the
            // report-hyperlink option is on.
            bool HyperLinkedRepots = isReport && IsOptionsGeneralReportHyperlink();

            // A null element makes GetSourceText return false, which ends the call before
            // stringLinks is assigned.
            if (!GetSourceText((SourceElement)elementObj, out tempText))
                return false;

            if (HyperLinkedRepots)
                tempText.Append(GetBookmarkForHyperlink(elementObj));

            SourceElement srcElementObj = (SourceElement)elementObj;

            if (srcElementObj.Location.Type == LocationType.Definition)
            {
                tempText.Append("\t");
                tempText.Append(FormatElementSection(srcElementObj));

                if (tempText.Length == 1)
                    tempText = new StringBuilder(string.Empty);
                else if (s_pageNumbersEnabled)
                {
                    tempText.Append("\t");
                    string pageNumber = string.Empty;
                    AddPageNumber(srcElementObj, ref pageNumber);
                    tempText.Append(pageNumber);
                }
            }

            CrossReferenceList crossReferences = srcElementObj.References;
            // Sorting by location makes the rows come out in document order.
            crossReferences.SortByLocation();
            foreach (CrossReference crossRef in crossReferences)
            {
                // Each row starts from an empty builder.
                tempText = new StringBuilder(string.Empty);
                // With IndexType.Undefined every reference is kept. Otherwise a reference is kept
                // only when its location type equals GetLocationType(indexType); for example,
                // NonconformingPhrases keeps NonconformingPhrase locations only. Index types that
                // GetLocationType does not map, such as Flags, become LocationType.Undefined, so
                // they keep only references whose own type is Undefined.
                if (indexType != IndexType.Undefined && 
                    GetLocationType(indexType) != crossRef.Location.Type)
                    continue;

                // Phrase reports reuse FormatElementInList with widening, giving widened text,
                // section and page separated by tabs.
                if (isReport && (indexType == IndexType.ConformingPhrases || indexType == IndexType.NonconformingPhrases))
                {
                    FormatElementInList(crossRef, tempText, HyperLinkedRepots, true);
                }
                else if (isReport)
                {
                    // Report rows for other index types hold the section, then a tab and the page
                    // when page numbers are on. A reference in section 5.2 on page 14 gives 5.2, a
                    // tab, 14. One with page -1 gives 5.2 followed by a bare tab, because
                    // AddPageNumber adds nothing for -1.
                    tempText.Append(FormatElementSection(crossRef));
                    if (HyperLinkedRepots)
                        tempText.Append(GetBookmarkForHyperlink(crossRef));
                    if (s_pageNumbersEnabled)
                    {
                        tempText.Append("\t");
                        string pageNumber = string.Empty;
                        // The page appended here is taken from the cross-reference, so each row
                        // shows the page of its own referencing location.
                        AddPageNumber(crossRef, ref pageNumber);
                        tempText.Append(pageNumber);
                    }
                }
                else
                {
                    // Lists use FormatLinks, which gets tempText by ref because its default branch
                    // replaces the builder. The row string is taken from whatever builder
                    // FormatLinks leaves in tempText.
                    FormatLinks(crossRef, ref tempText, indexType);
                }

                // Row strings and listLinks grow together, one entry each per accepted reference,
                // which keeps the two in step for the caller.
                tempStringLinks.Add(tempText.ToString());
                listLinks.Add(crossRef);
            }
            stringLinks = tempStringLinks.ToArray();
            // An empty result counts as failure. A source element whose references are all of
            // other types therefore returns false, with stringLinks set to an empty array.
            if (stringLinks.Length < 1)
                return false;
            return true;
        }

        //e Formats the element text and section number, using the ASCII horizontal tab
        //e character as a separator, and appends to a rowText separator.
        public void FormatLinks(CrossReference linkedElement, ref StringBuilder rowText, IndexType indexType)
        {
            // tmpElement, built from the cross reference, is the element whose location the phrase
            // branch widens and whose text is shown. The default branch formats linkedElement
            // itself.
            VALTEBEX.VELROVEX.Analyzer.Document.Element tmpElement = new VALTEBEX.VELROVEX.Analyzer.Document.Element(linkedElement);

            // The phrase cases append to the builder the caller passed in. Every other index type
            // discards that builder and starts a new one, which is why rowText is passed by ref.
            switch (indexType)
            {
                case IndexType.NonconformingPhrases:
                case IndexType.ConformingPhrases:
                    {
                        // The first call passes the before width negated and the second passes the
                        // after width, widening the location by content-bearing words on each
                        // side. With the default widths of 1, the row shows one extra
                        // content-bearing word before the phrase and one after it.
                        tmpElement.Provision.ExtendContentBearingWordsOfLocation(tmpElement.Location, -m_expandedPhraseBefore);
                        tmpElement.Provision.ExtendContentBearingWordsOfLocation(tmpElement.Location, m_expandedPhraseAfter);
                        rowText.Append(FormatElementText(tmpElement));
                        break;
                    }
                default:
                    {
                        rowText = new StringBuilder();

                        // Here the page column comes first: page 14 in section 5.2 gives 14, a
                        // tab, 5.2. With page -1 the tab still follows an empty page, so the
                        // section stays in the second column.
                        if (s_pageNumbersEnabled)
                        {
                            string pageNumber = string.Empty;
                            AddPageNumber(linkedElement, ref pageNumber);
                            rowText.Append(pageNumber);
                            rowText.Append('\t');
                        }

                        rowText.Append(FormatElementSection(linkedElement));
                        break;
                    }
            }

        }

        /// <summary>
        /// Returns the element's text with every '|' turned into '§', so an element reading A|B is
        /// shown as A§B. The list builders use it for the text column.
        /// </summary>
        public string FormatElementText(Element element)
        {
            return element.GetElementText().Replace('|', '§');
        }

        /// <summary>
        /// Appends only the page number, with no separator, so callers pass an empty string and add
        /// their own tab. Nothing is appended when page numbers are off or Page is -1: page 12
        /// turns an empty string into 12, while page -1 leaves it empty.
        /// </summary>
        public void AddPageNumber(Element element, ref string rowText)
        {
            if (!s_pageNumbersEnabled)
                return;
            int p = element.Page;
            if (p != -1)
            {
                rowText = rowText + p.ToString();
                return;
            }
        }

        /// <summary>
        /// Never returns an empty string. The placeholder No Information Available, compared
        /// through StringUtil.IsSame, counts as no section. An empty section becomes Recitals for a
        /// provision in a recital sub-instrument, or a single space otherwise. That single space is
        /// what the one-character check in GetCCBIncompletions turns into [Not numbered].
        /// </summary>
        public string FormatElementSection(Element element)
        {
            string section = element.GetSectionText();
            if (StringUtil.IsSame(section, "No Information Available"))
                section = string.Empty;

            if (section.Length < 1)
            {
                if (element.Provision.SubInstrumentType == SubInstrumentType.Recital)
                    section = "Recitals";
                else
                    section = " ";
            }
            return section;
        }

        //returns FALSE on error.
        public bool GetExpressions(ref string[] stringArray, List<Element> objectList, bool isReport, ref int total)
        {
            // Lists every master phrase that is a source and is referred to by references of its
            // own type, appending each such phrase to objectList and counting it into total.
            // Outside reports each phrase gives one row of its text. In reports the phrase row
            // also holds its first link, and each further link gets its own row of four spaces, a
            // tab and the link. Without a loaded document, false comes back before stringArray is
            // touched.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            bool HyperLinkedRepots;
            if (isReport)
                HyperLinkedRepots = IsOptionsGeneralReportHyperlink();
            else
                HyperLinkedRepots = false;

            List<String> resultArray = new List<String>();
            // Reset here so the caller never sees rows from a previous call, even when this call
            // returns false.
            stringArray = new string[0];

            MasterPhraseList phrases = DocumentRoot.Document.MasterPhrases;
            Debug.Assert(phrases != null);

            int count = 0;
            foreach (MasterPhrase element in phrases)
            {
                StringBuilder text = new StringBuilder();
                IndexType indexType;
                // A phrase tag starting with U is matched against CustomSearchWord references
                // through CustomFlags. Every other phrase is matched against Phrase references.
                if (element.PhraseTag.StartsWith("U"))
                {
                    indexType = IndexType.CustomFlags;
                }
                else
                {
                    indexType = IndexType.ConformingPhrases;
                }

                // A phrase without a single reference of the chosen type is skipped entirely: no
                // row, no object and no count.
                if (!HasLinksOfType(element, indexType))
                    continue;

                objectList.Add(element);
                count++;
                string tempStr;
                element.GetElementText(out tempStr);
                text.Append(tempStr);

                if (isReport)
                {
                    string[] links = new string[0];
                    List<Element> objLinks = new List<Element>();
                    GetLinks(element, ref links, ref objLinks, indexType, isReport);
                    // In reports a phrase with no links of its type is skipped, but it has already
                    // been counted and added to objectList, so total and objectList can exceed the
                    // rows shown.
                    if (links.Count() < 1)
                        continue;
                    // For a phrase shall with links A and B, the rows are shall, a tab, A; then
                    // four spaces, a tab, B. The continuation rows have no entry of their own in
                    // objectList.
                    text.Append("\t").Append(links.ElementAt(0));
                    resultArray.Add(text.ToString());
                    for (int i = 1; i < links.Count(); i++)
                    {
                        text = new System.Text.StringBuilder();
                        text.Append("    ").Append("\t");
                        text.Append(links.ElementAt(i));

                        resultArray.Add(text.ToString());
                    }
                }
                else
                {
                    resultArray.Add(text.ToString());
                }
            }
            // total counts phrases added to objectList, not rows, so it can differ from the number
            // of strings returned, since a phrase with several links yields several rows.
            total = count;

            stringArray = resultArray.ToArray();
            if (stringArray.Length < 1)
                return false;
            return true;
        }

        /// <summary>
        /// True only for an element that is a source and is referred to with the location type
        /// mapped from indexType. GetExpressions uses it to skip phrases before any row work is
        /// done.
        /// </summary>
        bool HasLinksOfType(SourceElement element, IndexType indexType)
        {
            return element.IsSource && element.IsReferredTo(GetLocationType(indexType));
        }


        /// <summary>
        /// Builds a row of text, section and, optionally, page, separated by tabs, in the builder
        /// the caller passes. The builder is cleared first, so the row replaces its content.
        /// shouldExpandElement widens the text by the phrase widths, just as FormatLinks does for
        /// phrases. Section and page always come from the unwidened element.
        /// </summary>
        public void FormatElementInList(CrossReference element, StringBuilder rowText, bool isHyperlinkReport, bool shouldExpandElement)
        {
            if (rowText == null)
                rowText = new StringBuilder(string.Empty);
            rowText.Clear();
            if (shouldExpandElement)
            {
                VALTEBEX.VELROVEX.Analyzer.Document.Element tmpElement = new VALTEBEX.VELROVEX.Analyzer.Document.Element(element);
                tmpElement.Provision.ExtendContentBearingWordsOfLocation(tmpElement.Location, -m_expandedPhraseBefore);
                tmpElement.Provision.ExtendContentBearingWordsOfLocation(tmpElement.Location, m_expandedPhraseAfter);
                rowText.Append(FormatElementText(tmpElement));
            }
            else
                rowText.Append(FormatElementText(element));

            if (isHyperlinkReport)
                rowText.Append(GetBookmarkForHyperlink(element));

            // The columns are text, a tab and the section, then a tab and the page when page
            // numbers are on. For the phrase the parties in section 3.1 on page 7, the row is the
            // parties, 3.1 and 7 separated by tabs.
            rowText.Append("\t");
            rowText.Append(FormatElementSection(element));

            if (rowText.Length == 1)
            {
                rowText.Clear();
                return;
            }
                

            if (s_pageNumbersEnabled)
            {
                rowText.Append("\t");

                string pageNumber = string.Empty;
                AddPageNumber(element, ref pageNumber);
                rowText.Append(pageNumber);
            }
        }

        /// <summary>
        /// Maps an index type to the location type used to filter references. Only Definitions,
        /// ConformingPhrases, NonconformingPhrases and CustomFlags get a specific type. Every other
        /// index type, Undefined included, yields LocationType.Undefined.
        /// </summary>
        public LocationType GetLocationType(IndexType indexType)
        {
            LocationType type = LocationType.Undefined;

            switch (indexType)
            {
                case IndexType.Definitions: type = LocationType.DefinedTermSectionReference; break;
                case IndexType.ConformingPhrases: type = LocationType.Phrase; break;
                case IndexType.NonconformingPhrases: type = LocationType.NonconformingPhrase; break;
                case IndexType.CustomFlags: type = LocationType.CustomSearchWord; break;
                case IndexType.Undefined: type = LocationType.Undefined; break;
                default: break;
            }
            return type;
        }

        // Returns TRUE if the Options->General Report HyperLink menu item is checked.
        public bool IsOptionsGeneralReportHyperlink()
        {
            // If isIgnoreReportHyperlink is 'true' then the HyperLink Reports are 'false' by default.
            if (m_isIgnoreReportHyperlink)
                return false;

            return m_hyperlinkedReports;
        }

        //e Formats the element location and setion, indicating the source, and appends to a rowText (!! separator).
        /// returns FALSE on error
        public bool GetSourceText(SourceElement srcElemObject, out StringBuilder resultText)
        {
            // resultText is assigned before any check, so it is non-null even when false comes
            // back for a null element. The result is the element's text, or for some title-like
            // elements the text of their first reference, followed by a bracketed tag that depends
            // on the element's location type.
            resultText = new StringBuilder(string.Empty);

            if (srcElemObject == null)
                return false;

            bool isMainTemplate = false;
            SourceElement srcElement = srcElemObject;
            LocationType locType = srcElement.Location.Type;

            int idSource = 0;
            string suffix = string.Empty;
            string bookmarkText = string.Empty;
            // The switch only chooses the tag. Definition gives [DEFINITION]. DefinedTermReference
            // and SectionReferenceReferenced get IDS_SRC_REFERENCED, which matches neither branch
            // below and so gets no tag. TemplateName gives [MAIN STYLE]. Every other type, the
            // title cases included, gives [SOURCE].
            switch (locType)
            {
                case LocationType.Definition:
                    idSource = IDS_SRC_DEFINITION;
                    break;
                case LocationType.DefinedTermReference:
                case LocationType.SectionReferenceReferenced:
                    idSource = IDS_SRC_REFERENCED;
                    break;
                case LocationType.TemplateName:
                    suffix = "[MAIN STYLE]";
                    isMainTemplate = true;
                    break;
                case LocationType.SubTitle:
                case LocationType.TitleInTOC:
                case LocationType.SubInstrument:
                    // For sub-titles, TOC titles and sub-instruments that are referred to, the
                    // references are sorted by location, and the text of the first one is used
                    // instead of the element's own text. That first reference is cast to
                    // SectionReference.
                    if (HasLinks(srcElemObject))
                    {
                        CrossReferenceList references = srcElemObject.References;
                        references.SortByLocation();
                        bookmarkText = ((SectionReference)references.Head).GetText();
                    }
                    idSource = IDS_SRC_DEFAULT;
                    break;
                default:
                    idSource = IDS_SRC_DEFAULT;
                    break;
            }

            // isMainTemplate keeps the [MAIN STYLE] tag from being overwritten, since idSource
            // stays 0 for templates.
            if (!isMainTemplate)
            {
                if (idSource == IDS_SRC_DEFINITION)
                    suffix = "[DEFINITION]";
                else if (idSource == IDS_SRC_DEFAULT)
                    suffix = "[SOURCE]";
            }

            if (bookmarkText.Length < 1)
            {
                string tempStr = string.Empty;
                srcElement.GetElementText(out tempStr);
                resultText.Append(tempStr);
            }
            else
                resultText.Append(bookmarkText);

            // The tag is appended with no space, so a definition reading Borrower gives
            // Borrower[DEFINITION].
            resultText.Append(suffix);

            return true;
        }

        //e Indicates wether the given element has any outoing LINK.
        public bool HasLinks(object obj)
        {
            // obj is cast to Element, so a non-null object of any other type throws, while null
            // gives false. The SourceElement cast is reached only after IsSource is true. The
            // result tells whether anything refers to the element at all, of any location type.
            Element element = (Element)obj;
            if (element == null)
                return false;

            return element.IsSource && ((SourceElement)obj).IsReferredTo();
        }

        // returns FALSE on error
        public bool GetTOC(
            ref string[] stringArray,
            ref List<SourceElement> objecList,
            SourceElementType sourceElementType,
            bool shouldIgnore,
            bool hasPageNumbers,
            int indentSpacesCount,
            bool showAllTOCLevels)
        {
            // Builds the table-of-contents rows for the elements that AddToList collects for
            // sourceElementType. Each kept element gets one string, plus any inserted Untitled,
            // subtitle and pseudo-heading rows, and objecList holds the element for each row at
            // the same position. FormatSectionIndented supplies the indented text and a keep (0)
            // or drop (-1) result, and the steps below can replace the text or overturn the
            // result. Page numbers appear only when hasPageNumbers and shouldIgnore are both true.
            // The class-wide page setting is restored before returning.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            // Stored in a field because FormatSectionIndented reads it there instead of taking a
            // parameter. It stays set after this call returns.
            m_showAllTOCLevels = showAllTOCLevels;
            // Changed only when an instrument is met, so the outline format chosen for an
            // instrument applies to every element after it until the next instrument.
            bool hasSectionTOCFormat = false;
            // Set once a schedule sub-instrument row has been emitted, and cleared when its
            // Untitled. row is added, so that row is inserted at most once per schedule.
            bool hasFixedImportTOC = false;

            ElementList tocList = new ElementList();
            DocumentRoot.Document.AddToList(tocList, sourceElementType, LocationType.Undefined);
            // Following code deals indenting formating at column 0.
            int returnValue = 0;

            stringArray = new string[0];
            objecList = new List<SourceElement>();

            List<String> resultArray = new List<String>();
            StringBuilder rowText = new StringBuilder();

            // The page setting is overridden for the whole loop because AddPageNumber and the
            // other formatters read the field. The saved value is put back after the loop.
            bool originalPageNumber = s_pageNumbersEnabled;
            s_pageNumbersEnabled = hasPageNumbers;
            // secounter counts the instruments seen, so only the first instrument can be kept as
            // sseInTOC.
            int secounter = 0;
            // Holds the first instrument when it yields no row, so an Untitled row can point to it
            // if nothing else comes before the first non-instrument row.
            StorageSourceElement sseInTOC = null; // Use for avoid empty field in TOC
            foreach (StorageSourceElement storageSelElement in tocList)
            {
                bool isInstrument = false;
                // Check instrument type to print sub instrument types in Text Section Format
                if (storageSelElement.SourceElementType == SourceElementType.Instrument)
                {
                    secounter++;
                    isInstrument = true;
                    Instrument instrument = (Instrument)storageSelElement;
                    // Filler, Agreement, Schedules and Signature instruments turn on the outline
                    // format, which is driven by each provision's Edgar level. Any other
                    // instrument type turns it off.
                    switch (instrument.InstrumentType)
                    {
                        case InstrumentType.Filler:
                        case InstrumentType.Agreement:
                        case InstrumentType.Schedules:
                        case InstrumentType.Signature:
                            hasSectionTOCFormat = true;
                            break;
                        default:
                            hasSectionTOCFormat = false;
                            break;
                    }
                }

                // -1 means the element gets no row unless a later step sets the value back to 0.
                // rowText holds the indented text that FormatSectionIndented built, which can be
                // empty.
                returnValue = FormatSectionIndented(storageSelElement, out rowText, shouldIgnore, indentSpacesCount);
                // This is a special case for Import fixed instruments, because They don't have sections by default.
                if (returnValue == -1 &&
                    storageSelElement.Provision != null &&
                    storageSelElement.Provision.HasNumeration == NumerationType.Auto &&
                    storageSelElement.SourceElementType == SourceElementType.Provision &&
                    storageSelElement.Provision.SubInstrumentType == SubInstrumentType.Schedule)
                {
                    // Auto-numbered provisions inside a schedule are kept even when
                    // FormatSectionIndented drops them. They get ten spaces appended to whatever
                    // indented text they already have.
                    returnValue = 0;
                    // When a schedule sub-instrument has been given a row and the last row's
                    // object is a sub-instrument, an Untitled. row is added first. It is indented
                    // by as many spaces as rowText is long, so a four-character rowText gives four
                    // spaces, then Untitled. That row maps to the current provision, and
                    // hasFixedImportTOC is cleared.
                    if (hasFixedImportTOC && objecList.Count>0 && 
                        objecList[objecList.Count-1] is SubInstrument && ((SubInstrument)objecList[objecList.Count-1]).LocationType==LocationType.SubInstrument)
                    {
                        hasFixedImportTOC = false;
                        StringBuilder untitledText = new StringBuilder();
                        untitledText.Append(' ', rowText.Length);
                        untitledText.Append("Untitled.");
                        resultArray.Add(untitledText.ToString());
                        objecList.Add((SourceElement)storageSelElement);
                    }
                    rowText.Append(' ', 10);
                }

                // Use for avoid an empty field in TOC
                rowText.Append(AddTextToEmptyTitle(storageSelElement));
                if (rowText.Equals("Recitals") && storageSelElement.SourceElementType == SourceElementType.Provision)
                {
                    string tmpRecitalTOCText;
                    Element tmpRecitalTOCElement = new Element();
                    tmpRecitalTOCElement.Provision = (Provision)storageSelElement;
                    tmpRecitalTOCElement.Location.Type = LocationType.Title;
                    tmpRecitalTOCElement.Location = ((Element)((Provision)storageSelElement)).Location;
                    tmpRecitalTOCElement.GetElementText(out tmpRecitalTOCText);
                }

                // Use for outline format in TOC. Ajust the identation using Edgar level of provision
                if (hasSectionTOCFormat && storageSelElement is Provision)
                {
                    // In outline format the row is rebuilt from scratch, dropping the earlier text
                    // and padding, and indented one level less than the Edgar level: level 3 with
                    // ten indent spaces gives 20 spaces. A level of 0 or below drops the row.
                    Provision prov = storageSelElement as Provision;
                    int provLevel = prov.EdgarLevel;


                    if (provLevel > 0)
                    {
                        provLevel--;
                        rowText = new StringBuilder();
                        rowText.Append(new string(' ', (provLevel * indentSpacesCount)));

                        // Provisions with section jargon show their own element text. The others
                        // show title text taken from their own location or from their subtitle's
                        // location.
                        if (prov.HasSectionJargon)
                        {
                            rowText.Append(FormatStorselSection(storageSelElement));
                        }
                        else
                        {
                            Element tempElement = new Element();
                            tempElement.Provision = prov;
                            tempElement.Location.Type = LocationType.Title;

                            // Header subtitles and risk factors use their SubTitle's location when
                            // they have one. All other provisions use their own location.
                            if (prov.IsHeaderSubTitle || prov.IsRiskFactor)
                            {
                                if (prov.HasSubTitle) {
                                    Element tmpSubTitle = prov.SubTitle;
                                    tempElement.Location.CopyFrom(tmpSubTitle.Location);
                                }
                                else
                                    tempElement.Location.CopyFrom(prov.Location);
                            }
                            else
                            {
                                tempElement.Location.CopyFrom(prov.Location);
                            }

                            string tempText = FormatElementText(tempElement);
                            // Risk-factor titles are shortened by StringUtil.AbbreviateText to
                            // m_riskTitleLength, 50 by default.
                            if (prov.IsRiskFactor)
                                tempText = StringUtil.AbbreviateText(tempText, m_riskTitleLength);
                            rowText.Append(tempText);
                        }

                        // Setting 0 keeps this row even when FormatSectionIndented had dropped it,
                        // for instance for a depth beyond m_maxTOCLevelsNumber.
                        returnValue = 0;
                    }
                    else
                        returnValue = -1;
                }

                // Use for 'Text Section Format' include provision subtitle
                Element auxElement = null;
                bool isAuxElement = false;
                string txtSubTitle = string.Empty;
                // In text section format, a header-subtitle provision whose location is its
                // label's location gets the text of the next provision appended after a space.
                // This happens when that next provision is also a header subtitle and is not main
                // numeration.
                if (!hasSectionTOCFormat
                    && storageSelElement.SourceElementType == SourceElementType.Provision
                    && ((NumerationNode)storageSelElement).IsHeaderSubTitle
                    && storageSelElement.Label != null
                    && storageSelElement.Location == storageSelElement.Label.Location
                    && true)
                {
                    // If the provision is a HeaderSubTitle, print the next provision if it's a HeaderSubTitle as well
                    Provision prev = (Provision)storageSelElement.Next;
                    if (prev != null
                        && ((NumerationNode)prev).IsHeaderSubTitle
                        && !((NumerationNode)prev).IsMainNumeration)
                    {
                        Element tempElement = new Element();
                        tempElement.Provision = prev;
                        tempElement.Location = prev.Location;
                        tempElement.Location.Type = LocationType.Title;
                        rowText.Append(" ");
                        rowText.Append(FormatElementText(tempElement));
                    }
                } // Check TOCProvSubtitle
                else if (!hasSectionTOCFormat
                    && m_isShowPseudoHeading
                    && storageSelElement.SourceElementType == SourceElementType.Provision
                    && !((NumerationNode)storageSelElement).IsHeaderSubTitle
                    && returnValue != -1)
                {
                    // When pseudo headings are on, this looks at the provision just before this
                    // one in its parent sub-instrument's provision list. The first provision in
                    // the list, at index 0, has none.
                    Provision preProv = null;
                    SubInstrument parentStrcutureProvision = (SubInstrument)storageSelElement.GetAncestor(SourceElementType.SubInstrument);
                    if (parentStrcutureProvision != null)
                    {
                        ProvisionList provList = parentStrcutureProvision.ProvisionList;
                        if (provList != null)
                        {
                            int provIndex = provList.IndexOf((Provision)storageSelElement);
                            if (provIndex > 0)
                            {
                                provIndex--;
                                preProv = provList[provIndex];
                            }
                        }
                    }

                    //If the selected provision's previous provision is a heading use the text in the 
                    //provision's first paragraph as the title...
                    if (preProv != null
                        && preProv.IsHeaderSubTitle
                        && !preProv.IsMainNumeration
                        && preProv.GetContentBearingWordCount() <= m_britishStyleTitle)
                    {
                        // A short heading just before the provision becomes an extra row: a
                        // non-main header subtitle of at most m_britishStyleTitle content-bearing
                        // words. It is indented the way FormatSectionIndented indents the
                        // provision's own row, so levelsDown 3 with ten spaces gives 20 spaces.
                        // Its element takes the current provision's label bookmark.
                        int levelsDown = storageSelElement.GetLevelsDown();
                        levelsDown--;
                        string indentation = new string(' ', levelsDown * indentSpacesCount);
                        auxElement = new Element();
                        auxElement.Provision = preProv;
                        auxElement.Location = preProv.Location;
                        auxElement.Location.Type = LocationType.Title;

                        if (storageSelElement.Label != null)
                            auxElement.Location.Bookmark = storageSelElement.Label.Location.Bookmark;
                        isAuxElement = true;
                        txtSubTitle = indentation + FormatElementText(auxElement);
                    }
                }
                else if (isInstrument && secounter == 1 && returnValue < 0 && String.IsNullOrEmpty(rowText.ToString()))
                {
                    // The first instrument that yields no text and is dropped is remembered here
                    // for the Untitled placeholder.
                    sseInTOC = storageSelElement;
                }

                //Create the next line for the listbox
                if (returnValue != -1)
                {
                    // Page numbers are added only when shouldIgnore is set. The pseudo-heading row
                    // gets the page of its own heading element after a tab.
                    if (shouldIgnore && s_pageNumbersEnabled)
                    {
                        rowText.Append("\t");

                        string pageNumber = string.Empty;
                        AddPageNumber(storageSelElement, ref pageNumber);
                        rowText.Append(pageNumber);
                        if (isAuxElement && auxElement != null)
                        {
                            txtSubTitle += "\t";
                            AddPageNumber(auxElement, ref txtSubTitle);
                        }
                    }

                    // The pseudo-heading row is added before the provision's own row, and both map
                    // to storageSelElement in objecList.
                    if (isAuxElement && auxElement != null)
                    {
                        resultArray.Add(txtSubTitle);
                        objecList.Add(storageSelElement);
                    }

                    // The Untitled placeholder is inserted only before the very first row, and
                    // only when that row is not an instrument. It maps to the instrument
                    // remembered in sseInTOC.
                    if (sseInTOC != null && resultArray.Count==0 && objecList.Count==0 && !isInstrument)
                    {
                        resultArray.Add("Untitled");
                        objecList.Add(sseInTOC);
                    }
                    resultArray.Add(rowText.ToString());
                    objecList.Add(storageSelElement);
                    // Marks that a schedule sub-instrument has just been given a row, which
                    // readies the Untitled. insertion for the schedule provision that follows.
                    if (!hasFixedImportTOC && storageSelElement.LocationType == LocationType.SubInstrument && storageSelElement.SourceElementType == SourceElementType.SubInstrument &&
                        storageSelElement.Provision != null && storageSelElement.Provision.SubInstrumentType==SubInstrumentType.Schedule)
                    {
                        hasFixedImportTOC = true;
                    }
                }
            }

            stringArray = resultArray.ToArray();
            s_pageNumbersEnabled = originalPageNumber;

            // An empty table of contents is reported as false, after the page setting has been
            // restored.
            if (stringArray.Length < 1)
                return false;
            return true;
        }

        /// <summary>
        /// Fixed call of GetTOC: paragraph-level elements, placeholder texts dropped, depths beyond
        /// the configured limit dropped unless showAllTOCLevels is set, no page numbers, and ten
        /// spaces per indent level.
        /// </summary>
        public bool GetTOCDetailedNoPage(ref string[] rsArray, ref List<SourceElement> rObArray, bool showAllTOCLevels)
        {
            return GetTOC(
                ref rsArray,
                ref rObArray,
                SourceElementType.Paragraph,
                true,
                false,
                10,
                showAllTOCLevels);
        }

        /// returns FALSE on error.
        public bool GetBuiltTerms(ref string[] stringElements, ref List<BuiltTerm> builtTermsList, bool isOutputAllInfo, bool isShowType, BuiltTermCategory btCategory)
        {
            // Collects built terms from every instrument and keeps the first of each text that
            // matches btCategory, or every category for BuiltTermCategory.ALL. The kept terms are
            // sorted alphabetically and give one row each, with builtTermsList in the same order.
            // Both output arguments are replaced. False means no term survived or no document is
            // loaded.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            stringElements = new string[0];
            builtTermsList = new List<BuiltTerm>();

            List<String> resultArray = new List<String>();
            ElementList identicalBuilts = new ElementList();
            bool IsAll = false;
            for (Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
            {
                MainElementList containedBuiltTerms = new MainElementList();
                instrument.AddToList(containedBuiltTerms, SourceElementType.Paragraph, LocationType.BuiltTerm);
                foreach (BuiltTerm builtTerm in containedBuiltTerms)
                {
                    // The text lookup runs against the terms already kept across all instruments.
                    // A term rejected for its category therefore does not block a later term with
                    // the same text and a matching category.
                    int index = identicalBuilts.FindByText(builtTerm);
                    if (btCategory == BuiltTermCategory.ALL) IsAll = true;
                    // Type and btCategory are compared through their int values, so a term matches
                    // when both enums carry the same number.
                    if (index == -1 && (((int)builtTerm.Type == (int)btCategory) | IsAll))
                    {
                        identicalBuilts.Add(builtTerm);
                    }
                }
            }

            identicalBuilts.SortAlphabeticallyByLocation();

            foreach (BuiltTerm bterm in identicalBuilts)
            {
                StringBuilder text = new StringBuilder();
                text.Append(FormatElementText(bterm));

                // With full info a row reads text, two tabs and the type. isShowType adds two more
                // tabs and the category name, as in Term, tab, tab, Type, tab, tab, Category.
                if (isOutputAllInfo)
                {
                    string type = bterm.Type.ToString();
                    text.Append('\t');
                    text.Append('\t');
                    text.Append(type);
                    if (isShowType)
                    {
                        string builtTermCategory = bterm.BuiltTermCategoryToString();
                        text.Append('\t');
                        text.Append('\t');
                        text.Append(builtTermCategory);
                    }
                }

                builtTermsList.Add(bterm);
                resultArray.Add(text.ToString());
            }

            stringElements = resultArray.ToArray();
            if (stringElements.Length < 1)
                return false;
            return true;
        }

        // returns FALSE on error,
        public bool GetCCBIncompletions(
            ref string[] stringDefs,
            ref List<Element> objectDefs,
            ref List<string> originalOpenIssueTitle)
        {
            // Lists open issues per instrument: a row with the instrument's title text, then one
            // row per open issue in location order holding section and page. objectDefs holds the
            // instrument, or a new element built from the issue and widened, at the same position.
            // originalOpenIssueTitle receives the title and each issue's own text but is not
            // cleared first. Instruments with no open issues of their own are skipped.
            List<String> resultArray = new List<String>();
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            stringDefs = new string[0];
            objectDefs = new List<Element>();

            //e Collect all the extra Open Issues provisions from heading and affected laws sections...
            ElementList headingOpenIssues = new ElementList();
            foreach (Provision extraPrefill in VALTEBEX.VELROVEX.Analyzer.Document.Document.ExtraOpenissuesProvs)
            {
                // Open issues in the extra provisions are gathered once for the whole document,
                // before the instrument loop.
                extraPrefill.AddElementsToList(headingOpenIssues, SourceElementType.Paragraph, LocationType.OpenIssue, false);
            }

            //e Process each instrument in the analyzed document...
            for (Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
            {
                ElementList containedopenIssues = new ElementList();
                instrument.AddToList(containedopenIssues, SourceElementType.Paragraph, LocationType.OpenIssue);
                // The skip happens before the merge, so the extra open issues join the first
                // instrument that has open issues of its own.
                if (containedopenIssues.IsEmpty)
                    continue;

                // merge the ContainedovenIssues with extraOpenIssue before looping.
                if (headingOpenIssues.Count > 0)
                {
                    foreach (Element headingOpenIssue in headingOpenIssues)
                    {
                        if (!containedopenIssues.Contains(headingOpenIssue))
                        {
                            containedopenIssues.Add(headingOpenIssue);
                        }
                    }
                    // Cleared after the merge so later instruments do not repeat the extra open
                    // issues.
                    headingOpenIssues.Clear();
                }
                string tocText;
                ElementList paramPairArray = new ElementList();
                instrument.Format(out tocText);
                string bookmark = instrument.Bookmark;

                Element openIssue = new Element();
                int index2 = 0;
                //e Process each open issue...
                if (!containedopenIssues.IsEmpty)
                {
                    // Each pass reads one issue, tags it with the instrument's title and bookmark,
                    // and stores it back. index2 keeps the position read on this pass, which is
                    // the value iterator had before MoveToNext advanced it. The loop stops once
                    // MoveToNext sets iterator to -1.
                    int iterator = 0;
                    while (iterator != -1)
                    {
                        openIssue = containedopenIssues.MoveToNext(ref iterator);

                        openIssue.ContainingInstrumentTitle = tocText;
                        openIssue.ContainingInstrumBookmark = bookmark;

                        containedopenIssues[index2] = openIssue;
                        index2 = iterator;
                    }
                }

                // A title row is added only when Format produced text, and it maps to the
                // instrument itself.
                if (tocText.Length > 0)
                {
                    resultArray.Add(tocText);
                    objectDefs.Add(instrument);
                    originalOpenIssueTitle.Add(tocText);
                }

                containedopenIssues.SortByLocation();
                StringBuilder tempText = new StringBuilder();
                int index = 0;
                while (index != -1)
                {
                    openIssue = containedopenIssues.MoveToNext(ref index);

                    // The stored object is widened by m_expandedOpenIssueBefore and
                    // m_expandedOpenIssueAfter words, 3 each by default. The section and page in
                    // the row come from the unwidened issue.
                    Element subLocElement = new Element(openIssue);                    
                    subLocElement.Provision.ExtendContentBearingWordsOfLocation(subLocElement.Location, -m_expandedOpenIssueBefore);
                    subLocElement.Provision.ExtendContentBearingWordsOfLocation(subLocElement.Location, m_expandedOpenIssueAfter);
                    // FormatElementSection returns a single space for an unnumbered issue outside
                    // the recitals, so a one-character result becomes [Not numbered]. With page 12
                    // the row reads [Not numbered], a tab, 12. With page numbers off or page -1,
                    // it ends with the tab.
                    tempText = new StringBuilder(FormatElementSection(openIssue));
                    if (tempText.Length == 1)
                        tempText = new StringBuilder("[Not numbered]");
                    tempText.Append("\t");
                    string pageNumber = string.Empty;
                    AddPageNumber(openIssue, ref pageNumber);
                    tempText.Append(pageNumber);

                    if (!tempText.Equals(string.Empty))
                    {
                        resultArray.Add(tempText.ToString());
                        objectDefs.Add(subLocElement);
                    }

                    originalOpenIssueTitle.Add(openIssue.GetElementText());
                }
            }
            stringDefs = resultArray.ToArray();
            if (stringDefs.Length < 1)
                return false;
            return true;
        }

        //returns FALSE on error.
        public bool GetReffedLaws(ref string[] refferedLawsString, ref List<Element> refferedLaws, bool isAsterik, bool isReport, bool isAllInstances)
        {
            // Lists law references from every instrument: FilterLawList and a sort by location run
            // per instrument, then the kept references are sorted alphabetically and get one row
            // each, with refferedLaws at the same position. isAsterik prefixes every row with *.
            // isReport adds section and page columns. isAllInstances keeps repeated texts instead
            // of only the first.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            bool HyperLinkedRepots = isReport && IsOptionsGeneralReportHyperlink();

            List<String> resultArray = new List<String>();
            refferedLawsString = new string[0];
            refferedLaws = new List<Element>();

            ElementList identicalLaws = new ElementList();
            for (Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
            {
                ElementList containedLawRefs = new ElementList();
                instrument.AddToList(containedLawRefs, SourceElementType.Paragraph, LocationType.LawReferenced);

                ElementList lawRefList = new ElementList();
                FilterLawList(ref containedLawRefs, ref lawRefList);
                // Sorting each instrument's references by location before the uniqueness test
                // makes the kept copy of a repeated text the earliest one in its instrument, with
                // instruments taken in Next order.
                lawRefList.SortByLocation();

                foreach (Element lawRef in lawRefList)
                {
                    // Because | binds tighter than &&, the test reads: bookmark present, and
                    // either no kept reference has this text or isAllInstances is set. A reference
                    // without a bookmark is never listed.
                    if (!string.IsNullOrEmpty(lawRef.Bookmark) && identicalLaws.FindByText(lawRef) == -1 | isAllInstances)
                        identicalLaws.Add(lawRef);
                }
            }

            identicalLaws.SortAlphabeticallyByLocation();

            foreach (Element refferedLaw in identicalLaws)
            {
                StringBuilder tempText = new StringBuilder();
                if (isAsterik)
                    tempText = new System.Text.StringBuilder("*");
                // The row starts with the text. In a report, a law in section 2.1 on page 3 gives
                // the text, a tab, 2.1, a tab and 3.
                tempText.Append(FormatElementText(refferedLaw));

                if (HyperLinkedRepots)
                    tempText.Append(GetBookmarkForHyperlink(refferedLaw));

                if (isReport)
                {
                    tempText.Append("\t" + FormatElementSection(refferedLaw));
                    if (s_pageNumbersEnabled)
                    {
                        tempText.Append("\t");

                        string pageNumber = string.Empty;
                        AddPageNumber(refferedLaw, ref pageNumber);
                        tempText.Append(pageNumber);
                    }
                }

                resultArray.Add(tempText.ToString());
                refferedLaws.Add(refferedLaw);
            }

            refferedLawsString = resultArray.ToArray();
            if (refferedLawsString.Length < 1)
                return false;
            return true;
        }
                
        ///returns FALSE on error.
        public bool GetReferencedCases(ref string[] stringArr, ref List<BuiltTerm> builtTermList, bool isReport, bool isAllInstances)
        {
            // Same shape as GetReffedLaws, for case references, without asterisks or a bookmark
            // test. Here | groups text uniqueness with isAllInstances, and && then requires a
            // hyperlink-type location, so case references without one are never listed.
            // builtTermList is appended to without being cleared, and each kept element must be a
            // BuiltTerm for the cast in the second loop.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            bool HyperLinkedRepots = isReport && IsOptionsGeneralReportHyperlink();

            List<String> resultArray = new List<String>();

            ElementList identicalBTs = new ElementList();
            for (Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
            {
                MainElementList referencedCasesTags = new MainElementList();
                instrument.AddToList(referencedCasesTags, SourceElementType.Paragraph, LocationType.CaseReference);

                foreach (Element caseRef in referencedCasesTags)
                {
                    if (identicalBTs.FindByText(caseRef) == -1 | isAllInstances && caseRef.Location.IsHyperlinkType)
                        identicalBTs.Add(caseRef);
                }
            }

            identicalBTs.SortAlphabeticallyByLocation();

            foreach (BuiltTerm referencedCase in identicalBTs)
            {
                StringBuilder tempText = new StringBuilder();
                tempText.Append(FormatElementText(referencedCase));

                if (HyperLinkedRepots)
                    tempText.Append(GetBookmarkForHyperlink(referencedCase));

                if (isReport)
                {
                    tempText.Append("\t" + FormatElementSection(referencedCase));
                    if (s_pageNumbersEnabled)
                    {
                        tempText.Append("\t");

                        string pageNumber = string.Empty;
                        AddPageNumber(referencedCase, ref pageNumber);
                        tempText.Append(pageNumber);
                    }
                }

                resultArray.Add(tempText.ToString());
                builtTermList.Add(referencedCase);
            }

            stringArr = resultArray.ToArray();
            if (stringArr.Length < 1)
                return false;
            return true;
        }

        // Filter the laws list, excluding the duplicates
        public void FilterLawList(ref ElementList lawList, ref ElementList filteredLawList)
        {
            // Keeps a law reference unless it lies within one already kept. It is kept when its
            // exact location is among its provision's new law references, or when it is an exact
            // old cross-document reference that no new law reference covers.
            int elementIndex = 0;

            foreach (Element lawRef in lawList)
            {
                Provision provision = lawRef.Provision;
                if (filteredLawList.ContainsElementWithin(lawRef))
                    continue;
                if (provision.NewLawReferences.FindExactLocation(lawRef.Location, out elementIndex) != null ||
                       (provision.OldCrossDocReferences.FindExactLocation(lawRef.Location, out elementIndex) != null &&
                        provision.NewLawReferences.FindLocationWithin(lawRef.Location, out elementIndex) == null))
                {
                    filteredLawList.Add(lawRef);
                }
            }
        }

        //Checks if the element is a heading, and if it has a title,  if not adds text to obtain a dynamic title.
        public string AddTextToEmptyTitle(StorageSourceElement storageSelElement)
        {
            // Returns extra text for a TOC row, or an empty string. A numbered provision with no
            // SubTitle inside a schedule or recital gets a snippet of the text after its label. An
            // unnumbered provision gets its whole text. Both start with a space and end with three
            // dots.
            string txtEmptyTitle = string.Empty;
            string titleLabelText;
            string expandedText;
            if (storageSelElement.IsNumbered &&
                storageSelElement.SourceElementType == SourceElementType.Provision &&
                ((Provision)storageSelElement).SubTitle == null)
            {
                if (((Provision)storageSelElement).IsInSubInstrumentOfType(SubInstrumentType.Schedule)
                    || ((Provision)storageSelElement).IsInSubInstrumentOfType(SubInstrumentType.Recital))
                {
                    storageSelElement.GetElementText(out titleLabelText);
                    Element tempElement = new Element((Element)storageSelElement);
                    tempElement.GetElementText(out expandedText);
                    int titleLenght = titleLabelText.Length;
                    int textLenght = expandedText.Length;
                    // The first titleLenght characters of the full text are dropped as the label.
                    // Leading whitespace is trimmed, since TrimStart with an empty array trims
                    // whitespace, and the rest is cut to m_headingTextLength. With label 1. and
                    // text 1.  The Parties agree to sell the land, the result is a space, The
                    // Parties agree to sell, and three dots. A text shorter than the label adds
                    // nothing.
                    if (textLenght >= titleLenght)
                    {
                        expandedText = expandedText.Substring(titleLenght, textLenght - titleLenght).TrimStart(Array.Empty<char>());
                        if (expandedText.Length > m_headingTextLength)
                        {
                            expandedText = expandedText.Substring(0, m_headingTextLength);
                        }
                        txtEmptyTitle = " " + expandedText + "...";
                    }
                }
            }

            if (!storageSelElement.IsNumbered &&
                storageSelElement.SourceElementType == SourceElementType.Provision)
            {
                string firtsText;
                Element tempElement = new Element((Element)storageSelElement);
                tempElement.GetElementText(out firtsText);
                txtEmptyTitle = " " + firtsText + "...";
            }

            return txtEmptyTitle;
        }

        private bool checkIfItsInsideWordBookmark(Element selectedSection)
        {
            // get Provision to which it belongs
            Provision provision = selectedSection.Provision;
            provision = provision != null && provision.IsEmbedded ? provision.ParentProvision : provision;
            if (provision != null && provision.WordBookmarkList.Count > 0)
            {
                if (provision.WordBookmarkList.Any(a => selectedSection.Location.ContainedIn(a.Location)) ||
                    provision.WordBookmarkList.Any(a => (a.Location.ContainedIn(selectedSection.Location) && a.Location.Start == selectedSection.Location.Start)) ||
                    provision.WordBookmarkList.Any(a => selectedSection.Location.Start > a.Location.Start && selectedSection.Location.Start < a.Location.End) ||
                    provision.WordBookmarkList.Any(a => selectedSection.Location.End > a.Location.Start && selectedSection.Location.End <= a.Location.End))
                {
                    return true;
                }
            }
            return false;
        }

        /// Check if the cross-ref is a law, possibly across document
        private bool IsLawRefOrUnanalyzedDocument(Element element)
        {
            // True for a reference carrying a non-empty law nickname. Otherwise it is true only
            // when its document nickname names a referenced file that is not analyzed.
            // Non-references and null give false. GetCCBDefinitions uses the result to mark rows
            // with an asterisk.
            if (element == null || !element.IsReference)
                return false;

            CrossReference cr = (CrossReference)element;
            string lawNickName = string.Empty;
            if (cr.GetLawNickname(ref lawNickName) && !string.IsNullOrEmpty(lawNickName))
                return true;          // Local law file cross ref is always unanalyzed

            //Check to see if it's a cross-ref to an unanalyzed document
            cr.GetDocNickname(ref lawNickName);
            return IsDocumentUnAnalyzed(lawNickName);

        }

        /// Check if the document is an unanalyzed xref document
        private bool IsDocumentUnAnalyzed(string document)
        {
            // Looks the name up among the document's referenced files by text. A name that is not
            // found gives false, so unknown documents are not marked as unanalyzed.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            Debug.Assert(DocumentRoot.Document.ReferencedFiles != null);
            CrossReferencedFile crossRefDoc = new CrossReferencedFile(document);

            int indexFound = DocumentRoot.Document.ReferencedFiles.FindByText(crossRefDoc);
            if (indexFound < 0)
                return false;

            CrossReferencedFile crossReferencedFile = (CrossReferencedFile)DocumentRoot.Document.ReferencedFiles.ElementAt(indexFound);
            return ! crossReferencedFile.IsAnalyzed();

        }

        /// <summary>
        /// Fills fillList with definition or section entries for docString, which is All, Main
        /// File, or one document or law name. A law name is handled by GetLawsReferences, which
        /// returns at once and leaves the list unsorted. For All, law entries come first; then each
        /// referenced file adds its alien lists when analyzed, or matching external references when
        /// not. Main File adds nothing here. The list ends sorted alphabetically, and true comes
        /// back whenever a document is loaded.
        /// </summary>
        private bool GetExternalElements(IndexType indexType, string docString, ElementList fillList)
        {
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            if (GetLawsReferences(indexType, docString, fillList))
            {
                return true;
            }
            // Reached with All after GetLawsReferences has added law entries and returned false,
            // so the file entries below are appended to those.
            if (String.CompareOrdinal(docString, "All") == 0)
            {
                foreach (CrossReferencedFile crossRefFile in DocumentRoot.Document.ReferencedFiles)
                {
                    if (crossRefFile.IsAnalyzed())
                    {
                        DefinitionList fromList = new DefinitionList();
                        if (indexType == IndexType.Definitions)
                        {
                            fromList.CopyFrom(crossRefFile.AlienDefinitionList);
                        }
                        else if (indexType == IndexType.SecRefs)
                        {
                            fromList.CopyFrom(crossRefFile.AlienSectionList);
                        }
                        // Index types other than Definitions and SecRefs leave fromList empty, so
                        // analyzed files add nothing for them.
                        fillList.AddRange(fromList);
                    }
                    else
                    {
                        foreach (CrossReference valtebexObj in DocumentRoot.Document.ExternalReferences)
                        {
                            string sectionText = string.Empty;
                            string docNickName = string.Empty;
                            valtebexObj.GetElementText(out sectionText);
                            valtebexObj.GetDocNickname(ref docNickName);

                            bool defRef = false;
                            if (valtebexObj.Location.Type == LocationType.DefinedTermSectionReference)
                                defRef = ((DefinedTerm)valtebexObj).SectionReference != null;
                            // For an unanalyzed file, only defined-term section references that
                            // have a SectionReference, carry a document nickname matching the file
                            // name, and have a text not yet listed are added, whatever the index
                            // type.
                            if (defRef &&
                                StringUtil.IsSame(docNickName, crossRefFile.DocumentName) &&
                                fillList.FindByText(valtebexObj) == -1)
                            {
                                fillList.Add(valtebexObj);
                            }
                        }
                    }
                }
            }
            else if (!StringUtil.IsSame(docString, "Main File"))
            {
                Debug.Assert(DocumentRoot.Document.ReferencedFiles != null);
                // Leading whitespace is removed before the name is looked up among the referenced
                // files.
                docString = docString.TrimStart(Array.Empty<char>());
                CrossReferencedFile crossRefDoc = new CrossReferencedFile(docString);
                int indexFound = DocumentRoot.Document.ReferencedFiles.FindByText(crossRefDoc);
                CrossReferencedFile crossReferencedFile = (CrossReferencedFile)DocumentRoot.Document.ReferencedFiles.ElementAt(indexFound);
                if (crossReferencedFile != null)
                {

                    if (crossReferencedFile.IsAnalyzed())
                    {
                        DefinitionList fromList = new DefinitionList();
                        if (indexType == IndexType.Definitions)
                        {
                            fromList.CopyFrom(crossReferencedFile.AlienDefinitionList);
                        }
                        else if (indexType == IndexType.SecRefs)
                        {
                            SourceElementList secList = new SourceElementList();
                            secList.CopyFrom(crossReferencedFile.AlienSectionList);
                            // For section lists, each entry other than the TOC title contributes
                            // the head of its references after they are sorted by word count.
                            foreach (SourceElement element in secList)
                            {
                                if (element.Location.Type != LocationType.TitleInTOC)
                                {
                                    CrossReferenceList elementRefs = element.References;
                                    elementRefs.SortByWordCount();
                                    fromList.Add((Element)elementRefs.Head);
                                }
                            }
                        }
                        fillList.AddRange(fromList);
                    }
                    else
                    {
                        string elementText = string.Empty;
                        string dtDocName = string.Empty;
                        foreach (CrossReference valtebexObj in DocumentRoot.Document.ExternalReferences)
                        {
                            valtebexObj.GetElementText(out elementText);
                            valtebexObj.GetDocNickname(ref dtDocName);
                            bool instanceCondition = false;
                            // The test for an external reference depends on the index type: for
                            // Definitions, a defined-term section reference with a
                            // SectionReference; for SecRefs, a SectionReferenced location with a
                            // bookmark.
                            if (indexType == IndexType.Definitions)
                            {
                                if (valtebexObj.Location.Type == LocationType.DefinedTermSectionReference)
                                    instanceCondition = ((DefinedTerm)valtebexObj).SectionReference != null;
                            }
                            else if (indexType == IndexType.SecRefs)
                            {
                                instanceCondition = valtebexObj.Location.Type == LocationType.SectionReferenced && valtebexObj.Bookmark.Length > 0;
                            }
                            if (instanceCondition && StringUtil.IsSame(dtDocName, docString))
                            {
                                int indexToInsert = fillList.FindByText(valtebexObj);

                                // A new text is appended. When the text is already listed, an
                                // earlier-located reference is inserted at the listed one's index,
                                // ahead of it, so both stay in the list; a later-located one is
                                // dropped.
                                if (indexToInsert == -1)
                                {
                                    fillList.Add(valtebexObj);
                                    continue;
                                }
                                else
                                {
                                    Debug.Assert(fillList.ElementAt(indexToInsert) != null);
                                    if (valtebexObj.Location < fillList.ElementAt(indexToInsert).Location)
                                    {
                                        fillList.Insert(indexToInsert, valtebexObj);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The final alphabetical sort orders the merged law, file and external entries
            // together.
            fillList.SortAlphabetically();

            return true;
        }

        private bool GetLawsReferences(IndexType indexType, string docString, ElementList fillList)
        {
            // Adds law-based defined-term section references to fillList. The law texts come from
            // GetReffedLaws with no asterisk, no report columns and one entry per text. A
            // docString that is neither All nor one of those texts returns false at once. For All,
            // every law's matching references are added, but false still comes back so
            // GetExternalElements goes on to the files. For a single law, its matching references
            // are added and true comes back.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            string[] refferedLawsString = new string[0];
            List<Element> refferedLaws = new List<Element>();
            GetReffedLaws(ref refferedLawsString, ref refferedLaws, false, false, false);
            if (docString != "All" && !refferedLawsString.Contains(docString))
            {
                return false;
            }
            else if (StringUtil.IsSame(docString, "All"))
            {
                foreach (Element item in refferedLaws)
                {
                    string elementText = string.Empty;
                    string docNickName = string.Empty;
                    if (item != null)
                        item.GetElementText(out elementText);
                    for (int i = 0; i < DocumentRoot.Document.LawReferences.Count; i++)
                    {
                        CrossReference valtebexObj = (CrossReference) DocumentRoot.Document.LawReferences.ElementAt(i);
                        valtebexObj.GetLawNickname(ref docNickName);
                        bool defRef = false;
                        if (valtebexObj.Location.Type == LocationType.DefinedTermSectionReference)
                            defRef = (valtebexObj as DefinedTerm).SectionReference != null;
                        // A reference matches when it is a defined-term section reference with a
                        // SectionReference, its law nickname equals the law text exactly, and no
                        // listed element has its text yet.
                        if (defRef && elementText == docNickName && fillList.FindByText(valtebexObj) == -1)
                        {
                            fillList.Add(valtebexObj);
                        }
                    }
                }
                return false;
            }
            for (int i = 0; i < DocumentRoot.Document.LawReferences.Count; i++)
            {
                string docNickName = string.Empty;
                CrossReference valtebexObj = (CrossReference) DocumentRoot.Document.LawReferences.ElementAt(i);
                valtebexObj.GetLawNickname(ref docNickName);
                bool defRef = false;
                if (valtebexObj.Location.Type == LocationType.DefinedTermSectionReference)
                    defRef = (valtebexObj as DefinedTerm).SectionReference != null;
                if (defRef && docString == docNickName && fillList.FindByText(valtebexObj) == -1)
                {
                    fillList.Add(valtebexObj);
                }
            }
            return true;
        }

        //e Formats the element location and section, indicating the instrument in the doc and indentation level
        public int FormatSectionIndented(StorageSourceElement storageSelElement, out StringBuilder rowText, bool isIgnore, int indentSpaces)
        {
            // Builds rowText as (levels down minus 1) times indentSpaces spaces, followed by the
            // element's text or, for an instrument with one, its cover-page title. Returns 0 to
            // keep the row or -1 to drop it. With isIgnore, rows deeper than m_maxTOCLevelsNumber
            // are dropped unless m_showAllTOCLevels is set, and placeholder texts are dropped too;
            // without isIgnore both are kept. Levels down 2 with 10 spaces and the text Article 1
            // gives ten spaces, then Article 1.
            int wantMoreColumns = 0;
            string tempTextStr = string.Empty;
            int levelsDown = storageSelElement.GetLevelsDown();
            rowText = new StringBuilder(string.Empty);

            // The depth cutoff returns before any text is built, so a deep row that is dropped has
            // an empty rowText.
            if (!m_showAllTOCLevels && levelsDown > m_maxTOCLevelsNumber)
            {
                if (isIgnore)
                    return -1;
            }

            levelsDown--;
            storageSelElement.GetElementText(out tempTextStr);
            if (storageSelElement is Instrument && !string.IsNullOrEmpty(((Instrument)storageSelElement).CoverPageTitleText))
            {
                tempTextStr = ((Instrument)storageSelElement).CoverPageTitleText;
            }

            // The placeholder texts are No Information Available, empty text, [Not numbered], and
            // Introduction for anything but a sub-instrument.
            if (StringUtil.IsSame(tempTextStr, "No Information Available") ||
                (storageSelElement.SourceElementType != SourceElementType.SubInstrument &&
                 StringUtil.IsSame(tempTextStr, "Introduction")) ||
                tempTextStr.Length < 1 || StringUtil.IsSame(tempTextStr, "[Not numbered]"))
            {
                if (isIgnore)
                {
                    // A dropped schedule provision still gets its indented text in rowText, which
                    // GetTOC relies on when it keeps auto-numbered schedule provisions.
                    if (storageSelElement.Provision != null &&
                        storageSelElement.Provision.SubInstrumentType == SubInstrumentType.Schedule)
                    {
                        string levelIndented = new string(' ', levelsDown * indentSpaces);
                        levelIndented += tempTextStr.TrimStart(Array.Empty<char>());
                        rowText = new StringBuilder(levelIndented);
                    }
                    return -1;
                }
            }

            // An element at levels down 0 is at -1 after the decrement, so it gets no text at all
            // but is still kept, with an empty row.
            if (levelsDown >= 0)
            {
                string levelsDownIndented = new String(' ', levelsDown * indentSpaces);
                levelsDownIndented += tempTextStr.TrimStart(Array.Empty<char>());
                rowText = new StringBuilder(levelsDownIndented);
            }

            return wantMoreColumns;
        }


        public bool GetReferencedSecondarySources(ref string[] refStringElements, ref List<Element> refObjElements, bool isReport, bool isAllInstances)
        {
            // Lists referenced agreements from every instrument the way GetReffedLaws lists laws,
            // without asterisks or a bookmark test: the first of each text unless isAllInstances
            // is set, alphabetical order, and section and page columns in reports, with
            // refObjElements in the same order.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            bool HyperLinkedRepots = isReport && IsOptionsGeneralReportHyperlink();

            refStringElements = new string[0];
            refObjElements = new List<Element>();

            List<String> textArray = new List<String>();

            ElementList identicalSecondarySources = new ElementList();
            MainElementList refAgreementsTags = null;
            for (Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
            {
                refAgreementsTags = new MainElementList();
                instrument.AddToList(refAgreementsTags, SourceElementType.Paragraph, LocationType.ReferencedAgreement);
                List<Element> list = new List<Element>();
                list.AddRange(refAgreementsTags);
                foreach (MainElement refAgreement in list)
                {
                    if (identicalSecondarySources.FindByText(refAgreement) == -1 | isAllInstances)
                        identicalSecondarySources.Add(refAgreement);
                }
            }

            identicalSecondarySources.SortAlphabeticallyByLocation();

            foreach (Element refAgreement in identicalSecondarySources)
            {
                StringBuilder tempText = new StringBuilder();
                tempText.Append(FormatElementText(refAgreement));

                if (HyperLinkedRepots)
                    tempText.Append(GetBookmarkForHyperlink(refAgreement));

                if (isReport)
                {
                    tempText.Append("\t");

                    tempText.Append(FormatElementSection(refAgreement));
                    if (s_pageNumbersEnabled)
                    {
                        tempText.Append("\t");

                        string pageNumber = string.Empty;
                        AddPageNumber(refAgreement, ref pageNumber);
                        tempText.Append(pageNumber);
                    }
                }

                textArray.Add(tempText.ToString());
                refObjElements.Add(refAgreement);
            }

            refStringElements = textArray.ToArray();
            if (refStringElements.Length < 1)
                return false;
            return true;
        }

        //e Generates the Hypertext bookmark for the given element.
        public string GetBookmarkForHyperlink(Element element)
        {
            if (element == null)
                return string.Empty;

            if (element.Bookmark.Length > 0)
            {
            }

            return string.Empty;
        }

        public bool BuildADefinitionSection(ref MainElementList definitionArray)
        {
            new MainElementList();
            // Each instrument builds its definition section, and tempDefArray.CopyFrom receives
            // that instrument's list. Distinct then removes entries that are equal under the
            // element type's default equality before the result goes into definitionArray. The
            // document is not checked here, and true always comes back.
            MainElementList tempDefArray = new MainElementList();
            for (Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
            {
                instrument.BuildADefinitionSection();
                tempDefArray.CopyFrom(instrument.DefinitionSectionList);
            }

            definitionArray.CopyFrom(tempDefArray.Distinct().ToList());

            tempDefArray.Clear();
            return true;
        }

        /// 	If the FALSE fails. Function receives a pointer to an string array and an
        ///     MainError object array. It loads the arrays with all data found in the "Definitions"
        ///     style.
        public bool GetCCBDefinitions(
             ref List<string> defStrArray,
             ref List<Element> defObjArray,
             ref List<string> defInstrumTitleStrArray,
             ref List<string> defInstrumBMStrArray,
             string docString,
             bool isReport)
        {
            // Fills four parallel lists, each cleared first: row text, element, containing
            // instrument title and containing instrument bookmark. External entries for docString
            // are gathered first through GetExternalElements. Main File and All also add each
            // instrument's definitions, tagged with that instrument's title and bookmark. The
            // entries are sorted alphabetically, only one of each duplicate group is listed, and
            // law or unanalyzed-document entries get a leading asterisk. False comes back with no
            // document, with NoDtlFixup set, or with no rows.
            Debug.Assert(DocumentRoot.Document != null);

            if (DocumentRoot.Document == null || DocumentRoot.Document.NoDtlFixup)
                return false;

            bool HyperLinkedRepots;
            if (isReport)
                HyperLinkedRepots = IsOptionsGeneralReportHyperlink();
            else
                HyperLinkedRepots = false;
            
            Element tempDef = null;
            defStrArray.Clear();
            defInstrumTitleStrArray.Clear();
            defInstrumBMStrArray.Clear();
            defObjArray.Clear();

            List<String> identicalDefinitions = new List<String>();
            ElementList auxiliaryLocalDefList = new ElementList();

            GetExternalElements(IndexType.Definitions, docString, auxiliaryLocalDefList);

            // Local definitions are gathered only for "Main File" or "All"; for any other
            // docString only the external entries gathered above are listed.
            if (docString == "Main File" || docString == "All")
            {
                for (Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
                {
                    string tocText;
                    instrument.Format(out tocText);
                    string bookmark = instrument.Bookmark;

                    MainElementList containedDefinedTerms = new MainElementList();
                    instrument.AddToList(containedDefinedTerms, SourceElementType.Paragraph, LocationType.Definition);

                    ElementList finalList = new ElementList();
                    finalList.CopyFrom(containedDefinedTerms);

                    if (!containedDefinedTerms.IsEmpty)
                    {
                        int index = 0;
                        if (!finalList.IsEmpty)
                        {
                            int iterator = 0;
                            while (iterator != -1)
                            {
                                tempDef = finalList.MoveToNext(ref iterator);
                                // Each definition is tagged with the title and bookmark of its
                                // instrument, which later fill the title and bookmark lists.
                                tempDef.ContainingInstrumentTitle = tocText;
                                tempDef.ContainingInstrumBookmark = bookmark;
                                finalList[index] = tempDef;
                                index = iterator;
                            }

                            // Again, I'm doing this to avoid nullifying 
                            //  private members of ElementList (i.e., sortDirection)
                            auxiliaryLocalDefList.CopyFrom(finalList);
                        }

                        // When defined terms outside the definition section are not identified,
                        // the defined-term texts of every provision in every sub-instrument go
                        // into tempDefinedTerms. This runs only for instruments that have
                        // definitions.
                        if (!VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection)
                        {
                            SubInstrument subInst = (SubInstrument)instrument.GetChild(0);
                            while (subInst != null)
                            {
                                foreach (Provision prov in subInst.ProvisionList)
                                {
                                    foreach (string term in prov.DefinedTermsText)
                                    {
                                        tempDefinedTerms.Add(term);
                                    }
                                }
                                subInst = (SubInstrument)subInst.Next;
                            }
                        }
                    }
                }
            }
            {
                // The merged external and local entries are sorted together before the rows are
                // built.
                auxiliaryLocalDefList.SortAlphabetically();
                int i = 0;
                foreach (Element element in auxiliaryLocalDefList)
                {
                    SourceElement sourceElement = element as SourceElement;

                    if (sourceElement != null)
                    {
                        SourceElementList thisElementDuplicateList = sourceElement.DuplicatesList;
                        // An element with duplicates is listed only if it is first in its own
                        // duplicates list, so each group of duplicates yields one row.
                        if (!thisElementDuplicateList.IsEmpty)
                        {
                            if (thisElementDuplicateList.IndexOf(sourceElement) != 0)
                            {
                                i++;
                                continue;
                            }
                        }
                    }

                    StringBuilder tempText = new StringBuilder(string.Empty);

                    if (IsLawRefOrUnanalyzedDocument(element))
                    {
                        // A law reference or a definition from an unanalyzed document is shown
                        // with a leading asterisk, as in *Borrower.
                        tempText.Append("*");
                    }

                    tempText.Append(FormatElementText(element));
                    defStrArray.Add(tempText.ToString());
                    defObjArray.Add(element);
                    defInstrumTitleStrArray.Add(element.ContainingInstrumentTitle);
                    defInstrumBMStrArray.Add(element.ContainingInstrumBookmark);
                    i++;
                }
            }



            if (defStrArray.Count == 0)
                return false;
            return true;
        }


        /// <summary>
        /// Text-only list of every built term, with no type or category columns and every category
        /// included. The success flag is discarded.
        /// </summary>
        public void GetBuiltTerms(ref string[] builtTermStrArray, ref List<BuiltTerm> builtTermList)
        {
            GetBuiltTerms(ref builtTermStrArray, ref builtTermList, false, false, BuiltTermCategory.ALL);
        }

        /// 	If the FALSE fails. Function receives a pointer to an string array and an
        ///     MainError object array. It loads the arrays with all data found in the "Definitions"
        ///     style.
        public void GetIncludeTemplateTerms(ref string[] IncludeTemplateStrArray, ref List<MainElement> IncludeTemplateList)
        {
            // Forwards to the private overload with both flags false.
            GetIncludeTemplateTerms(ref IncludeTemplateStrArray, ref IncludeTemplateList, false, false);
        }

        /// 	If the FALSE fails. Function receives a pointer to an string array and an
        ///     MainError object array. It loads the arrays with all data found in the "Definitions"
        ///     style.
        public bool GetSignatureBlockTerms(ref List<KeyValuePair<ElementList, ElementList>> signaturePartyList)
        {
            // Pairs each signature block list of each instrument with its parties list, appending
            // the pairs to signaturePartyList without clearing it. The first element of each block
            // is tagged with the instrument's title and bookmark. True comes back whenever a
            // document is loaded, even if no pair was added.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            List<String> defStrArray = new List<String>();
            List<ElementList> signatureList = new List<ElementList>();

            Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0);
            while (instrument != null)
            {
                string tocText;
                instrument.Format(out tocText);
                string bookmark = instrument.Bookmark;

                foreach (ElementList sbList in instrument.SignatureBlockList)
                {
                    sbList.FirstOrDefault().ContainingInstrumentTitle = tocText;
                    sbList.FirstOrDefault().ContainingInstrumBookmark = bookmark;
                    signaturePartyList.Add(new KeyValuePair<ElementList, ElementList>(sbList, sbList.PartiesListForSignature));
                }

                instrument = (Instrument)instrument.Next;
            }

            return true;

        }

        /// 	If the FALSE fails. Function receives a pointer to an string array and an
        ///     MainError object array. It loads the arrays with all data found in the "Definitions"
        ///     style.
        /// returns FALSE on error.
        private bool GetIncludeTemplateTerms(ref string[] IncludeTemplateStrArray, ref List<MainElement> IncludeTemplateList, bool p1, bool p2)
        {
            // Collects include-template elements into IncludeTemplateList, which is replaced at
            // the start. First come those listed on the instrument's title provision, each added
            // once; then every IncludeTemplateReferenced element that AddToList finds is added
            // without a repeat check. All are tagged with the instrument's title and bookmark.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            IncludeTemplateStrArray = new string[0];
            IncludeTemplateList = new List<MainElement>();

            List<String> defStrArray = new List<String>();
            ElementList auxiliaryLocalDefList = new ElementList();

            Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0);
            while (instrument != null)
            {
                string tocText;
                instrument.Format(out tocText);
                string bookmark = instrument.Bookmark;

                if (instrument.Title != null && instrument.Title.Provision != null && instrument.Title.Provision.ceIncludeTemplate.Count > 0)
                {
                    foreach (MainElement elemInclude in instrument.Title.Provision.ceIncludeTemplate)
                    {
                        if (!IncludeTemplateList.Contains(elemInclude))
                        {
                            elemInclude.ContainingInstrumentTitle = tocText;
                            elemInclude.ContainingInstrumBookmark = bookmark;
                            IncludeTemplateList.Add(elemInclude);
                        }
                    }
                }

                MainElementList containedincludeTemplate = new MainElementList();
                instrument.AddToList(containedincludeTemplate, SourceElementType.Paragraph, LocationType.IncludeTemplateReferenced);

                foreach (MainElement includeTemp in containedincludeTemplate)
                {
                    includeTemp.ContainingInstrumentTitle = tocText;
                    includeTemp.ContainingInstrumBookmark = bookmark;
                    IncludeTemplateList.Add(includeTemp);
                }

                instrument = (Instrument)instrument.Next;
            }

            return true;

        }

        /// 	If the FALSE fails. Function receives a pointer to an string array and an
        ///     MainError object array. It loads the arrays with all data found in the "Definitions"
        ///     style.
        public string FormatStorselSection(StorageSourceElement storageSelElement)
        {
            // Returns the element's text, or an empty string for null.
            string tocText = string.Empty;
            if (storageSelElement == null)
                return tocText;
            // Cannot fail
            storageSelElement.GetElementText(out tocText);
            return tocText;
        }

        /// Receives a reference to an string array, used to return the results. The result will be the names of every
        ///     file crossreferenced. Returns False on failure.
        public bool GetCrossReferenceFiles(out Dictionary<string, Element> crossReferences, bool isLinkScreen, IndexType indexType, bool isAsterik, bool isReport)
        {
            // Chooses between the link-screen listing of every referenced file and the index
            // listing filtered by indexType. Returns true when at least one entry was produced.
            crossReferences = new Dictionary<string, Element>();
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            if (isLinkScreen)
            {
                GetCrossRefForLinkScreen(out crossReferences);
            }
            else
            {
                GetCrossReference(out crossReferences, indexType, isAsterik, isReport);
            }

            return crossReferences.Count > 0;
        }

        private void GetCrossRefForLinkScreen(out Dictionary<string, Element> crossReferences)
        {
            // Keys each referenced file by a tab-separated string of its to-analyze text,
            // shortened file name and document name, mapping the key to the file itself. The files
            // are sorted alphabetically first. Dictionary.Add throws if two files produce the same
            // key.
            StringBuilder textToAnalyze = new StringBuilder(string.Empty);
            StringBuilder fullClassNameWithName = new StringBuilder(string.Empty);
            string docNickName = string.Empty;
            ElementList crossRefDocuments = DocumentRoot.Document.ReferencedFiles;

            crossRefDocuments.SortAlphabeticallyByLocation();
            crossReferences = new Dictionary<string, Element>();

            foreach (CrossReferencedFile crossRefDocument in crossRefDocuments)
            {
                textToAnalyze.Clear();
                fullClassNameWithName.Clear();
                docNickName = crossRefDocument.DocumentName;
                textToAnalyze.Append(crossRefDocument.GetToAnalyzeText());
                textToAnalyze.Append("\t" + crossRefDocument.GetShortenedFileName() + "\t");

                fullClassNameWithName.Append(docNickName);

                textToAnalyze.Append(fullClassNameWithName);

                crossReferences.Add(textToAnalyze.ToString(), crossRefDocument);
            }
        }

        public bool GetCrossReference(out Dictionary<string, Element> crossReferences, IndexType indexType, bool isAsterik, bool isReport)
        {
            // Builds document-name entries for cross-referenced files. An analyzed file that
            // passes the option test below is skipped if it has no definitions for Definitions or
            // at most one section for SecRefs; otherwise its name maps to its first TOC-title
            // section. Every other file goes through GetCrossRefNotLinkScreen, which looks for a
            // matching reference in the document.
            bool HyperLinkedRepots = isReport && IsOptionsGeneralReportHyperlink();

            StringBuilder textToAnalyze = new StringBuilder(string.Empty);
            StringBuilder fullClassNameWithName = new StringBuilder(string.Empty);
            string docNickName = string.Empty;
            ElementList crossRefDocuments = DocumentRoot.Document.ReferencedFiles;

            SourceElementList secList = null;
            DefinitionList defList = null;
            StringBuilder ccbCrossRef = null;

            crossReferences = new Dictionary<string, Element>();
            crossRefDocuments.SortAlphabeticallyByLocation();

            foreach (CrossReferencedFile crossRefDocument in crossRefDocuments)
            { // Only crossRefDocuments in CCB.XRT files
                docNickName = crossRefDocument.DocumentName;
                if (crossRefDocument.IsAnalyzed())
                { // Add to the list only CCB.XRT's references
                    // The test reduces to: hyperlink info off, or cross-document analysis on. With
                    // hyperlink info on and analysis off, analyzed files fall through to
                    // GetCrossRefNotLinkScreen.
                    if (m_isHyperLinksInfo==false ||(m_isHyperLinksInfo == true && m_analyzeCrossDoc ==true))
                    { 
                        secList = crossRefDocument.AlienSectionList;
                        defList = crossRefDocument.AlienDefinitionList;
                        // && binds tighter than ||, so the skip applies to SecRefs with at most
                        // one section or to Definitions with no definitions. Other index types are
                        // never skipped here.
                        if (indexType == IndexType.SecRefs && secList.Count <= 1 ||
                            indexType == IndexType.Definitions && defList.IsEmpty)
                            continue;

                        ccbCrossRef = new StringBuilder(docNickName);
                        foreach (SourceElement srcElement in secList)
                        {
                            if (srcElement.Location.Type == LocationType.TitleInTOC)
                            {
                                if (HyperLinkedRepots)
                                    ccbCrossRef.Append(GetBookmarkForHyperlink(srcElement));

                                crossReferences.Add(ccbCrossRef.ToString(), srcElement);
                                // Only the first TOC-title section is used. An analyzed file
                                // without one adds no entry, and the continue below still keeps it
                                // out of the fallback.
                                break;
                            }
                        }
                        continue;
                    }
                }
                
                // Add to the list only CCB.XRT's references
                GetCrossRefNotLinkScreen(ref crossReferences, isAsterik, indexType, HyperLinkedRepots, ref docNickName, false);
                
            }

            return crossReferences.Count > 0;
        }


        public bool GetAttachTemplateReference(out Dictionary<string, Element> AttachTemplateReferences, IndexType indexType, bool isAsterik, bool isReport)
        {
            // Same listing as GetCrossReference, limited to files flagged IsAttachTemplate; all
            // other files are ignored.
            bool HyperLinkedRepots = isReport && IsOptionsGeneralReportHyperlink();

            StringBuilder textToAnalyze = new StringBuilder(string.Empty);
            StringBuilder fullClassNameWithName = new StringBuilder(string.Empty);
            string docNickName = string.Empty;
            ElementList crossRefDocuments = DocumentRoot.Document.ReferencedFiles;

            SourceElementList secList = null;
            DefinitionList defList = null;
            StringBuilder ccbCrossRef = null;

            AttachTemplateReferences = new Dictionary<string, Element>();
            crossRefDocuments.SortAlphabeticallyByLocation();

            foreach (CrossReferencedFile crossRefDocument in crossRefDocuments)
            { // Only crossRefDocuments in CCB.XRT files
                if (((Element)crossRefDocument).IsAttachTemplate)
                {
                    docNickName = crossRefDocument.DocumentName;
                    if (crossRefDocument.IsAnalyzed())
                    { // Add to the list only CCB.XRT's references
                        if (m_isHyperLinksInfo == false || (m_isHyperLinksInfo == true && m_analyzeCrossDoc == true))
                        {
                            secList = crossRefDocument.AlienSectionList;
                            defList = crossRefDocument.AlienDefinitionList;
                            if (indexType == IndexType.SecRefs && secList.Count <= 1 ||
                                indexType == IndexType.Definitions && defList.IsEmpty)
                                continue;

                            ccbCrossRef = new StringBuilder(docNickName);
                            foreach (SourceElement srcElement in secList)
                            {
                                if (srcElement.Location.Type == LocationType.TitleInTOC)
                                {
                                    if (HyperLinkedRepots)
                                        ccbCrossRef.Append(GetBookmarkForHyperlink(srcElement));

                                    AttachTemplateReferences.Add(ccbCrossRef.ToString(), srcElement);
                                    break;
                                }
                            }
                            continue;
                        }
                    }

                    GetCrossRefNotLinkScreen(ref AttachTemplateReferences, isAsterik, indexType, HyperLinkedRepots, ref docNickName, true);
                }
            }

            return AttachTemplateReferences.Count > 0;
        }

        public void GetCrossRefNotLinkScreen(ref Dictionary<string, Element> crossReferences, bool isAsterik, IndexType indexType, bool isHyperLinkReport, ref string docName, bool IsAttachTemplate)
        {
            // hasDefTerm and hasSecRef start true except for the one matching indexType, so only
            // the requested kind needs a matching reference. With Definitions, for instance,
            // hasSecRef is true from the start and hasDefTerm must be earned. An entry is added
            // only when a cross-document reference naming docName was also found.
            Element selectedDocRef = null;
            bool hasDefTerm = indexType != IndexType.Definitions ? true : false;
            bool hasSecRef = indexType != IndexType.SecRefs ? true : false;

            foreach (CrossReference crossReference in DocumentRoot.Document.ExternalReferences)
            { // Only crossRefDocuments
                CheckCrossReferenceForDocument(indexType, docName, ref selectedDocRef, ref hasDefTerm, ref hasSecRef, crossReference);
            }

            if (selectedDocRef != null && hasDefTerm && hasSecRef)
            {
                if (isAsterik)
                {
                    // docName is passed by ref, so the asterisk also appears in the caller's
                    // variable.
                    docName = docName.Insert(0, "*");
                }
                StringBuilder textToAnalyze = new StringBuilder(docName);
                if (isHyperLinkReport)
                    textToAnalyze.Append(GetBookmarkForHyperlink(selectedDocRef));

                // Dictionary.Add throws if the key is already present.
                crossReferences.Add(textToAnalyze.ToString(), (Element)selectedDocRef);
            }
        }

        public bool GetCCBErrorFlags(
             out Dictionary<Flag, string> flags,
             out Dictionary<Flag, string> dateflags)
        {
            // Splits the document's error flags, sorted by location, into date flags
            // (IncompleteDate or InvalidDate) and all others, each mapped to its description. A
            // flag with no first instance gets an empty description. Both dictionaries are new on
            // every call. False means no flag was found or no document is loaded.
            flags = new Dictionary<Flag, string>();
            dateflags = new Dictionary<Flag, string>();

            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            // Sets the initial number
            m_countFlag = 1;

            FlagList errorFlagsArray = new FlagList();
            DocumentRoot.Document.GetFlagListbyErrorType(ref errorFlagsArray, FlagOptionType.Error);

            errorFlagsArray.SortByLocation();

            foreach (Element element in errorFlagsArray)
            {
                Flag currentFlagObj = (Flag)element;

                string tempStr = string.Empty;
                GetFlagDescription(currentFlagObj, out tempStr);

                if (currentFlagObj.ErrorType == ErrorType.IncompleteDate || currentFlagObj.ErrorType == ErrorType.InvalidDate)
                    dateflags.Add(currentFlagObj, tempStr);
                else
                    flags.Add(currentFlagObj, tempStr);

            }

            if (flags.Count == 0 && dateflags.Count == 0)
                return false;

            return true;
        }

        public bool GetFlagDescription(Flag flag, out string description)
        {
            // The description is formatted from the flag's first instance. Without one, false
            // comes back with an empty description.
            description = string.Empty;
            Element flagInstance = flag.FirstInstance;

            if (flagInstance == null)
                return false;

            flag.FormatFlagDescription(flagInstance, out description);
            return true;
        }

        /// <summary>
        /// Clears both lists, then adds one row per error instance that belongs to a provision: the
        /// page, a tab, and the text from Provision.Format. Instances without a provision are
        /// skipped and not counted. Page 4 with 2.3 gives 4, a tab, 2.3; with page numbers off the
        /// row starts with the tab. Always returns true.
        /// </summary>
        public bool GetFlagInstances(Flag flag, ref StringList refStringElements, ref ElementList refObjElements, ref int totalInstances)
        {
            StringBuilder text;
            int count = 0;

            refStringElements.Clear();
            refObjElements.Clear();

            foreach (Element errorInstance in flag.ErrorList)
            {
                if (errorInstance.Provision == null)
                    continue;

                count++;
                text = new StringBuilder();

                string pageNumber = string.Empty;
                AddPageNumber(errorInstance, ref pageNumber);
                text.Append(pageNumber);

                text.Append('\t');
                text.Append(FormatErrorSection(errorInstance));

                refStringElements.Add(text.ToString());
                refObjElements.Add(errorInstance);
                m_countFlag++;
            }

            totalInstances = count;

            return true;
        }

        public bool GetMasterFlags(ref List<string> stringList, ref List<object> objectList, bool isReport, out int totalCount)
        {
            // Lists one entry per phrase flag. The master phrase that is the source of the flag's
            // first error reference goes into objectList and is counted into totalCount. Outside
            // reports each row is PHRASE: followed by the phrase text. In reports the rows hold
            // the phrase's nonconforming links, much as in GetExpressions but with trailing
            // padding, and a phrase without such links adds no row although it is counted. Both
            // lists are cleared first.
            stringList.Clear();
            objectList.Clear();

            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
            {
                totalCount = 0;
                return false;
            }

            bool HyperLinkedRepots;
            if (isReport)
                HyperLinkedRepots = IsOptionsGeneralReportHyperlink();
            else
                HyperLinkedRepots = false;

            FlagList masterFlags = DocumentRoot.Document.PhraseFlagList;
            MasterPhrase masterPhrase = new MasterPhrase();
            // This builder is cleared for each flag, so each row holds only that flag's phrase.
            StringBuilder text = new StringBuilder();

            int count = 0;

            int cfindex = 0;
            // The loop stops at the end of the list or when MoveToNext sets cfindex to -1. Null
            // entries are skipped after the index has already moved on.
            while (cfindex < masterFlags.Count && cfindex != -1)
            {
                Flag currentFlagObj = (Flag) masterFlags.MoveToNext(ref cfindex);
                CrossReference tempCrossRef = null;

                if (currentFlagObj == null)
                    continue;

                // The first error entry is cast to CrossReference and its Source to MasterPhrase,
                // so each phrase flag's first error is expected to be a reference from a master
                // phrase.
                tempCrossRef = (CrossReference)currentFlagObj.ErrorList.Head;

                masterPhrase = (MasterPhrase)tempCrossRef.Source;
                objectList.Add(masterPhrase);
                count++;
                Debug.Assert(masterPhrase != null);
                string tempElementText;
                masterPhrase.GetElementText(out tempElementText);
                text.Clear();
                text.Append(tempElementText);

                if (isReport)
                {
                    string[] links = new string[0];
                    List<Element> objLinks = new List<Element>();
                    GetLinks(masterPhrase, ref links, ref objLinks, IndexType.NonconformingPhrases, isReport);
                    if (links.Count() > 0)
                    {
                        // For a phrase with links A and B, the rows are text, a tab, A, a tab and
                        // a space; then two spaces, a tab, B, a tab and two spaces.
                        text.Append("\t").Append(links.ElementAt(0)).Append("\t").Append(" ");
                        stringList.Add(text.ToString());
                        for (int i = 1; i < links.Count(); i++)
                        {
                            text = new StringBuilder();
                            text.Append("  ").Append("\t");
                            text.Append(links.ElementAt(i)).Append("\t").Append("  ");
                            stringList.Add(text.ToString());
                        }
                    }
                }
                else
                    stringList.Add("PHRASE: " + text);

            }

            totalCount = count;

            if (stringList.Count < 1)
                return false;
            return true;
        }

        // This function checks to see if the link from the document link view has a link to a section
        private void CheckCrossReferenceForDocument(
            IndexType indexType,
            string docName,
            ref Element selectedDocRef,
            ref bool hasDefTerm,
            ref bool hasSecRef,
            CrossReference crossReference)
        {
            // Checks one external reference against docName. For Definitions it can set
            // hasDefTerm, when the reference is a defined term with a SectionReference at a
            // DefinedTermSectionReference location and a matching document nickname. For SecRefs
            // it can set hasSecRef, when the reference is a SectionReferenced location with a
            // matching nickname. These flags only ever turn true. Separately, a cross-document
            // reference with a bookmark whose own text matches docName becomes selectedDocRef if
            // none is set yet or if it lies earlier.
            bool isDocumentAssociatedWithFile = false;
            string crossRefDocName = string.Empty;
            crossReference.GetDocNickname(ref crossRefDocName);
            if (indexType == IndexType.Definitions)
            {
                DefinedTerm def = crossReference as DefinedTerm;
                if (def != null)
                {
                    isDocumentAssociatedWithFile = StringUtil.IsSame(crossRefDocName, docName) && ((DefinedTerm)crossReference).SectionReference != null && crossReference.Location.Type == LocationType.DefinedTermSectionReference;
                }
            }
            else if (indexType == IndexType.SecRefs)
            {
                isDocumentAssociatedWithFile = StringUtil.IsSame(crossRefDocName, docName) && crossReference.Location.Type == LocationType.SectionReferenced;
            }
            hasSecRef = hasSecRef || (indexType == IndexType.SecRefs && isDocumentAssociatedWithFile);
            hasDefTerm = hasDefTerm || (indexType == IndexType.Definitions && isDocumentAssociatedWithFile);
            bool isCrossDocument = crossReference.IsCrossDocument && crossReference.Bookmark != string.Empty;

            crossRefDocName = string.Empty;
            crossReference.GetElementText(out crossRefDocName);
            if (isCrossDocument && StringUtil.IsSame(crossRefDocName, docName))
            {
                if (selectedDocRef == null)
                {
                    selectedDocRef = (Element)crossReference;
                }
                else if (crossReference.Location < selectedDocRef.Location)
                {
                    selectedDocRef = (Element)crossReference;
                }
            }
        }

        //e Formats the element location and section, indicating the instrument in the doc and indentation level
        private string FormatErrorSection(Element element)
        {
            // Returns Provision.Format(false, true) for the element's provision. GetFlagInstances
            // calls it only for instances that have a provision.
            return element.Provision.Format(false, true);

        }


        private void InitConfigurableVars()
        {

            // Reads each setting by section and key, falling back to the same defaults the fields
            // are declared with. MaxTOCLevelsNumber falls back to 5.
            m_maxTOCLevelsNumber = AnalyzerParameter.GetValue("GUI Settings:MaxTOCLevelsNumber", 5);
            m_expandedPhraseBefore = AnalyzerParameter.GetValue("Element Expansion:Expanded Phrase Before", 1);
            m_expandedPhraseAfter = AnalyzerParameter.GetValue("Element Expansion:Expanded Phrase After", 1);
            m_expandedOpenIssueBefore = AnalyzerParameter.GetValue("Element Expansion:Expanded OpenIssue Before", 3);
            m_expandedOpenIssueAfter = AnalyzerParameter.GetValue("Element Expansion:Expanded OpenIssue After", 3);

            m_hyperlinkedReports = AnalyzerParameter.GetValue("General:HyperlinkedReports", false);
            m_isShowPseudoHeading = AnalyzerParameter.GetValue("Data Access:ShowPseudoHeadings", false);
            m_britishStyleTitle = AnalyzerParameter.GetValue("Data Access:BritishStyleTitle", 7);
            m_headingTextLength = AnalyzerParameter.GetValue("Document Analysis:Heading Snippet Length", 25);
            m_riskTitleLength = AnalyzerParameter.GetValue("Document Analysis:Risk Title Length", 50);
            m_isHyperLinksInfo = AnalyzerParameter.GetValue("License:refHyperlinks", false);
            m_analyzeCrossDoc = AnalyzerParameter.GetValue("Processes:AnalyzeCrossDoc", false);
        }

        #region AttachTemplate
        /// 	If the FALSE fails. Function receives a pointer to an string array and an
        ///     MainError object array. It loads the arrays with all data found in the "Definitions"
        ///     style.
        public bool GetAttachTemplateMarkup(ref string[] attachTemplateStrArray, ref List<MainElement> attachTemplateList)
        {
            // Same pattern as the private GetIncludeTemplateTerms, for attach-template elements:
            // those on the title provision, once each, then every AttachedTemplate element found
            // in the instrument, all tagged with the instrument's title and bookmark.
            // attachTemplateList is replaced at the start, and true comes back whenever a document
            // is loaded.
            Debug.Assert(DocumentRoot.Document != null);
            if (DocumentRoot.Document == null)
                return false;

            attachTemplateStrArray = new string[0];
            attachTemplateList = new List<MainElement>();

            List<String> defStrArray = new List<String>();
            ElementList auxiliaryLocalDefList = new ElementList();

            Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0);
            while (instrument != null)
            {
                string tocText;
                instrument.Format(out tocText);
                string bookmark = instrument.Bookmark;

                if (instrument.Title != null && instrument.Title.Provision != null && instrument.Title.Provision.ceAttachTemplate.Count > 0)
                {
                    foreach (MainElement elemInclude in instrument.Title.Provision.ceAttachTemplate)
                    {
                        if (!attachTemplateList.Contains(elemInclude))
                        {
                            elemInclude.ContainingInstrumentTitle = tocText;
                            elemInclude.ContainingInstrumBookmark = bookmark;
                            attachTemplateList.Add(elemInclude);
                        }
                    }
                }

                MainElementList containedincludeTemplate = new MainElementList();
                instrument.AddToList(containedincludeTemplate, SourceElementType.Paragraph, LocationType.AttachedTemplate);

                foreach (MainElement includeTemp in containedincludeTemplate)
                {
                    includeTemp.ContainingInstrumentTitle = tocText;
                    includeTemp.ContainingInstrumBookmark = bookmark;
                    attachTemplateList.Add(includeTemp);
                }

                instrument = (Instrument)instrument.Next;
            }

            return true;

        }
        #endregion // AttachTemplate

        /// <summary>
        /// The section references of every instrument in document order, with their texts and the
        /// titles of the instruments holding them. Returns false when there are none.
        /// </summary>
        public bool GetCCBSectionReferences(ref string[] sectionReferencesTexts, ref List<Element> sectionReferences, ref string[] instrumentTitles)
        {
            // sectionReferences is replaced before the document check, and the two arrays only
            // after it. References are taken per instrument in location order. The title column is
            // read from each element's ContainingInstrumentTitle as already stored, since this
            // method does not set it.
            sectionReferences = new List<Element>();
            List<string> texts = new List<string>(), titles = new List<string>();
            if (DocumentRoot.Document == null)
                return false;
            for (Instrument instrument = (Instrument)DocumentRoot.Document.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
            {
                ElementList secRefs = new ElementList();
                instrument.AddToList(secRefs, SourceElementType.Paragraph, LocationType.SectionReferenced);
                secRefs.SortByLocation();
                foreach (Element secRef in secRefs)
                {
                    texts.Add(FormatElementText(secRef));
                    titles.Add(secRef.ContainingInstrumentTitle);
                    sectionReferences.Add(secRef);
                }
            }
            sectionReferencesTexts = texts.ToArray();
            instrumentTitles = titles.ToArray();
            return sectionReferences.Count > 0;
        }

        public bool GetDateReferences(ref string[] DateReferencesTexts, ref List<Date> DateReferencesList)
        {
            // Copies the dates in the Document type's datesReferencesList into DateReferencesList
            // in their stored order, and returns true even when there are none.
            DateReferencesTexts = new string[0];
            DateReferencesList = new List<Date>();

            List<string> defStrArray = new List<string>();

            foreach (Date date in VALTEBEX.VELROVEX.Analyzer.Document.Document.datesReferencesList)
            {
                DateReferencesList.Add(date);
            }

            return true;
        }
    }
}
