/*
 * Turns the analyzed document's table of contents into the nested outline of the DealProof results
 * document, and separately gathers instrument-level attributes into typed lists.
 * AddDocumentOutline walks the TOC strings and elements that the data access layer returns side by
 * side. It derives each entry's level from its leading spaces and builds an item node carrying
 * page, title, offsets, navigation label and links, plus a numbering string and a short text
 * excerpt for deeper provisions. AddOutlineItemToResults then places each node either flat or
 * under the newest item one level up, and the top-level list becomes the document outline.
 * ProcessDocumentAttributes walks the instruments and fills caller-supplied date, party, governing
 * law, lawyer, law firm, address and monetary lists.
 */
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    using System;
    using System.Linq;
    using System.Xml.Serialization;
    using System.Xml.Schema;
    using VALTEBEX.VELROVEX.Analyzer.Shared;
    using VALTEBEX.VELROVEX.Analyzer.Document;
    using VALTEBEX.VELROVEX.Analyzer.Common;
    using VALTEBEX.VELROVEX.Analyzer.Jargon;
    using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd;
    using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;

    public partial class DealProofWriter : IAnalysisFileWriter
    {
        /// <summary>
        /// Relies on the TOC string array and the element list being index-aligned. With an empty
        /// TOC the document outline is left untouched, and the method returns true on every path
        /// that does not throw.
        /// </summary>
        private bool AddDocumentOutline(ref document documentObj)
        {

            String[] arrayTOC = new string[] { };
            List<SourceElement> TOCElementList = new List<SourceElement>();
            long startOfOutlineItem = 0;
            long endOfOutlineItem = 0;
            List<object> itemItemList = new List<object>();
            // Fills both collections at once, so index i of arrayTOC is the display string for
            // element i; the loop below reads them pairwise.
            m_dataAccess.GetTOCDetailedNoPage(ref arrayTOC, ref TOCElementList, true);
            int intTOCLength = TOCElementList.Count();
            Element outlineItem = null;
            if (intTOCLength > 0)
            {
                outline outlineCollection = new outline();

                var outlineItemNode = new List<item>();
                for (int tocIndex = 0; tocIndex < intTOCLength; tocIndex++)
                {
                    outlineItem = (Element)TOCElementList.ElementAt(tocIndex);
                    string currentTOCString = arrayTOC.ElementAt(tocIndex);
                    // An entry titled literally "Untitled" takes its provision's label text
                    // instead, when a label exists.
                    if (currentTOCString.Equals("Untitled") && outlineItem.Provision != null && outlineItem.Provision.Label != null)
                    {
                        currentTOCString = outlineItem.Provision.Label.ToString();
                    }
                    // When this entry and the next are both SubInstrument items or schedules (see
                    // check), the next one's provisions are appended to this one and the index
                    // skips past it. The pair then produces a single outline node titled with this
                    // entry's string.
                    if (tocIndex != (intTOCLength - 1) && check(outlineItem) && check(TOCElementList.ElementAt(tocIndex + 1)))
                    {
                        var outlineItem1 = (SubInstrument)TOCElementList.ElementAt(tocIndex + 1);
                        ((SubInstrument)outlineItem).ProvisionList.AddRange(outlineItem1.ProvisionList);
                        tocIndex++;
                    }

                    String tempSourceElementText;
                    String tempPageText;
                    String tempBBokmarkText;
                    if (outlineItem != null)
                    {
                        tempPageText = Convert.ToString(outlineItem.Page);
                        tempBBokmarkText = outlineItem.Bookmark;
                        // Location points are converted to absolute character positions in the
                        // document; they are later written out as strings.
                        startOfOutlineItem = GetAbsoluteCharOffsetToPoint(outlineItem.Location.Start);
                        endOfOutlineItem = GetAbsoluteCharOffsetToPoint(outlineItem.Location.End);
                    }
                    else
                    {
                        tempPageText = string.Empty;
                        tempBBokmarkText = string.Empty;
                    }

                    // The level is the number of leading spaces divided by ten with integer
                    // division. So 20 or 25 spaces give level 2, and fewer than ten spaces give
                    // level 0.
                    int outlineItemLevel = GetTOCLevel(currentTOCString) / 10;
                    item outlineItemNode1 = new item();
                    object outlineItemObject = outlineItemNode1;
                    // The node is passed as an object so the shared ElementProcessor can fill
                    // bookmark and offset data; the end offset is passed before the start offset.
                    this.ElementProcessor(ref outlineItemObject, tempBBokmarkText, string.Empty, endOfOutlineItem.ToString(), startOfOutlineItem.ToString());
                    outlineItemNode1.level = outlineItemLevel.ToString();

                    // Embedded provisions are written one level deeper in the level string only.
                    // The unadjusted outlineItemLevel is still what AddOutlineItemToResults uses
                    // for nesting.
                    if (outlineItem.Provision != null)
                    {
                        outlineItemNode1.level = outlineItem.Provision.IsEmbedded ? (outlineItemLevel + 1).ToString() : outlineItemLevel.ToString();
                    }

                    //Add/Append the paragraph num and Section Ref Text
                    if (outlineItemLevel >= 2 && outlineItem.Provision != null && !outlineItem.Provision.IsTableProvision)
                    {
                        // Non-justified provisions always get the extra text. Justified ones get
                        // it only when they sit at the top of a page or look like a single-line
                        // article heading.
                        if (!outlineItem.Provision.IsJustified || (outlineItem.Provision.IsJustified && (outlineItem.Provision.IsAtTopOfPage() || IsSingleLineArticleHeading(outlineItem.Provision))))
                        {
                            // Each extra field is set only when its text is non-empty, so it is
                            // omitted rather than written blank.
                            string secRefText = GetSecRefSourceText(outlineItem);
                            if (!string.IsNullOrEmpty(secRefText))
                            {
                                outlineItemNode1.secRefSourceText = secRefText;
                            }
                            string numerationText = getNumerationText(outlineItem);
                            if (!string.IsNullOrEmpty(numerationText))
                            {
                                outlineItemNode1.numerationOutlineText = numerationText;
                            }
                        }
                    }



                    page pageNode = new page();
                    pageNode.Text = new String[] { tempPageText.Trim() };
                    // The page value keeps its untrimmed text. The title below is trimmed, which
                    // strips the indentation spaces that encoded the level.
                    outlineItemNode1.page = new String[] { tempPageText };
                    var titleNode = new title();
                    titleNode.Text = new String[] { currentTOCString.Trim() };
                    outlineItemNode1.title = new title[] { titleNode };

                    // Defaults to the analyzed document's name; provisions from an included
                    // template override it below.
                    outlineItemNode1.refDocName = m_originalDocName;
                    // The cast assumes every TOC element is a StorageSourceElement. A label
                    // supplies the paragraph offset and the text used to navigate to the item.
                    if (((StorageSourceElement)outlineItem).Label != null)
                    {
                        outlineItemNode1.ParaNum = ((StorageSourceElement)outlineItem).Label.Location.Start.OffsetParagraph.ToString();
                        outlineItemNode1.outlineTitleToNavigate = ((StorageSourceElement)outlineItem).Label.ToString();
                    }
                    if (outlineItem != null && outlineItem.Provision != null && outlineItem.Provision.isIncludeTemplateProvision)
                    {
                        // If no included-template record matches the provision's template id, the
                        // reference document name becomes empty rather than keeping the original
                        // name.
                        var includeTemplateProvision = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == outlineItem.Provision.IncludedTemplateId).FirstOrDefault();

                        outlineItemNode1.refDocName = includeTemplateProvision != null ? includeTemplateProvision.IncludedTemplateName : string.Empty;
                    }
                    if (outlineItem != null)
                    {
                        this.AddLinkSubNode(ref outlineItemNode1, ref outlineItem);
                    }

                    // Items whose level string StringUtil.IsCharacter matches against '0' go
                    // straight into the top-level list. AddOutlineItemToResults returns early for
                    // them because their parsed level is not positive, so they are not added
                    // twice.
                    if (StringUtil.IsCharacter(outlineItemNode1.level, '0'))
                    {
                        outlineItemNode.Add(outlineItemNode1);
                    }

                    if (outlineCollection.item != null)
                    {
                        List<item> list = outlineCollection.item.ToList();
                        list.Add(outlineItemNode1);
                        outlineCollection.item = list.ToArray();
                    }
                    else
                    {
                        outlineCollection.item = new[] { outlineItemNode1 };
                    }

                    // Every node, level-0 ones included, is offered to the nesting routine. That
                    // routine decides whether to append it flat, nest it, or leave it alone.
                    this.AddOutlineItemToResults(ref outlineItemNode, outlineItemNode1, outlineItemLevel);
                }
                // Only the top-level list is assigned; deeper items reach the document through the
                // itemList arrays of their ancestors.
                documentObj.outline = outlineItemNode.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Recognizes headings like the example below: the provision's starting section number
        /// uses, or is followed by, a hyphen, and its jargon includes a numeral. Any exception is
        /// swallowed and treated as false.
        /// </summary>
        private bool IsSingleLineArticleHeading(Provision prov)
        {
            try
            {
                // Only the first section number marked as starting the provision is considered. A
                // provision with no section numbers yields null and so returns false.
                var num = prov.SectionNumbers.Count > 0 ? (SectionNumberText)prov.SectionNumbers.FirstOrDefault(sectionNumber => ((SectionNumberText)sectionNumber).StartsProv) : null;
                if (num != null && (num.FirstPart.Punctuation == SectionNumberPunctuation.Hyphen || num.IsFollowedByHyphen))
                {
                    if (prov.JargonList.ContainsJargonType(JargonTypes.Numeral))
                    {
                        return true; // Example Article XVI—BENEFIT PLANS
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Builds the full number of a provision, recursively prefixing the numbers of
        /// numeration-node ancestors; any exception returns the text built so far.
        /// </summary>
        private string getNumerationText(Element outlineItem)
        {
            string numberatedText = "";
            try
            {
                SectionNumberText number = null;

                if (outlineItem.Provision != null && outlineItem.Provision.SectionNumbers.Count > 0)
                {
                    number = (SectionNumberText)outlineItem.Provision.SectionNumbers.FirstOrDefault(num => ((SectionNumberText)num).StartsProv);

                    if (number != null)
                    {
                        // Walks at most PartCount linked parts and stops early if the chain ends.
                        // A dot follows a period-punctuated part only when more parts remain, so
                        // parts 4 and 2 give "4.2" with no trailing dot.
                        int partsRemaining = number.PartCount;
                        for (var part = number.FirstPart; partsRemaining > 0 && part != null; part = part.Next)
                        {
                            numberatedText += part.Text;
                            partsRemaining--;

                            if (part.Punctuation == SectionNumberPunctuation.Period && partsRemaining > 0)
                                numberatedText += ".";
                        }
                        // Paren punctuation and the lower-alpha and lower-roman styles are
                        // wrapped, so "b" becomes "(b)" and "iii" becomes "(iii)".
                        if (number.Punctuation == SectionNumberPunctuation.Paren || number.TextPart.Style == SectionNumberStyle.lower_alpha || number.TextPart.Style == SectionNumberStyle.lower_roman)
                            numberatedText = "(" + numberatedText + ")";

                        // Upper-Roman numbers get no parent prefix. Otherwise, when the parent is
                        // a numeration node, its full number is prepended: "(b)" under "4.2"
                        // becomes "4.2(b)", and deeper nesting accumulates through the recursion.
                        StorageSourceElement parent = (StorageSourceElement)outlineItem.Provision.Parent;
                        //As adding section numbers of parent, no need to iterate which is suppose to end up calling repeatedly as its nested
                        if (number.TextPart.Style != SectionNumberStyle.Roman && parent != null &&
                            parent.SourceElementType == SourceElementType.NumerationNode)
                        {
                            string t = getNumerationText(outlineItem.Provision.Parent);
                            // If the parent yields no number, its previous sibling is tried once
                            // in its place.
                            if (string.IsNullOrEmpty(t) && outlineItem.Provision.Parent.Prev != null)
                                t = getNumerationText(outlineItem.Provision.Parent.Prev);
                            numberatedText = t + numberatedText;
                        }
                    }
                }
                return numberatedText;
            }
            catch
            {
                return numberatedText;
            }
        }

        /// <summary>
        /// Builds a text excerpt around a provision, joined by the literal marker
        /// "&lt;newline&gt;": a numbered parent's text, then the provision's own text, then
        /// following text. Each part is indented by the space count GetLevelsDown returns. A null
        /// item or provision gives an empty string, and an exception gives the text gathered so
        /// far.
        /// </summary>
        private string GetSecRefSourceText(Element outlineItem)
        {
            String secrefSourceText = String.Empty;
            String prevText = String.Empty;
            if (outlineItem != null && outlineItem.Provision != null)
            {
                // Identify the parent level based on the Level of the Provison
                TreeNode nodeParent = outlineItem.Provision.Parent;

                try
                {
                    // The parent's text is added only for a numbered parent whose text does not
                    // start with "Main Text". It is placed before the marker, and the provision's
                    // own text is appended after it.
                    if (nodeParent.Provision != null && nodeParent.Provision.IsNumbered && nodeParent != null
                       && !nodeParent.ToString().StartsWith("Main Text"))
                    {
                        if (!nodeParent.Provision.IsNumbered && nodeParent.Provision.JargonList.ContainsJargonType(JargonTypes.AlphaList))
                        {
                            if (nodeParent.Prev != null && (nodeParent.Prev.Provision.IsNumbered ||
                              nodeParent.Prev.Provision.JargonList.ContainsJargonType(JargonTypes.RomanNumeralList)))
                            {
                                nodeParent = nodeParent.Prev;
                            }

                        }
                        // prevText carries the excerpt built so far into GetText; the last
                        // argument is false for the parent and true for the item and the nodes
                        // after it.
                        string parentProvisionText = GetText(nodeParent.Provision, outlineItem, prevText, false);
                                                                   // Identify the level of the provision in tree structure align the text with " "
                        parentProvisionText = new string(' ', ((StorageSourceElement)nodeParent.Provision).GetLevelsDown()) + parentProvisionText;
                        secrefSourceText = parentProvisionText + "<newline>" + secrefSourceText;
                        prevText = secrefSourceText;
                    }

                    // Retrieve Provision text and assign to reference setion text     
                    String sourceProvisionText = GetText(outlineItem.Provision, outlineItem, prevText, true);
                    // Identify the level of the provision in tree structure align the text with " "
                    sourceProvisionText = new string(' ', ((StorageSourceElement)outlineItem.Provision).GetLevelsDown()) + sourceProvisionText;
                    secrefSourceText = secrefSourceText + sourceProvisionText;
                    prevText = secrefSourceText;

                    // Apply Grab and Go algorithm to append text
                    TreeNode node;
                    // Following text starts at the first child if there is one, otherwise at the
                    // next sibling, and continues through that node's later siblings.
                    if (outlineItem.Provision.Children != null && outlineItem.Provision.Children.Count > 0)
                        node = outlineItem.Provision.Children[0];
                    else
                        node = outlineItem.Provision.Next;

                    // Appending continues while the excerpt is shorter than 200 plus
                    // FindLengthOfText of itself. The check runs before each append, so the last
                    // line can pass that limit. The walk also stops at the first node without a
                    // provision.
                    while (node != null && node.Provision != null && prevText.Length < 200 + FindLengthOfText(prevText))
                    {
                        secrefSourceText = node != null ? secrefSourceText + "<newline>" + GetText(node.Provision, outlineItem, prevText, true) : secrefSourceText;
                        prevText = secrefSourceText;
                        node = node.Provision.Next;
                    }

                }
                catch
                {
                    // Conversion failed. return with whatever we got.
                    return secrefSourceText;
                }

            }
            return secrefSourceText;
        }

        /// <summary>
        /// True only when the runtime class name, lowercased and without namespace, is
        /// "subinstrument" and the kind is Item or Schedule; a class with any other name returns
        /// false.
        /// </summary>
        private bool check(Element outlineItem)
        {
            if (outlineItem.GetType().Name.ToLower() == "subinstrument")
            {
                SubInstrument outlineItem1 = (SubInstrument)outlineItem;
                if (outlineItem1.SubInstrumentType == SubInstrumentType.Item || outlineItem1.SubInstrumentType == SubInstrumentType.Schedule)
                {
                    return true;
                }
            }

            return false;
        }

        ///*Outline Item in the results cocument added element will be of type item
        //    * link will again be an array of links objects 
        //    * Dependent on level the item will be nested inside other item item 
        //    * e.g. if the item is at level 1 ,it will be under outline, If it is at level 2 item it will be inside outline level1 items*/
        private void AddOutlineItemToResults(ref List<item> outline, item outlineItemNode, int outlineLevel)
        {
            // Places one node flat, under the newest top-level chain, or not at all. Depth follows
            // outlineLevel, the unadjusted TOC level, although the node's level string may be one
            // higher for embedded provisions.
            item currentOutline = new item();
            int intOutlineItemLevel = -1;
            bool newItemNodeAdded = false;
            //Since we already create TOC levels starting with level 1, the first level will always be level 1
            // but that level can have other levels inside as series of nesting of items
            if (outline.Count > 0 && StringUtil.IsNotCharacter(outline.ElementAt(0).level, '0') &&
                StringUtil.IsNotCharacter(outlineItemNode.level, '0'))
            {
                // Nesting happens only when the outline begins with a level-0 item. Otherwise, if
                // neither the first item nor the new one is at level '0', the outline stays flat
                // and the node is appended.
                outline.Add(outlineItemNode);
                return;
            }
            //start from the end lastItemAdded and find the lastResultsEntryAdded at outlineLevel-1 
            int leastLevelIndex = outlineLevel - 1; // Index for the deepest level of the Outline.
            string strLevelIndex = leastLevelIndex.ToString();
            if (outlineItemNode != null && outlineItemNode.level != null)
                Int32.TryParse(outlineItemNode.level, out intOutlineItemLevel);

            // Level-0 or unparsable level strings are left to the caller, which adds level-0 items
            // to the top list itself.
            if (intOutlineItemLevel <= 0) //defensive but in this case it will never be less than we are checking for 0
                return;
            // With an empty list, a node with a positive level becomes the first top-level item.
            if (outline.Count == 0)
            {
                outline.Add(outlineItemNode);
                return;
            }

            // Nesting always follows the newest top-level item, and that item's parsed level is
            // the starting depth.
            item lastOutlineItem = outline.Last();
            int currentOutlineLevel = 0;
            int.TryParse(lastOutlineItem.level, out currentOutlineLevel);

            // Descends one level per step through the last item of the first itemList until
            // reaching depth outlineLevel - 1. For example, with a level-0 top item and a new
            // level-2 node, one step reaches the newest level-1 child, and the node is appended to
            // that child's list.
            for (; currentOutlineLevel < outlineLevel - 1; currentOutlineLevel++)
            {
                if (lastOutlineItem.itemList != null && lastOutlineItem.itemList.Count() > 0)
                {
                    lastOutlineItem = lastOutlineItem.itemList.ElementAt(0).item.Last();
                }
                else
                {
                    // A level with no children takes the node directly. The flag stops the append
                    // further down from inserting it a second time.
                    lastOutlineItem.itemList = new[] { new itemList { level = outlineLevel.ToString(), item = new[] { outlineItemNode } } };
                    newItemNodeAdded = true;
                    break;
                }
            }

            // Also covers the case where the loop never ran, such as a level-1 node under a
            // level-0 top item, which joins that top item's children.
            currentOutline = lastOutlineItem;
            if (currentOutline.itemList == null)
            {
                currentOutline.itemList = new[] { new itemList { level = outlineLevel.ToString(), item = new[] { outlineItemNode } } };
                return;
            }

            // Only the first itemList entry is read and extended here. A null first entry gets a
            // new list added after it, and a null item array is replaced.
            List<itemList> itemLists = currentOutline.itemList.ToList();
            if (itemLists.ElementAt(0) == null)
            {
                itemLists.Add(new itemList { level = outlineLevel.ToString(), item = new[] { outlineItemNode } });
            }
            else if (itemLists.ElementAt(0).item == null)
            {
                itemLists.ElementAt(0).item = new[] { outlineItemNode };
            }
            else
            {
                var temp = itemLists.ElementAt(0).item.ToList();
                if (!newItemNodeAdded)
                {
                    temp.Add(outlineItemNode);
                }
                itemLists.ElementAt(0).item = temp.ToArray();
            }
            currentOutline.itemList = itemLists.ToArray();
        }


        /// <summary>
        /// Replaces the node's link array with one link per link element found for the outline
        /// item; each link carries page, section, document text and offsets. The loop count comes
        /// from the string array, and elements are read from list_links at the same index.
        /// </summary>
        private void AddLinkSubNode(ref item itemNode, ref Element outlineItem)
        {
            string[] arrayLinks = new string[] { };
            List<Element> list_links = new List<Element>();
            List<link> links = new List<link>();
            long endOfOutlineItem = 0;
            long startOfOutlineItem = 0;
            string docText = string.Empty;
            string pageText;
            string sectionText = string.Empty;
            string bookmarkText;
            string refObjectCaseText;
            Element linkItem = null;
            m_dataAccess.GetLinks(outlineItem, ref arrayLinks, ref list_links, DataAccess.IndexType.Undefined, false);

            for (int linkIndex = 0; linkIndex < Enumerable.Count(arrayLinks); linkIndex++)
            {
                linkItem = list_links.ElementAt(linkIndex);
                // A null entry still produces a link node, with empty page, section and document
                // text.
                if (linkItem != null)
                {
                    linkItem.GetElementText(out docText);
                    pageText = Convert.ToString(linkItem.Page);
                    sectionText = linkItem.GetSectionText();
                    bookmarkText = linkItem.Bookmark;
                    startOfOutlineItem = GetAbsoluteCharOffsetToPoint(linkItem.Location.Start);
                    endOfOutlineItem = GetAbsoluteCharOffsetToPoint(linkItem.Location.End);
                    refObjectCaseText = string.Empty;
                }
                else
                {
                    docText = string.Empty;
                    pageText = string.Empty;
                    sectionText = string.Empty;
                    bookmarkText = string.Empty;
                    refObjectCaseText = string.Empty;
                }

                link linkNode = new link();
                object nd = linkNode;
                this.ElementProcessor(ref nd, bookmarkText, refObjectCaseText, endOfOutlineItem.ToString(), startOfOutlineItem.ToString());
                linkNode.page = new String[] { pageText };
                linkNode.section = new String[] { sectionText };
                linkNode.doc = new String[] { docText };
                links.Add(linkNode);
            }

            // An outline item without links gets an empty array rather than null.
            itemNode.link = links.ToArray();
        }

        /// <summary>
        /// Counts leading spaces only, so a tab stops the count. An all-space string returns its
        /// full length and an empty string returns 0; callers divide the result by ten.
        /// </summary>
        private int GetTOCLevel(string tocItem)
        {
            int index = 0;
            for (index = 0; index < tocItem.Length; index++)
            {
                char tocValue = Enumerable.ElementAt(tocItem, index);
                if (' ' != tocValue)
                {
                    break;
                }
            }
            return index;
        }

        /// <summary>
        /// Fills the caller's lists in place from every instrument in the working document, so all
        /// the lists must be non-null. Attribute types other than the five handled below are
        /// ignored.
        /// </summary>
        private void ProcessDocumentAttributes(ref DateList docDateList, ref MainElementList governingLawList, ref MainElementList partyList, ref MainElementList lawFirmList, ref MainElementList lawyerList, ref MainElementList addressList, ref MainElementList MonetaryValues)
        {

            bool coverPagePartiesCopied = false;
            // Visits the working document's first child and then its successive Next siblings; the
            // cast assumes each of them is an Instrument.
            for (Instrument instrument = (Instrument)m_workingDocument.GetChild(0);
                instrument != null;
                instrument = (Instrument)(instrument.Next))
            {

                // Cover-page remnants contribute only their parties, and only in PartiesOnly mode;
                // their dates and other attributes are skipped.
                if (instrument != null && instrument.IsCoverPageRemnant())
                {
                    if (Configuration.Configuration.Instance.Mode == AnalyzerMode.PartiesOnly)
                    {
                        if (instrument.PartyInstrumentAttributesInCurrentInstr.Count > 0)
                        {
                            partyList.CopyFrom(instrument.PartyInstrumentAttributesInCurrentInstr);
                        }
                    }
                }
                else
                {
                    // Dates are copied and re-sorted by position for each non-remnant instrument.
                    docDateList.CopyFrom(instrument.InstrumentDates);
                    docDateList.SortByLocation();
                    MainElementList instrumentAttributeList = new MainElementList();

                    // Collects this instrument's InstrumentAttribute elements, ordered by start
                    // location, for the type dispatch below.
                    instrument.AddToList(instrumentAttributeList, SourceElementType.InstrumentAttribute, LocationType.Start, true);
                    instrumentAttributeList.SortByLocation();

                    // In CoverPageOnly mode, Document.CoverPageInstr.PartyInstrumentAttributesInCurrentInstr is empty. That
                    // is why we retrieve and store all parties on the cover page in a separate collection
                    // called PartyInstrumentAttributeInCoverPageList.
                    if (Document.CoverPageInstr != null && Document.CoverPageInstr.PartyInstrumentAttributesInCurrentInstr.Count > 0)
                    {
                        // The flag makes the cover page's parties copy once, even though this
                        // branch runs for every non-remnant instrument. While the cover page has
                        // parties, no instrument's own party collection is copied here.
                        if (!coverPagePartiesCopied)
                        {
                            partyList.CopyFrom(Document.CoverPageInstr.PartyInstrumentAttributesInCurrentInstr);
                            coverPagePartiesCopied = true;
                        }
                    }
                    else
                    {
                        partyList.CopyFrom(instrument.PartyInstrumentAttributesInCurrentInstr);
                    }
                    partyList.SortByLocation();

                    // Null entries are skipped, and each attribute goes to at most one list
                    // according to its type.
                    foreach (InstrumentAttribute instrumentAttributeItem in instrumentAttributeList)
                    {
                        if (instrumentAttributeItem != null)
                        {
                            if (instrumentAttributeItem.Type == AttributeType.GoverningLaw)
                            {
                                governingLawList.Add(instrumentAttributeItem);
                            }
                            else if (instrumentAttributeItem.Type == AttributeType.Party)
                            {
                                partyList.Add(instrumentAttributeItem);
                            }

                            else if (instrumentAttributeItem.Type == AttributeType.Lawyer)
                            {
                                lawyerList.Add(instrumentAttributeItem);
                            }
                            else if (instrumentAttributeItem.Type == AttributeType.LawFirm)
                            {
                                lawFirmList.Add(instrumentAttributeItem);
                            }
                            else if (instrumentAttributeItem.Type == AttributeType.Address)
                            {
                                addressList.Add(instrumentAttributeItem);
                            }
                        }
                    }
                }
            }
            // Monetary values are taken from the whole document once, after the loop, not per
            // instrument.
            if (Document.MonetaryValues.Count > 0)
                MonetaryValues.CopyFrom(Document.MonetaryValues);

        }
    }
}
