/*
 * Builds the referenced-law list, the section-reference list and the cross-reference flag list of
 * the serializable document, as a partial of DealProofWriter. Elements come from m_dataAccess, and
 * each becomes a node carrying its bookmark, absolute character offsets, page, section, paragraph
 * number and highlighting instance index. Section references that have a source element get link
 * sub-nodes. Each link carries a snippet of the source text built by GetText, with inline
 * <newline>, <bold> and <underline> tags, kept to about 200 visible characters by subtracting
 * FindLengthOfText from the raw length. The methods share the plainTextCrossRefList and
 * secRefPrecedingText fields and look up included-template names in IncludedTemplateDetailList.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public partial class DealProofWriter : IAnalysisFileWriter
    {
        /// <summary>
        /// Fills documentObj.refLawList with one law node per referenced law whose title text is
        /// not blank. It assigns the list even when no law qualifies, and it returns true on every
        /// path that finishes.
        /// </summary>
        private bool AddDocumentReferencedLawList(ref document documentObj)
        {
            string[] book = new string[] { };
            List<Element> lawList = new List<Element>();
            long start = 0, end = 0;

            // GetReffedLaws fills two parallel lists: book[i] is the title text shown for
            // lawList[i]. The loop indexes book by the law-list position, so book must hold at
            // least as many entries as lawList.
            m_dataAccess.GetReffedLaws(ref book, ref lawList, false, false, false);
            List<law> listRefLaws = new List<law>();
            int nSectionListSize = lawList.Count();
            Element selectedLaw = null;
            string author, BmPage;
            string sectionName = string.Empty;
            for (int nIndex = 0; nIndex < nSectionListSize; nIndex++)
            {
                selectedLaw = lawList.ElementAt(nIndex);
                author = book.ElementAt(nIndex);

                // A blank or whitespace-only title skips the entry, but nIndex still advances.
                // With entries 0..2 where entry 1 is blank, the nodes get refLawId "0" and "2".
                if (author.Trim().Length < 1)
                    continue;
                BmPage = string.Empty;
                sectionName = string.Empty;

                if (selectedLaw != null)
                {
                    BmPage = selectedLaw.Page.ToString();
                    sectionName = selectedLaw.GetSectionText();
                }
                else
                {
                    BmPage = string.Empty;
                    sectionName = string.Empty;
                }
                // Offsets are absolute character positions of the law element's start and end,
                // written out as strings. They are taken only when a law element exists.
                if (selectedLaw != null)
                {
                    start = GetAbsoluteCharOffsetToPoint(selectedLaw.Location.Start);
                    end = GetAbsoluteCharOffsetToPoint(selectedLaw.Location.End);
                }

                law objlaw = new law();
                objlaw.bm1 = selectedLaw != null ? selectedLaw.Bookmark : string.Empty;
                objlaw.bm2 = string.Empty;
                objlaw.bm1OffsetEnd = end.ToString();
                objlaw.bm1OffsetStart = start.ToString();
                objlaw.refLawId = nIndex.ToString();
                objlaw.refDocName = m_originalDocName;
                objlaw.ParaNum = selectedLaw != null ? selectedLaw.Location.Start.OffsetParagraph.ToString() : string.Empty;
                // A null law gives -1, and any negative index is written as "0" on the next line.
                int instanceCount = selectedLaw != null ? this.FindHighlightingTextInstanceIndex(selectedLaw, false) : -1;
                objlaw.TextInstanceCount = instanceCount > -1 ? instanceCount.ToString() : "0";
                // A law inside an included template reports that template's name as its document;
                // if no detail entry matches the id, the name is empty rather than
                // m_originalDocName.
                if (selectedLaw != null && selectedLaw.Provision != null && selectedLaw.Provision.isIncludeTemplateProvision)
                {
                    var includedTemplate = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == selectedLaw.Provision.IncludedTemplateId).FirstOrDefault();
                    objlaw.refDocName = includedTemplate != null ? includedTemplate.IncludedTemplateName : string.Empty;
                }

                // The title node holds the law's title text as its single entry.
                title titleShortTitle = new title();
                titleShortTitle.Text = new string[] { author };
                objlaw.title = titleShortTitle;

                objlaw.page = BmPage;
                objlaw.section = sectionName; // set SECTION

                listRefLaws.Add(objlaw);
            }
            refLawList refLawListObj = new refLawList();
            refLawListObj.law = listRefLaws.ToArray();
            documentObj.refLawList = refLawListObj;

            return true; //all must be well
        }

        /// <summary>
        /// Builds documentObj.secRefList and documentObj.crossSecFlagList from the section
        /// references, in sorted order. Each reference that survives the filters gets one secRef
        /// node, and referenced source text is attached through AddSecRefLinkSubNode. It returns
        /// true on every path that finishes.
        /// </summary>
        private bool AddDocumentSectionReferenceList(ref document documentObj) //*CROSSREFERENCELIST NODES BYCR NOT BYTE
        {
            string[] sectionNameList = new string[] { };
            string[] InstrumentTitleList = new string[] { };//PBI#16257
            List<Element> refedSectionList = new List<Element>();
            long start = 0, end = 0;

            // GetCCBSectionReferences fills the out-parameters; the loop below works only from the
            // element list.
            m_dataAccess.GetCCBSectionReferences(ref sectionNameList, ref refedSectionList, ref InstrumentTitleList);
            int nSectionListSize = refedSectionList.Count();

            secRefList secRefNode = new secRefList();
            List<secRef> listSecRef = new List<secRef>();

            crossSecFlagList crossRefFlagNode = new crossSecFlagList();
            List<secRef> listSecRefFlags = new List<secRef>();

            Element selectedSection = null;
            string sectionNameFull;

            string src_page = string.Empty, src_title = string.Empty;
            string selectedPage = string.Empty;
            string instrumentbm = string.Empty;
            string containnigInstrTitle = string.Empty;
            string bmsectionName, sectionName = string.Empty;
            string containingInsturmBookmark = string.Empty;
            // Nulls are removed before sorting with CompareByLocation, so each refId below is a
            // position in this sorted list. Stop words skipped later leave gaps in the refId
            // sequence.
            refedSectionList.RemoveAll(elem => elem == null);
            IComparer<Element> comparer = new CompareByLocation();
            refedSectionList.Sort(comparer);
            SourceElement source = null;
            for (int nIndex = 0; nIndex < refedSectionList.Count(); nIndex++)
            {
                selectedSection = refedSectionList.ElementAt(nIndex);
                try
                {
                    // Elements that are not SectionReference make the cast throw, and the catch
                    // falls back to the plain element text. A SectionReference with empty GetText
                    // also falls back.
                    sectionNameFull = (selectedSection != null && !string.IsNullOrEmpty(((SectionReference)(selectedSection)).GetText())) ? ((SectionReference)(selectedSection)).GetText() : selectedSection.GetElementText();
                }
                catch
                {
                    sectionNameFull = selectedSection.GetElementText();
                }

                source = new SourceElement();

                secRef theSecRefNode = new secRef();
                // Word-range references whose text the provision's encoder treats as a stop word
                // produce no node at all.
                if ((selectedSection == null) || ((selectedSection.Location.Type == LocationType.WordRange) && (selectedSection.Provision.Encoder.IsStopWord(selectedSection.GetElementText())))) // PBI 33718, Added selectedSection==null above.
                    continue;

                if (selectedSection != null)
                {
                    Location outerContentLocation = new Location();
                    string sentenceText = null;
                    selectedSection.Provision.GetSentenceTextLocation(selectedSection.Location.Start.OffsetSentence, out sentenceText, ref outerContentLocation); // Debug text field to check the sentence associated with the secref element.
                    instrumentbm = selectedSection.Bookmark;
                    // Offsets first cover the reference itself; when a source exists they are
                    // replaced by the source's span a few lines below.
                    start = GetAbsoluteCharOffsetToPoint(selectedSection.Location.Start);
                    end = GetAbsoluteCharOffsetToPoint(selectedSection.Location.End);
                    var src_pageshort = selectedSection.Page;
                    selectedPage = src_pageshort.ToString();
                    sectionName = selectedSection.GetSectionText();
                    // Only elements outside CCB code are cast to CrossReference to reach their
                    // Source; InCcbCode references always go on with a null source.
                    if (selectedSection.Location.Type != LocationType.InCcbCode)
                        source = ((CrossReference)selectedSection).Source;
                    else
                        source = null;
                    if (source != null)
                    {
                        bmsectionName = source.Bookmark;
                        start = GetAbsoluteCharOffsetToPoint(source.Location.Start);
                        end = GetAbsoluteCharOffsetToPoint(source.Location.End);
                        src_page = source.Page.ToString();
                        src_title = source.GetSectionText();
                    }
                    else
                    {
                        // Without a source, the node points at its own page, has no source
                        // bookmark and is typed "icr".
                        src_page = selectedPage;
                        src_title = string.Empty;
                        bmsectionName = string.Empty;
                        theSecRefNode.refType = "icr";
                    }

                    containnigInstrTitle = selectedSection.ContainingInstrumentTitle;
                    containingInsturmBookmark = selectedSection.ContainingInstrumBookmark;
                    // A section-title cross reference is typed "stm", which overrides the "icr"
                    // set just above.
                    if (selectedSection.isSectionTitleCrossRef == true)
                        theSecRefNode.refType = "stm";
                }
                else
                {
                    instrumentbm = string.Empty;
                    bmsectionName = string.Empty;
                    selectedPage = string.Empty;
                    sectionNameFull = string.Empty;
                }
                theSecRefNode.refId = nIndex.ToString();
                theSecRefNode.refDocName = m_originalDocName;
                // As in the law list, a template-included provision reports the template name, or
                // empty when no detail entry matches.
                if (selectedSection != null && selectedSection.Provision != null && selectedSection.Provision.isIncludeTemplateProvision)
                {
                    var includedTemplate = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == selectedSection.Provision.IncludedTemplateId).FirstOrDefault();
                    theSecRefNode.refDocName = includedTemplate != null ? includedTemplate.IncludedTemplateName : string.Empty;
                }
                theSecRefNode.instrumentTitle = containnigInstrTitle;
                theSecRefNode.instrumentId = containingInsturmBookmark;
                theSecRefNode.bm1 = bmsectionName;
                theSecRefNode.bm2 = string.Empty;
                theSecRefNode.bm1OffsetEnd = end.ToString();
                theSecRefNode.bm1OffsetStart = start.ToString();
                theSecRefNode.srcPage = src_page;
                theSecRefNode.srcSection = src_title;
                title titleSectionName = new title();
                titleSectionName.Text = new string[] { sectionNameFull };
                theSecRefNode.title = titleSectionName;
                theSecRefNode.page = selectedPage;
                theSecRefNode.section = sectionName;

                // Link sub-nodes describing the source's referenced sections are added only when a
                // source exists.
                if (source != null)
                    this.AddSecRefLinkSubNode(ref theSecRefNode, source, bmsectionName);

                // The secRef list is filled only when the MakeFlags_crse setting is on; the flag
                // list below is filled either way.
                if (VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance.MakeFlags_crse)
                {
                    if (selectedSection != null)
                    {
                        // A flag entry with a doc string and outline path is made when the
                        // reference is outside any Word bookmark, in CCB code, sourceless, a
                        // section-title reference, or has a source referenced by a section-title
                        // reference.
                        if (!checkIfItsInsideWordBookmark(selectedSection)
                            || (selectedSection.Location.Type == LocationType.InCcbCode)
                            || (source is null)
                            || (selectedSection.isSectionTitleCrossRef == true)
                            || ((source is not null) && source.References.Any(a => a.isSectionTitleCrossRef))
                            )
                        {

                            // The doc string joins the text, page and section. For example,
                            // "Section 4.2", page 7 and section text "Payment" give "Section 4.2
                            // 7, Section:  Payment", with two spaces after the colon. bm1 then
                            // switches to the reference's own bookmark.
                            if (source is null || theSecRefNode.doc is null)
                            {
                                StringBuilder sb = new StringBuilder(sectionNameFull);
                                sb.Append(' ');
                                sb.Append(selectedSection.Page.ToString());
                                sb.Append(", Section: ");
                                sb.Append(' ');
                                sb.Append(this.GetSectionText(selectedSection));
                                var doc = sb.ToString();
                                theSecRefNode.doc = new string[] { doc };
                                theSecRefNode.bm1 = instrumentbm;
                            }
                            string path = this.GetElementOutlinePath(selectedSection);
                            theSecRefNode.path = path;

                            // Contains keeps the same node from being listed twice when the block
                            // below adds it again.
                            if (!listSecRefFlags.Contains(theSecRefNode))
                                listSecRefFlags.Add(theSecRefNode);
                        }
                    }
                    if (!listSecRef.Contains(theSecRefNode))
                        listSecRef.Add(theSecRefNode);
                }
                //PBI#16257
                secRef theSecRefNodeMerge = theSecRefNode;
                // Paragraph number, reference text and highlighting instance are set on every kept
                // reference, so each one reaches crossSecFlag even when the configuration block
                // was skipped.
                theSecRefNodeMerge.ParaNum = selectedSection.Location.Start.OffsetParagraph.ToString();
                var textInstanceCount = this.FindHighlightingTextInstanceIndex(selectedSection, false);
                theSecRefNodeMerge.refTitle = selectedSection.GetElementText();
                theSecRefNodeMerge.TextInstanceCount = textInstanceCount > -1 ? textInstanceCount.ToString() : "0";
                if (!listSecRefFlags.Contains(theSecRefNodeMerge))
                    listSecRefFlags.Add(theSecRefNodeMerge);
            }
            secRefNode.secRef = listSecRef.ToArray();
            crossRefFlagNode.crossSecFlag = listSecRefFlags.ToArray();

            documentObj.secRefList = secRefNode;

            documentObj.crossSecFlagList = crossRefFlagNode;
            return true; //all must be well
        }

        /// <summary>
        /// Returns true when the element overlaps any Word bookmark of its provision, or of the
        /// parent provision for an embedded one. A null provision or an empty bookmark list gives
        /// false.
        /// </summary>
        private bool checkIfItsInsideWordBookmark(Element selectedSection)
        {
            Provision prov = selectedSection.Provision;
            prov = prov is not null && prov.IsEmbedded ? prov.ParentProvision : prov;
            if (prov is not null && prov.WordBookmarkList.Count > 0)
            {
                // The four tests are: the element lies inside a bookmark; a bookmark lies inside
                // the element and starts with it; the element starts strictly inside a bookmark;
                // or the element ends after a bookmark's start and no later than its end.
                if (prov.WordBookmarkList.Any(a => selectedSection.Location.ContainedIn(a.Location)) || prov.WordBookmarkList.Any(a => a.Location.ContainedIn(selectedSection.Location) && a.Location.Start == selectedSection.Location.Start) || prov.WordBookmarkList.Any(a => selectedSection.Location.Start > a.Location.Start && selectedSection.Location.Start < a.Location.End) || prov.WordBookmarkList.Any(a => selectedSection.Location.End > a.Location.Start && selectedSection.Location.End <= a.Location.End))
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Sets secRefNode.link to one link per element that GetLinks returns for the source. Each
        /// link holds the target's bookmark, offsets, page, text and outline path, and a tagged
        /// excerpt of the source text. Marking a target as plain text records it in
        /// plainTextCrossRefList, so only its first link is marked.
        /// </summary>
        private void AddSecRefLinkSubNode(ref secRef secRefNode, SourceElement sourceElement, string sSourceBM)
        {
            string[] word = new string[] { };
            List<Element> refSecList = new List<Element>();
            long start = 0, end = 0;

            // GetLinks fills word and refSecList in parallel. The loop count comes from word and
            // indexes refSecList with the same position, so refSecList must be at least that long.
            m_dataAccess.GetLinks(sourceElement, ref word, ref refSecList, DataAccess.IndexType.Undefined, false);
            List<link> listSecRefLinkList = new List<link>();
            string bmsectionName, sectionName, page;
            string bmPage = string.Empty;
            for (int nIndex = 0; nIndex < word.Count(); nIndex++)
            {
                Element selectedSection = refSecList.ElementAt(nIndex);
                if (selectedSection != null)
                {
                    // The doc text is built the same way as the flag doc string: element text,
                    // space, page, ", Section: ", space, section text.
                    selectedSection.GetElementText(out sectionName);

                    page = selectedSection.Page.ToString();
                    bmPage = selectedSection.GetSectionText();
                    StringBuilder sb = new StringBuilder(sectionName);
                    sb.Append(' ');
                    sb.Append(page);
                    sb.Append(", Section: ");
                    sb.Append(' ');
                    sb.Append(this.GetSectionText(selectedSection));
                    sectionName = sb.ToString();
                    bmsectionName = selectedSection.Bookmark;
                    start = GetAbsoluteCharOffsetToPoint(selectedSection.Location.Start);
                    end = GetAbsoluteCharOffsetToPoint(selectedSection.Location.End);
                }
                else
                {
                    sectionName = string.Empty;
                    page = string.Empty;
                    bmPage = string.Empty;
                    bmsectionName = string.Empty;
                }

                link theSecRefNodeLink = new link();
                // bm1 is the linked element's bookmark and bm2 is the source bookmark passed in by
                // the caller.
                theSecRefNodeLink.bm1 = bmsectionName;
                theSecRefNodeLink.bm2 = sSourceBM;
                string refSectionText;
                if (sourceElement != null)
                {
                    refSectionText = string.Empty;
                    string stringText = string.Empty;
                    // The tree node holding the source's provision supplies an optional heading
                    // line ahead of the source paragraph.
                    TreeNode prov = sourceElement.Provision.Parent;
                    try
                    {
                        // The heading is written only for a numbered provision whose node text
                        // does not start with "Main Text".
                        if (prov.Provision != null && ((NumerationNode)prov.Provision).IsNumbered && prov != null && prov.ToString().StartsWith("Main Text") == false)
                        {
                            if (((NumerationNode)prov.Provision).IsNumbered == false && prov.Provision.JargonList.ContainsJargonType(Jargon.JargonTypes.TitleCll) && prov.Prev != null)
                            {
                                if (((NumerationNode)prov.Prev.Provision).IsNumbered || prov.Prev.Provision.JargonList.ContainsJargonType(Jargon.JargonTypes.Title))
                                    prov = prov.Prev;
                            }
                            // The heading is indented by one space per level from GetLevelsDown
                            // and ends with a <newline> tag ahead of the paragraph text.
                            string text = GetText(prov.Provision as Provision, sourceElement, stringText, false);
                            text = new string(' ', ((prov.Provision).GetLevelsDown())) + text;
                            refSectionText = text + "<newline>" + refSectionText;
                            stringText = refSectionText;

                        }
                        // The source paragraph is read with hierarchyLevel true, so GetText drops
                        // the words before the source element's start.
                        string para = GetText(sourceElement.Provision as Provision, sourceElement, stringText, true);
                        para = new string(' ', ((sourceElement.Provision).GetLevelsDown())) + para;
                        refSectionText += para;
                        stringText = refSectionText;
                        // Following paragraphs are appended, first the source's first child or
                        // else its next sibling, then each next sibling. This continues while the
                        // visible length, raw length minus tag characters, stays under 200.
                        for (TreeNode nextPara = sourceElement.Provision.Children != null && sourceElement.Provision.Children.Count > 0 ? sourceElement.Provision.Children[0] : sourceElement.Provision.Next; nextPara != null && nextPara.Provision != null && stringText.Length < (200) + this.FindLengthOfText(stringText); nextPara = nextPara.Provision.Next)
                        {
                            refSectionText = nextPara != null ? refSectionText + "<newline>" + GetText(nextPara.Provision as Provision, sourceElement, stringText, true) : refSectionText;
                            stringText = refSectionText;
                        }

                    }
                    catch
                    { }
                    // Any exception while building the excerpt is swallowed, and whatever text was
                    // built up to that point is kept.
                    theSecRefNodeLink.refSectionText = refSectionText;
                }


                theSecRefNodeLink.bm1OffsetEnd = end.ToString();
                theSecRefNodeLink.bm1OffsetStart = start.ToString();
                theSecRefNodeLink.page = new string[] { page };
                theSecRefNodeLink.doc = new string[] { sectionName };
                theSecRefNodeLink.section = new string[] { bmPage };
                theSecRefNodeLink.ParaNum = selectedSection != null ? selectedSection.Location.Start.OffsetParagraph.ToString() : string.Empty;
                var instanceCount = this.FindHighlightingTextInstanceIndex(selectedSection, false);
                theSecRefNodeLink.TextInstanceCount = instanceCount > -1 ? instanceCount.ToString() : "0";
                theSecRefNodeLink.refTitle = selectedSection != null ? selectedSection.GetElementText() : string.Empty;
                // The excerpt is labelled with the included template's name for template
                // provisions, otherwise with m_originalDocName.
                if (sourceElement != null && sourceElement.Provision != null && sourceElement.Provision.isIncludeTemplateProvision)
                {
                    var includedTemplate = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == sourceElement.Provision.IncludedTemplateId).FirstOrDefault();
                    theSecRefNodeLink.refSectionDocName = includedTemplate != null ? includedTemplate.IncludedTemplateName : string.Empty;
                }
                else
                {
                    theSecRefNodeLink.refSectionDocName = m_originalDocName;
                }
                // A target outside every Word bookmark is marked plain text once; adding it to
                // plainTextCrossRefList stops later links to the same element from being marked
                // again.
                if (selectedSection != null && !checkIfItsInsideWordBookmark(selectedSection) && !this.plainTextCrossRefList.Contains(selectedSection))
                {
                    theSecRefNodeLink.isPlainText = "y";
                    this.plainTextCrossRefList.Add(selectedSection);
                }
                // Section-title targets are flagged "stm", matching the refType used on secRef
                // nodes.
                if (selectedSection != null && selectedSection.isSectionTitleCrossRef == true)
                {
                    theSecRefNodeLink.flagType = "stm";
                }
                // secRefPrecedingText is cleared before the call and read after it, so a non-empty
                // value belongs to this link; it is then cleared again for the next link.
                if (theSecRefNodeLink.isPlainText != "y")
                {
                    this.secRefPrecedingText = string.Empty;
                    var secRefPrecTextInstance = this.FindHighlightingTextInstanceIndex(selectedSection, true);
                    if (!string.IsNullOrEmpty(this.secRefPrecedingText))
                    {
                        theSecRefNodeLink.textInstanceWithSecRefText = secRefPrecTextInstance > -1 ? secRefPrecTextInstance.ToString() : "0";
                        theSecRefNodeLink.refTitlePrecedingSecRefText = secRefPrecedingText + " ";
                        this.secRefPrecedingText = string.Empty;
                    }

                }

                var getFirstMatchedTablePart = selectedSection != null ? this.GetElementOutlinePath(selectedSection) : string.Empty;
                theSecRefNodeLink.path = getFirstMatchedTablePart;

                listSecRefLinkList.Add(theSecRefNodeLink);
            }

            // The links replace any earlier array on the node passed by reference.
            secRefNode.link = listSecRefLinkList.ToArray();

        }
        /// <summary>
        /// Rebuilds a provision's text word by word from its encoded sentences, restoring the gaps
        /// between words from character offsets and wrapping formatted runs in bold and underline
        /// tags. Text is always added until it reaches 70 characters. After that, words continue
        /// only while the text already written plus this text stays under 200 visible characters;
        /// otherwise "....." ends it and any open tag is closed.
        /// </summary>
        private string GetText(Provision prov, Element sourceElem, string textWrittenTillNow, bool hierarchyLevel)
        {
            string stringWord = string.Empty;
            string refSectionText = string.Empty;
            bool breakCondition = false;
            bool isDecrement = false;
            bool extraCase = false;
            Location m_currentWordLoc = new Location();
            Location prevLocation = new Location();
            int currSentenceNum = 0, wordSpace = 0, wordExtra = 0, nLword = 0;
            MainElement BIUD = null;
            foreach (var Sentence in prov.Sentences)
            {
                int wordCount = Sentence.GetWordCount();
                int index = 0;
                for (index = 0; index < wordCount; index++)
                {
                    // The current word's location spans from the previous word index to this one
                    // within the current sentence.
                    prov.InitLocation(ref m_currentWordLoc, currSentenceNum, index - 1, currSentenceNum, index);
                    if (hierarchyLevel)
                    {
                        // In hierarchy mode, words starting before the source element are skipped;
                        // isDecrement records this so the next kept word gets no leading gap.
                        if (m_currentWordLoc.Start.OffsetCharacter < sourceElem.Location.Start.OffsetCharacter)
                        {
                            isDecrement = true;
                            continue;
                        }
                    }
                    // The word text comes from decoding the sentence's original word code.
                    stringWord = Jargons.Instance.WordEncoder.Decode((int)(Sentence.OriginalWordCodes[index]));
                    nLword = stringWord.Length;
                    if (!isDecrement)
                    {
                        // The gap is this word's start minus the fixed prevLocation start, minus
                        // wordExtra. For "The" at 0 followed by "term" at 4, the base cancels and
                        // the second gap is 4 − 3 = 1 space.
                        wordSpace = m_currentWordLoc.Start.OffsetCharacter - prevLocation.Start.OffsetCharacter - wordExtra;
                        refSectionText += new string(' ', wordSpace);
                    }
                    // Only one formatting run is open at a time: a run starting at this word opens
                    // underline and then bold. CloseTag closes them in the reverse order, so the
                    // tags nest.
                    if (BIUD == null && prov.BiudList.Any(x => x.Location.Start == m_currentWordLoc.Start))
                    {
                        BIUD = (MainElement)(prov.BiudList.FirstOrDefault(x => x.Location.Start.OffsetWord == m_currentWordLoc.Start.OffsetWord));
                        if (BIUD.Attributes.Underline != ElementBiudRange.Inherit)
                            refSectionText += "<underline>";

                        if (BIUD.Attributes.Bold != ElementBiudRange.Inherit)
                            refSectionText += "<bold>";

                    }
                    // The first 70 characters, counting tags, are written with no length check.
                    if (refSectionText.Length < 70)
                        refSectionText += stringWord;
                    else
                    {
                        bool wordWritten = false;
                        // Past 70 characters, words keep coming without a cut only when the source
                        // element lies in or is this provision, the combined visible text is under
                        // 200, and the word does not start before the source element.
                        if (sourceElem.Provision.Location.IsWithin(prov.Location) || sourceElem.Provision.IsSame(prov))
                        {
                            if ((textWrittenTillNow + refSectionText).Length < (200) + FindLengthOfText(textWrittenTillNow + refSectionText))
                            {
                                if (sourceElem.Location.Start.OffsetCharacter <= m_currentWordLoc.Start.OffsetCharacter)
                                {
                                    if (extraCase)
                                    {
                                        extraCase = false;
                                        refSectionText += "<newline>";
                                    }
                                    refSectionText += stringWord;
                                    wordWritten = true;
                                }
                                else
                                {
                                    // A word before the source element ends the excerpt with
                                    // "....." and stops both loops.
                                    extraCase = true;
                                    refSectionText += ".....";
                                    breakCondition = true;
                                    break;
                                }
                            }
                        }

                        if (!wordWritten)
                        {
                            // Otherwise, hierarchy mode still allows the word while under the
                            // 200-character visible budget; any other case ends with "....." and
                            // closes the open tag.
                            if (hierarchyLevel == true && (textWrittenTillNow + refSectionText).Length < (200) + FindLengthOfText(textWrittenTillNow + refSectionText))
                                refSectionText += new string(' ', wordSpace) + stringWord;
                            else
                            {
                                refSectionText += ".....";
                                CloseTag(ref BIUD, ref refSectionText);
                                breakCondition = true;
                                break;
                            }
                        }
                    }
                    // logic for tags done, just close them
                    if (BIUD != null)
                    {
                        // An open run is closed when it and a formatting entry both end at this
                        // word's end.
                        if (prov.BiudList.Any(x => x.Location.End == m_currentWordLoc.End && m_currentWordLoc.End == BIUD.Location.End))
                        {
                            BIUD = (MainElement)(prov.BiudList.FirstOrDefault(x => x.Location.End.OffsetWord == m_currentWordLoc.End.OffsetWord));
                            CloseTag(ref BIUD, ref refSectionText);
                        }
                    }

                    // wordExtra accumulates the characters already accounted for. After skipped
                    // words it also absorbs the kept word's start offset, so the next gap is
                    // measured from that word.
                    wordExtra = isDecrement ? nLword + wordExtra + wordSpace + m_currentWordLoc.Start.OffsetCharacter : nLword + wordExtra + wordSpace;
                    isDecrement = false;
                }
                // The sentence counter advances once per sentence but never past the last sentence
                // index.
                currSentenceNum = prov.Sentences.Count > currSentenceNum + 1 ? currSentenceNum + 1 : currSentenceNum;
                // A length cut closes any open tag before leaving the sentence loop.
                if (breakCondition == true)
                {
                    CloseTag(ref BIUD, ref refSectionText);
                    break;
                }
            }

            return refSectionText;
        }

        /// <summary>
        /// Counts the characters taken by markup tags, so raw length minus this is the visible
        /// length. For example, "&lt;bold&gt;abc&lt;closebold&gt;" gives 6 + 11 = 17, leaving 3
        /// visible characters out of 20.
        /// </summary>
        private int FindLengthOfText(string text)
        {
            return Regex.Matches(text, "<newline>").Count * 9 + Regex.Matches(text, "<bold>").Count * 6 + Regex.Matches(text, "<underline>").Count * 11 + Regex.Matches(text, "<closebold>").Count * 11 + Regex.Matches(text, "<closeunderline>").Count * 16;
        }
        /// <summary>
        /// Appends the closing tags for an open run (bold, then underline) and clears the
        /// reference, so a second call writes nothing. It returns false only if an exception is
        /// raised.
        /// </summary>
        private bool CloseTag(ref MainElement biud, ref string text)
        {
            try
            {
                if (biud != null)
                {
                    if (biud.Attributes.Bold != ElementBiudRange.Inherit)
                        text += "<closebold>";

                    if (biud.Attributes.Underline != ElementBiudRange.Inherit)
                        text += "<closeunderline>";
                    biud = null;
                }

                return true;
            }
            catch { return false; }

        }
    }
}
