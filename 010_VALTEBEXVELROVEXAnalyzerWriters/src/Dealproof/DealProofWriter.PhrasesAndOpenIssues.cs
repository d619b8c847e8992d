/*
 * Builds the DealProof output sections for the phrase lists (main, conforming and custom flags),
 * secondary sources, built terms, open issues and referenced cases. Each Add method asks
 * m_dataAccess for parallel collections of display strings and elements, and turns each element
 * into a record carrying its bookmark, absolute character offsets, page and section. It then
 * stores the finished array on the document. All of them read the shared m_originalDocName and
 * IncludedTemplateDetailList. When an element's provision comes from an included template, the
 * record's document name is replaced by that template's name. The main phrase list must be built
 * before the conforming list, because the conforming pass removes entries from the element list
 * the two share.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Document;
using System.Xml.Serialization;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public partial class DealProofWriter : IAnalysisFileWriter
    {
        #region Private class file methods

        /// <summary>
        /// method used to validate if given locations exits in the other location, includes check for validating partial location.
        /// </summary>
        /// <param name="dateLoc"></param>
        /// <param name="ConformingLoc"></param>
        /// <returns></returns>
        private bool IsInLocation(Location dateLoc, Location ConformingLoc)
        {
            // The two locations must start in the same sentence, and then either the first
            // location's end word or its start word must fall within the word range of the second.
            // For example, a date at words 4–6 and a conforming phrase at words 5–9 overlap
            // because start word 4 is not in range but end word 6 is. Partial overlap therefore
            // counts as a match.
            return (dateLoc.Start.OffsetSentence == ConformingLoc.Start.OffsetSentence)
                         && (dateLoc.End.OffsetWord >= ConformingLoc.Start.OffsetWord && dateLoc.End.OffsetWord <= ConformingLoc.End.OffsetWord ||
                        dateLoc.Start.OffsetWord >= ConformingLoc.Start.OffsetWord && dateLoc.Start.OffsetWord <= ConformingLoc.End.OffsetWord);
        }

        /// <summary>
        /// Splits a trimmed title of the form "title&lt;TAB&gt;section&lt;TAB&gt;page" from the
        /// right, using the last tab each time. For example, "Fees\tSec 2\t14" gives page "14",
        /// section "Sec 2" and title "Fees". When a tab is missing, the matching ref argument keeps
        /// the value the caller passed in.
        /// </summary>
        private void SplitConformingTitleInformation(ref string title, ref string page, ref string section)
        {
            //Get the actual printed page from the title string
            String conformingTitleInfo = title.Trim();
            int lIdx = conformingTitleInfo.LastIndexOf("\t", StringComparison.Ordinal);
            if (lIdx > -1)
            {
                // The length Length - (lIdx + 1) is the count of characters after the tab, so the
                // tab itself is left out of page.
                page = StringUtil.Right(conformingTitleInfo, conformingTitleInfo.Length - (lIdx + 1));
                conformingTitleInfo = StringUtil.Left(conformingTitleInfo, lIdx);
            }

            lIdx = conformingTitleInfo.LastIndexOf("\t", StringComparison.Ordinal);
            if (lIdx > -1)
            {
                // The same right split runs on the remaining text, so the section is the segment
                // just before the page.
                section = StringUtil.Right(conformingTitleInfo, conformingTitleInfo.Length - (lIdx + 1));
                conformingTitleInfo = StringUtil.Left(conformingTitleInfo, lIdx);
            }

            title = conformingTitleInfo;
        }

        /// <summary>
        /// Builds one phraseList from the expressions data. The main and conforming sections are
        /// both built from the same phrasesList, which the conforming pass may shorten.
        /// </summary>
        private bool AddDocumentPhrasesInformation(ref document doc)
        {

            string[] phraseStringArray = new string[0];
            List<Element> phrasesList = new List<Element>();
            string[] resultArray = new string[0];
            string[] bookmarkArray = new string[0];
            int count = 0;
            // GetExpressions fills phraseStringArray and phrasesList as parallel collections:
            // entry i of the string array is the display text for element i.
            m_dataAccess.GetExpressions(ref phraseStringArray, phrasesList, false, ref count);

            phraseList newPhraseList = new phraseList();
            // This must run before AddConformingPhraseList, which removes master phrases that have
            // no reportable references from phrasesList. Running it first keeps the main phrase
            // ids aligned with the full string array.
            AddMainPhraseList(ref newPhraseList, phraseStringArray, phrasesList);

            AddConformingPhraseList(ref newPhraseList, phrasesList);

            if (doc.phraseList == null)
            {
                doc.phraseList = new phraseList[] { newPhraseList };
            }
            else
            {
                // Any phraseList entries already on the document are kept, and the new one is
                // appended at the end.
                doc.phraseList = doc.phraseList.Concat(new phraseList[] { newPhraseList }).ToArray();
            }
            return true;
        }

        /// <summary>
        /// Generate and add the conforming phrase list and the custom flag phrase list to the DOC file
        /// </summary>
        /// <param name="newPhraseList"></param>
        /// <param name="elementList"></param>
        /// <returns></returns>
        private bool AddConformingPhraseList(ref phraseList newPhraseList, List<Element> elementList)
        {
            // start and duration receive the absolute character offsets of a reference's start and
            // end points. They are written as bm1OffsetStart and bm1OffsetEnd.
            long start = 0;
            long duration = 0;
            LocationType source = LocationType.MasterPhrase;

            conforming mainPhrases = new conforming();
            conforming customFlagPhrases = new conforming();
            List<phrase> ofPhrase = new List<phrase>();

            int phraseSizeBefore;
            int phraseSizeAfter;
            // Both expansion sizes default to 0, which turns expansion off so the plain reference
            // text is reported.
            GetConformingPhraseExpansionSize(out phraseSizeBefore, out phraseSizeAfter);

            // Collects master phrases left with no reported references, so they can be removed
            // from elementList after the loop.
            List<Element> invalidMPItems = new List<Element>();

            List<phrase> ofFlagPhrase = new List<phrase>();
            for (int i = 0; i < elementList.Count(); i++)
            {
                // Elements that are not MasterPhrase cast to null. They get an empty reference
                // list, so nothing is reported for them and they end up in invalidMPItems.
                MasterPhrase mpItem = elementList.ElementAt(i) as MasterPhrase;

                string phraseSection, phrasePath, page;
                CrossReferenceList refCol = new CrossReferenceList();
                CrossReferenceList noReport = new CrossReferenceList();
                if (mpItem != null)
                {
                    // A phrase tag beginning with "U" marks a user master phrase. Its references
                    // are read from the UserMasterPhrase location type and, further down, go to
                    // the custom flags section.
                    source = (mpItem.PhraseTag.StartsWith("U")) ? LocationType.UserMasterPhrase : LocationType.MasterPhrase;
                    mpItem.GetReferencesByLocation(source, ref refCol);
                    // References are sorted by location so that phrases are emitted in document
                    // order.
                    refCol.SortByLocation();
                }
                string hitText,
                    elementBookmark,
                    mpBookmark;

                // A reference that lies inside, or overlaps, any date of its own provision is set
                // aside in noReport and not emitted. User master phrases skip this date filter.
                foreach (Element item in refCol)
                {
                    // if conform is into Dates then do not report
                    if (item.Provision.Dates.Any(x => item.Location.ContainedIn(x.Location) || IsInLocation(x.Location, item.Location))
                        && source != LocationType.UserMasterPhrase)
                    noReport.Add(item);
                    else
                    {
                        hitText = string.Empty;
                        elementBookmark = string.Empty;
                        mpBookmark = string.Empty;
                        phraseSection = string.Empty;
                        if (item != null)
                        {
                            //Format and add conforming expansion before and after the phrase being reported
                            if (phraseSizeBefore > 0 || phraseSizeAfter > 0)
                            {
                                // With expansion on, a copy of the element is widened, so the
                                // reported text includes surrounding words while the original
                                // element's bookmark and offsets stay as they are. For example,
                                // before = 2 and after = 3 widen the text by two counted words on
                                // the left and three on the right.
                                item.GetElementText(out hitText);

                                //Expand before and after the conforming phrase offsets and get the complete text
                                Element expandedConfPhraseElement = new Element(item);
                                // The first call passes the negated before-count and the second
                                // passes the after-count, so both ends of the copied location are
                                // moved.
                                expandedConfPhraseElement.Provision.ExtendContentBearingWordsOfLocation(expandedConfPhraseElement.Location, - phraseSizeBefore);
                                expandedConfPhraseElement.Provision.ExtendContentBearingWordsOfLocation(expandedConfPhraseElement.Location, phraseSizeAfter);

                                //Re-Get the SentenceList formed with the extended conforming phrase within it
                                expandedConfPhraseElement.GetElementText(out hitText);
                            }
                            else
                            {
                                //Simple conforming phrase text
                                item.GetElementText(out hitText);
                            }

                            //Offsets information
                            elementBookmark = item.Bookmark;
                            // Offsets come from the original item, not from the expanded copy, so
                            // highlighting covers only the matched phrase.
                            start = GetAbsoluteCharOffsetToPoint(item.Location.Start);
                            duration = GetAbsoluteCharOffsetToPoint(item.Location.End);
                            page = item.Page.ToString();
                            phraseSection = GetSectionText(item);
                            phrasePath = GetElementOutlinePath(item);
                        }
                        else
                        {
                            hitText = string.Empty;
                            elementBookmark = string.Empty;
                            page = string.Empty;
                            phraseSection = string.Empty;
                            phrasePath = string.Empty;
                        }
                        phrase nph = new phrase();
                        // mp holds the index of the master phrase in elementList. Removal happens
                        // only after this loop, so this index matches the id that
                        // AddMainPhraseList gave the same phrase.
                        nph.mp = i.ToString();
                        nph.bm1 = elementBookmark;
                        nph.bm2 = mpBookmark;
                        nph.bm1OffsetStart = start.ToString();
                        nph.bm1OffsetEnd = duration.ToString();
                        nph.page = page;
                        nph.section = phraseSection;
                        nph.path = phrasePath;
                        nph.location = m_originalDocName;
                        nph.ParaNum = item.Location.Start.OffsetParagraph.ToString();
                        int tiIdx = FindHighlightingTextInstanceIndex(item);
                        // When no highlighting text instance is found (index -1), the count is
                        // written as "0".
                        nph.TextInstanceCount = tiIdx > -1 ? tiIdx.ToString() : "0";
                        if (item != null)
                        {
                            if (item.Provision != null)
                            {
                                if (item.Provision.isIncludeTemplateProvision)
                                {
                                    // For a provision from an included template, the location is
                                    // replaced with the matching template's name. It becomes an
                                    // empty string when no template id matches.
                                    IncludedTemplateDetails itn = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == item.Provision.IncludedTemplateId).FirstOrDefault();
                                    nph.location = itn != null ? itn.IncludedTemplateName : string.Empty;
                                }
                            }
                        }
                        nph.title = new title();
                        nph.title.Text = new string[] { hitText };

                        // The phrase tag decides the section: tags starting with "U" go to
                        // customFlags, all others go to conforming.
                        if (mpItem.PhraseTag.StartsWith("U"))
                        {
                            ofFlagPhrase.Add(nph);
                        }
                        else
                        {
                            ofPhrase.Add(nph);
                        }
                    }
                }
                // Once the date-filtered references are removed, refCol holds only the references
                // that were reported.
                refCol.Remove(noReport);

                // A master phrase whose references were all filtered out, or that had none, is
                // marked for removal.
                if (refCol.Count == 0)
                {
                    invalidMPItems.Add(mpItem);
                }
            }

            // This shortens the caller's phrasesList, so later users of that list see only master
            // phrases with at least one reported reference.
            elementList.RemoveAll(i => invalidMPItems.Contains(i));

            mainPhrases.phrase = ofPhrase.ToArray();
            customFlagPhrases.phrase = ofFlagPhrase.ToArray();
            newPhraseList.conforming = mainPhrases;
            newPhraseList.customFlags = customFlagPhrases;

            return true;
        }
        /// <summary>
        /// Get the number of words to be included as part of the conforming phrase displayed in UI
        /// </summary>
        /// <param name="conformingPhraseExpansionSizeBefore"></param>
        /// <param name="conformingPhraseExpansionSizeAfter"></param>
        private void GetConformingPhraseExpansionSize(out int conformingPhraseExpansionSizeBefore, out int conformingPhraseExpansionSizeAfter)
        {
            // Both sizes default to 0 when the parameters are not configured, which means no
            // expansion.
            conformingPhraseExpansionSizeBefore = AnalyzerParameter.GetValue("Element Expansion:Expanded Phrase Before", 0);
            conformingPhraseExpansionSizeAfter = AnalyzerParameter.GetValue("Element Expansion:Expanded Phrase After", 0);
        }


        /// <summary>
        /// Add Main Phrase list to the Document element
        /// </summary>
        /// <param name="newPhraseList"></param>
        /// <param name="phraseStringArray"></param>
        /// <param name="phrasesList"></param>
        /// <returns></returns>
        private bool AddMainPhraseList(ref phraseList newPhraseList, string[] phraseStringArray, List<Element> phrasesList)
        {
            long start = 0;
            long duration = 0;

            main mainPhrase = new main();
            List<phrase> ofPhrase = new List<phrase>();
            // The loop runs over the string array and reads phrasesList at the same index.
            // phrasesList must therefore have at least as many entries as phraseStringArray.
            for (int i = 0; i < phraseStringArray.Count(); i++)
            {
                Element element = phrasesList.ElementAt(i);
                string phraseText = phraseStringArray.ElementAt(i);
                string page;
                string strBookmark = string.Empty;
                string phraseSection;
                if (element != null)
                {
                    page = element.Page.ToString();
                    strBookmark = element.Bookmark;
                    // A null element leaves start and duration as they were from the previous
                    // iteration, because they are declared outside the loop.
                    start = GetAbsoluteCharOffsetToPoint(element.Location.Start);
                    duration = GetAbsoluteCharOffsetToPoint(element.Location.End);
                    phraseSection = string.Empty;
                }
                else
                {
                    page = string.Empty;
                    strBookmark = string.Empty;
                    phraseSection = string.Empty;
                }
                phrase nph = new phrase();
                nph.bm1 = strBookmark;
                // The id is the position in the full, unpruned list. Conforming phrases refer back
                // to it through their mp value.
                nph.id = i.ToString();
                nph.type = "TBD";
                nph.bm2 = string.Empty;
                nph.bm1OffsetEnd = duration.ToString();
                nph.bm1OffsetStart = start.ToString();
                nph.location = m_originalDocName;
                title titleText = new title();
                titleText.Text = new string[] { phraseText };
                nph.title = titleText;
                nph.page = page;
                nph.section = phraseSection;
                ofPhrase.Add(nph);
            }
            mainPhrase.phrase = ofPhrase.ToArray();
            newPhraseList.main = mainPhrase;

            return true;
        }

        /// <summary>
        /// Add Document Secondary Sources List to the Document element
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool AddDocumentSecondarySourcesList(ref document doc)
        {

            string[] resultArray = new string[0];
            List<Element> refItemList = new List<Element>();
            string strBookmark;
            long start = 0;
            long duration = 0;
            // Reference strings and elements come back as parallel collections. The loop count
            // comes from refItemList, and resultArray is read at the same index.
            m_dataAccess.GetReferencedSecondarySources(ref resultArray, ref refItemList, false, false);
            int count = refItemList.Count();

            source newSec;
            Element secSrcItem = null;
            List<source> secSrcColl = new List<source>();
            // When there are no references, the loop is skipped and the document still receives an
            // empty secondarySourceList array.
            if (count > 0)
            {
                string page, section;
                for (int i = 0; i < count; i++)
                {
                    string strRef = string.Empty;
                    secSrcItem = refItemList.ElementAt(i);
                    strRef = resultArray.ElementAt(i);
                    if (secSrcItem != null)
                    {
                        page = secSrcItem.Page.ToString();
                        strBookmark = strBookmark = secSrcItem.Bookmark;
                        start = GetAbsoluteCharOffsetToPoint(secSrcItem.Location.Start);
                        duration = GetAbsoluteCharOffsetToPoint(secSrcItem.Location.End);
                        section = secSrcItem.GetSectionText();
                    }
                    else
                    {
                        page = string.Empty;
                        strBookmark = string.Empty;
                        section = string.Empty;
                    }
                    newSec = new source();
                    newSec.bm1 = strBookmark;
                    newSec.bm2 = string.Empty;
                    newSec.bm1OffsetEnd = duration.ToString();
                    newSec.bm1OffsetStart = start.ToString();
                    newSec.refDocName = this.m_originalDocName;
                    // A null secSrcItem gives an empty paragraph number.
                    newSec.ParaNum = secSrcItem != null ? secSrcItem.Location.Start.OffsetParagraph.ToString() : string.Empty;
                    // A null element skips the lookup, and the text instance count becomes "0".
                    int tiIdx = secSrcItem != null ? FindHighlightingTextInstanceIndex(secSrcItem) : -1;
                    newSec.TextInstanceCount = tiIdx > -1 ? tiIdx.ToString() : "0";
                    if (secSrcItem != null)
                    {
                        if (secSrcItem.Provision != null)
                        {
                            if (secSrcItem.Provision.isIncludeTemplateProvision)
                            {
                                // A source from an included template is attributed to that
                                // template's name instead of the original document name.
                                IncludedTemplateDetails itn = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == secSrcItem.Provision.IncludedTemplateId).FirstOrDefault();
                                newSec.refDocName = itn != null ? itn.IncludedTemplateName : string.Empty;
                            }
                        }
                    }
                    title titleText = new title();
                    titleText.Text = new string[] { strRef };
                    newSec.title = titleText;
                    newSec.page = page;
                    newSec.section = section;
                    secSrcColl.Add(newSec);
                }
            }

            doc.secondarySourceList = secSrcColl.ToArray();

            return true;
        }

        /// <summary>
        /// Add Document BuiltTerms List to the Document element
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool AddDocumentBuiltTermsList(ref document doc)
        {
            string[] refStringArray = new string[0];
            List<BuiltTerm> termItemList = new List<BuiltTerm>();
            // GetBuiltTerms fills parallel collections: refStringArray holds each term's display
            // text and termItemList holds its element.
            m_dataAccess.GetBuiltTerms(ref refStringArray, ref termItemList);

            long start = 0;
            long duration = 0;
            List<builtTerm> ofBTerm = new List<builtTerm>();

            int termCount = termItemList.Count();
            // builtTermList is set only when at least one term exists. With none, any
            // builtTermList already on the document is left unchanged.
            if (termCount > 0)
            {
                string page, section;
                string defSctn = string.Empty;
                for (int i = 0; i < termCount; i++)
                {
                    Element termItem = termItemList.ElementAt(i);
                    string strRef = refStringArray.ElementAt(i);
                    page = string.Empty;
                    defSctn = string.Empty;
                    string strBookmark = string.Empty;
                    if (termItem != null)
                    {
                        page = termItem.Page.ToString();
                        strBookmark = termItem.Bookmark;
                        start = GetAbsoluteCharOffsetToPoint(termItem.Location.Start);
                        duration = GetAbsoluteCharOffsetToPoint(termItem.Location.End);
                        defSctn = termItem.GetSectionText();
                    }
                    else
                    {
                        page = string.Empty;
                        strBookmark = string.Empty;
                        defSctn = string.Empty;
                    }
                    builtTerm bTerm = new builtTerm();
                    object objBterm = bTerm;
                    // The arguments follow the order the other builders use for bm1, bm2,
                    // bm1OffsetEnd and bm1OffsetStart. The term is passed through an object
                    // variable because the parameter is a ref object.
                    ElementProcessor(ref objBterm, strBookmark, string.Empty, duration.ToString(), start.ToString());

                    title titleText = new title();
                    titleText.Text = new string[] { strRef };
                    bTerm.title = titleText;
                    bTerm.page = page;
                    bTerm.section = defSctn;
                    ofBTerm.Add(bTerm);
                }
                doc.builtTermList = ofBTerm.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Add Document Open Issues List  to the Document element
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool AddDocumentOpenIssuesList(ref document doc)
        {

            long start = 0;
            long duration = 0;
            string strBookmark;


            string[] refStringArray = new string[0];
            List<Element> incompleteItemList = new List<Element>();
            List<string> incompleteHeadingList = new List<string>();
            // Three parallel collections come back: the selected text, which may include a
            // tab-separated page, the element, and the heading used as the issue's Openissuetitle.
            m_dataAccess.GetCCBIncompletions(ref refStringArray, ref incompleteItemList, ref incompleteHeadingList);

            String instrumTitle = string.Empty;
            String instrumId = string.Empty;
            int openIssueCount = refStringArray.Count();

            int before = 0, after = 0;

            List<issue> ofItem = new List<issue>();
            if (openIssueCount > 0)
            {
                // The expansion sizes are read only when there is at least one open issue. They
                // default to 3 words before and 3 words after.
                GetOpenIssueExpansionSize(out before, out after);

                Element openIssueElement = null;
                string openIssuePage, openIssueSelectedText, conformingOTitle;
                //Expanded text for open issue item to be displayed in UI
                String strOpenIssue;
                string openIssuePath;

                for (int i = 0; i < openIssueCount; i++)
                {
                    openIssueElement = incompleteItemList[i];
                    openIssueSelectedText = refStringArray.ElementAt(i);
                    conformingOTitle = incompleteHeadingList.ElementAt(i);

                    // Selected text that is blank after trimming produces no issue.
                    if (!string.IsNullOrEmpty(openIssueSelectedText.Trim()))
                    {
                        openIssuePage = string.Empty;
                        openIssuePath = string.Empty;

                        //Remove the page number from the Title
                        ExtractPageNumber(ref openIssueSelectedText, ref openIssuePage);
                        // An issue is emitted only when a page number was found after a tab in the
                        // selected text, so text without a page is dropped.
                        if (openIssuePage.Length > 0)
                        {
                            if (openIssueElement != null)
                            {
                                strBookmark = openIssueElement.Bookmark;
                                start = GetAbsoluteCharOffsetToPoint(openIssueElement.Location.Start);
                                duration = GetAbsoluteCharOffsetToPoint(openIssueElement.Location.End);
                                openIssueElement.GetElementText(out strOpenIssue);
                                instrumTitle = openIssueElement.ContainingInstrumentTitle;
                                instrumId = openIssueElement.ContainingInstrumBookmark;
                                openIssuePath = GetElementOutlinePath(openIssueElement);
                                // With expansion on, the issue text is re-read from a widened copy
                                // of the element. The bookmark and offsets still come from the
                                // unexpanded element.
                                if (before > 0 || after > 0)
                                {
                                    //Expand before and after the open issue offsets and get the complete text
                                    Element expandedConfPhraseElement = new Element(openIssueElement);
                                    expandedConfPhraseElement.Provision.ExtendContentBearingWordsOfLocation(expandedConfPhraseElement.Location, - before);
                                    expandedConfPhraseElement.Provision.ExtendContentBearingWordsOfLocation(expandedConfPhraseElement.Location, after);

                                    //Re-Get the SentenceList formed with the extended open issue within it
                                    expandedConfPhraseElement.GetElementText(out strOpenIssue);
                                }
                            }
                            else
                            {
                                strBookmark = string.Empty;
                                strOpenIssue = string.Empty;
                            }
                            issue issues = new issue();
                            title titleText = new title();
                            titleText.Text = new string[] { openIssueSelectedText };
                            issues.title = titleText;
                            issues.Openissuetitle = conformingOTitle;
                            issues.bm1 = strBookmark;
                            issues.instrumentTitle = instrumTitle;
                            issues.instrumentId = instrumId;
                            issues.bm2 = string.Empty;
                            issues.bm1OffsetEnd = duration.ToString();
                            issues.bm1OffsetStart = start.ToString();
                            issues.page = openIssuePage;
                            issues.path = openIssuePath;
                            // A null element gives an empty paragraph number.
                            issues.ParaNum = openIssueElement != null ? openIssueElement.Location.Start.OffsetParagraph.ToString() : string.Empty; 
                            int tiIdx = openIssueElement != null ? FindHighlightingTextInstanceIndex(openIssueElement) : -1;
                            issues.TextInstanceCount = tiIdx > -1 ? tiIdx.ToString() : "0";
                            if (openIssueElement != null)
                            {
                                if (openIssueElement.Provision != null)
                                {
                                    if (openIssueElement.Provision.isIncludeTemplateProvision)
                                    {
                                        IncludedTemplateDetails itn = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == openIssueElement.Provision.IncludedTemplateId).FirstOrDefault();
                                        issues.refDocName = itn != null ? itn.IncludedTemplateName : string.Empty;
                                    }
                                }
                            }
                            // refId is the absolute value of the workflow's cross-document index,
                            // so a negative index is written without its sign.
                            issues.refId = Math.Abs(this.m_workflow.CrossDocumentIndex).ToString();
                            item nitems = new item();
                            nitems.Text = new string[] { strOpenIssue };
                            issues.item = nitems;
                            ofItem.Add(issues);
                        }
                    }
                }
            }

            // openIssueList is always assigned, and it becomes an empty array when no issue
            // qualifies.
            doc.openIssueList = ofItem.ToArray();

            return true;
        }

        /// <summary>
        /// Extract page number and remove from the String.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="page"></param>
        private void ExtractPageNumber(ref string item, ref string page)
        {
            //Get the actual printed page from the title string
            int pageBegin = item.IndexOf('\t');
            // Only a tab after position 0 counts. Text that begins with a tab, or has no tab,
            // keeps its page unchanged. For "Insert amount\t12", item becomes "Insert amount" and
            // page becomes "12".
            if (pageBegin > 0)
            {
                // Everything after the first tab becomes the page, so any later tabs stay inside
                // the page text.
                page = StringUtil.Mid(item, pageBegin + 1);
                item = StringUtil.Left(item, pageBegin);
            }
        }


        /// <summary>
        /// Get the value of before and after
        /// </summary>
        /// <param name="before"></param>
        /// <param name="after"></param>
        private void GetOpenIssueExpansionSize(out int before, out int after)
        {
            // Unlike conforming phrases, open issues expand by 3 words on each side when the
            // parameters are not set.
            before = AnalyzerParameter.GetValue("Element Expansion:Expanded OpenIssue Before", 3);
            after = AnalyzerParameter.GetValue("Element Expansion:Expanded OpenIssue After", 3);
        }

        /// <summary>
        /// Add Document Referenced Case List to the Document element
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        private bool AddDocumentReferencedCaseList(ref document doc)
        {

            String[] caseRefs = new string[0];
            List<BuiltTerm> refItems = new List<BuiltTerm>();
            // Case titles and their elements come back as parallel collections, indexed together
            // by the loop below.
            m_dataAccess.GetReferencedCases(ref caseRefs, ref refItems, false, false);
            List<@case> cs = new List<@case>();


            long start = 0;
            long duration = 0;

            int refCount = refItems.Count();
            if (refCount > 0)
            {
                Element selectedRef = null;

                string caseTitle, caseSection, page;
                string caseStrippedRefs;
                for (int i = 0; i < refCount; i++)
                {
                    selectedRef = refItems.ElementAt(i);
                    caseTitle = caseRefs.ElementAt(i);
                    string strBookmark = string.Empty;
                    // Offsets are reset for each case, so a null element is written with offsets 0
                    // instead of the previous case's values.
                    start = 0;
                    duration = 0;
                    page = string.Empty;
                    caseSection = string.Empty;
                    caseStrippedRefs = string.Empty;
                    if (selectedRef != null)
                    {
                        strBookmark = selectedRef.Bookmark;
                        start = GetAbsoluteCharOffsetToPoint(selectedRef.Location.Start);
                        duration = GetAbsoluteCharOffsetToPoint(selectedRef.Location.End);
                        page = selectedRef.Page.ToString();
                        caseSection = selectedRef.GetSectionText();
                        // refText takes the case reference text that GetCaseRefText returns for
                        // the element. It stays empty when the element is null.
                        selectedRef.GetCaseRefText(out caseStrippedRefs);
                    }
                    else
                    {
                        strBookmark = string.Empty;
                        page = string.Empty;
                        caseSection = string.Empty;
                        caseStrippedRefs = string.Empty;
                    }
                    // Cases whose title is blank after trimming are skipped, even when they have
                    // an element.
                    if (caseTitle.Trim().Length >= 1)
                    {
                        @case ncs = new @case();
                        ncs.bm1 = strBookmark;
                        ncs.bm2 = string.Empty;
                        ncs.bm1OffsetEnd = duration.ToString();
                        ncs.bm1OffsetStart = start.ToString();
                        ncs.refDocName = this.m_originalDocName;
                        // A null selectedRef gives an empty paragraph number.
                        ncs.ParaNum = selectedRef != null ? selectedRef.Location.Start.OffsetParagraph.ToString() : string.Empty;
                        int tiIdx = selectedRef != null ? FindHighlightingTextInstanceIndex(selectedRef) : -1;
                        ncs.TextInstanceCount = tiIdx > -1 ? tiIdx.ToString() : "0";
                        if (selectedRef != null)
                        {
                            if (selectedRef.Provision != null)
                            {
                                if (selectedRef.Provision.isIncludeTemplateProvision)
                                {
                                    IncludedTemplateDetails itn = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == selectedRef.Provision.IncludedTemplateId).FirstOrDefault();
                                    ncs.refDocName = itn != null ? itn.IncludedTemplateName : string.Empty;
                                }
                            }
                        }
                        title titleText = new title();
                        titleText.Text = new string[] { caseTitle };
                        ncs.title = titleText;
                        ncs.page = page;
                        ncs.section = caseSection;
                        ncs.refText = caseStrippedRefs;
                        cs.Add(ncs);
                    }
                }
            }
            // refCaseList is always assigned, and it becomes an empty array when there are no
            // referenced cases.
            doc.refCaseList = cs.ToArray();

            return true;
        }

        

        #endregion Private class file methods
    }
}
