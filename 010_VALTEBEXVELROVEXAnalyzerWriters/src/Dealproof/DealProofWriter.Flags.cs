/*
 * Converts analysis results into objects of the DealProof schema types and attaches them to a
 * document object. The title lookups turn a referenced document, attachment template or law name
 * into its numeric reference id. AddDefTermInstanceList builds one instance entry per link of a
 * defined term. AddDocumentInstrumentInformation walks the working document's top-level
 * instruments. AddDocumentFlagsInformation sorts error flags from m_dataAccess into one container
 * per category, then calls AddPhraseConformanceFlags, so the phrase conformance node always comes
 * after the category nodes. Every flag list keeps Items and ItemsElementName as parallel arrays
 * that must grow together.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;
using document = VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.document;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public partial class DealProofWriter : IAnalysisFileWriter
    {
        #region Helper Methods

        /// <summary>
        /// Returns the numeric refId of the first docRef whose first title text matches by
        /// StringUtil.IsSame. Attachment templates are searched only when the configuration flags a
        /// contract express document and no docRef matched. The result is -1 when nothing matches.
        /// Int32.TryParse writes 0 when it fails, so a matched entry with a non-numeric refId gives
        /// 0, not -1.
        /// </summary>
        int ResolveRefDocIndex(string tempExternRefDoc, VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.document documentObj)
        {
            // -1 is the "not found" result and stays only if neither branch below runs TryParse.
            var refDocIndex = -1;

            VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.docRef docRefX = null;

            var docRefs = documentObj.docRefList.docRef.ToList();

            foreach (var docRef in docRefs)
            {

                // Only the first text run of the title is compared, so a title split over several
                // runs matches on its first part alone.
                string title = docRef.title.Text[0];
                if (StringUtil.IsSame(tempExternRefDoc, title))
                {
                    docRefX = docRef;
                    break;
                }
            }

            VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.attachTemplateRef attachTemplateX = null;

            // Attachment templates are a fallback only in this configuration; in any other mode an
            // attachment title resolves to -1.
            if (Configuration.Configuration.Instance.IsAEContractExpressDocument)
            {
                var docAttachments = documentObj.attachTemplateRefList.attachTemplate.ToList();
                if (docRefX == null && docAttachments.Count > 0)
                {
                    foreach (var attachTemplate in docAttachments)
                    {
                        string title = attachTemplate.title.Text[0];
                        if (StringUtil.IsSame(tempExternRefDoc, title))
                        {
                            attachTemplateX = attachTemplate;
                            break;
                        }
                    }
                }
            }


            // A docRef match takes priority over an attachment template match with the same title,
            // because the template search runs only when docRefX is null.
            if (docRefX != null)
            {
                Int32.TryParse(docRefX.refId, out refDocIndex);
            }
            else if (attachTemplateX != null)
            {
                Int32.TryParse(attachTemplateX.refId, out refDocIndex);
            }



            return refDocIndex;
        }

        /// <summary>
        /// Same lookup as ResolveRefDocIndex but over refLawList, returning the law's refLawId. It
        /// gives -1 when no title matches and 0 when the matched id does not parse.
        /// </summary>
        int ResolveRefLawIndex(string sTempExternRefDoc, VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.document documentObj)
        {
            var refLawIndex = -1;

            law lawX = null;

            foreach (var law in documentObj.refLawList.law)
            {

                string title = law.title.Text[0];
                if (StringUtil.IsSame(sTempExternRefDoc, title))
                {
                    lawX = law;
                    break;
                }
            }

            if (lawX != null)
            {
                Int32.TryParse(lawX.refLawId, out refLawIndex);
            }

            return refLawIndex;
        }

        private bool AddDocumentLocalDontCatchList(ref document documentObj)
        {
            List<string> dontCatchList = new List<string>();
            List<string> dontCatchs = new List<string>();
            if (dontCatchList.Count > 0)
            {
                foreach (string dontCatchStr in dontCatchList)
                {
                    dontCatchs.Add(dontCatchStr);
                }

                documentObj.localDontCatchList = dontCatchs.ToArray();
            }

            return true;
        }

        private bool AddDocumentLocalPhraseList(ref document documentObj)
        {
            List<string> phraseList = new List<string>();
            if (phraseList.Count > 0)
            {

                List<phrase> phrases = new List<phrase>();
                foreach (string phraseStr in phraseList)
                {
                    phrase phrase = new phrase();
                    phrase.Text = new[] { phraseStr };
                    phrases.Add(phrase);
                }

                documentObj.localPhraseList = phrases.ToArray();
            }

            return true;
        }

        /// <summary>
        /// Appends one new dt_instanceList to definedTermNode, holding one dt_instance per link
        /// element that m_dataAccess.GetLinks reports for elementNode. Each call adds a list, even
        /// an empty one, so calling it twice for the same term gives two lists. The ref parameter
        /// lets the array be replaced when it grows.
        /// </summary>
        private bool AddDefTermInstanceList(ref definedTerm definedTermNode, Document.Element elementNode, string docText)
        {
            long linkStart = 0;
            long linkEnd = 0;

            dt_instanceList definedTermInstanceListNode = new dt_instanceList();
            List<dt_instance> definedTermInstances      = new List<dt_instance>();

            string[] flaggedWordRefs = null;
            string linkText, linkPage, linkSect = string.Empty, linkBmark, linkRef;

            var linkElementList = new List<Document.Element>();

            // GetLinks fills linkElementList, which drives the loop; flaggedWordRefs is filled as
            // well but not read afterwards.
            m_dataAccess.GetLinks(elementNode, ref flaggedWordRefs, ref linkElementList, DataAccess.IndexType.Undefined, false);


            foreach (var linkElement in linkElementList)
            {
                if (linkElement != null)
                {
                    linkPage = linkElement.Page.ToString();
                    linkSect = GetSectionText(linkElement);
                    linkBmark = linkElement.Bookmark;
                    linkStart = this.GetAbsoluteCharOffsetToPoint(linkElement.Location.Start);
                    linkEnd = this.GetAbsoluteCharOffsetToPoint(linkElement.Location.End);
                }
                linkRef = String.Empty;

                // A null entry from GetLinks takes the else branch and gives an instance with
                // empty texts.
                if (linkElement != null)
                {
                    linkElement.GetElementText(out linkText);
                    linkPage = linkElement.Page.ToString();
                    linkBmark = linkElement.Bookmark;
                    linkStart = this.GetAbsoluteCharOffsetToPoint(linkElement.Location.Start);
                    linkEnd = this.GetAbsoluteCharOffsetToPoint(linkElement.Location.End);
                    linkRef = String.Empty;
                }
                else
                {
                    linkText = string.Empty;
                    linkPage = string.Empty;
                    linkSect = string.Empty;
                    linkBmark = string.Empty;
                    linkRef = String.Empty;
                }

                dt_instance definedTermInstanceNode = new dt_instance();

                // The title comes from the parameterless GetElementText overload, separate from
                // the linkText read above.
                definedTermInstanceNode.title = linkElement != null ? linkElement.GetElementText() : string.Empty;
                definedTermInstanceNode.bm1 = linkBmark;
                definedTermInstanceNode.dt_RefId = linkRef;
                definedTermInstanceNode.bm1OffsetStart = linkStart.ToString();
                definedTermInstanceNode.bm1OffsetEnd = linkEnd.ToString();
                definedTermInstanceNode.doc = docText;
                definedTermInstanceNode.page = linkPage;
                definedTermInstanceNode.section = linkSect;
                // The source document name is the default; it is replaced below when the link sits
                // in a provision brought in from an included template.
                definedTermInstanceNode.refDocName = m_originalDocName;
                definedTermInstanceNode.ParaNum = linkElement != null ? linkElement.Location.Start.OffsetParagraph.ToString() : string.Empty;

                // An index of -1 is written as "0", so "0" covers both no index and index zero; an
                // index of 2 is written as "2".
                int highlightingInstanceIndex = FindHighlightingTextInstanceIndex(linkElement);
                definedTermInstanceNode.TextInstanceCount = highlightingInstanceIndex > -1 ? highlightingInstanceIndex.ToString() : "0";

                if (linkElement != null && linkElement.Provision != null && linkElement.Provision.isIncludeTemplateProvision)
                {
                    // Only the first template detail with a matching IncludedTemplateId is used;
                    // with no match, refDocName becomes empty rather than falling back to the
                    // original name.
                    var includedTemplate = this.IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == linkElement.Provision.IncludedTemplateId).FirstOrDefault();
                    definedTermInstanceNode.refDocName = includedTemplate != null ? includedTemplate.IncludedTemplateName : string.Empty;
                }

                definedTermInstances.Add(definedTermInstanceNode);
            }


            definedTermInstanceListNode.Items = definedTermInstances.ToArray();

            // Arrays cannot grow, so an existing array is copied to a list, extended by one and
            // turned back into an array; with no array yet, a one-element array is made.
            if (definedTermNode.dt_instanceList == null)
            {
                definedTermNode.dt_instanceList = new dt_instanceList[1] { definedTermInstanceListNode };
            }
            else
            {
                List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.dt_instanceList> list = definedTermNode.dt_instanceList.ToList<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.dt_instanceList>();
                list.Add(definedTermInstanceListNode);
                definedTermNode.dt_instanceList = list.ToArray();
            }

            return true;
        }

        private long GetAbsoluteCharOffsetToPoint(Point point)
        {
            return 0;
        }

        /// <summary>
        /// Builds one instrumentTitle per instrument by starting at the working document's first
        /// child and following Next until it is null. The result replaces
        /// documentObj.instrumentList. The title text comes from Format and the bookmark is used as
        /// instrumentId.
        /// </summary>
        private bool AddDocumentInstrumentInformation(ref document documentObj)
        {
            long lTitleStart = 0;
            long lTitleEnd = 0;
            string sTitleText = string.Empty;
            string sTitleBmark = string.Empty;

            instrumentList instruments = new instrumentList();
            List<instrumentTitle> instrumentTitles = new List<instrumentTitle>();
            Instrument docTitle = (Instrument)m_workingDocument.GetChild(0);
            while (docTitle != null)
            {
                if (docTitle != null)
                {
                    docTitle.Format(out sTitleText);
                    sTitleBmark = docTitle.Bookmark;
                    lTitleStart = GetAbsoluteCharOffsetToPoint(docTitle.Location.Start);
                    lTitleEnd = GetAbsoluteCharOffsetToPoint(docTitle.Location.End);

                    instrumentTitle instrumentTitle = new instrumentTitle();
                    instrumentTitle.Text = new[] { sTitleText };
                    instrumentTitle.instrumentId = sTitleBmark;
                    instrumentTitle.bm1OffsetStart = lTitleStart.ToString();
                    instrumentTitle.bm1OffsetEnd = lTitleEnd.ToString();

                    instrumentTitles.Add(instrumentTitle);

                }
                // The loop ends when Next is null, so every sibling reached from the first child
                // is visited in document order.
                docTitle = (Instrument)docTitle.Next;
            }

            documentObj.instrumentList = instrumentTitles.ToArray();
            return true;
        }

        /// <summary>
        /// Builds the document's flag list from two flag dictionaries returned by m_dataAccess,
        /// each mapping a Flag to its description text. Each flag goes into the item list of its
        /// error category, and the category containers are then written in a fixed order. Phrase
        /// conformance flags are added last when the phrases parameter is on. The flag list is
        /// assigned to documentObj in every case.
        /// </summary>
        private bool AddDocumentFlagsInformation(ref document documentObj)
        {
            Dictionary<Flag,string> flagItems;
            Dictionary<Flag, string> fitems;
            m_dataAccess.GetCCBErrorFlags(out flagItems,out fitems);

            flagList flagsList = new flagList();

            // Each of these flags is true until the first flag of its category creates the
            // container, so each category gets at most one container node.
            bool bAddPunctuationNode = true;
            bool bAddNumerationNode = true;
            bool bAddDefinedTermNode = true;
            bool bAddDateNode = true;
            bool bSignatureFlag = true;

            punctuation punctuations = null;
            numeration numerations = null;
            definedTerm definedTerms = null;
            dateFlag dateFlags = null;
            signatureFlag signatureFlags = null;

            List<item> punctuationItems = new List<item>();
            List<item> definedTermItems = new List<item>();
            List<item> numerationItems = new List<item>();
            List<item> dateItems = new List<item>();
            List<item> signatureItems = new List<item>();

            // Per-category counters give item ids. They are post-incremented only when AddFlagItem
            // runs, so ids in each category run 0, 1, 2 with no gaps from skipped flags.
            var punctuationItemIndex = 0;
            var definedTermItemIndex = 0;
            var numerationItemIndex = 0;
            var dateFlagItemIndex = 0;
            var signatureIndex = 0;

            // The second dictionary's flags are ordered by the RealDate of their first instance,
            // which is cast to Date, and then added into flagItems. Dictionary.Add throws if a
            // flag is already present in the first dictionary.
            if (fitems.Count > 0)
            {
                fitems = fitems.OrderBy(a=> ((Date)a.Key.FirstInstance).RealDate).ToDictionary(a=> a.Key,a => a.Value);
                fitems.ToList().ForEach(x =>
                {
                    flagItems.Add(x.Key, x.Value);
                });
            }
            foreach (var flagItem in flagItems.Keys)
            {
                // Flags whose first instance lies in a provision listed in AnalysisIgnoredProvs
                // are skipped. If this check throws, the exception is swallowed and the flag is
                // processed as if not ignored.
                try
                {
                    // Ignore flags raised in provisions that are excluded from the analysis
                    if (flagItem.FirstInstance?.Provision != null && VALTEBEX.VELROVEX.Analyzer.Document.Document.AnalysisIgnoredProvs.Any(y => y != null && flagItem.FirstInstance.Provision == y.Provision))
                        continue;
                }
                catch (Exception)
                {
                   
                }

                string errorName = string.Empty;


                if (flagItem == default(Flag))
                    continue;


                var errorType = flagItem.ErrorType;
                var errorLevel = flagItems[flagItem];
                var errorDescription = String.Empty;
                var errorTypeCategory = flagItem.GetErrorCategory();
                var errorLocation = flagItem.FirstInstance.Location.Type;
                var flaggedElement = flagItem.FirstInstance;
                errorDescription = flagItems[flagItem];
                // The attribute is derived from the description and is used below to drop some
                // defined term and numeration flags.
                string errorAttribute = flagItem.GetErrorAttribute(errorDescription);
                
                {
                    // Each case creates its container on the first flag of that category. A
                    // category that has no case reaches default, and continue skips the flag.
                    switch (errorTypeCategory)
                    {
                        case ErrorCategory.NumPunct:
                            {
                                if (bAddPunctuationNode)
                                {
                                    punctuations = new punctuation();

                                    bAddPunctuationNode = false;
                                }

                                errorName = "punctuation";

                                AddFlagItem(flagItem, ref punctuationItems, errorDescription, errorName, punctuationItemIndex++, errorTypeCategory);
                            }
                            break;
                        case ErrorCategory.DefinedTerm:
                            {
                                // The container is created before the attribute check, so a
                                // defined term category whose flags are all skipped still yields a
                                // container with an empty item array.
                                if (bAddDefinedTermNode)
                                {
                                    definedTerms = new definedTerm();

                                    bAddDefinedTermNode = false;
                                }

                                // Here continue moves to the next flag, not out of the switch, so
                                // AddFlagItem is not called and the counter does not advance.
                                if (errorAttribute.Equals("????"))
                                    continue;

                                errorName = "definedTerm";

                                AddFlagItem(flagItem, ref definedTermItems, errorDescription, errorName, definedTermItemIndex++, errorTypeCategory);
                            }
                            break;
                        case ErrorCategory.NumPosition:
                            {
                                if (bAddNumerationNode)
                                {
                                    numerations = new numeration();
                                    bAddNumerationNode = false;
                                }

                                if (errorAttribute.Equals("????"))
                                    continue;


                                errorName = "numeration";

                                AddFlagItem(flagItem, ref numerationItems, errorDescription, errorName, numerationItemIndex++, errorTypeCategory);
                            }
                            break;
                        case ErrorCategory.DateConformance:
                            {
                                if (bAddDateNode)
                                {
                                    dateFlags = new dateFlag();

                                    bAddDateNode = false;
                                }

                                errorName = "dateFlag";

                                AddFlagItem(flagItem, ref dateItems, errorDescription, errorName, dateFlagItemIndex++, errorTypeCategory);
                            }
                            break;
                        case ErrorCategory.SignatureFlag:
                            {
                                if (bSignatureFlag)
                                {
                                    signatureFlags = new signatureFlag();

                                    bSignatureFlag = false;
                                }

                                errorName = "signatureFlag";

                                AddFlagItem(flagItem, ref signatureItems, errorDescription, errorName, signatureIndex++, errorTypeCategory);
                            }
                            break;
                        default:
                            continue;
                    }
                }
            }

            // Items and ItemsElementName are parallel: entry k of ItemsElementName names the
            // schema element for Items[k], so both must receive one entry per container in the
            // same order.
            flagsList.Items = new object[0];
            flagsList.ItemsElementName = new ItemsChoiceType[0];

            var tempFlags = flagsList.Items.ToList<object>();
            var tempFlagElements = flagsList.ItemsElementName.ToList<ItemsChoiceType>();

            // Containers are written in a fixed order: defined terms, numeration, punctuation,
            // dates, signatures. Only categories that had at least one flag are written.
            if (definedTerms != null)
            {
                definedTerms.item = definedTermItems.ToArray();
                tempFlags.Add(definedTerms);
                tempFlagElements.Add(ItemsChoiceType.definedTerm);
            }
            if (numerations != null)
            {
                numerations.item = numerationItems.ToArray();
                tempFlags.Add(numerations);
                tempFlagElements.Add(ItemsChoiceType.numeration);
            }
            if (punctuations != null)
            {
                punctuations.item = punctuationItems.ToArray();
                tempFlags.Add(punctuations);
                tempFlagElements.Add(ItemsChoiceType.punctuation);
            }
            if (dateFlags != null)
            {
                dateFlags.item = dateItems.ToArray();
                tempFlags.Add(dateFlags);
                tempFlagElements.Add(ItemsChoiceType.dateFlag);
            }
            if (signatureFlags != null)
            {
                signatureFlags.item = signatureItems.ToArray();
                tempFlags.Add(signatureFlags);
                tempFlagElements.Add(ItemsChoiceType.signatureFlag);
            }

            flagsList.Items = tempFlags.ToArray();
            flagsList.ItemsElementName = tempFlagElements.ToArray();

            bool retVal = true;
            // Phrase analysis defaults to on when the parameter is absent. When it is off, retVal
            // stays true and no phrase node is added.
            if (AnalyzerParameter.GetValue("Document Analysis:Phrases On", true)) // if PHRASES are to be analyzed
            {
                retVal = AddPhraseConformanceFlags(ref flagsList);
            }

            // The list is assigned even when the phrase step reports failure, so the category
            // flags are kept either way.
            documentObj.flagList = flagsList;

            if (retVal) return true;

            return false;
        }

        /// <summary>
        /// Adds one phraseConformance container to flagList when the document has master phrases.
        /// It holds one item per master phrase that keeps at least one instance after filtering.
        /// The container is appended after any existing entries in both parallel arrays, and it is
        /// added even if every item is filtered out.
        /// </summary>
        private bool AddPhraseConformanceFlags(ref flagList flagList)
        {
            List<string> masterPhraseStrings = new List<string>();
            List<object> masterPhrases = new List<object>();
            int masterPhraseCount = 0;
            CrossReferenceList ConformingPhrases = new CrossReferenceList();
            // Fills the parallel lists masterPhraseStrings and masterPhrases and sets
            // masterPhraseCount; entry i of each list refers to the same master phrase.
            m_dataAccess.GetMasterFlags(ref masterPhraseStrings, ref masterPhrases, true, out masterPhraseCount);

            // Build a list of ALL contained phrases
            foreach (var masterPhrase in masterPhrases)                                // For each masterphrase in document
            {
                ((MasterPhrase)masterPhrase).GetReferencesByLocation(LocationType.MP, ref ConformingPhrases); // Add all child phrases

            }


            // ConformingPhrases, built just above from the MP-location references of every master
            // phrase, is used later to drop instances that lie inside any conforming phrase.
            if (masterPhraseCount > 0)
            {
                phraseConformance phraseFlags = new phraseConformance();
                List<item> tmpFlagItems = new List<item>();

                #region For Each MasterPhrase in Document
                for (var i = 0; i < masterPhraseCount; i++)
                {
                    // The as cast yields null when the entry is not a MasterPhrase; the
                    // description below then becomes an empty string.
                    var masterPhrase = (Element)masterPhrases.ElementAt(i) as MasterPhrase;
                    var masterPhraseString = masterPhraseStrings.ElementAt(i);

                    string sectHeadText = string.Empty;
                    string designType = string.Empty;

                    // separate the paragraph number from the phrase output
                    SplitConformingTitleInformation(ref masterPhraseString, ref sectHeadText, ref designType);

                    item newPhraseFlag = new item();

                    newPhraseFlag.type = "phraseConformance";
                    // The id is the master phrase's position in the lists, so ids can have gaps
                    // when phrases without instances are left out.
                    newPhraseFlag.id = i.ToString();
                    newPhraseFlag.flagType = "phrs";

                    /**** Set Bookmarks **********/
                    var tmpMasterPhrase = masterPhrase;
                    CrossReferenceList MasterPhrases = new CrossReferenceList();           // Init
                    tmpMasterPhrase.GetReferencesByLocation(LocationType.MP, ref MasterPhrases);

                    // bm1 takes the bookmark of the first conforming phrase; all bookmarks are
                    // joined with '|' and the trailing separator is trimmed, so bookmarks A and B
                    // give "A|B".
                    if (MasterPhrases.Count > 0) // Found containing / conforming phrases?
                    {
                        newPhraseFlag.bm1 = MasterPhrases.Head.Bookmark;
                        StringBuilder bookmarkList = new StringBuilder();
                        foreach (CrossReference pCon in MasterPhrases) // All elements
                        {
                            bookmarkList.Append(pCon.Bookmark);
                            bookmarkList.Append("|");
                        }
                        newPhraseFlag.ConformingPhraseBookmarks = bookmarkList.ToString().TrimEnd(new char[] { '|' });
                    }



                    // Get the number of instances of the 
                    // phrase from OTHER formed phrases
                    // first
                    CrossReferenceList instances = new CrossReferenceList();
                    // FP-location references are the occurrences of this phrase elsewhere in the
                    // document, and they become the flag's instances.
                    tmpMasterPhrase.GetReferencesByLocation(LocationType.FP, ref instances);
                    // The count covers every FP reference before the filters below, so it can be
                    // larger than the number of instances written.
                    int instanceCount = instances.Count();      // Instances of this Phrase

                    /**** Set descr for phrase element *****/

                    newPhraseFlag.instanceCount = new[] { instanceCount.ToString() };

                    string description;
                    if (masterPhrase != null)
                    {
                        masterPhrase.GetElementText(out description);
                    }
                    else
                    {
                        description = "";
                    }

                    newPhraseFlag.description = new[] { description };

                    /**** Get Flag Instances / InstanceList    *****/

                    List<flagInstance> phraseInstances = new List<flagInstance>();
                    for (int j = 0; j < instances.Count; j++)
                    {
                        flagInstance phraseFlagInstance = new flagInstance();
                        var flagInstanceElement = instances.ElementAt(j);
                        // An occurrence is dropped when its location is contained in a date of its
                        // provision, or when IsInLocation holds for the date's location and the
                        // occurrence's location.
                        if (flagInstanceElement.Provision.Dates.Any(x => flagInstanceElement.Location.ContainedIn(x.Location) || IsInLocation(x.Location,
                                                flagInstanceElement.Location)))
                        {
                            continue;
                        }

                        // An occurrence inside any conforming phrase of the document is dropped,
                        // so text already covered by a master phrase is not reported again.
                        if (ConformingPhrases.Any(Conforming => flagInstanceElement.Location.ContainedIn(Conforming.Location)))
                        {
                            continue;
                        }


                        string elementText;
                        string bookmark;
                        string page;
                        string section;
                        string path;
                        long lTitleStart = 0;
                        long lTitleEnd = 0;
                        // The source defaults to the analysed document's name and is replaced by
                        // the included template's name, or by an empty string when no template
                        // detail matches.
                        String originalSource = this.m_originalDocName;

                        if (flagInstanceElement != null)
                        {
                            flagInstanceElement.GetElementText(out elementText);
                            bookmark = flagInstanceElement.Bookmark;
                            lTitleStart = this.GetAbsoluteCharOffsetToPoint(flagInstanceElement.Location.Start);
                            lTitleEnd = this.GetAbsoluteCharOffsetToPoint(flagInstanceElement.Location.End);
                            page = flagInstanceElement.Page.ToString();
                            section = flagInstanceElement.GetSectionText();
                            path = this.GetElementOutlinePath(flagInstanceElement);

                            if (flagInstanceElement != null && flagInstanceElement.Provision != null && flagInstanceElement.Provision.isIncludeTemplateProvision)
                            {
                                var includedTemplate = this.IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == flagInstanceElement.Provision.IncludedTemplateId).FirstOrDefault();
                                originalSource = includedTemplate != null ? includedTemplate.IncludedTemplateName : string.Empty;
                            }
                        }
                        else
                        {
                            elementText = string.Empty;
                            bookmark = string.Empty;
                            page = string.Empty;
                            section = string.Empty;
                            path = String.Empty;
                            originalSource = this.m_originalDocName;

                        }

                        title title1 = new title();

                        title1.Text = new[] { elementText };
                        title1.bm1 = bookmark;
                        title1.bm2 = string.Empty;
                        title1.bm1OffsetStart = lTitleStart.ToString();
                        title1.bm1OffsetEnd = lTitleEnd.ToString();
                        // ParaNum is the paragraph offset of the occurrence's start point.
                        title1.ParaNum = flagInstanceElement.Location.Start.OffsetParagraph.ToString();

                        // As for defined terms, a missing highlighting index (-1) is written as
                        // "0".
                        int highlightingInstanceIndex = FindHighlightingTextInstanceIndex(flagInstanceElement);
                        title1.TextInstanceCount = highlightingInstanceIndex > -1 ? highlightingInstanceIndex.ToString() : "0";

                        phraseFlagInstance.title = title1;
                        phraseFlagInstance.page = page;
                        phraseFlagInstance.section = section;
                        phraseFlagInstance.path = path;
                        phraseFlagInstance.Location = originalSource;
                        phraseInstances.Add(phraseFlagInstance);

                    }

                    flagInstanceList flagInstanceListObj = new flagInstanceList();

                    flagInstanceListObj.Items = phraseInstances.ToArray();
                    newPhraseFlag.flagInstanceList = new[] { flagInstanceListObj };

                    /*** Add Flag Node *****/
                    if (phraseInstances.Count > 0)
                    {
                        // A master phrase whose occurrences were all filtered out produces no
                        // item.
                        tmpFlagItems.Add(newPhraseFlag);
                    }

                }
                #endregion

                // The item array is set here, after all master phrases are processed, and the
                // container is appended below even when the array is empty.
                phraseFlags.item = tmpFlagItems.ToArray(); // Assign child flags / phraseConformance flag

                // in case there are no punctuation, numeration or defined term elements
                if (flagList.ItemsElementName == null)
                {
                    flagList.ItemsElementName = new ItemsChoiceType[0];
                }
                if (flagList.Items == null)
                {
                    flagList.Items = new object[0];
                }

                // Add to any existing flags, punc, num, defns
                var tmp = flagList.Items.ToList<object>();
                // The phrase container and its element name are appended together, keeping Items
                // and ItemsElementName the same length and in the same order.
                var tmpElements = flagList.ItemsElementName.ToList<ItemsChoiceType>();
                tmp.Add(phraseFlags);
                tmpElements.Add(ItemsChoiceType.phraseConformance);
                flagList.Items = tmp.ToArray();
                flagList.ItemsElementName = tmpElements.ToArray();
            }



            return true;
        }
        #endregion
    }
}
