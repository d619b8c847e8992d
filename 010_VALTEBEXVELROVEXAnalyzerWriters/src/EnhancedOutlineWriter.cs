/*
 * Turns an analyzed document into an outline XML file. Each instrument becomes a document node
 * carrying its title, dates, governing law, parties, law firms and sub-documents of clauses, and
 * XmlSerializer writes the whole tree. WriteResults must create the DataAccess helper before
 * BuildEnhancedOutlineXml runs, because the builder formats section titles through it.
 * ElementToXml is the shared factory: it creates an output node by reflection from a tag name and
 * fills whichever bookmark, length and Text properties that node has. Clause lists are filtered
 * with IsEmptyClause, which drops any clause without bm1. MatchEmbeddedClauses recursively turns
 * provision trees into nested clauses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.Xml;
using System.IO;
using System.Reflection;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Gsi;
using Newtonsoft.Json;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Common;

namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
    /// <summary>
    /// Writer registered through IAnalysisFileWriter; holds one helper field that each WriteResults
    /// call replaces.
    /// </summary>
    public class EnhancedOutlineWriter : IAnalysisFileWriter
    {
        /// <summary>
        /// Created fresh in WriteResults and read by BuildEnhancedOutlineXml; it stays null until
        /// WriteResults has run, so the builder cannot be called on its own first.
        /// </summary>
        private DataAccess m_dataAccess;

        /// <summary>
        /// Casts the incoming IDocument to the concrete Document.Document, so any other
        /// implementation fails with an InvalidCastException. The outline is built completely in
        /// memory before the output file is opened.
        /// </summary>
        public void WriteResults(IDocument document, string resultsFile)
        {
            m_dataAccess = new DataAccess();
            Document.Document nativeDocument = (Document.Document)document;

            Xsd.Gsi.file outlineXml = this.BuildEnhancedOutlineXml(nativeDocument);
            // The serializer is built from the runtime type of the root node, which is the
            // generated Gsi file class.
            XmlSerializer serializer = new XmlSerializer(outlineXml.GetType());

            // FileMode.Create replaces an existing results file or creates a new one.
            using (FileStream outputFile = new FileStream(resultsFile, FileMode.Create))
            {
                serializer.Serialize(outputFile, outlineXml);
            }
        }

        /// <summary>
        /// Builds the xml structure for the enhanced document outline.
        /// </summary>
        /// <returns>A structure that can be serialized as an .xml file.</returns>
        private Xsd.Gsi.file BuildEnhancedOutlineXml(Document.Document doc)
        {

            Xsd.Gsi.file outlineXml = new Xsd.Gsi.file();
            List<Xsd.Gsi.document> documentXmlList = new List<Xsd.Gsi.document>();

            // Reads the configured line width, falling back to 80 when the parameter is not set;
            // the value is only passed on to AddDefinedTerm.
            int lineWidth = AnalyzerParameter.GetValue("Body Formatting:LineWidth", 80);
            // Walks the document's top-level children through their Next links; the cast assumes
            // every child of the document is an Instrument.
            for (Document.Instrument instrument = (Document.Instrument)doc.GetChild(0); instrument != null; instrument = (Document.Instrument)instrument.Next)
            {
                // Reset for each instrument, so only the first Date-type attribute of each
                // instrument becomes a governingLaw entry.
                bool isGovernLawDateAlreadyExist = false;
                // Cover page remnants and attachment-label instruments with no content produce no
                // document node at all.
                if (instrument.IsCoverPageRemnant() || instrument.IsAttachmentLabelEmptyInstrument())
                    continue;
                int pageCount = instrument.GetTotalPageCount();

                Xsd.Gsi.document documentXml = new Xsd.Gsi.document();
                // Page, paragraph and page count are written as strings because the generated XML
                // classes hold them as text.
                documentXml.page = instrument.Location.Start.OffsetPage.ToString();
                documentXml.para = instrument.Location.Start.OffsetParagraph.ToString();
                documentXml.pageCount = pageCount.ToString();

                // The formatted section text becomes the title text. Passing true lets
                // ElementToXml read the instrument's own Title element to pick the end bookmark.
                string storselSection = m_dataAccess.FormatStorselSection(instrument);
                documentXml.title = (Xsd.Gsi.title)ElementToXml(new Xsd.Gsi.title().GetType(), "title", instrument, storselSection, true);

                // Placeholder lists for document structures
                Document.MainElementList authorityList = new Document.MainElementList();
                // These lists are declared once per instrument and shared by all of its
                // sub-instruments; the clause branches below reset the definition and
                // cross-reference lists after using them so that one clause does not inherit
                // another clause's terms.
                Document.MainElementList dtInstanceList = new Document.MainElementList();
                Document.MainElementList partyList = new Document.MainElementList();
                Document.MainElementList lawFirmList = new Document.MainElementList();
                Document.MainElementList attributeList = new Document.MainElementList();
                Document.DateList dateList = new Document.DateList();
                string governingLawDate = string.Empty;

                // Gather document information including dates (governing law) and parties.
                instrument.AddToList(attributeList, Document.SourceElementType.Instrument, Document.LocationType.GoverningLawDate, true); // First, get the best single governing law date
                // dateList is used later by AddDocumentDates to prefer the copy of a date found at
                // the same location.
                instrument.AddToList(dateList, Document.SourceElementType.Instrument, Document.LocationType.Date, true); // Gather the instrument dates

                // Gather all document attribute information - dates and governing law info
                attributeList.SortByLocation();

                // The date and governing law results are collected here and only copied to the
                // document node as arrays.
                List<Xsd.Gsi.docDate> docdateList = new List<Xsd.Gsi.docDate>();
                List<Xsd.Gsi.governingLaw> governList = new List<Xsd.Gsi.governingLaw>();
                // add simply the doc date, using first date for a storsel if no title document date is defined
                AddDocumentDates(instrument, dateList, ref docdateList);
                // When neither a title date nor any instrument date yields a node, docDate is left
                // unset.
                if (docdateList.Count > 0)
                {
                    documentXml.docDate = docdateList.ToArray();
                }
                // Use an exising "date" instrumentAttribute.
                foreach (Document.InstrumentAttribute attribute in attributeList)
                {
                    // Attributes were sorted by location above, so the earliest Date wins.
                    // Attribute types other than Date, Party and LawFirm are ignored here.
                    switch (attribute.Type)
                    {
                        case AttributeType.Date:
                            if (!isGovernLawDateAlreadyExist)
                            {
                                // The empty title text makes ElementToXml use the attribute's own
                                // element text.
                                governList.Add((Xsd.Gsi.governingLaw)ElementToXml(new Xsd.Gsi.governingLaw().GetType(), "governingLaw", attribute, string.Empty, false));
                                isGovernLawDateAlreadyExist = true;
                            }
                            break;
                        case AttributeType.Party:
                            partyList.Add((Document.Element)attribute);
                            break;
                        case AttributeType.LawFirm:
                            lawFirmList.Add((Document.Element)attribute);
                            break;
                    }
                }
                // Add governing law
                documentXml.governingLaw = governList.ToArray();

                // Add party names
                if (partyList.Count > 0)
                {
                    // AddPartyList keeps only the entries that really are Party objects and
                    // attaches a nearby jurisdiction when there is one.
                    List<Xsd.Gsi.party> parties = AddPartyList(attributeList, partyList); // This will add to party nodes to the xml
                    documentXml.partyList = parties.ToArray();  // Add list of party tags to document xml
                }
                // Add law firm names
                if (lawFirmList.Count > 0)
                {
                    Xsd.Gsi.lawFirmList outputLawFirmList;
                    List<Xsd.Gsi.lawFirm> firms;
                    // The helper returns an empty lawFirmList wrapper plus the firm nodes; the
                    // wrapper is filled on the next line.
                    AddLawFirmList(lawFirmList, out outputLawFirmList, out firms);
                    outputLawFirmList.lawFirm = firms.ToArray();
                    documentXml.lawFirmList = outputLawFirmList;
                }

                // One subDocument node is collected per sub-instrument, except header or
                // sub-document markers, which only adjust the document's bookmarks.
                List<Xsd.Gsi.subDocument> subDocumentList = new List<Xsd.Gsi.subDocument>();


                // Add a subdocument 
                for (var subInstrument = (SubInstrument)instrument.GetChild(0); subInstrument != null; subInstrument = (SubInstrument)subInstrument.Next)
                {
                    // Header and sub-document sub-instruments add no node. They set the document
                    // start to the instrument bookmark and, when they are the last sibling, set
                    // the end from the last table provision bookmark or else from the title end
                    // bookmark, leaving bm2 unset when both are empty.
                    if (subInstrument.IsHeaderorSubDocument())
                    {
                        documentXml.bm1 = instrument.Bookmark;
                        if (subInstrument.Next == null)
                        {
                            if (!string.IsNullOrEmpty(instrument.LastTableProvisionBookmark))
                                documentXml.bm2 = instrument.LastTableProvisionBookmark;
                            else if (!string.IsNullOrEmpty(instrument.TitleEndBookmark))
                                documentXml.bm2 = instrument.TitleEndBookmark;
                        }
                        // The continue skips the last-sub-instrument bookmark handling further
                        // down, so the bookmarks set above stay in place.
                        continue;
                    }
                    Xsd.Gsi.subDocument outputSubDocument = new Xsd.Gsi.subDocument();

                    string subDocStorselSection = m_dataAccess.FormatStorselSection(subInstrument);
                    // The subDocument type is passed as the parent, so ElementToXml forces length
                    // "0" on this title.
                    outputSubDocument.title = new Xsd.Gsi.title[1] { (Xsd.Gsi.title)ElementToXml(outputSubDocument.GetType(), "title", subInstrument, subDocStorselSection, true) };

                    // A table of contents that is directly followed by a ParameterSlug is merged
                    // into one clause. The variable named toc then holds that following slug.
                    // After the branch, the loop variable is moved onto the slug so the loop does
                    // not visit it a second time.
                    List<Xsd.Gsi.clause> clauseList = new List<Xsd.Gsi.clause>();

                    // Specialty case: Pair up table of contents and parameter slug tags?
                    if (subInstrument.SubInstrumentType == Document.SubInstrumentType.TableOfContents && subInstrument.Next != null && ((SubInstrument)subInstrument.Next).SubInstrumentType == Document.SubInstrumentType.ParameterSlug)
                    {
                        // Process outline container
                        SubInstrument toc = (SubInstrument)subInstrument.Next;

                        // The merged clause takes its title from the table of contents
                        // sub-instrument, not from the slug.
                        Xsd.Gsi.clause tocClauseXml = new Xsd.Gsi.clause();
                        tocClauseXml.title = new[] { (Xsd.Gsi.title)ElementToXml(tocClauseXml.GetType(), "title", subInstrument, subDocStorselSection, true) };

                        // Process match clause element
                        String outlineBookmark = subInstrument.Bookmark;
                        String startText = null;
                        String endText = null;
                        // Only the end text is used. In the merged case, the slug's end text
                        // becomes bm2, so the clause runs from the table of contents bookmark to
                        // the slug's end.
                        subInstrument.GetSubInstrumentText(out startText, out endText);

                        String tocStartText = null;
                        String tocEndText = null;
                        toc.GetSubInstrumentText(out tocStartText, out tocEndText);

                        // Both values must be non-empty to form a bm1/bm2 range. Otherwise a
                        // single bm with length "0" is written, but such a clause has no bm1 and
                        // is not added below.
                        if (tocEndText.Length > 0 && outlineBookmark.Length > 0)
                        {
                            tocClauseXml.bm1 = outlineBookmark;
                            tocClauseXml.bm2 = tocEndText;
                        }
                        else if (outlineBookmark.Length > 0)
                        {
                            tocClauseXml.bm = outlineBookmark;
                            tocClauseXml.length = "0"; // We lost the bookmark length
                        }

                        // Add defined terms from storsel and the toc node
                        subInstrument.AddToList(authorityList, SourceElementType.Instrument, LocationType.Definition);
                        // Definitions from the table of contents and from the slug are gathered
                        // into the same list, so defined terms from both appear in the merged
                        // clause.
                        toc.AddToList(authorityList, SourceElementType.Instrument, LocationType.Definition);
                        // AddDefinedTerm creates one definedTerm per definition and orders its
                        // bm1/bm2 pair by position.
                        List<Xsd.Gsi.definedTerm> definedTermList = AddDefinedTerm(lineWidth, authorityList);
                        if (definedTermList.Count > 0)
                        {
                            tocClauseXml.definedTermList = definedTermList.ToArray();
                        }
                        // Add instance nodes
                        List<Xsd.Gsi.dt_instance> dtInstanceXmlList = new List<Xsd.Gsi.dt_instance>();
                        subInstrument.AddToList(dtInstanceList, SourceElementType.Instrument, LocationType.CrossReference);
                        toc.AddToList(dtInstanceList, SourceElementType.Instrument, LocationType.CrossReference);
                        // Cross-references from the two sub-instruments can overlap, so the list
                        // is sorted by location and duplicates are dropped before the instance
                        // nodes are built.
                        dtInstanceList.SortByLocationAndRemoveDuplicates();
                        // Cross-references lying exactly where a definition lies are left out, so
                        // a term is not listed both as a definition and as an instance.
                        AddDefinedTermInstanceList(authorityList, dtInstanceList, dtInstanceXmlList);

                        // The lists are replaced rather than cleared, giving the next
                        // sub-instrument empty lists.
                        authorityList = new Document.MainElementList();
                        dtInstanceList = new Document.MainElementList();
                        if (dtInstanceXmlList.Count > 0)
                        {
                            tocClauseXml.dt_instanceList = dtInstanceXmlList.ToArray();
                        }
                        // Add the clause when it has a bookmark range
                        if (tocClauseXml.bm1 != null)
                        {
                            // Only clauses with a bm1 range are kept. The single-bookmark form
                            // built above therefore never reaches the output.
                            clauseList.Add(tocClauseXml);
                        }
                        // Perform hop
                        subInstrument = toc;
                    }
                    // Handle regular
                    else if (subInstrument.SubInstrumentType == Document.SubInstrumentType.ParameterSlug
                        || subInstrument.SubInstrumentType == Document.SubInstrumentType.TableOfContents
                        || subInstrument.SubInstrumentType == Document.SubInstrumentType.Heading || (subInstrument.SubInstrumentType == SubInstrumentType.Paragraph && subInstrument.IsOneClause()))
                    {



                        // Reached for a ParameterSlug or table of contents that is not merged, for
                        // a Heading, or for a Paragraph that forms one clause; each becomes a
                        // single clause.
                        Xsd.Gsi.clause subInstrXml = new Xsd.Gsi.clause();
                        subInstrXml.title = new[] { (Xsd.Gsi.title)ElementToXml(subInstrXml.GetType(), "title", subInstrument, subDocStorselSection, true) };

                        // Process match clause element
                        String outlineBookmark = subInstrument.Bookmark;
                        String startText = null;
                        String endText = null;
                        subInstrument.GetSubInstrumentText(out startText, out endText);

                        // Same range rule as the merged case: bm1/bm2 when the end text and the
                        // bookmark are both present, otherwise a single bm with length "0".
                        if (endText.Length > 0 && outlineBookmark.Length > 0)
                        {
                            subInstrXml.bm1 = outlineBookmark;
                            subInstrXml.bm2 = endText;
                        }
                        else if (outlineBookmark.Length > 0)
                        {
                            subInstrXml.bm = outlineBookmark;
                            subInstrXml.length = "0"; // We lost the bookmark length
                        }

                        // Add definedTerms
                        subInstrument.AddToList(authorityList, SourceElementType.Instrument, LocationType.Definition);
                        // Builds definedTerm nodes in the same way as AddDefinedTerm, applied to
                        // this sub-instrument's definitions.
                        List<Xsd.Gsi.definedTerm> definedTermList = new List<Xsd.Gsi.definedTerm>();

                        foreach (Definition definition in authorityList)
                        {
                            Xsd.Gsi.definedTerm definedTermXml = new Xsd.Gsi.definedTerm();
                            definedTermXml.title = new[] { (Xsd.Gsi.title)ElementToXml(definedTermXml.GetType(), "title", definition, string.Empty, false) };

                            string drivingText = string.Empty;
                            MainElement parentChildDef = definition.DefinitionText;
                            String parentChildBookmark = string.Empty;
                            var definitionBookmark = definition.Bookmark;
                            if (parentChildDef != null)
                            {
                                parentChildDef.GetElementText(out drivingText);
                                parentChildBookmark = parentChildDef.Bookmark;

                                // A range is written only when both the definition and its text
                                // have bookmarks. The earlier of the two becomes bm1. For example,
                                // a term that ends before its definition text starts gives bm1 =
                                // term and bm2 = text; otherwise the order is swapped.
                                if (definitionBookmark.Length > 0 && parentChildBookmark.Length > 0)
                                {
                                    // Initialize with current definedTerm definition parentDef order
                                    if (definition.Location.End <= parentChildDef.Location.Start)
                                    {
                                        definedTermXml.bm1 = definitionBookmark;
                                        definedTermXml.bm2 = parentChildBookmark;
                                    }
                                    else // parentDef precedes definition - exception events for now
                                    {
                                        definedTermXml.bm1 = parentChildBookmark;
                                        definedTermXml.bm2 = definitionBookmark;
                                    }
                                }
                            }
                            else if (!definitionBookmark.Equals(string.Empty))
                            {
                                definedTermXml.bm = definitionBookmark;
                            }
                            // Every definition adds a node, even one that ended up with no
                            // bookmark at all.
                            definedTermList.Add(definedTermXml);
                        }

                        // Add definedTerm for clause if exists
                        if (definedTermList.Count > 0)
                        {
                            subInstrXml.definedTermList = definedTermList.ToArray();
                        }

                        // Add dt_instance
                        List<Xsd.Gsi.dt_instance> dtInstanceXmlList = new List<Xsd.Gsi.dt_instance>();

                        subInstrument.AddToList(dtInstanceList, SourceElementType.Instrument, LocationType.CrossReference);
                        // Sorting and removing duplicates first means each cross-reference
                        // location is handled once in the loop below.
                        dtInstanceList.SortByLocationAndRemoveDuplicates();

                        DefinedTerm prevDefinedTerm = null;
                        int dummyInstanceIndex = 0;

                        foreach (DefinedTerm currDefinedTerm in dtInstanceList)
                        {
                            // Terms with no Source are skipped, as are terms whose location
                            // exactly matches a definition in authorityList, so that a definition
                            // site is not also reported as an instance.
                            if (currDefinedTerm.Source == null || prevDefinedTerm == currDefinedTerm || (prevDefinedTerm != null && currDefinedTerm != null && prevDefinedTerm.Location == currDefinedTerm.Location) || authorityList.FindExactLocation(currDefinedTerm.Location, out dummyInstanceIndex) != null) continue; // Dedupe already processed terms and definitions

                            dtInstanceXmlList.Add((Xsd.Gsi.dt_instance)ElementToXml(new Xsd.Gsi.dt_instance().GetType(), "dt_instance", currDefinedTerm, string.Empty, false));
                        }
                        // Reset so that definitions and cross-references do not carry over into
                        // the next sub-instrument's clause.
                        authorityList = new Document.MainElementList();
                        dtInstanceList = new Document.MainElementList();
                        if (dtInstanceXmlList.Count > 0)
                        {
                            subInstrXml.dt_instanceList = dtInstanceXmlList.ToArray();
                        }
                        // Add the clause when it has a bookmark range
                        if (subInstrXml.bm1 != null)
                        {
                            clauseList.Add(subInstrXml);
                        }
                    }
                    else
                    {
                        // All other sub-instrument types are handled provision by provision. Only
                        // provisions whose parent is a Schedule can add clauses here.
                        foreach (Provision provision in subInstrument.ProvisionList)
                        {
                            DefinitionList outputDefList = new DefinitionList();

                            // ClauseFinder decides how this provision relates to its neighbours:
                            // whether it joins the next provision, joins the previous one, or adds
                            // its sub-clauses to the previous one.
                            ClauseFinder clauseFinder = new ClauseFinder(provision);
                            StorageSourceElement outSubInstrument = (StorageSourceElement)provision.Parent;

                            // A new matcher is created for each provision, so no match state
                            // carries over between provisions.
                            IMatchClause matchObj = new MatchFindClause();

                            // Match clause
                            if (outSubInstrument.SourceElementType == SourceElementType.Schedule)
                            {
                                // A numbered provision that has a SubTitle and does not join the
                                // next provision counts as a clause head; the inline note says a
                                // null SubTitle means a bullet.
                                bool isEmailClause = provision.IsNumbered && provision.SubTitle != null/*Otherwise it is a bullet*/ && !clauseFinder.ConcatToNext(provision);
                                // A provision that joins the previous one is also matched on its
                                // own as clauses.
                                bool isNotEmailClause = clauseFinder.ConcatToPrev(provision);
                                if (isEmailClause || isNotEmailClause)
                                {
                                    subDocStorselSection = m_dataAccess.FormatStorselSection(provision);
                                    List<Xsd.Gsi.clause> subInstructClauseList = new List<Xsd.Gsi.clause>();
                                    // Passing false keeps the match to this provision and its
                                    // children; its following siblings are not walked, because the
                                    // outer loop visits them.
                                    MatchEmbeddedClauses(matchObj, provision, ref subInstructClauseList, false);
                                    subInstructClauseList.RemoveAll(this.IsEmptyClause);
                                    clauseList.AddRange(subInstructClauseList);
                                    subInstructClauseList.Clear();
                                    continue;
                                }
                            }
                            // A Schedule provision whose sub-clauses belong to the previous clause
                            // is matched, and the children of its first resulting clause are
                            // appended under the last clause already collected for this
                            // sub-document.
                            if (outSubInstrument.SourceElementType == SourceElementType.Schedule && clauseFinder.AddSubClausesToPrev(provision))
                            {
                                List<Xsd.Gsi.clause> subClauseList = new List<Xsd.Gsi.clause>();
                                MatchEmbeddedClauses(matchObj, provision, ref subClauseList, false);
                                subClauseList.RemoveAll(this.IsEmptyClause);
                                // When clauseList is still empty, or the first matched clause has
                                // no children, CopyClauseListFrom copies nothing.
                                this.CopyClauseListFrom(subClauseList, ref clauseList);
                                subClauseList.Clear();
                                continue;
                            }
                        }

                    }




                    // Before we write it, remove any nodes that failed to match above
                    Predicate<Xsd.Gsi.clause> IsEmptyMatch = new Predicate<Xsd.Gsi.clause>(IsEmptyClause);
                    // A final pass removes any clause that still has no bm1 range, whichever
                    // branch produced it.
                    clauseList.RemoveAll(IsEmptyMatch);

                    if (clauseList.Count > 0)
                    {
                        // clauseList is left unset when nothing survived, but the subDocument node
                        // itself is still added below.
                        outputSubDocument.clauseList = clauseList.ToArray(); // Add clauses or inline nodes
                    }
                    var subInstructProvisionList = subInstrument.ProvisionList;

                    // Handle last subdocument bookmark
                    if (subInstrument.Next == null)
                    {
                        // For the last sub-instrument (after the hop, this is the slug), the
                        // document range runs from the instrument bookmark to its end bookmark.
                        // When the end bookmark is empty, a single bm with length "0" is written
                        // instead. Either way this replaces the bookmarks set by a header entry.
                        string nextInstructBookmark = instrument.GetInstrumentEndBookmark();
                        if (nextInstructBookmark.Length > 0)
                        {
                            documentXml.bm1 = instrument.Bookmark;
                            documentXml.bm2 = nextInstructBookmark;
                        }
                        else
                        {
                            documentXml.bm = instrument.Bookmark;
                            documentXml.length = "0"; // We lost the bookmark length
                        }
                    }
                    // Each non-header sub-instrument adds exactly one subDocument, even when it
                    // has no clauses.
                    subDocumentList.Add(outputSubDocument);
                }
                if (subDocumentList.Count > 0)
                {
                    documentXml.subDocumentList = subDocumentList.ToArray();
                }
                documentXmlList.Add(documentXml);
            }
            // The document nodes become the Items of the root file node, in instrument order.
            outlineXml.Items = documentXmlList.ToArray();
            return outlineXml;
        }


        /// <summary>
        /// Given an element, serialization tag, and object type, convert it to an Xml structure with a body and title, if applicable
        /// </summary>
        /// <param name="parentInsertionPoint">The type of the XML object the new node is inserted into</param>
        /// <param name="tagName">The storsel-defined tag name to use (varies by StorageClass element)</param>
        /// <param name="element">The storage class element</param>
        /// <param name="isStorageSourceElement">A flag indicating the element is actually a storsel</param>
        private object ElementToXml(System.Type parentInsertionPoint, string tagName, Document.Element element, string titleText, bool isStorageSourceElement)
        {
            // These section names, usually coming from FormatStorselSection, decide below whether
            // a clause title gets length "0".
            bool isIntroOrRecitals = titleText == "Introduction" || titleText == "Recitals" || titleText == "Main Text";
            bool endAlignToLastProvisionWord = false;
            bool isStorselMarkerTitle = false;
            bool ignoreTheTitleStorsel = false;
            string startBookmark = string.Empty;
            string endBookmark = string.Empty;
            // tagName must match a class name in this namespace. Type.GetType without an assembly
            // name looks in the calling assembly, and an unknown tag makes the instance creation
            // fail.
            const string nsClassName = "VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Gsi";
            Object storageClassInstance = Activator.CreateInstance(Type.GetType(nsClassName + "." + tagName));
            // Properties are looked up by name. Any property the target type lacks stays null and
            // is skipped below, so one method can fill node types of different shapes.
            PropertyInfo bm = storageClassInstance.GetType().GetProperty("bm");
            PropertyInfo bm1 = storageClassInstance.GetType().GetProperty("bm1");
            PropertyInfo bm2 = storageClassInstance.GetType().GetProperty("bm2");
            PropertyInfo length = storageClassInstance.GetType().GetProperty("length");
            PropertyInfo textProperty = storageClassInstance.GetType().GetProperty("Text");

            if (isStorageSourceElement)
            {
                var storsel = (Document.StorageSourceElement)element;
                // A file header instrument that uses its first-page header title ignores its own
                // Title element; later its node also gets length "0".
                if (storsel.SourceElementType == Document.SourceElementType.FileHeader && ((Document.Instrument)element).UseFirstPageHeaderTitle)
                {
                    ignoreTheTitleStorsel = true;
                }
                Element title = storsel.Title;
                if (title != null && !ignoreTheTitleStorsel)
                {
                    // For a provision title, the end is aligned to the last provision word of the
                    // title's last sibling, so the range covers the whole title block.
                    if (title.Location.Type == LocationType.Provision)
                    {
                        var lastProvisionWord = ((Document.Provision)((Document.Provision)title).GetLastSibling()).LastProvisionWord;
                        if (lastProvisionWord != null)
                        {
                            endAlignToLastProvisionWord = true;
                            title = lastProvisionWord;
                        }
                    }
                    else if (title.Location.Type == Document.LocationType.StorselMarker)
                    {
                        // A marker title later produces a single bm at the marker's own bookmark
                        // rather than at the element's bookmark.
                        isStorselMarkerTitle = true;
                    }
                    // endBookmark is set for any usable title, but it is only used in the
                    // provision-word and marker cases.
                    endBookmark = title.Bookmark;
                }
            }

            // A null element yields a null node, so callers that read members of the result depend
            // on a non-null element.
            if (element == null)
            {
                return null;
            }
            // An empty title text is replaced by the element's own text; a section title passed by
            // the caller is kept as given.
            if (titleText.Length == 0)
            {
                element.GetElementText(out titleText);
            }

            // Start bookmark
            startBookmark = element.Bookmark;

            // If the end bookmark and the start bookmark was found, use the bookmark position, otherwise duplicate the start bookmark as a single bookmark.
            if (endBookmark.Length > 0 && startBookmark.Length > 0 && endAlignToLastProvisionWord)
            {
                // Provision-word case: for example, start bookmark "A" and last-word bookmark "B"
                // give bm1 = "A" and bm2 = "B", on types that have those properties.
                if (bm1 != null)
                {
                    bm1.SetValue(storageClassInstance, startBookmark, null);
                }
                if (bm2 != null)
                {
                    bm2.SetValue(storageClassInstance, endBookmark, null);
                }
            }
            else if (endBookmark.Length > 0 && startBookmark.Length > 0 && isStorselMarkerTitle)
            {
                // Marker case: only the single bm is written, taken from the marker's bookmark.
                if (bm != null)
                {
                    bm.SetValue(storageClassInstance, endBookmark, null);
                }
            }
            else if (startBookmark.Length > 0 && bm != null)
            {
                // Default: the element's own bookmark as a single bm, when the type has one and
                // the bookmark is not empty.
                bm.SetValue(storageClassInstance, startBookmark, null);
            }
            // Length "0" is set on titles inside a subDocument, on clause titles named
            // Introduction, Recitals or Main Text, and on any node whose header title was ignored.
            if ((tagName == "title" && (parentInsertionPoint.Name == "subDocument" || (StringUtil.IsSame(parentInsertionPoint.Name, "clause") && isIntroOrRecitals))) || ignoreTheTitleStorsel)
            {
                if (length != null)
                    length.SetValue(storageClassInstance, "0", null);
            }
            // Text is always written as a one-element array holding the title text.
            string[] titleTextInArray = new string[] { titleText };
            if (textProperty != null)
                textProperty.SetValue(storageClassInstance, titleTextInArray, null);

            return storageClassInstance;
        }

        /// <summary>
        /// Adds the title date first, then one node per instrument date. An instrument date is
        /// taken from dateList when an entry exists at exactly the same location, and from
        /// InstrumentDates otherwise.
        /// </summary>
        private void AddDocumentDates(Document.Instrument instrument, Document.DateList dateList, ref List<Xsd.Gsi.docDate> tempDateList)
        {
            if (instrument.TitleDate != null)
            {
                var validDate = instrument.TitleDate;
                tempDateList.Add((Xsd.Gsi.docDate)ElementToXml(validDate.GetType(), "docDate", validDate, string.Empty, false));
            }

            // FindExactLocation reports an index through this out argument, but only the returned
            // element is used.
            int foundPosition = 0; // Dummy variable
            foreach (Document.Date searchDate in instrument.InstrumentDates)
            {

                Document.Date matchingDate = (Document.Date)dateList.FindExactLocation(searchDate.Location, out foundPosition);

                Xsd.Gsi.docDate docDate = null;
                if (matchingDate != null)
                {
                    docDate = (Xsd.Gsi.docDate)ElementToXml(matchingDate.GetType(), "docDate", matchingDate, string.Empty, false);
                }
                else
                {
                    docDate = (Xsd.Gsi.docDate)ElementToXml(searchDate.GetType(), "docDate", searchDate, string.Empty, false);
                }
                // A node whose Text is null is not added, so the docDate list only holds nodes
                // that carry text.
                if (docDate.Text != null) // Don't add empty lists.
                {
                    tempDateList.Add(docDate);
                }
            }
        }

        /// <summary>
        /// Adds a dt_instance node for every defined-term occurrence that has a Source and whose
        /// location does not exactly match an entry in defList.
        /// </summary>
        private void AddDefinedTermInstanceList(Document.MainElementList defList, Document.MainElementList definedTermInstanceList, List<Xsd.Gsi.dt_instance> tempDtInstanceList)
        {
            Document.DefinedTerm prevDefinedTerm = null;
            int dummyInstanceIndex = 0;
            foreach (Document.DefinedTerm currDefinedTerm in definedTermInstanceList)
            {
                // The defList check keeps definition sites out of the instance list; the caller
                // has already sorted the list and removed duplicates.
                if ((currDefinedTerm).Source != null && prevDefinedTerm != currDefinedTerm && (prevDefinedTerm == null || currDefinedTerm == null || !(prevDefinedTerm.Location == currDefinedTerm.Location)) && defList.FindExactLocation(currDefinedTerm.Location, out dummyInstanceIndex) == null)
                {
                    tempDtInstanceList.Add((Xsd.Gsi.dt_instance)ElementToXml(new Xsd.Gsi.dt_instance().GetType(), "dt_instance", currDefinedTerm, string.Empty, false));
                }
            }
        }

        /// <summary>
        /// Creates one definedTerm node per definition in list order. Each node gets a bm1/bm2
        /// range ordered by position when the definition and its text both have bookmarks, a single
        /// bm when there is no definition text, and nothing otherwise.
        /// </summary>
        private List<Xsd.Gsi.definedTerm> AddDefinedTerm(int lineWidth, Document.MainElementList defList)
        {
            List<Xsd.Gsi.definedTerm> tempDefinedTermList = new List<Xsd.Gsi.definedTerm>();
            for (int i = 0; i < defList.Count; i++)
            {
                Xsd.Gsi.definedTerm definedTermXml = new Xsd.Gsi.definedTerm();
                // The cast assumes every entry of defList is a Definition.
                Document.Definition definition = (Document.Definition)defList.ElementAt(i);
                definedTermXml.title = new[] { (Xsd.Gsi.title)ElementToXml(definedTermXml.GetType(), "title", definition, string.Empty, false) };

                string drivingText = string.Empty;
                Document.MainElement parentChildDef = definition.DefinitionText;
                String parentChildBookmark = string.Empty;
                var definitionBookmark = definition.Bookmark;
                if (parentChildDef != null)
                {
                    parentChildDef.GetElementText(out drivingText);
                    parentChildBookmark = parentChildDef.Bookmark;

                    // For example, a definition ending at or before the start of its definition
                    // text gives bm1 = definition and bm2 = text; a definition text that comes
                    // first reverses the pair.
                    if (definitionBookmark.Length > 0 && parentChildBookmark.Length > 0)
                    {
                        // Initialize with current definedTerm definition parentDef order
                        if (definition.Location.End <= parentChildDef.Location.Start)
                        {
                            definedTermXml.bm1 = definitionBookmark;
                            definedTermXml.bm2 = parentChildBookmark;
                        }
                        else // parentDef precedes definition - exception events for now
                        {
                            definedTermXml.bm1 = parentChildBookmark;
                            definedTermXml.bm2 = definitionBookmark;
                        }
                    }
                }
                else if (!definitionBookmark.Equals(string.Empty))
                {
                    definedTermXml.bm = definitionBookmark;
                }
                tempDefinedTermList.Add(definedTermXml);
            }
            return tempDefinedTermList;
        }

        /// <summary>
        /// Creates a party node for each entry that is a Party; entries of other types are skipped.
        /// </summary>
        private List<Xsd.Gsi.party> AddPartyList(Document.MainElementList instrumentAttributeList, Document.MainElementList partyList)
        {

            List<Xsd.Gsi.party> tempPartyList = new List<Xsd.Gsi.party>();
            foreach (Document.InstrumentAttribute attribute in partyList)
            {
                if (attribute is Document.Party)
                { // We only want Party objects
                    Xsd.Gsi.party outPartyXml = new Xsd.Gsi.party();
                    outPartyXml.partyName = new[] { (Xsd.Gsi.partyName)ElementToXml(new Xsd.Gsi.party().GetType(), "partyName", attribute, string.Empty, false) };

                    Document.MainElement jurisdiction = ((Document.Party)attribute).PartyJurisdiction;
                    if (jurisdiction != null)
                    {
                        // The jurisdiction is attached only when it lies within six
                        // content-bearing words of the party. For example, a distance of 4 keeps
                        // it and a distance of 7 drops it.
                        int distanceToParty = attribute.GetContentBearingWordDistance(jurisdiction);
                        if (distanceToParty <= 6)
                        {
                            outPartyXml.partyJurisdiction = new[] { (Xsd.Gsi.partyJurisdiction)ElementToXml(outPartyXml.GetType(), "partyJurisdiction", jurisdiction, string.Empty, false) };
                        }
                    }

                    tempPartyList.Add(outPartyXml);
                }
            }
            return tempPartyList;
        }

        /// <summary>
        /// Returns an empty lawFirmList wrapper through firmList together with one lawFirm node per
        /// LawFirm attribute; the caller places the nodes into the wrapper.
        /// </summary>
        private void AddLawFirmList(Document.MainElementList lawFirmList, out Xsd.Gsi.lawFirmList firmList, out List<Xsd.Gsi.lawFirm> tempLawFirmList)
        {
            firmList = new Xsd.Gsi.lawFirmList();
            tempLawFirmList = new List<Xsd.Gsi.lawFirm>();
            List<Xsd.Gsi.name> tempLawFirmNameList = new List<name>();
            foreach (Document.InstrumentAttribute attribute in lawFirmList)
            {
                // Null entries and attributes of any other type are skipped.
                if (attribute != null && attribute.Type == Document.AttributeType.LawFirm)
                {
                    var lawFirmName = ((Document.Element)attribute).GetElementText();
                    Xsd.Gsi.lawFirm outlawFirmXml = new Xsd.Gsi.lawFirm();
                    var lawFirm = new Xsd.Gsi.name();
                    // The firm name node is built directly instead of through ElementToXml, so it
                    // gets only the element text and, when the bookmark is not empty, a bm.
                    lawFirm.Text = new[] { lawFirmName };
                    if (!string.IsNullOrEmpty((attribute as Document.Element).Bookmark))
                    {
                        lawFirm.bm = (attribute as Document.Element).Bookmark;
                    }
                    outlawFirmXml.name = new Xsd.Gsi.name[] { lawFirm };

                    List<Xsd.Gsi.name> tempLawyerNameList = new List<Xsd.Gsi.name>();
                    // Each lawyer becomes a name node through ElementToXml; the lawyer list is set
                    // only when there is at least one lawyer.
                    foreach (var curElement in ((Document.LawFirm)attribute).Lawyers)
                    {
                        tempLawyerNameList.Add((Xsd.Gsi.name)ElementToXml(outlawFirmXml.GetType(), "name", curElement, string.Empty, false));
                    }

                    if (tempLawyerNameList.Count > 0)
                    {
                        outlawFirmXml.lawyerList = tempLawyerNameList.ToArray();
                    }

                    tempLawFirmList.Add(outlawFirmXml);
                }
            }
        }

        /// <summary>
        /// A clause counts as empty when it has no bm1, so a clause with only a single bm is
        /// treated as empty and removed by the filters that use this check.
        /// </summary>
        private bool IsEmptyClause(Xsd.Gsi.clause clauseObj)
        {
            if (clauseObj.bm1 == null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Matches a tree node into a clause and nests the clauses of its children. It returns
        /// false when the matcher is null or the node does not match. When shouldVisitRootSiblings
        /// is true, it also walks the following siblings and returns the result of the last one.
        /// </summary>
        private bool MatchEmbeddedClauses(IMatchClause matchClause, TreeNode tree, ref System.Collections.Generic.List<Xsd.Gsi.clause> parentNode, bool shouldVisitRootSiblings)
        {
            bool flag = false;
            Predicate<Xsd.Gsi.clause> IsEmptyMatch = new Predicate<Xsd.Gsi.clause>(this.IsEmptyClause);
            if (matchClause == null)
            {
                return flag;
            }
            Xsd.Gsi.clause output = new Xsd.Gsi.clause();
            // The matcher fills output; a failed match leaves parentNode unchanged.
            if (!matchClause.Match(tree, ref output, false))
            {
                return false;
            }
            List<Xsd.Gsi.clause> childNodeList = new System.Collections.Generic.List<Xsd.Gsi.clause>();
            if (output.clauseList != null)
            {
                // Child results start from any clauses the matcher already placed in output.
                childNodeList = output.clauseList.Cast<Xsd.Gsi.clause>().ToList();
            }
            if (tree.Children != null)
            {
                foreach (Document.TreeNode t in tree.Children)
                {
                    // Children are only visited when the match produced a clause list. Each child
                    // is matched with sibling visiting on, so a call on one child also walks the
                    // siblings after it. A successful child call adds its results straight into
                    // childNodeList.
                    if (output.clauseList == null || this.MatchEmbeddedClauses(matchClause, t, ref childNodeList, true))
                    {
                        continue;
                    }
                    // When a child fails and nothing was collected, the whole match fails.
                    if (childNodeList.Count == 0)
                    {
                        childNodeList = null;
                        return false;
                    }
                    // When a child fails but clauses were collected, the ones without bm1 are
                    // dropped and the rest are appended to output's own clause list.
                    childNodeList.RemoveAll(IsEmptyMatch);
                    if (childNodeList.Count > 0)
                    {
                        foreach (Xsd.Gsi.clause c in childNodeList)
                        {
                            output.clauseList.Add(c);
                        }
                    }
                }
            }
            Document.StorageSourceElement parent = (Document.StorageSourceElement)tree.Parent;
            // Only a provision node whose match produced a title is placed into parentNode.
            if (tree.Location.Type == Document.LocationType.Provision && output != null && output.title != null)
            {
                var clauseFinder = new ClauseFinder((Document.Provision)tree);
                // Outside a Schedule, a provision whose sub-clauses belong to the previous clause
                // is not added itself. Its collected children replace the clause list of the last
                // clause already in parentNode.
                if (clauseFinder.AddSubClausesToPrev((Document.Provision)tree) && parent != null && parent.SourceElementType != Document.SourceElementType.Schedule)
                {
                    if (parentNode != null)
                    {
                        this.CopySubClauseListFrom(childNodeList, ref parentNode);
                    }
                    output = null;
                }
                else
                {
                    if (parentNode != null && output != null)
                    {
                        if (output.clauseList != null && childNodeList.Count > 0)
                        {
                            foreach (Xsd.Gsi.clause xsdClause in childNodeList)
                            {
                                output.clauseList.Add(xsdClause);
                            }
                        }
                        // An empty clause list is set to null so that the clause has no child
                        // list.
                        if (output.clauseList != null && output.clauseList.Count < 1)
                        {
                            output.clauseList = null;
                        }
                        parentNode.Add(output);
                    }
                }
            }
            // Sibling walking continues through the same parentNode, so siblings are added at the
            // same level as this node.
            if (shouldVisitRootSiblings && tree.Next != null)
            {
                Document.TreeNode sibling = tree.Next;
                return this.MatchEmbeddedClauses(matchClause, sibling, ref parentNode, true);
            }
            return true;
        }

        /// <summary>
        /// Appends the children of the first source clause to the last target clause, creating that
        /// clause's list if needed. For example, target [A] and source [B{b1,b2}, C] give A the
        /// children b1 and b2, while C is ignored. Returns false when either list is empty or the
        /// first source clause has no children.
        /// </summary>
        private bool CopyClauseListFrom(List<Xsd.Gsi.clause> sourceList, ref List<Xsd.Gsi.clause> targetList)
        {
            if (targetList.Count == 0 || sourceList.Count == 0)
            {
                return false;
            }
            Xsd.Gsi.clause storeTargetNode = targetList[targetList.Count - 1];
            Xsd.Gsi.clause storeSourceList = sourceList[0];
            if (storeSourceList == null || storeSourceList.clauseList == null)
            {
                return false;
            }
            if (storeTargetNode.clauseList == null)
            {
                storeTargetNode.clauseList = new List<Xsd.Gsi.clause>();
            }
            foreach (Xsd.Gsi.clause addXsdNodes in storeSourceList.clauseList)
            {
                storeTargetNode.clauseList.Add(addXsdNodes);
            }
            return true;
        }

        /// <summary>
        /// Makes the source list itself the child list of the last target clause, replacing any
        /// children it had; because the reference is shared, later changes to the source list show
        /// up there. Returns false when either list is empty.
        /// </summary>
        private bool CopySubClauseListFrom(System.Collections.Generic.List<Xsd.Gsi.clause> sourceList, ref System.Collections.Generic.List<Xsd.Gsi.clause> targetList)
        {
            if (targetList.Count == 0 || sourceList.Count == 0)
            {
                return false;
            }
            targetList[targetList.Count - 1].clauseList = sourceList;
            return true;
        }
    }
}
