/*
 * Turns an analysed document into a schema-generated file object and serializes it as XML.
 * WriteResults casts the document and calls BuildKmtOutputXML, which walks the top-level
 * instruments and fills one FileDocument per instrument. Helper methods supply the title, date,
 * governing law, parties, law firms, cross-document references and sub-documents; the caller
 * attaches each part only when it holds data, so empty sections are left out of the XML.
 * Sub-document clauses come from AddClauses, which either merges introduction text into one clause
 * or walks provision trees recursively through MatchEmbeddedClauses. The workflow given to the
 * constructor receives the writing-stage event and, when no instrument yields output, an error
 * status just before an exception is thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Kmt;
using Provision = VALTEBEX.VELROVEX.Analyzer.Document.Provision;
using VALTEBEX.VELROVEX.Analyzer.Configuration;

namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
    /// <summary>
    /// Writes an output XML file that conforms to the KmtSchema.xsd.
    /// </summary>
    public class KmtWriter : IAnalysisFileWriter
    {
        /// <summary>
        /// Workflow supplied at construction. WriteResults sends the writing-stage event through
        /// it, and BuildKmtOutputXML reads its input file name and sets an error status on it when
        /// the document yields no instruments.
        /// </summary>
        private IDocumentWorkflow m_workflow;

        /// <summary>
        /// Initializes a new instance of the <see cref="KmtWriter"/> class.
        /// </summary>
        /// <param name="workFlow">Document Workflow.</param>
        public KmtWriter(IDocumentWorkflow workFlow)
        {
            // Stored as given. A null workflow fails only later, when WriteResults first uses it
            // with a non-null document.
            m_workflow = workFlow;
        }

        /// <summary>
        /// Writes the specified document analysis results.
        /// </summary>
        /// <param name="document">The analysis document.</param>
        /// <param name="resultsFile">The file to save the results.</param>
        public void WriteResults(IDocument document, string resultsFile)
        {
            // A null document writes nothing and sends no event, so no results file is created or
            // truncated.
            if (null != document)
            {
                m_workflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.Writing, 0));

                // The cast requires the concrete Document.Document type; any other IDocument
                // implementation throws InvalidCastException here, before any output is produced.
                Document.Document doc = (Document.Document)document;

                // The tree is built before the stream is opened. If BuildKmtOutputXML throws
                // InvalidDocumentException for a document with no usable instruments, an existing
                // results file is left untouched.
                file wlif = BuildKmtOutputXML(doc);
                // The serializer is built from the runtime type of the root object. The generated
                // schema classes' XML attributes therefore decide the element and attribute layout
                // of the output.
                XmlSerializer xs = new XmlSerializer(wlif.GetType());
                // FileMode.Create overwrites an existing file or creates a new one. The using
                // block closes the stream even when Serialize throws, which can leave a partly
                // written file.
                using (FileStream fs = new FileStream(resultsFile, FileMode.Create))
                {
                    xs.Serialize(fs, wlif);
                }
            }
        }

        //Returns the bookmark strings to be used for the body and the title elements. The isStorageSourceElement parameter must be true if the
        // element is a storage source element (Document,Instrument etc). if false, the function expects a provision as the element
        public static void GetTitleData(Element element, out string titleText, out string startBm, out string endBm, bool isStorageSourceElement)
        {
            // hasEnd marks a title zone that is itself an end-type location. standardHasTitleEnd
            // marks a start-type title zone whose last provision word was found, giving a full
            // start-to-end range.
            bool hasEnd = false;
            bool standardHasTitleEnd = false;
            bool skipTitleZones = false;
            titleText = string.Empty;
            string startTitle;
            string endTitle;
            startTitle = endTitle = string.Empty;
            // Only storage source elements consult a title zone. Provisions and definitions passed
            // with false skip this block and report just their own text and bookmark.
            if (isStorageSourceElement) //is instrument or something else
            {
                // The Instrument cast is evaluated only when the element type is Instrument,
                // because && short-circuits. An instrument that uses its first-page header title
                // ignores its title zone entirely.
                if(((StorageSourceElement)element).SourceElementType == SourceElementType.Instrument && ((Instrument)element).UseFirstPageHeaderTitle)
                    skipTitleZones = true;

                Element titleElement = ((StorageSourceElement)element).Title;
                if (titleElement != null && !skipTitleZones) //the trailing instr doesnt have a title zone
                {

                    // For a start-type title, the end of the title is the last word of the last
                    // sibling provision. Example: a title starting at bookmark B1 whose last
                    // sibling ends with a word at bookmark B9 makes endTitle B9.
                    if (titleElement.Location.Type == LocationType.TitleLocationStart) //title is a start/end type
                    {
                        Provision titleProvision = (Provision)((Provision)titleElement).GetLastSibling();
                        Element titleEnd = titleProvision.LastProvisionWord; //get the end tag if its there
                        
                        // When no last word exists, titleElement stays the start element and
                        // endTitle takes its bookmark. Neither flag is set, so the checks below
                        // fall back to the element's own bookmark as the start.
                        if (titleEnd != null) //standard title with end bookmark
                        {
                            standardHasTitleEnd = true;
                            titleElement = titleEnd;
                        }
                    }
                    else if (titleElement.Location.Type == LocationType.TitleLocationEnd)

                    {
                        hasEnd = true;
                    }

                    endTitle = titleElement.Bookmark;
                }//title zone exists
            }//storage element
            // titleText was cleared above, so the element's own text is read here in every case.
            if (titleText == string.Empty) //title Text not already found
                element.GetElementText(out titleText);

            // The element's own bookmark is the default start of the range for each branch below.
            startTitle = element.Bookmark;
            endBm = string.Empty;
            // Trace: element bookmark A1 and a start-type title ending at a word with bookmark A7
            // give startBm A1 and endBm A7. Both bookmarks must be non-empty for a two-ended
            // range.
            if ((endTitle != string.Empty && startTitle != string.Empty) && standardHasTitleEnd) //if the end is available, use both bookmarks
            {
                startBm = startTitle;
                endBm = endTitle;
            }
            else
                if ((endTitle != string.Empty && startTitle != string.Empty) && hasEnd) //if the end is available, use both bookmarks
            {
                // For an end-type title zone, only the title zone's bookmark is reported, as the
                // start, and endBm stays empty.
                startBm = endTitle;
            }
            else if (startTitle != string.Empty)
            {
                // Otherwise only the element bookmark is given and endBm stays empty. An element
                // without a bookmark yields empty strings for both outputs.
                startBm = startTitle;
            }
            else
                startBm = string.Empty;
        }

        /// <summary>
        /// Builds the root file object with one entry per instrument that is not a cover-page
        /// remnant or an empty attachment-label instrument. Each entry is filled by the helper
        /// methods in a fixed order. If no entry results, it sets an error status and throws
        /// instead of returning.
        /// </summary>
        private file BuildKmtOutputXML(Document.Document doc)
        {
            file clmFile = new file();
            List<FileDocument> fileDocumentList = new List<FileDocument>();
            Dictionary<string, Element> crossReferences = new Dictionary<string, Element>();
            List<string> documents = new List<string>();
            List<Element> refdocObjects = new List<Element>();
            GetCrossReferences(out crossReferences);
            // Cross references are gathered once for the whole document and split into parallel
            // lists. Dictionary keys and values enumerate in matching order, so documents[i] names
            // the file whose earliest reference is refdocObjects[i]; AddDocReference relies on
            // this.
            documents = crossReferences.Keys.Cast<string>().ToList();
            refdocObjects = crossReferences.Values.Cast<Element>().ToList();

            // Walks the document's top-level children through Next. Each child must be an
            // Instrument or the cast throws. A document with no children gives a null start, no
            // loop iterations and then the empty-document error below.
            Instrument firstInstrument = (Instrument)doc.GetChild(0);           

            for (Instrument instrument = firstInstrument; instrument != null; instrument = (Instrument)instrument.Next)
            {
                // Cover-page remnants and instruments that hold only an empty attachment label get
                // no document entry at all.
                if (!instrument.IsCoverPageRemnant())
                {
                    if (!instrument.IsAttachmentLabelEmptyInstrument())
                    {

                        if (instrument != null)
                        {
                            FileDocument tempFileDocument = new FileDocument();
                            int totalPageCount = instrument.GetTotalPageCount();

                            // The page and paragraph of the instrument's start location are stored
                            // as strings; pageCount holds the instrument's total page count.
                            tempFileDocument.page = instrument.Location.Start.OffsetPage.ToString();
                            tempFileDocument.para = instrument.Location.Start.OffsetParagraph.ToString();
                            tempFileDocument.pageCount = totalPageCount;

                            #region TITLE TITLE TITLE
                            string startBM = string.Empty;
                            string endBM = string.Empty;

                            // The instrument end bookmark is paired with the start bookmark
                            // returned by AddDocumentTitle. The document-level bm1/bm2 range is
                            // written only when both are non-empty.
                            endBM = instrument.GetInstrumentEndBookmark();

                            FileDocumentTitle titleNode = new FileDocumentTitle();

                            // AddDocumentTitle fills titleNode and returns the start bookmark,
                            // which falls back to the instrument's own bookmark when the title
                            // zone has none.
                            AddDocumentTitle(instrument, ref titleNode, out startBM);

                            if (endBM != string.Empty && startBM != string.Empty)
                            {
                                tempFileDocument.bm1 = startBM;
                                tempFileDocument.bm2 = endBM;
                            }


                            // A trailing instrument leaves titleNode.Value null, so no title
                            // element is written for it.
                            if (titleNode.Value != null)
                            {
                                tempFileDocument.title = titleNode;
                            }


                            #endregion //title
                            #region INSTRUMENT ATTRIBUTES
                            MainElementList elementList = new MainElementList();
                            MainElementList partyList = new MainElementList();
                            MainElementList lawFirmList = new MainElementList();
                            MainElementList governingLawList = new MainElementList();
                            DateList instrumentDateList = new DateList();

                            // Collects the instrument's attribute elements and, after the dates,
                            // sorts them by location. The party, law firm and governing law lists
                            // split from them therefore keep document order.
                            instrument.AddToList(elementList, SourceElementType.Cd, LocationType.InstrumentAttribute, true);

                            instrument.AddToList(instrumentDateList, SourceElementType.Cd, LocationType.Date, true);
                            instrument.AddToList(instrumentDateList, SourceElementType.Cd, LocationType.Date, true);

                            elementList.SortByLocation();
                            SetInstrumentAttributeElements(ref elementList, ref partyList, ref lawFirmList, ref governingLawList);
                            #endregion //instrument attribs
                            #region DOCUMENT DATE
                            FileDocumentDocDate tempDate = new FileDocumentDocDate();
                            // tempDate.Value stays null when the instrument has neither a title
                            // date nor any instrument date, so docDate is left out.
                            AddDocumentDates(instrument, instrumentDateList, ref tempDate);
                            if (tempDate.Value != null)
                            {
                                tempFileDocument.docDate = tempDate;
                            }
                            #endregion //document dates
                            #region GOVERNING LAW
                            FileDocumentGoverningLaw tempGoverningLaw = new FileDocumentGoverningLaw();

                            FileDocumentGovLawList tempGovLawList = new FileDocumentGovLawList();
                            // Fills both the chosen governing law and, when a provision attribute
                            // matches it exactly, a single govLaw list entry. Each part is
                            // attached only when it was set.
                            AddGoverningLawList(instrument, ref tempGovLawList, ref tempGoverningLaw);
                            if (tempGovLawList.govLaw != null)
                            {
                                tempFileDocument.govLawList = tempGovLawList;
                            }

                            if (tempGoverningLaw.Value != null)
                            {
                                tempFileDocument.governingLaw = tempGoverningLaw;
                            }
                            #endregion //Governing Law
                            #region PARTY LIST
                            List<FileDocumentParty> tempPartyList = new List<FileDocumentParty>();
                            // The third argument is the party list built above.
                            // AddDocumentPartyList iterates that list and drops repeated party
                            // names, compared after upper-casing.
                            AddDocumentPartyList(instrument, elementList, partyList, ref tempPartyList);
                            if (tempPartyList.Count != 0)
                            {
                                tempFileDocument.partyList = tempPartyList.ToArray();
                            }
                            #endregion //party list
                            #region LAW FIRM
                            List<FileDocumentLawFirm> tempLawFirmList = new List<FileDocumentLawFirm>();
                            // Only law-firm attributes become entries; their lawyers are nested
                            // under each firm rather than listed separately.
                            AddLawFirmList(lawFirmList, out tempLawFirmList);
                            if (tempLawFirmList.Count != 0)
                            {
                                tempFileDocument.lawFirmList = tempLawFirmList.ToArray();
                            }
                            #endregion //lawFirm List
                            #region DOC REFERENCE
                            List<FileDocumentDocRef> tempDocRefList = new List<FileDocumentDocRef>();
                            // From the document-wide cross references, keeps only those whose
                            // referencing provision belongs to this instrument.
                            AddDocReference(documents, refdocObjects, instrument, tempDocRefList);
                            if (tempDocRefList.Count > 0)
                            {
                                tempFileDocument.docRefList = tempDocRefList.ToArray();
                            }
                            #endregion  //document reference
                            #region SUBDOCUMENT LIST
                            List<FileDocumentSubDocument> tempSubDocumentList = new List<FileDocumentSubDocument>();
                            // Sub-instruments flagged as header or sub-document are skipped inside
                            // AddSubDocumentList.
                            AddSubDocumentList(instrument, ref tempSubDocumentList);
                            if (tempSubDocumentList.Count > 0)
                            {
                                tempFileDocument.subDocumentList = tempSubDocumentList.ToArray();
                            }
                            #endregion //subdocument list


                            // Each instrument that passed the filters adds an entry here, even
                            // when all of its optional sections turned out empty.
                            fileDocumentList.Add(tempFileDocument);
                        }
                    }
                }
            }
            clmFile.document = fileDocumentList.ToArray();
            // When no instrument produced an entry, the workflow status becomes an error naming
            // the input file. InvalidDocumentException is then thrown, so WriteResults never opens
            // the output file.
            if (fileDocumentList.Count == 0)
                //Couldn't parse any instruments in document. Skipping file
            {
                var analysisResults = new System.Text.StringBuilder();
                analysisResults.Append(" Document is invalid and cannot be processed.");
                m_workflow.LPAgreementStatusDetails = new LPAgreementStatusDetails("File: " + m_workflow.InputFile + analysisResults.ToString(), LPAgreementStatus.Error);
                throw new InvalidDocumentException(m_workflow.InputFile, analysisResults.ToString());
            }

            return clmFile;
        }

        /// <summary>
        /// Appends one sub-document per direct child of the instrument, in Next order, skipping
        /// header and sub-document children. Each child must be a SubInstrument or the cast throws.
        /// </summary>
        private void AddSubDocumentList(Instrument instrument, ref List<FileDocumentSubDocument> tempSubDocumentList)
        {
            for (SubInstrument subInstrument = (SubInstrument)instrument.GetChild(0); subInstrument != null; subInstrument = (SubInstrument)subInstrument.Next)
            {
                if (!subInstrument.IsHeaderorSubDocument()) // dont include the header and subinstruments in the kmt output.
                {
                    FileDocumentSubDocument tempSubDocument = new FileDocumentSubDocument();

                    string tempTitle = string.Empty;
                    // The sub-instrument's own text serves as the sub-document title, and its own
                    // bookmark as the title bookmark.
                    subInstrument.GetElementText(out tempTitle);
                    FileDocumentSubDocumentTitle tempSubDocumentTitle = new FileDocumentSubDocumentTitle();
                    tempSubDocumentTitle.Value = tempTitle;
                    tempSubDocumentTitle.bm = subInstrument.Bookmark;
                    tempSubDocument.title = tempSubDocumentTitle;   //Add title at the document level for this subdocument

                    // Generic headings such as Introduction, Recitals or Main Text get length 0,
                    // marking a title that covers no words of the document.
                    if (IsPseudoTitle(tempTitle))
                    {
                        tempSubDocumentTitle.length = 0;
                    }

                    //Clause Information;
                    List<FileDocumentSubDocumentClause> tempSubDocumentClauseList = new List<FileDocumentSubDocumentClause>();
                    // clauseList is left unset when AddClauses finds nothing, so the sub-document
                    // is written with only its title.
                    AddClauses(subInstrument, ref tempSubDocumentClauseList);
                    if (tempSubDocumentClauseList.Count > 0)
                    {
                        tempSubDocument.clauseList = tempSubDocumentClauseList.ToArray();
                    }
                    tempSubDocumentList.Add(tempSubDocument);
                }
            }//subinstr loop
        }

        /// <summary>
        /// Produces the clause list for one sub-instrument in one of three shapes. A
        /// general-provisions part followed by provisions of agreement becomes one merged
        /// introduction clause. Other provision-type parts, and one-clause Articles, become a
        /// single clause covering the whole sub-instrument. Everything else becomes clauses taken
        /// from each qualifying provision's tree.
        /// </summary>
        private void AddClauses(SubInstrument subInstrument, ref List<FileDocumentSubDocumentClause> tempSubDocumentClauseList)
        {
            //Ensure that if there are nested levels there is only main clause information only


            if (subInstrument.SubInstrumentType == SubInstrumentType.GeneralProvisions && subInstrument.Next != null &&
                ((SubInstrument)subInstrument.Next).SubInstrumentType == SubInstrumentType.ProvisionsOfAgreement)
            {
                //title zone intro.
                AddTitleZoneIntroductionClause(ref subInstrument, ref tempSubDocumentClauseList);
            }
            else if (subInstrument.SubInstrumentType == SubInstrumentType.ProvisionsOfAgreement ||
                subInstrument.SubInstrumentType == SubInstrumentType.GeneralProvisions ||
                subInstrument.SubInstrumentType == SubInstrumentType.Provisions ||
                (subInstrument.SubInstrumentType == SubInstrumentType.Articles && subInstrument.IsOneClause()))
            {
                //Normal Intro Recitals Clause;
                FileDocumentSubDocumentClause tempSubDocumentClause = new FileDocumentSubDocumentClause();
                // The whole sub-instrument becomes exactly one clause. Its title, body range,
                // defined terms and term instances come from the sub-instrument as a whole.
                AddIntroductionRecitalsClause(ref subInstrument, ref tempSubDocumentClause);
                tempSubDocumentClauseList.Add(tempSubDocumentClause);
            }
            else  //loop through all the provisions in this subinstrument and list all clauses in this subinstrument.
            {
                // Provisions are visited in list order. Matched clauses accumulate in a separate
                // list that replaces the caller's list at the end.
                ProvisionList tempProvisionList = subInstrument.ProvisionList;
                List<FileDocumentSubDocumentClause> tempRetSubDocumentClauseList = new List<FileDocumentSubDocumentClause>();
                DataAccess da = new DataAccess();

                foreach (Provision provision in tempProvisionList)
                {
                    StorageSourceElement parentNode = (StorageSourceElement)provision.Parent;
                    string titleString;
                    ClauseFinder finder = new ClauseFinder(provision);
                    IMatchClause matchClause = new MatchFindClause();
                    // Because && binds tighter than ||, a provision for which ConcatToPrev is true
                    // enters this branch whatever its parent, numbering or subtitle. Otherwise it
                    // must be a numbered provision with a subtitle under a CdSection that does not
                    // concatenate to the next provision.
                    if (parentNode.SourceElementType == SourceElementType.CdSection &&
                        provision.IsNumbered && provision.SubTitle != null && !finder.ConcatToNext(provision)
                        || finder.ConcatToPrev(provision))
                    {
                        // With clause truncation enabled, a provision with no continuation, no
                        // children and no body start is dropped here.
                        if (IsAValidClause(provision))
                        {
                            titleString = da.FormatStorselSection(provision);
                            provision.GetElementText(out titleString);
                            TreeNode matchNode = provision;
                            List<FileDocumentSubDocumentClause> tempTreeClauseList = new List<FileDocumentSubDocumentClause>();
                            // The root call passes false for shouldVisitRootSiblings, so only this
                            // provision and its descendants are matched, not the provisions after
                            // it.
                            MatchEmbeddedClauses(matchClause, matchNode, ref tempTreeClauseList, false, false);
                            Predicate<FileDocumentSubDocumentClause> pre = new Predicate<FileDocumentSubDocumentClause>(IsEmptyClause);
                            // Clauses without bm1 are removed before the rest are appended to the
                            // result.
                            tempTreeClauseList.RemoveAll(pre);
                            tempRetSubDocumentClauseList.AddRange(tempTreeClauseList);
                        }
                    }
                    else if (parentNode.SourceElementType == SourceElementType.CdSection && finder.AddSubClausesToPrev(provision))
                    {
                        // A provision whose subclauses belong to the previous clause is matched
                        // the same way. Only the first matched clause's subclauses are then
                        // attached to the last clause already collected. Nothing is attached when
                        // no clause has been collected yet.
                        List<FileDocumentSubDocumentClause> tempTreeClauseList = new List<FileDocumentSubDocumentClause>();
                        TreeNode matchNode = provision;
                        MatchEmbeddedClauses(matchClause, matchNode, ref tempTreeClauseList, false, false);
                        Predicate<FileDocumentSubDocumentClause> pre = new Predicate<FileDocumentSubDocumentClause>(IsEmptyClause);
                        tempTreeClauseList.RemoveAll(pre);
                        CopyClauseListFrom(tempTreeClauseList, ref tempRetSubDocumentClauseList);
                        tempTreeClauseList.Clear();
                    }
                }//loop through each provision
                // Replaces the caller's list object through ref rather than appending to it.
                tempSubDocumentClauseList = tempRetSubDocumentClauseList;  //Every Provision gets a clause node in the root of the subdocument.
            }//else
        }//AddClauses

        /// <summary>
        /// Recursively converts a provision and its descendants into clause objects and adds them
        /// to parentNode, which may itself be replaced through ref. It returns false when the
        /// matcher is null, the node lies in a definition section, the match fails or a child
        /// fails. Otherwise it returns the result of the sibling walk, or true.
        /// </summary>
        private bool MatchEmbeddedClauses(IMatchClause matchClause, TreeNode tree, ref List<FileDocumentSubDocumentClause> parentNode, bool isWriteBody, bool shouldVisitRootSiblings)
        {
            bool result = false;
            Predicate<FileDocumentSubDocumentClause> pre = new Predicate<FileDocumentSubDocumentClause>(IsEmptyClause);
            if (matchClause == null)
            {
                return result;
            }
            // Provisions inside a definition section never become clauses. The false result also
            // makes a calling parent stop processing its remaining children.
            if (((Provision)tree).IsInDefinitionSection)
            {
                return false;
            }
            FileDocumentSubDocumentClause tempTreeClause = new FileDocumentSubDocumentClause();
            // Match fills tempTreeClause. A failed match adds nothing to parentNode.
            if (!matchClause.Match(tree, ref tempTreeClause, isWriteBody))
            {
                return false;
            }

            List<FileDocumentSubDocumentClause> tempTreeClauseList = new List<FileDocumentSubDocumentClause>();
            // Subclauses that Match already set seed the list to which this node's children are
            // added.
            if (tempTreeClause.clauseList != null)
                tempTreeClauseList = tempTreeClause.clauseList.Cast<FileDocumentSubDocumentClause>().ToList();
            if (null != tree.Children)
            {
                foreach (TreeNode child in tree.Children)
                {
                    // Each child call passes shouldVisitRootSiblings true, so the child call also
                    // walks on through that child's later siblings, using the same list.
                    if (!(MatchEmbeddedClauses(matchClause, child, ref tempTreeClauseList, isWriteBody, true)))
                    {
                        // For purchase agreements a failing child does not abort the node. Empty
                        // clauses are dropped, any remaining subclauses are attached, and the loop
                        // moves on to the next child.
                        if (Configuration.Configuration.Instance.DocumentType == DocumentType.PurchaseAgreement && tempTreeClauseList.Count > 0)
                        {
                            tempTreeClauseList.RemoveAll(pre);
                            if (tempTreeClauseList.Count > 0)
                                tempTreeClause.clauseList = tempTreeClauseList.ToArray();
                            continue;
                        }
                        // Otherwise the current clause is added to the parent without subclauses
                        // and false is returned. This skips the remaining children, the
                        // title-location check below and the sibling walk.
                        tempTreeClauseList = null;
                        if (tempTreeClause != null)
                        {
                            tempTreeClause.clauseList = null;
                            parentNode.Add(tempTreeClause);
                        }
                        return false;
                    }
                    else
                    {
                        // A matched node without a title is treated as an intermediate level. Its
                        // subclauses are lifted to the parent instead of being nested under an
                        // untitled clause.
                        if (tempTreeClauseList.Count > 0 && tempTreeClause.title == null && parentNode != null)
                        {
                            //skip  intermediate nodes that result in a false subclause
                            if (parentNode.Count == 0)
                            {
                                // An empty parent list is replaced by the child list through ref,
                                // so the caller's variable and later additions at this level refer
                                // to that same list.
                                parentNode = tempTreeClauseList;
                            }
                            else if (tempTreeClauseList == parentNode)
                            {
                                ;
                            }
                            else
                            {
                                // Otherwise the lifted list becomes the subclause list of the
                                // parent's last clause, replacing any subclauses that clause
                                // already had.
                                CopySubClauseListFrom(tempTreeClauseList, ref parentNode);
                            }
                        }
                    }
                }
            }
            //To remove trailing or root provisions that have been added due to default numeration that fail with subclauses.
            StorageSourceElement parentNode1 = (StorageSourceElement)tree.Parent;
            // Only nodes that start at a title location and have a title are written to the
            // parent. Other matched nodes contribute only through subclauses lifted above.
            if (tree.Location.Type == LocationType.TitleLocationStart && tempTreeClause != null && tempTreeClause.title != null)
            {
                // A titled node whose subclauses continue the previous clause, under a parent that
                // is not a CdSection, is dropped. Its subclauses are handed to the parent's last
                // clause instead.
                if (new ClauseFinder((Provision)tree).AddSubClausesToPrev((Provision)tree) && parentNode1 != null && parentNode1.SourceElementType != SourceElementType.CdSection)
                {
                    if (parentNode != null)
                    {
                        CopySubClauseListFrom(tempTreeClauseList, ref parentNode);
                    }
                    tempTreeClause = null;
                }
                else if (parentNode != null && tempTreeClause != null)
                {
                    if (tempTreeClauseList.Count > 0)
                    {
                        tempTreeClause.clauseList = tempTreeClauseList.ToArray();
                    }
                    // An empty subclause array is cleared to null so the serializer writes no
                    // empty clauseList element.
                    if (tempTreeClause.clauseList != null && tempTreeClause.clauseList.Length < 1)
                        tempTreeClause.clauseList = null;
                    parentNode.Add(tempTreeClause);
                }
            }
            // The sibling walk continues by recursion with the same parent list, and the last
            // sibling's result becomes the return value. Each sibling in the chain adds a stack
            // frame.
            if (shouldVisitRootSiblings && tree.Next != null)
            {
                TreeNode nextNode = tree.Next;
                return MatchEmbeddedClauses(matchClause, nextNode, ref parentNode, isWriteBody, true);
            }
            else
                return true;
        }

        /// <summary>
        /// Builds one clause covering a whole sub-instrument. The title comes from GetTitleData,
        /// and the body text and end bookmark from GetSubInstrumentText. Defined terms and
        /// defined-term instances are then gathered from inside the sub-instrument.
        /// </summary>
        private void AddIntroductionRecitalsClause(ref SubInstrument subInstrument, ref FileDocumentSubDocumentClause tempSubDocumentClause)
        {
            string bodyEndBM = string.Empty;
            string subInstrBodyText = string.Empty;
            MainElementList tempDefTermList = new MainElementList();
            MainElementList tempDefinedTermList = new MainElementList();

            FileDocumentSubDocumentClauseTitle introRecitalClauseTitle = new FileDocumentSubDocumentClauseTitle();
            AddClauseTitle(subInstrument, ref introRecitalClauseTitle, true);
            tempSubDocumentClause.title = introRecitalClauseTitle;

            FileDocumentSubDocumentClauseBody subInstrBody = new FileDocumentSubDocumentClauseBody();
            
            string clauseID = subInstrument.Bookmark;
            subInstrument.GetSubInstrumentText(out subInstrBodyText, out bodyEndBM);

            // The range is written as bm1/bm2 on both the clause and its body when both ends are
            // known, and as bm1 alone when only the start is known. With no start bookmark, no
            // range is set at all.
            if (bodyEndBM != string.Empty && clauseID != string.Empty)
            {
                tempSubDocumentClause.bm1 = clauseID;
                tempSubDocumentClause.bm2 = bodyEndBM;
                subInstrBody.bm1 = clauseID;
                subInstrBody.bm2 = bodyEndBM;
            }
            else if (clauseID != string.Empty)
            {
                tempSubDocumentClause.bm1 = clauseID;
                subInstrBody.bm1 = clauseID;
            }
            string[] tempTextArray = { subInstrBodyText };
            subInstrBody.Text = tempTextArray;

            if (subInstrBody.Text != null)
            {
                tempSubDocumentClause.body = subInstrBody;
            }
            //Defined Term List
            subInstrument.AddToList(tempDefTermList, SourceElementType.Cd, LocationType.DefinedTermStart);
            List<FileDocumentSubDocumentClauseDefinedTerm> tempDefinedTermList2 = new List<FileDocumentSubDocumentClauseDefinedTerm>();
            // Only Definition elements among the collected definition starts produce entries;
            // other elements are skipped.
            AddDefinedTermList(ref tempDefinedTermList2, tempDefTermList);
            if (tempDefinedTermList2.Count > 0)
            {
                tempSubDocumentClause.definedTermList = tempDefinedTermList2.ToArray();
            }
            // The list is cleared so the definition starts gathered next do not repeat those
            // already listed.
            tempDefTermList.Clear();

            subInstrument.AddToList(tempDefinedTermList, SourceElementType.Cd, LocationType.Instance);
            subInstrument.AddToList(tempDefTermList, SourceElementType.Cd, LocationType.DefinedTermStart);
            List<FileDocumentSubDocumentClauseDt_instance> tempDTInstanceList = new List<FileDocumentSubDocumentClauseDt_instance>();
            // AddDefinedTermInstanceList builds entries from the instance list, sorting it and
            // removing duplicates in place before listing each instance that has text.
            AddDefinedTermInstanceList(ref tempDTInstanceList, tempDefTermList, tempDefinedTermList);
            if (tempDTInstanceList.Count > 0)
            {
                tempSubDocumentClause.dt_instanceList = tempDTInstanceList.ToArray();
            }
            tempDefTermList.Clear();
            tempDefinedTermList.Clear();
        }

        /// <summary>
        /// Merges a general-provisions sub-instrument with the provisions-of-agreement
        /// sub-instrument that follows it into one introduction clause. The caller has checked that
        /// Next exists and has that type, so the cast below succeeds.
        /// </summary>
        private void AddTitleZoneIntroductionClause(ref SubInstrument subInstrument, ref List<FileDocumentSubDocumentClause> tempSubDocumentClauseList)
        {
            MainElementList tempInstrDefTermList = new MainElementList();
            MainElementList tempInstrDefinedTermList = new MainElementList();

            string clauseId = string.Empty;
            string bodyEndBM = string.Empty;
            string tempBody = string.Empty;
            string tempBody2 = string.Empty;
            string tempEndBM = string.Empty;

            SubInstrument nextSubInstrument = (SubInstrument)subInstrument.Next;

            FileDocumentSubDocumentClause tempSubDocumentClause = new FileDocumentSubDocumentClause();

            FileDocumentSubDocumentClauseTitle tempIntroTitle = new FileDocumentSubDocumentClauseTitle();
            // The title comes from the first sub-instrument only; the following one contributes
            // text, range, terms and instances.
            AddClauseTitle(subInstrument, ref tempIntroTitle, false);
            if (tempIntroTitle.Value != null)
            {    //Should contain the introduction/recitals text.
                tempSubDocumentClause.title = tempIntroTitle;
            }

            FileDocumentSubDocumentClauseBody tempInstrBody = new FileDocumentSubDocumentClauseBody();

            clauseId = subInstrument.Bookmark;
            subInstrument.GetSubInstrumentText(out tempBody, out bodyEndBM);  //GET INTRODUCTION TEXT ONLY
            nextSubInstrument.GetSubInstrumentText(out tempBody2, out tempEndBM); //GET Following trailing recital provisions
            // The two texts are joined directly, with no separator between them.
            tempBody += tempBody2;

            // Example: first end bookmark E1, following end bookmark E2 gives a range from the
            // start to E2. If the following part gives neither text nor end, the range runs from
            // the start to E1. Otherwise only the start is written.
            if (tempEndBM != string.Empty && clauseId != string.Empty)
            {
                tempSubDocumentClause.bm1 = clauseId;
                tempSubDocumentClause.bm2 = tempEndBM;
                tempInstrBody.bm1 = clauseId;
                tempInstrBody.bm2 = tempEndBM;
            }
            else if (tempEndBM == string.Empty && tempBody2 == string.Empty && bodyEndBM != string.Empty && tempBody != string.Empty)
            {
                tempSubDocumentClause.bm1 = clauseId;
                tempSubDocumentClause.bm2 = bodyEndBM;
                tempInstrBody.bm1 = clauseId;
                tempInstrBody.bm2 = bodyEndBM;
            }
            else if (clauseId != string.Empty)
            {
                tempSubDocumentClause.bm1 = clauseId;
                tempInstrBody.bm1 = clauseId;
            }
            string[] tempTextArray = { tempBody };
            tempInstrBody.Text = tempTextArray;

            if (tempInstrBody.Text != null)
            {
                tempSubDocumentClause.body = tempInstrBody;
            }
            //Defined Term List
            subInstrument.AddToList(tempInstrDefTermList, SourceElementType.Cd, LocationType.DefinedTermStart);
            // Definition starts from both sub-instruments go into one list, first part's first.
            nextSubInstrument.AddToList(tempInstrDefTermList, SourceElementType.Cd, LocationType.DefinedTermStart);
            List<FileDocumentSubDocumentClauseDefinedTerm> tempDefinedTermList2 = new List<FileDocumentSubDocumentClauseDefinedTerm>();
            AddDefinedTermList(ref tempDefinedTermList2, tempInstrDefTermList);
            if (tempDefinedTermList2.Count > 0)
            {
                tempSubDocumentClause.definedTermList = tempDefinedTermList2.ToArray();
            }
            tempInstrDefTermList.Clear();
            //Defined Term Instance List
            subInstrument.AddToList(tempInstrDefinedTermList, SourceElementType.Cd, LocationType.Instance);
            // Instances are gathered from both sub-instruments.
            nextSubInstrument.AddToList(tempInstrDefinedTermList, SourceElementType.Cd, LocationType.Instance);
            List<FileDocumentSubDocumentClauseDt_instance> tempDTInstanceList = new List<FileDocumentSubDocumentClauseDt_instance>();
            // Instances from both parts are sorted by location and de-duplicated together before
            // the entries are built.
            AddDefinedTermInstanceList(ref tempDTInstanceList, tempInstrDefTermList, tempInstrDefinedTermList);
            if (tempDTInstanceList.Count > 0)
            {
                tempSubDocumentClause.dt_instanceList = tempDTInstanceList.ToArray();
            }
            tempInstrDefTermList.Clear();
            tempInstrDefinedTermList.Clear();
            tempSubDocumentClauseList.Add(tempSubDocumentClause);

            // Points the ref parameter at the following sub-instrument. The caller AddClauses
            // passes its own parameter here, so that variable is what changes.
            subInstrument = nextSubInstrument;
        }

        /// <summary>
        /// Fills a clause title from the sub-instrument's title zone by calling GetTitleData with
        /// the storage-source path, then hands text and bookmarks to AddBookmarkAttributeNode.
        /// </summary>
        private void AddClauseTitle(SubInstrument subInstrument, ref FileDocumentSubDocumentClauseTitle tempSubDocumentClauseTitle, bool isTitleData)
        {
            string tempTitle;
            string startBM;
            string endBM;
            tempTitle = startBM = endBM = string.Empty;

            GetTitleData(subInstrument, out tempTitle, out startBM, out endBM, true);
            AddBookmarkAttributeNode(ref tempSubDocumentClauseTitle, startBM, endBM, tempTitle);
        }

        /// <summary>
        /// Writes the title text and either a bm1/bm2 pair, when an end bookmark exists, or a
        /// single bm. Pseudo titles such as Introduction get length "0" in both cases.
        /// </summary>
        private void AddBookmarkAttributeNode(ref FileDocumentSubDocumentClauseTitle tempSubDocumentClauseTitle, string startBM, string endBM, string titleText)
        {
            tempSubDocumentClauseTitle.Value = titleText;

            if (endBM != string.Empty)
            {
                tempSubDocumentClauseTitle.bm1 = startBM;
                tempSubDocumentClauseTitle.bm2 = endBM;

                if (IsPseudoTitle(titleText))
                {
                    tempSubDocumentClauseTitle.length = "0";
                }
            }
            else
            {
                tempSubDocumentClauseTitle.bm = startBM;
                if (IsPseudoTitle(titleText))
                {
                    tempSubDocumentClauseTitle.length = "0";
                }
            }
        }

        /// <summary>
        /// Sorts dtInstanceList and removes duplicates in place, changing the caller's list. It
        /// adds an entry for each term that has a Source and non-empty text, in location order.
        /// Elements that are not DefinedTerm make the foreach cast throw.
        /// </summary>
        private void AddDefinedTermInstanceList(ref List<FileDocumentSubDocumentClauseDt_instance> tempDTInstanceList, MainElementList defList, MainElementList dtInstanceList)
        {
            dtInstanceList.SortByLocationAndRemoveDuplicates();
            foreach (DefinedTerm eleDefTerm in dtInstanceList)
            {
                if (eleDefTerm.Source != null)
                {
                    string definedTermString = string.Empty;
                    eleDefTerm.GetElementText(out definedTermString);

                    if (definedTermString != string.Empty)
                    {
                        FileDocumentSubDocumentClauseDt_instance tempdtInstance = new FileDocumentSubDocumentClauseDt_instance();
                        tempdtInstance.Value = definedTermString;
                        tempdtInstance.bm = eleDefTerm.Bookmark;
                        tempDTInstanceList.Add(tempdtInstance);
                    }
                }
            }
        }

        /// <summary>
        /// Produces one defined-term entry per Definition element; other elements are skipped by
        /// the as-cast. Each entry gets a title from the term itself and, when the definition has
        /// definition text, a body and a two-ended range.
        /// </summary>
        private void AddDefinedTermList(ref List<FileDocumentSubDocumentClauseDefinedTerm> tempDefinedTermList, MainElementList definedtermList)
        {
            foreach (Element eleDefTerm in definedtermList)
            {
                Definition definedTermObj = eleDefTerm as Definition;
                if (definedTermObj != null)
                {
                    FileDocumentSubDocumentClauseDefinedTerm tempDefTerm = new FileDocumentSubDocumentClauseDefinedTerm();

                    string definedTermTitle = string.Empty;
                    string definedTermStartBm = string.Empty;
                    string definedTermEndBm = string.Empty;
                    
                    // Definitions go through the non-storage path, so GetTitleData returns the
                    // term's own text and bookmark without looking for a title zone.
                    GetTitleData(definedTermObj, out definedTermTitle, out definedTermStartBm, out definedTermEndBm, false);
                    FileDocumentSubDocumentClauseDefinedTermTitle tempDefTermTitle = new FileDocumentSubDocumentClauseDefinedTermTitle();
                    tempDefTermTitle.Value = definedTermTitle;

                    string definitionTextStart = string.Empty;
                    string definitionTextEnd = string.Empty;
                    string definedTermBody = string.Empty;
                    string definedTermTitleBm = string.Empty;

                    MainElement definitionText = definedTermObj.DefinitionText;

                    definitionTextStart = definedTermObj.Bookmark;
                    definitionTextEnd = definedTermObj.GetDefinitionTextEndBM();
                    definedTermTitleBm = definedTermObj.Bookmark;

                    // With definition text present, the term and its text are spanned as bm1/bm2.
                    // This happens only when the term bookmark and GetDefinitionTextEndBM are both
                    // non-empty.
                    if (null != definitionText)
                    {
                        definitionText.GetElementText(out definedTermBody);

                        definedTermEndBm = definitionText.Bookmark;
                        if ((definitionTextStart != string.Empty && definitionTextEnd != string.Empty))
                        {
                            if (definitionTextStart.Length > 0 && definedTermEndBm.Length > 0)
                            {
                                // Example: a term ending at word 3 and definition text starting at
                                // word 5 give bm1 = term bookmark and bm2 = definition text
                                // bookmark. A definition whose text comes first swaps the two, so
                                // bm1 names the earlier element.
                                if (definedTermObj.Location.End <= definitionText.Location.Start)
                                {
                                    tempDefTerm.bm1 = definitionTextStart;
                                    tempDefTerm.bm2 = definedTermEndBm;
                                }
                                else
                                {
                                    tempDefTerm.bm1 = definedTermEndBm;
                                    tempDefTerm.bm2 = definitionTextStart;
                                }
                            }
                            tempDefTermTitle.bm = definedTermTitleBm;
                            if (IsPseudoTitle(definedTermTitle))
                            {
                                tempDefTermTitle.length = 0;
                            }
                        }
                    }
                    else
                    {
                        // Without definition text, the term bookmark stands for both the title and
                        // the start of the range, and no bm2 is set.
                        if (definedTermTitleBm != string.Empty)
                        {
                            tempDefTermTitle.bm= definedTermTitleBm;
                            tempDefTerm.bm1 = definedTermTitleBm;
                        }
                    }

                    tempDefTerm.title = tempDefTermTitle;
                    //Definedterm body begins
                    FileDocumentSubDocumentClauseDefinedTermBody tempDefTermBody = new FileDocumentSubDocumentClauseDefinedTermBody();
                    if (definitionText != null)
                    {
                        // Body text is written only when GetDefinitionTextEndBM returned a
                        // bookmark. Otherwise the body element is present with neither text nor
                        // bookmark.
                        if (definitionTextEnd != string.Empty)
                        {
                            string[] tempTextArray = { definedTermBody };
                            tempDefTermBody.Text = tempTextArray;
                            tempDefTermBody.bm= definedTermEndBm;
                        }
                    }
                    else
                    {
                        tempDefTermBody.bm = definitionTextStart;
                        tempDefTermBody.length = 0; // (# of words in definedterm body = 0)
                    }
                    tempDefTerm.body = tempDefTermBody;

                    tempDefinedTermList.Add(tempDefTerm);
                }//checking if definition
            }//for each definition
        }

        //Crossreferenced files at the document level.
        private bool GetCrossReferences(out Dictionary<string, Element> crossReferences)
        {
            // Starts from a new empty dictionary, so the caller receives an empty map, not null,
            // when there is no current document.
            crossReferences = new Dictionary<string, Element>();

            if (DocumentRoot.Document == null)
            {
                return false;
            }

            // Referenced files and external references come from the static DocumentRoot.Document,
            // not from the document passed to WriteResults.
            ElementList refdFileList = DocumentRoot.Document.ReferencedFiles;
            ElementList extRefs = DocumentRoot.Document.ExternalReferences;

            // Sorts in place; the dictionary is filled in this order, which fixes the order of the
            // parallel lists built by the caller.
            refdFileList.SortAlphabeticallyByLocation();
            foreach (Element refdFileEle in refdFileList)//iterate thru doc names
            {
                string docName = ((CrossReferencedFile)refdFileEle).DocumentName;
                Element tempXrefNode = null;
                foreach (CrossReference extRef in extRefs) //iterate thru xrefs
                {
                    // Only cross-document references with a bookmark count. The reference text
                    // must equal the file's DocumentName exactly, including case.
                    bool isCrossDocument = extRef.IsCrossDocument && (!string.IsNullOrEmpty(extRef.Bookmark));
                    string refdDocName = string.Empty;
                    extRef.GetElementText(out refdDocName);
                    if (isCrossDocument && refdDocName == docName)
                    {
                        if (null == tempXrefNode)
                        {
                            tempXrefNode = extRef;
                        }
                        else
                        {
                            // Keeps the earliest reference by location. Example: references to the
                            // same file at page 4 and page 2 leave the page 2 reference.
                            if (extRef.Location < tempXrefNode.Location)
                            {
                                tempXrefNode = extRef;
                            }
                        }
                    }
                }
                if (tempXrefNode != null)
                {
                    string path = docName;
                    // Dictionary.Add throws ArgumentException if two referenced files with the
                    // same DocumentName both have matching references.
                    crossReferences.Add(path, tempXrefNode);
                }
            }

            return (crossReferences.Count > 0);
        }

        /// <summary>
        /// Builds one entry per attribute of type LawFirmAttribute; attributes of any other type
        /// are skipped. The foreach cast requires every list element to be an InstrumentAttribute.
        /// </summary>
        private void AddLawFirmList(MainElementList lawFirmList, out List<FileDocumentLawFirm> tempLawFirmList)
        {
            tempLawFirmList = new List<FileDocumentLawFirm>();
            foreach (InstrumentAttribute eleLawFirm in lawFirmList)
            {
                if (eleLawFirm != null)
                {
                    if (eleLawFirm.Type == AttributeType.LawFirmAttribute)
                    {
                        string lawFirmText = eleLawFirm.GetElementText();
                        FileDocumentLawFirm tempLawFirm = new FileDocumentLawFirm();
                        FileDocumentLawFirmName lawFirmName = new FileDocumentLawFirmName{ Value = lawFirmText };
                        // The firm name bookmark is set only when non-empty; a null attribute
                        // value is left out of the XML.
                        if (!string.IsNullOrEmpty(eleLawFirm.Bookmark))
                        {
                            lawFirmName.bm = eleLawFirm.Bookmark;
                        }
                        tempLawFirm.name = lawFirmName;

                        List<FileDocumentLawyerName> tempLawyerList = new List<FileDocumentLawyerName>();
                        // Lawyers are listed in the order of the firm's Lawyers collection, and
                        // lawyerList stays unset when there are none.
                        foreach (InstrumentAttribute eleLawyerFirm in ((LawFirm)eleLawFirm).Lawyers)
                        {
                            FileDocumentLawyerName tempLawyerName = new FileDocumentLawyerName();
                            tempLawyerName.Value = eleLawyerFirm.GetElementText();
                            tempLawyerName.bm = eleLawyerFirm.Bookmark;
                            tempLawyerList.Add(tempLawyerName);
                        }
                        if (tempLawyerList.Count > 0)
                        {
                            tempLawFirm.lawyerList = tempLawyerList.ToArray();
                        }
                        tempLawFirmList.Add(tempLawFirm);
                    }
                }
            }
        }

        /// <summary>
        /// Adds one party entry per distinct party name, keeping the first occurrence. Each element
        /// of the list is cast to Party. The method returns true in every case, including an empty
        /// list.
        /// </summary>
        private bool AddDocumentPartyList(Instrument instrument, MainElementList instrAttribList, MainElementList elementList, ref List<FileDocumentParty> tempDocumentPartyList)
        {
            if (elementList.Count > 0)
            {
                Dictionary<string, FileDocumentParty> partyDictionary = new Dictionary<string, FileDocumentParty>();

                foreach (Party eleParty in elementList)
                {
                    FileDocumentParty tempParty = new FileDocumentParty();
                    string partyString = string.Empty;
                    eleParty.GetElementText(out partyString);

                    FileDocumentPartyListPartyPartyName tempPartyName = new FileDocumentPartyListPartyPartyName();
                    tempPartyName.Value = partyString;
                    tempPartyName.bm = eleParty.Bookmark;
                    tempParty.partyName = tempPartyName;

                    MainElement jurisdiction = eleParty.PartyJurisdiction;
                    if (null != jurisdiction)
                    {
                        // The jurisdiction is included only when GetContentBearingWordDistance
                        // gives 1 or less; any greater distance leaves it out.
                        if (eleParty.GetContentBearingWordDistance(jurisdiction) <= 1)    //Party Jurisdiction is same as the Party, ignore in that case.
                        {
                            string juristring = string.Empty;
                            FileDocumentPartyListPartyPartyJurisdiction tempJurisNode = new FileDocumentPartyListPartyPartyJurisdiction();
                            jurisdiction.GetElementText(out juristring);
                            tempJurisNode.Value = juristring;
                            tempJurisNode.bm = jurisdiction.Bookmark;
                            tempParty.partyJurisdiction = tempJurisNode;
                        }
                    }
                    // Names are compared upper-cased with the current culture. Example: "Party A"
                    // followed by "PARTY A" keeps only the first, together with its jurisdiction.
                    if (!partyDictionary.ContainsKey(partyString.ToUpper()))
                    {
                        partyDictionary.Add(partyString.ToUpper(), tempParty);
                        tempDocumentPartyList.Add(tempParty);
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Chooses the instrument's governing law from the first governing-law attribute of a
        /// preferred provision, falling back to the first such form attribute by location. It then
        /// records the provision attribute whose text and bookmark equal that choice. The method
        /// returns true in every case.
        /// </summary>
        private bool AddGoverningLawList(Instrument instrument, ref FileDocumentGovLawList tempGovLawList, ref FileDocumentGoverningLaw tempGoverningLaw)
        {
            string govLawString = string.Empty;
            string govLawBm = string.Empty;
            //Identify the preferred governing law provision and set the attribute to "Yes" for the nodes where the value
            //precisely matches.

            bool prefGoveringLawPresent = instrument.HasPreferredGovLawProvision;
            Element prefGovLawNode = null;
            bool foundPrefGovLaw = false;
            //Find the preferred governing law provision

            if (prefGoveringLawPresent)//found a pref gov law provision
            {
                // Only the first governing-law attribute found across preferred provisions, in
                // ProvisionList order, is kept.
                foreach (Provision ele in instrument.ProvisionList)
                {
                    if (ele.IsPreferredGoverningLaw)
                    {
                        {
                            foreach (InstrumentAttribute instrAttrbNodeIter in ele.InstrumentAttributes)
                            {
                                if (instrAttrbNodeIter.Type == AttributeType.GoverningLawAttribute)    //is a gov law attribute
                                {
                                    if (!foundPrefGovLaw)
                                    {
                                        prefGovLawNode = instrAttrbNodeIter;
                                        foundPrefGovLaw = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            //Selecting all possible instrument attributes
            MainElementList formattrList = new MainElementList();
            Element attributeNode = null;
            InstrumentAttributeList formAttrElementList = new InstrumentAttributeList();
            // Gathers the instrument attributes in location order. The first governing-law
            // attribute among them is the fallback when no preferred provision attribute was
            // found.
            instrument.AddToList(formAttrElementList, SourceElementType.Cd, LocationType.InstrumentAttribute, true);
            formAttrElementList.SortByLocation();
            bool formAttrGovLawPresent = false;
            foreach (InstrumentAttribute ele in formAttrElementList)
            {
                ele.Type.ToString();

                if (ele.Type == AttributeType.GoverningLawAttribute && !formAttrGovLawPresent)
                {
                    attributeNode = ele;
                    formAttrGovLawPresent = true;
                }
                else if (ele.Type == AttributeType.PurchaserAttribute || ele.Type == AttributeType.LawFirmAttribute)
                {
                    formattrList.Add(ele);
                }
            }

            //Start with the correct instrument attribute
            //Vendor/Purchaser Type != Party. vendor/purchaser are of type instrument attributes similar to that of Party (though party is also an 
            //instrument attribute).

            //The following if-else deals with all the details of matching an equivalent instrument attribute value
            //for a possibility of finding a preferred governing law provision
            //Even if a PREFERRED GOVERNING LAW not exists, there can be a governing law instrument attribute in the
            //form attributes that we need to catch.
            //But if we open up a matching for all GOVERNING LAW PROVISIONS and mark them as preferred if we find the preferred
            //PROVISION, it will result in cases where an instrument spans multiple subinstrs or not specified as preferred.
            //Pref GOV LAW is clearly specified in the first page of the instrument.

            if (foundPrefGovLaw)
            {
                // A preferred provision attribute takes priority over a form attribute when both
                // exist.
                prefGovLawNode.GetElementText(out govLawString);
                govLawBm = prefGovLawNode.Bookmark;

                tempGoverningLaw.Value = govLawString;
                tempGoverningLaw.bm = govLawBm;
            }
            else if (formAttrGovLawPresent)
            {
                attributeNode.GetElementText(out govLawString);
                govLawBm = attributeNode.Bookmark;
                tempGoverningLaw.Value = govLawString;
                tempGoverningLaw.bm = govLawBm;
            }
            //Search for all GOVERNING_LAW Provisions
            if (prefGoveringLawPresent || formAttrGovLawPresent)
            {
                // Scans every provision's attributes for the one whose text and bookmark both
                // equal the chosen governing law. Each match overwrites govLaw, so at most one
                // entry is kept. Its preferred flag is Y whenever the instrument has a preferred
                // governing-law provision.
                foreach (Provision ele in instrument.ProvisionList)
                {
                    if (ele != null)
                    {
                        foreach (InstrumentAttribute attrib in ele.InstrumentAttributes)
                        {
                            if (attrib != null && attrib.Type == AttributeType.GoverningLawAttribute)
                            {
                                string preferred = "N";

                                if (instrument.HasPreferredGovLawProvision)
                                {
                                    preferred = "Y";
                                }
                                string govLawProvisionString;
                                attrib.GetElementText(out govLawProvisionString);
                                string govLawProvBm = attrib.Bookmark;

                                if (tempGoverningLaw.Value == govLawProvisionString && govLawBm == attrib.Bookmark)
                                {
                                    FileDocumentGovLawListGovLaw tempGovLawListGovLaw = new FileDocumentGovLawListGovLaw();
                                    tempGovLawListGovLaw.Value = govLawProvisionString;
                                    tempGovLawListGovLaw.bm=govLawProvBm;
                                    tempGovLawListGovLaw.preferred = preferred;
                                    tempGovLawList.govLaw = tempGovLawListGovLaw;
                                }
                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Routes each attribute by runtime type, checked in the order GoverningLaw, Party, then
        /// Lawyer or LawFirm. Other types are dropped, the input list is left unchanged, and true
        /// is always returned.
        /// </summary>
        private bool SetInstrumentAttributeElements(ref MainElementList instrumentAttribList, ref MainElementList partyList, ref MainElementList lawFirmList, ref MainElementList governingLawList)
        {
            //Query the InstrumentAttribute elements
            //Each Title can have a Vendor/Purchaser Element attached to it as a SUBTITLE.
            //The form attributes typically are at the end of the document.
            //But in numerous cases, some documents have party references in their first page.
            //we need to maintain a distinction between the two and store them separately

            foreach (InstrumentAttribute ele in instrumentAttribList)
            {
                ele.Type.ToString();
                string attribString;
                ele.GetElementText(out attribString);
                if (ele is GoverningLaw)
                {
                    governingLawList.Add(ele);
                }
                else if (ele is Party)
                {
                    partyList.Add(ele);
                }
                else if (ele is Lawyer || ele is LawFirm)
                {
                    lawFirmList.Add(ele);
                }
            }
            return true;
        }

        /// <summary>
        /// Fills the instrument title node and returns the bookmark at which the title starts. That
        /// start is the title zone's bookmark, or else the instrument's own bookmark.
        /// </summary>
        private void AddDocumentTitle(Instrument instrument, ref FileDocumentTitle titlenode, out string docstartBM)
        {
            InstrumentType instrType = instrument.InstrumentType;
            string titleString = string.Empty;
            string startBookmark = string.Empty;
            string endBookmark = string.Empty;

            if (instrType == InstrumentType.TrailingInstrument)
            {
                // Trailing instruments return only their own bookmark. titlenode stays empty, so
                // the caller writes no title for them.
                docstartBM = instrument.Bookmark;
                return;
            }
            MainElement titleZone = ((StorageSourceElement)instrument).Title;
            if (null != titleZone)
            {
                ((Element)instrument).GetElementText(out titleString);
                // The title text comes from the instrument itself, while the bookmarks come from
                // the title zone and its provision.
                Provision titleProvision = ((Element)titleZone).Provision;

                startBookmark = ((Element)titleZone).Bookmark;
                Element lastprov = new Element();
                // An end bookmark exists only for a start-type title zone, taken from the last
                // word of the title provision.
                if (LocationType.TitleLocationStart == ((Element)titleZone).Location.Type)
                {
                    lastprov = titleProvision.LastProvisionWord;
                }
                else
                {
                    lastprov = null;
                }
                if (null != lastprov)
                {
                    endBookmark = lastprov.Bookmark;
                }
                else
                {
                    endBookmark = string.Empty;
                }
            }
            else
            {
                titleString = string.Empty;
                endBookmark = string.Empty;
            }
            if (startBookmark == string.Empty)
            {
                // Falls back to the instrument's own bookmark, so the returned start can still
                // pair with the instrument end bookmark in the caller.
                startBookmark = ((Element)instrument).Bookmark;
            }
            titlenode.Value = titleString;
            // Both ends known give bm1/bm2; a start alone gives bm. With neither, only the text is
            // set.
            if ((endBookmark.Length != 0) && (startBookmark.Length != 0))
            {
                titlenode.bm1 = startBookmark;
                titlenode.bm2 = endBookmark;
            }
            else if (startBookmark.Length != 0)
            {
                titlenode.bm = startBookmark;
            }
            docstartBM = startBookmark;
        }

        /// <summary>
        /// Uses the title date when the instrument has one, otherwise the head of its
        /// InstrumentDates list. Value stays null when neither yields a date.
        /// </summary>
        private void AddDocumentDates(Instrument instrument, DateList dateList, ref FileDocumentDocDate tempDate)
        {
            DateList instrDateList;

            if (null != instrument.TitleDate) //is a title date.
            {
                Date titleDate = instrument.TitleDate;
                string dateString;
                titleDate.GetElementText(out dateString);
                tempDate.Value = dateString;
                tempDate.bm = titleDate.Bookmark;
            }
            else
            {
                instrDateList = instrument.InstrumentDates; //is a list of instrument dates
                if (instrDateList.Count > 0)
                {
                    Date instrDate = instrDateList.Head;
                    if (null != instrDate) //is a valid instrument date
                    {
                        string dateString;
                        instrDate.GetElementText(out dateString);
                        tempDate.Value = dateString;
                        tempDate.bm = instrDate.Bookmark;
                    }
                }
            }
        }

        /// <summary>
        /// Walks the parallel lists by index. It adds a reference for each entry whose referencing
        /// provision has this exact instrument object as its Instrument ancestor, compared by
        /// reference.
        /// </summary>
        private void AddDocReference(List<string> docString, List<Element> docObj, Instrument instrument, List<FileDocumentDocRef> tempDocRefList)
        {
            for (int i = 0; i < docObj.Count; i++)
            {
                Element docObjNode = docObj.ElementAt(i);
                if (instrument == docObjNode.Provision.GetAncestor(SourceElementType.Instrument))
                {
                    string sFilename = docString.ElementAt(i);
                    FileDocumentDocRef tempDocRef = new FileDocumentDocRef();
                    tempDocRef.Value = sFilename;
                    tempDocRef.bm = docObjNode.Bookmark;
                    tempDocRefList.Add(tempDocRef);
                }
            }
        }

        //Local Helper functions

        public static bool IsPseudoTitle(string titleString)
        {
            // Throws on a null title. The comparison is exact and case-sensitive after trimming,
            // so "  Recitals " counts and "RECITALS" does not.
            string tempStr = titleString.Trim();
            return (tempStr == "Introduction" || tempStr == "Recitals" || tempStr == "Main Text") ? true : false;
        }

        //clauses without body and no sub clauses should not appear in the output 
        private bool IsAValidClause(Provision provision)
        {

            // When the configuration does not allow truncating clauses, every provision counts as
            // valid. Otherwise it needs a continuation, children or a clause body start.
            bool res = false;
            if (!VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance.CanTruncateClauses)
            {
                res = true;
            }
          
            else if (provision.GetNextContinuation() != null || provision.Children != null ||
                provision.ClauseBodyStart != null)
            {
                res = true;
            }

            return res;
        }
        private static bool IsEmptyClause(FileDocumentSubDocumentClause clauseObj)
        {
            // Only a null bm1 marks a clause as empty; an empty-string bm1 does not.
            if (clauseObj.bm1 == null)  // is not a valid clause 
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Replaces the subclause array of the target's last clause with the whole source list. It
        /// returns false and changes nothing when either list is empty.
        /// </summary>
        private bool CopySubClauseListFrom(List<FileDocumentSubDocumentClause> sourceList, ref List<FileDocumentSubDocumentClause> targetList)
        {
            if (targetList.Count == 0 || sourceList.Count == 0)
            {
                return false;
            }
            targetList[targetList.Count - 1].clauseList = sourceList.ToArray();
            return true;
        }

        /// <summary>
        /// Gives the target's last clause the subclause array of the first source clause; the array
        /// is shared, not copied. That first source clause itself and any later source clauses are
        /// discarded.
        /// </summary>
        private bool CopyClauseListFrom(List<FileDocumentSubDocumentClause> sourceList, ref List<FileDocumentSubDocumentClause> targetList)
        {
            if (targetList.Count == 0 || sourceList.Count == 0)
            {
                return false;
            }

            FileDocumentSubDocumentClause tempTreeClause = targetList[targetList.Count - 1];
            FileDocumentSubDocumentClause firstTempTreeClause = sourceList[0];
            // Returns false, leaving the target unchanged, when the first source clause has no
            // subclauses.
            if (firstTempTreeClause == null || firstTempTreeClause.clauseList == null)
            {
                return false;
            }
            tempTreeClause.clauseList = firstTempTreeClause.clauseList;
            return true;
        }
    }//KmtWriter
}//namespace
