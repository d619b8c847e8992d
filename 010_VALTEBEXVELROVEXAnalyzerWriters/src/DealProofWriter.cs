/*
 * Builds a DealProof XML file from an analyzed document by filling a tree of XmlSerializer classes
 * and serializing it in one step. WriteResults casts the document, creates a DataAccess query
 * object and hands off to AddDocumentLevelInformation. That method calls one Add method per
 * section of the output (title, outline, table of contents, profile, reference lists, phrases,
 * flags, instruments, defined terms) in a fixed order. Most Add methods ask DataAccess for
 * parallel arrays, a display string and an element at each position, and turn each position into a
 * node carrying bookmark, page, section and offset strings. In cross-reference mode everything in
 * the non-cross-reference block (profile, reference lists, open issues, built terms, secondary
 * sources, phrases, flags, instruments) is skipped. Later steps read nodes that earlier steps
 * stored on the document object, so the call order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;
using System.Reflection;
using System.Xml.Serialization;
using System.IO;


namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
    /// <summary>
    /// Per-write state lives in fields (the working document, the DataAccess object, the
    /// cross-reference flag) that WriteResults and AddDocumentLevelInformation set and the Add
    /// methods read, so one instance must not run two WriteResults calls at the same time.
    /// </summary>
    public class DealProofWriter : VALTEBEX.VELROVEX.Analyzer.Shared.IAnalysisFileWriter
    {
        /// <summary>
        /// Supplies the original document name, receives the processing-stage event, and in
        /// cross-reference mode gives the CrossDocumentIndex used for defined-term refIds.
        /// </summary>
        private VALTEBEX.VELROVEX.Analyzer.Shared.IDocumentWorkflow m_workflow = null;
        /// <summary>
        /// Copied once from the workflow in the constructor. It is written as refDocName of
        /// internal defined terms and section references, and as the location of docRef entries
        /// whose key has no leading "*".
        /// </summary>
        private string m_originalDocName = String.Empty;
        /// <summary>
        /// Set by WriteResults before any Add method runs; the instrument walks in several Add
        /// methods start at its first child.
        /// </summary>
        private VALTEBEX.VELROVEX.Analyzer.Document.Document m_workingDocument;
        /// <summary>
        /// Replaced with a new DataAccess on every WriteResults call; the list queries in the Add
        /// methods go through this instance.
        /// </summary>
        private DataAccess m_dataAccess = null;
        /// <summary>
        /// Read only by AddDocumentDefinedTermList; while true, each definedTerm gets a body node
        /// holding the definition text.
        /// </summary>
        private Boolean m_bWriteBody = true;
        /// <summary>
        /// Set to true by AddDocumentLevelInformation when the configured mode is CrossRefer. The
        /// Add methods test it to skip sections and to choose how defined terms point at documents.
        /// </summary>
        private bool m_crossReferenceMode = false;

        /// <summary>
        /// Loaded from "Insert Flags:2"; when false, numeration flag instances are written with an
        /// empty bookmark.
        /// </summary>
        private bool m_hyperlinkFlagNumeration = true;
        /// <summary>
        /// Loaded from "Insert Flags:1"; when false, defined-term-usage flag instances are written
        /// with an empty bookmark.
        /// </summary>
        private bool m_hyperlinkFlagDefinedTerm = true;

        /// <summary>
        /// Reads the original document name from the workflow and loads the two hyperlink settings
        /// once, so configuration changes made after construction are not seen by this writer.
        /// </summary>
        public DealProofWriter(VALTEBEX.VELROVEX.Analyzer.Shared.IDocumentWorkflow workFlow)
        {
            this.m_workflow = workFlow;
            m_originalDocName = workFlow.OriginalDocumentFile;

            InitConfigurableVars();
        }

        /// <summary>
        /// Does nothing, and writes no file, when document is null. Otherwise it reports the
        /// DealProofWriter stage and builds the whole object tree first, opening resultsFile only
        /// afterwards, so an exception while building leaves any existing file untouched.
        /// </summary>
        public void WriteResults(VALTEBEX.VELROVEX.Analyzer.Shared.IDocument document, string resultsFile)
        {
            if (document != null)
            {
                m_workflow.SendEvent(new VALTEBEX.VELROVEX.Analyzer.Shared.ProcessStageEventArgs(VALTEBEX.VELROVEX.Analyzer.Shared.ProcessingStage.DealProofWriter));

                // Throws InvalidCastException for any other IDocument implementation; the concrete
                // type is needed for m_flagIncompletionsCopy and GetChild.
                VALTEBEX.VELROVEX.Analyzer.Document.Document doc = ((VALTEBEX.VELROVEX.Analyzer.Document.Document)document);
                m_workingDocument = doc;
                // Every query in the Add methods goes through this fresh instance.
                m_dataAccess = new DataAccess();

                // Root object of the serialized output. AddDocumentLevelInformation assigns its
                // document member only at its end, and its boolean result is not checked here.
                file fileObject = new file();

                //add document element
                AddDocumentLevelInformation(ref fileObject);

                // The serializer is built from the runtime type of the root object, so element and
                // attribute names come from the attributes on the Xsd.DealProof classes.
                XmlSerializer outXmlSerial = new XmlSerializer(fileObject.GetType());
                // FileMode.Create truncates an existing file or creates a new one; the using block
                // closes the stream even if Serialize throws, which can leave a partial file.
                using(FileStream fileStreamOutput = new FileStream (resultsFile, FileMode.Create))
                {
                    outXmlSerial.Serialize(fileStreamOutput, fileObject);
                }
            }
        }

        //this is for subsuming the original usage -- it is far more complex than it needs to be, imho.
        public string GetSectionText(Element element)
        {
            // Also used by AddDefTermInstanceList, AddConformingPhraseList and
            // AddSecRefLinkSubNode to label a location. Numbered provisions without a subtitle get
            // their section text plus a short lead-in of the provision's text; all other elements
            // get their plain section text.
            StringBuilder sb = new StringBuilder();
            String itemText;

            int snippetLength = 0;
            // The snippet length comes from configuration, with a default of 25 characters.
            snippetLength = AnalyzerParameter.GetValue("Document Analysis:Heading Snippet Length", (int)25);

            // Only numbered provisions without a subtitle get a snippet; every other element falls
            // through to the plain section text below.
            if (element.Provision.SubTitle == null && element.Provision.IsNumbered)
            {                
                String provisionFirstPartText;                
                element.Provision.GetElementText(out provisionFirstPartText);               
                element.Provision.GetEntireProvisionText(out itemText);
                int lengthProvisionText = provisionFirstPartText.Length;
                int lengthItemText = itemText.Length;

                // The provision's first part is removed from the full provision text by length
                // alone, and then leading whitespace is trimmed. For example, a first part "4.2"
                // (3 characters) and full text "4.2  The Borrower shall..." leave "The Borrower
                // shall...". If the full text were shorter than the first part, it would be kept
                // whole.
                if (lengthItemText >= lengthProvisionText)
                {
                    itemText = itemText.Substring(lengthProvisionText);
                }
                itemText = itemText.TrimStart();

                //only enter not immediately after, but separated by blank:
                //1. loc
                sb.Append(element.GetSectionText()).Append(" ");
                //2. provision start text
                if (snippetLength < itemText.Length)
                {
                    // The snippet is added only when the remaining text is longer than
                    // snippetLength. With the default of 25, a 20-character remainder gives just
                    // the section text, a space and "...". A 60-character remainder gives the
                    // section text, a space, StringUtil.Left of the remainder at 25, and "...".
                    sb.Append(StringUtil.Left(itemText, snippetLength));
                }
                //3. ... ( ellipsis )
                sb.Append("...");                              
                
            }
            else
            {
                // Subtitled or unnumbered provisions: the element's own section text, with no
                // trailing space or ellipsis.
                sb.Append(element.GetSectionText());
            }
            
            return sb.ToString();    
        }

        private Boolean AddDocumentLevelInformation(ref file fileObject)
        {
            // Every Add method called below returns true, so the early returns are not reached as
            // the code stands. If one were, fileObject.document would stay unset and the written
            // file would have no document element.
            Boolean bRval = true;//set up return value here for return at end                        
            String type = "main";

            document documentObj = new document();

            //indicate cross-referenced or main document in type
            if (Configuration.Configuration.Instance.Mode == AnalyzerMode.CrossRefer)
            {              
                // The mode is latched into m_crossReferenceMode before any other step, because
                // AddDocumentDefinedTermList and the guards below read it.
                m_crossReferenceMode = true;
                type = "ref";
            }
            else
            {
                type = "main";
            }
            // "ref" marks a document written as a cross-referenced file; "main" marks the analyzed
            // document itself.
            documentObj.type = type;

            // The title comes first; it scans the instruments on its own and does not depend on
            // the attribute lists built next.
            bRval = AddDocumentTitle(ref documentObj);
            if (!bRval)
            {
                return bRval;
            }

            // These five lists start empty and are filled only by ProcessDocumentAttributes, which
            // runs only outside cross-reference mode. The profile steps that consume them are
            // guarded by the same condition.
            VALTEBEX.VELROVEX.Analyzer.Document.DateList docDateList = new VALTEBEX.VELROVEX.Analyzer.Document.DateList();
            VALTEBEX.VELROVEX.Analyzer.Document.MainElementList governingLawList = new VALTEBEX.VELROVEX.Analyzer.Document.MainElementList();
            VALTEBEX.VELROVEX.Analyzer.Document.MainElementList partyList = new VALTEBEX.VELROVEX.Analyzer.Document.MainElementList();
            VALTEBEX.VELROVEX.Analyzer.Document.MainElementList lawFirmList = new VALTEBEX.VELROVEX.Analyzer.Document.MainElementList();
            VALTEBEX.VELROVEX.Analyzer.Document.MainElementList lawyerList = new VALTEBEX.VELROVEX.Analyzer.Document.MainElementList();
                        
            if(!m_crossReferenceMode)
                ProcessDocumentAttributes(ref docDateList, ref governingLawList, ref partyList, ref lawFirmList, ref lawyerList);
                        
            // The outline and the table of contents come from the same GetTOCDetailedNoPage query;
            // the outline nests items by level while the table of contents stays flat.
            bRval = AddDocumentOutline(ref documentObj);
            if (!bRval)
            {
                return bRval;
            }

            bRval = AddDocumentTOC(ref documentObj);
            if (!bRval)
            {
                return bRval;
            }

            if (!m_crossReferenceMode)
            {
                // The profile is filled by five steps and attached to documentObj only after all
                // of them have returned true.
                documentProfile docProfile = new documentProfile();
                bRval = AddDocumentDate(ref docProfile, docDateList);
                if (!bRval)
                {
                    return bRval;
                }

                bRval = AddDocumentPartyList(ref docProfile, partyList);
                if (!bRval)
                {
                    return bRval;
                }

                bRval = AddGoverningLawList(docProfile, governingLawList);
                if (!bRval)
                {
                    return bRval;
                }
                bRval = AddLawFirmList(docProfile, lawFirmList);
                if (!bRval)
                {
                    return bRval;
                }
                bRval = AddLawyerList(docProfile, lawyerList);
                if (!bRval)
                {
                    return bRval;
                }

                documentObj.documentProfile = docProfile;

                // Order matters here: the document reference list and the referenced law list must
                // be on documentObj before AddDocumentDefinedTermList runs. ResolveRefDocIndex and
                // ResolveRefLawIndex read documentObj.docRefList and documentObj.refLawList to
                // resolve external definitions.
                bRval = AddDocumentReferenceList(ref documentObj);
                if (!bRval)
                {
                    return bRval;
                }
                bRval = AddDocumentSectionReferenceList(ref documentObj);
                if (!bRval)
                {
                    return bRval;
                }
                bRval = AddDocumentReferencedLawList(ref documentObj);
                if (!bRval)
                {
                    return bRval;
                }
                bRval = AddDocumentReferencedCaseList(ref documentObj);
                if (!bRval)
                {
                    return bRval;
                }

                // Open issues are written only when the working document's m_flagIncompletionsCopy
                // is set.
                if (m_workingDocument.m_flagIncompletionsCopy)
                {
                    bRval = AddDocumentOpenIssuesList(ref documentObj);
                    if (!bRval)
                    {
                        return bRval;
                    }
                }
                bRval = AddDocumentBuiltTermsList(ref documentObj);
                if (!bRval)
                {
                    return bRval;
                }
                bRval = AddDocumentSecondarySourcesList(ref documentObj);
                if (!bRval)
                {
                    return bRval;
                }
                bRval = AddDocumentPhrasesInformation(ref documentObj);
                if (!bRval)
                {
                    return bRval;
                }
                bRval = AddDocumentFlagsInformation(ref documentObj);
                if (!bRval)
                {
                    return bRval;
                }
                bRval = AddDocumentInstrumentInformation(ref documentObj);
                if (!bRval)
                {
                    return bRval;
                }
            }

            // Defined terms are written in both modes. In cross-reference mode the reference lists
            // above are never built, and AddDocumentDefinedTermList attempts resolution against
            // them only outside that mode.
            bRval = AddDocumentDefinedTermList(ref documentObj);
            if (!bRval)
            {
                return bRval;
            }

            bRval = AddDocumentLocalPhraseList(ref documentObj);
            if (!bRval)
            {
                return bRval;
            }

            bRval = AddDocumentLocalDontCatchList(ref documentObj);
            if (!bRval)
            {
                return bRval;
            }

            // The document node is attached last, so the root holds no document when any step
            // returns false.
            fileObject.document = documentObj;

            return bRval;
        }

        //Defined Terms
        private bool AddDocumentDefinedTermList(ref document documentObj)
        {
            // Builds one definedTerm node per entry from GetCCBDefinitions. For each entry it
            // decides whether the term points at this document, at a referenced document, at a
            // referenced law, or (in cross-reference mode) back at the root document. External
            // entries that match no document or law are left out.
            long nAbsStart = 0;
            long nAbsEnd = 0;

            List<string> definitionTitles = new List<string>();
            List<string> instrDocTitles = new List<string>();
            List<string> parentKeys = new List<string>();

            List<Element> definitionInstances = new List<Element>();

            // GetCCBDefinitions fills four parallel lists. Position iPos in definitionTitles,
            // instrDocTitles and parentKeys describes the element at position iPos in
            // definitionInstances. Each list must be at least as long as definitionInstances, or
            // ElementAt and the indexers throw.
            m_dataAccess.GetCCBDefinitions(ref definitionTitles, ref definitionInstances, ref instrDocTitles, ref parentKeys, "All", false);

            definedTermList definedTermListNode = new definedTermList();

            List<definedTerm> definedTermColl = new List<definedTerm>();

            String refocTitle;
            String refocID;
            Boolean externalDefinition;
            // Declared outside the loop; it is read only for entries marked external, and those
            // pass it to GetDocNickname first.
            String suffix = String.Empty;
            Element definitionInstance = null;

            for (int iPos = 0; iPos < definitionInstances.Count(); iPos++)
            {
                externalDefinition = false;
                definitionInstance = definitionInstances.ElementAt(iPos);
                String definitionTitle = definitionTitles.ElementAt(iPos);

                // Trimming before the star test keeps leading blanks from hiding a leading "*".
                definitionTitle = definitionTitle.Trim();
                if (definitionInstance != null)
                {
                    String tempExternRefDoc = definitionInstance.GetElementText();


                    // A title with a leading "*" counts as external only when its length differs
                    // from the instance text's length. The star is then stripped, and the instance
                    // is cast to CrossReference (InvalidCastException otherwise) to read the
                    // referenced document's nickname into suffix. For example, "*Credit Agreement"
                    // (17 characters) against instance text "Credit Agreement" (16) is external
                    // and becomes "Credit Agreement".
                    if (definitionTitle.StartsWith("*") && tempExternRefDoc.Length != definitionTitle.Length)
                    {
                        externalDefinition = true;
                        definitionTitle = definitionTitle.Substring(1);
                        CrossReference tempCrossRef = (CrossReference)definitionInstance;
                        tempCrossRef.GetDocNickname(ref suffix);
                    }

                    refocID = definitionInstance.Bookmark;
                    refocTitle = definitionInstance.GetSectionText();
                    nAbsStart = GetAbsoluteCharOffsetToPoint(definitionInstance.Location.Start);
                    nAbsEnd = GetAbsoluteCharOffsetToPoint(definitionInstance.Location.End);
                }
                else
                {
                    refocID = String.Empty;
                    refocTitle = String.Empty;
                }  

                // bValid stays true when the nickname matches a docRef; it turns false when only a
                // law matches, and bRefDoc is then true. When neither matches, the entry is
                // skipped. iRefId stays -1 for every internal entry and every cross-reference-mode
                // entry.
                Boolean bValid = true;
                Boolean bRefDoc = false;
                int iRefId = -1;
                if (!m_crossReferenceMode)
                {
                    if(externalDefinition)
                    {
                        // Resolution tries the document reference list by title first, then the
                        // referenced law list. For example, a nickname matching the docRef with
                        // refId "2" gives iRefId 2 with bValid true. A nickname matching only the
                        // law with refLawId "4" gives iRefId 4, bValid false and bRefDoc true.
                        iRefId = ResolveRefDocIndex(suffix, documentObj);
                        if (iRefId == -1)
                        {
                            bValid = false;
                            bRefDoc = true;
                            iRefId = ResolveRefLawIndex(suffix, documentObj);
                            if (iRefId == -1)
                            {
                                bRefDoc = false;
                                //if cannot resolve document dependency, don't record as list item
                                //because asDocRef will have failed to resolve and point at null
                                //documentObj.refList[ internaIndex + iRefId ]. this will cause exception
                                //because internaIndex will be 0-generated because we are now beyond the refList
                                continue;
                            }
                        }
                    }
                }

                //we always have to build this node regardless of whether it is in crossref mode or not.
                definedTerm definedTermNode = new definedTerm();

                //it is assumed that if it is not a definition, only the dt_instanceList will be recorded, 
                //not the defined term node
                if(definitionInstance is Definition)
                {
                    // isDefSec is "y" only for Definition instances that sit in a definition
                    // section; any other element type, or a null entry, writes "n".
                    if (((Definition)definitionInstance).IsInDefinitionSection)
                    {
                        definedTermNode.isDefSec = "y";
                    }
                    else
                    {
                        definedTermNode.isDefSec = "n";
                    }
                }
                else
                {
                    definedTermNode.isDefSec = "n";
                }

                // Internal definitions outside cross-reference mode point at the main document.
                // They get refId "0" (docRef ids start at "1", so "0" never matches one), the
                // original document name, analyzed "y", and the instrument title and parent key
                // from the lists GetCCBDefinitions filled.
                if (!m_crossReferenceMode && !externalDefinition)//this is all definitions -- internal and external
                {
                    definedTermNode.refId = "0";
                    definedTermNode.refDocName = m_originalDocName;
                    definedTermNode.analyzed = "y";
                    definedTermNode.refLawId = String.Empty;
                    definedTermNode.refLawName = String.Empty;

                    refocTitle = instrDocTitles[iPos];
                    refocID = parentKeys[iPos];
                }
                else if (!m_crossReferenceMode && externalDefinition != false)
                {
                    // A document match writes refId and blanks the law fields; a law match writes
                    // refLawId and refLawName (the nickname) and leaves refId empty. Either way
                    // the term is marked analyzed "n" with no document name, and its instrument
                    // title is the nickname.
                    if (bValid)
                    {
                        definedTermNode.refId = iRefId.ToString();
                        definedTermNode.refLawId = String.Empty;
                        definedTermNode.refLawName = String.Empty;
                    }
                    else
                    {
                        definedTermNode.refId = String.Empty;
                        if (bRefDoc)
                        {
                            definedTermNode.refLawId = iRefId.ToString();
                            definedTermNode.refLawName = suffix;
                        }
                    }
                    definedTermNode.refDocName = String.Empty;
                    definedTermNode.analyzed = "n";

                    refocTitle = suffix;
                    refocID = String.Empty;
                }
                else//cross reference document mode -- while this document is being reffed 
                {
                    //refId isn't calc'd until workflow.GetHashCode() is called during RemixContext.WriteResults.
                    //Therefore, rebuild value.
                    definedTermNode.refId = Math.Abs(m_workflow.CrossDocumentIndex).ToString();

                    //if this definition is in a reffed document -- it should be looking back at the ultimately 
                    //referencing document -- the root document.
                    definedTermNode.refDocName = m_originalDocName;

                    //don't analyze this definition to spawn another document!
                    definedTermNode.analyzed = "y";

                    //this should not be exposed anyway
                    definedTermNode.refLawId = String.Empty;
                    definedTermNode.refLawName = String.Empty;

                    // The refId set at the start of this branch is the absolute value of the
                    // workflow's CrossDocumentIndex, so an index of -7 is written as "7". Math.Abs
                    // throws OverflowException if the index holds the minimum value of its type.
                    refocTitle = instrDocTitles[iPos];
                    refocID = parentKeys[iPos];
                }

                definedTermNode.instrumentTitle = refocTitle;
                definedTermNode.instrumentId = refocID;

                title title1 = new title();
                // For external definitions this is the title with its "*" removed; for others it
                // is the trimmed title from GetCCBDefinitions.
                title1.Text = new string[] { definitionTitle };
                // A null entry from GetCCBDefinitions, which the branch above allows, is written
                // with an empty bookmark, section and page.
                title1.bm1 = definitionInstance != null ? definitionInstance.Bookmark : String.Empty;
                title1.bm2 = String.Empty;//master phrase
                title1.bm1OffsetEnd = nAbsEnd.ToString();
                title1.bm1OffsetStart = nAbsStart.ToString();
                definedTermNode.title = new title[1] { title1 };


                // Uses the element's own GetSectionText, not this class's snippet version.
                definedTermNode.section = new string[1] { definitionInstance != null ? definitionInstance.GetSectionText() : String.Empty };

                // Only Definition instances carry a DefinitionText. For any other entry the body
                // text and bookmark are empty, and no instance list is written.
                MainElement defTextMainEle = null;
                if (definitionInstance is Definition)
                {
                    defTextMainEle = ((Definition)definitionInstance).DefinitionText;
                }

                String elementText;
                String elementID;
                if ( defTextMainEle != null)
                {
                                   
                    defTextMainEle.GetElementText(out elementText);
                    elementID = defTextMainEle.Bookmark;
                    // The offsets are read again from the definition text, so the body node's
                    // offsets describe the definition body. The title's offsets, already copied
                    // into title1 as strings, describe the defined-term instance.
                    nAbsStart = GetAbsoluteCharOffsetToPoint(defTextMainEle.Location.Start);
                    nAbsEnd = GetAbsoluteCharOffsetToPoint(defTextMainEle.Location.End);
                }
                else
                {
                    elementID = String.Empty;
                    elementText = String.Empty;
                }

                // The body node is attached only while m_bWriteBody is true.
                if (m_bWriteBody)
                {
                    body bodyNode = new body();
                    bodyNode.bm1 = elementID;
                    bodyNode.bm2 = String.Empty;
                    bodyNode.bm1OffsetStart = nAbsStart.ToString();
                    bodyNode.bm1OffsetEnd = nAbsEnd.ToString();
                    bodyNode.Text = new string[] { elementText };
                    definedTermNode.body = new body[] { bodyNode };
                }

                // The page is the element's Page converted to a string; the same value goes into
                // the definedTerm's page array.
                String sPage = definitionInstance != null ? definitionInstance.Page.ToString() : String.Empty;
                page PageNode = new page();
                PageNode.Text = new string[] { sPage };
                definedTermNode.page = new string[] { sPage };

                definedTermColl.Add(definedTermNode);

                //defined terms based on cross reference documents, don't have instance information
                //because their instances are not known in this document.  (only the preceding r. doc
                //knows the instances. that is why it writes the crossrefered records as *defterm.
                if (defTextMainEle != null && !m_crossReferenceMode)
                {
                    // Instance links are gathered only for entries with a definition body outside
                    // cross-reference mode. refocTitle, as the branch above left it, becomes the
                    // doc attribute of every instance written.
                    AddDefTermInstanceList(ref definedTermNode, definitionInstance, refocTitle);//title is instrDocTitle
                }

            }//end of internal for loop            
            // Assigning a new list replaces any definedTermList already on documentObj.
            definedTermListNode.definedTerm = definedTermColl.ToArray();
            documentObj.definedTermList = definedTermListNode;
            return true;
        }

        private bool AddDocumentLocalDontCatchList(ref document documentObj)
        {
            List<string> dontCatchList = new List<string>();
            List<string> tempStrings = new List<string>();

            if (dontCatchList.Count > 0)
            {
                foreach (string dontCatchItem in dontCatchList)
                {
                    tempStrings.Add(dontCatchItem);
                }
                documentObj.localDontCatchList = tempStrings.ToArray();
            }
            return true;
        }

        private bool AddDocumentLocalPhraseList(ref document documentObj)
        {
            List<string> expressions = new List<string>();

            if (expressions.Count > 0)
            {
                List<phrase> tempPhraseList = new List<phrase>();
                phrase currentPhraseNode = null;

                foreach (string expressionItem in expressions)
                {
                    currentPhraseNode = new phrase();                    
                    currentPhraseNode.Text = new string[] { expressionItem };
                    tempPhraseList.Add(currentPhraseNode);
                }
                documentObj.localPhraseList = tempPhraseList.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Finds the first docRef whose first title text equals the nickname (String.Equals,
        /// ordinal and case-sensitive) and returns its refId as an int. documentObj.docRefList must
        /// already have been set by AddDocumentReferenceList, or the ToList call throws. No match
        /// gives -1; a match whose refId does not parse gives 0, because int.TryParse writes 0 on
        /// failure.
        /// </summary>
        private int ResolveRefDocIndex(String tempExternRefDoc, document documentObj)
        {
            int nRefId = -1;
            docRef tempDefRef = null;
            List<docRef> docList = documentObj.docRefList.docRef.ToList();            

            foreach (docRef doc in docList)
            {
                String refDocName = doc.title.Text[0];
                if (tempExternRefDoc.Equals(refDocName))
                {
                    tempDefRef = doc;
                    break;
                }
            }
            if (tempDefRef != null)
            {
                String sRefId = tempDefRef.refId;
                int.TryParse(sRefId, out nRefId);
            }
            return nRefId;
        }
        //this is somewhat of a problem.  we're already in AddDocumentDefinedTermList, and need to 
        //be able to find stuff in the defRefList.  you can argue we're missing a wrapper
        private int ResolveRefLawIndex(String sTempExternRefDoc, document documentObj)
        {
            // Same search over documentObj.refLawList.law, which AddDocumentReferencedLawList must
            // have set. No match gives -1; a match gives that law's refLawId, and an unparseable
            // id gives 0.
            int nRefLawId = -1;
            law tempDefRef = null;

            foreach (law doc in documentObj.refLawList.law)
            {
                String refDocName = doc.title.Text[0];
                if (sTempExternRefDoc.Equals(refDocName))
                {
                    tempDefRef = doc;
                    break;
                }
            }
            if (tempDefRef != null)
            {
                String sRefId = tempDefRef.refLawId;
                int.TryParse(sRefId, out nRefLawId);
            }
            return nRefLawId;
        }

        
        private bool AddDefTermInstanceList(ref definedTerm definedTermNode, Element elementNode, String docText)
        {
            long nAbsStart = 0;
            long nAbsEnd = 0;

            // Writes one dt_instance per element that GetLinks returns for the definition, each
            // tagged with docText, and appends the result as a new dt_instanceList on the term.
            dt_instanceList instanceListNode = new dt_instanceList();
            List<dt_instance> instanceNodes = new List<dt_instance>();
            string[] strResult = null;
            string dtIndexTitle, dtIndexPageNo, dtIndexSection, dtIndexBookmark, dtRefId;

            List<VALTEBEX.VELROVEX.Analyzer.Document.Element> instances = new List<VALTEBEX.VELROVEX.Analyzer.Document.Element>();
            // GetLinks fills strResult and instances; only instances is read here.
            m_dataAccess.GetLinks(elementNode, ref strResult, ref instances, DataAccess.IndexType.Undefined, false);

            foreach (Element element in instances)
            {
                int refIndex1 = element.Page;
                dtIndexPageNo = refIndex1.ToString();
                // Uses this class's GetSectionText, so numbered provisions get a snippet and an
                // ellipsis in the section attribute.
                dtIndexSection = GetSectionText(element);
                dtIndexBookmark = element.Bookmark;
                nAbsStart = GetAbsoluteCharOffsetToPoint(element.Location.Start);
                nAbsEnd = GetAbsoluteCharOffsetToPoint(element.Location.End);
                dtRefId = String.Empty;

                if (element != null)
                {
                    element.GetElementText(out dtIndexTitle);
                    dtIndexPageNo = element.Page.ToString();
                    dtIndexBookmark = element.Bookmark;
                    nAbsStart = GetAbsoluteCharOffsetToPoint(element.Location.Start);
                    nAbsEnd = GetAbsoluteCharOffsetToPoint(element.Location.End);
                    dtRefId = String.Empty;
                }
                else
                {
                    dtIndexTitle = String.Empty;
                    dtIndexPageNo = String.Empty;
                    dtIndexSection = String.Empty;
                    dtIndexBookmark = String.Empty;
                    dtRefId = String.Empty;
                }

                dt_instance instance = new dt_instance();
                instance.bm1 = dtIndexBookmark;
                // dt_RefId is written empty for every instance.
                instance.dt_RefId = dtRefId;
                instance.bm1OffsetStart = nAbsStart.ToString();
                instance.bm1OffsetEnd = nAbsEnd.ToString();
                instance.doc = docText;
                instance.page = dtIndexPageNo;
                instance.section = dtIndexSection;
                instanceNodes.Add(instance);
            }

            instanceListNode.Items = instanceNodes.ToArray();

            // A new definedTerm starts with no instance lists, so the first call creates a
            // one-element array. Later calls copy the array to a list, append, and convert it
            // back, keeping earlier lists first.
            if (definedTermNode.dt_instanceList == null)
            {
                definedTermNode.dt_instanceList = new dt_instanceList[] { instanceListNode };
            }
            else
            {
                List<dt_instanceList> tempDt_instances = definedTermNode.dt_instanceList.ToList();
                tempDt_instances.Add(instanceListNode);
                definedTermNode.dt_instanceList = tempDt_instances.ToArray();
            }

            return true;
        }

        /// <summary>
        /// Returns 0 for every point, so each bm1OffsetStart and bm1OffsetEnd string in the output
        /// is "0".
        /// </summary>
        private long GetAbsoluteCharOffsetToPoint(Point point)
        {
            return 0;
        }

        //Document
        private bool AddDocumentInstrumentInformation(ref document documentObj)
        {
            // Walks the document's top-level children from GetChild(0) through Next, casting each
            // to Instrument (InvalidCastException for any other type). It writes one
            // instrumentTitle per instrument with its formatted title and bookmark. Unlike the
            // title and attribute steps, cover-page remnants are included here.
            long nAbsStart = 0;
            long nAbsEnd = 0;

            string tempTitle = String.Empty;
            instrumentList instrumentListNode = new instrumentList(); //not used
            String instrumentId;
            List<instrumentTitle> instrumentTitlesColl = new List<instrumentTitle>();
            //foreach Instrument            
            for (VALTEBEX.VELROVEX.Analyzer.Document.Instrument instrument = (VALTEBEX.VELROVEX.Analyzer.Document.Instrument)m_workingDocument.GetChild(0);
                instrument != null;
                instrument = (VALTEBEX.VELROVEX.Analyzer.Document.Instrument)instrument.Next)
            {
                if (instrument != null)
                {
                    instrument.Format(out tempTitle);
                    instrumentId = instrument.Bookmark;
                    nAbsStart = GetAbsoluteCharOffsetToPoint(instrument.Location.Start);
                    nAbsEnd = GetAbsoluteCharOffsetToPoint(instrument.Location.End);

                    instrumentTitle instrumentTitleNode = new instrumentTitle();
                    instrumentTitleNode.Text = new string[]{tempTitle};
                    instrumentTitleNode.instrumentId = instrumentId;
                    instrumentTitleNode.bm1OffsetStart = nAbsStart.ToString();
                    instrumentTitleNode.bm1OffsetEnd = nAbsEnd.ToString();
                    instrumentTitlesColl.Add(instrumentTitleNode);
                }
            }
            // Replaces documentObj.instrumentList; with no instruments it is an empty array rather
            // than null.
            documentObj.instrumentList = instrumentTitlesColl.ToArray();
            return true;
        }

        private bool AddDocumentFlagsInformation(ref document documentObj)
        {
            // Groups the error flags from GetCCBErrorFlags into three category nodes (punctuation,
            // defined-term usage, numeration), each created the first time a flag of its category
            // appears, then appends a phrase-conformance node. The dictionary maps each flag to
            // the text written as its description.
            Dictionary<Flag, String> dictErrorFlags; //Flag, count
            m_dataAccess.GetCCBErrorFlags(out dictErrorFlags);

            flagList flagListNode = new flagList();
            
            Boolean bFlagPuncNodesInit = false;
            Boolean bFlagNumNodesInit = false;
            Boolean bFlagDefNodesInit = false;

            punctuation currentPuncNode = null;
            numeration currentNumerationNode = null;
            definedTerm currentDefinedTermNode = null;

            //containers for subnodes
            List<item> puncItemList = new List<item>();
            List<item> numItemList = new List<item>();
            List<item> defItemList = new List<item>();

            List<item> currentItemsList;
            int iPuncId = 0, iNumId = 0, iDefId = 0;
            


            // Each category keeps its own counter, so ids run 0, 1, 2 within a category. The
            // counter advances before AddFlagItem runs, and AddFlagItem adds nothing for a flag
            // without instances, so written ids can skip numbers. For example, three punctuation
            // flags where the second has no instances yield ids "0" and "2".
            foreach (Flag flagItem in dictErrorFlags.Keys)
            {
                String sText = String.Empty;
                if (flagItem != null)
                {
                    ErrorType errorType = flagItem.ErrorType;
                    sText = dictErrorFlags[flagItem];

                    string nodeType = String.Empty;
                    int iNodeId = 0;
                    ErrorCategory errorCategory = flagItem.GetErrorCategory();
                    string cellText = flagItem.FirstInstance.Location.Type.ToString();
                    Element errorFlagInstanceElement = flagItem.FirstInstance;

                    // Flags of any other category reach the default case, whose continue moves on
                    // to the next dictionary key, so they are not written.
                    switch (errorCategory)
                    {
                        case VALTEBEX.VELROVEX.Analyzer.Document.ErrorCategory.Punctuation:
                            if(!bFlagPuncNodesInit)
                            {
                                currentPuncNode = new punctuation();
                                bFlagPuncNodesInit = true;
                            }
                            nodeType = "punctuation";
                            iNodeId = iPuncId;
                            iPuncId = iPuncId + 1;
                            currentItemsList = puncItemList;
                            break;

                        case VALTEBEX.VELROVEX.Analyzer.Document.ErrorCategory.DefinedTermUsage:
                            if(!bFlagDefNodesInit)
                            {
                                currentDefinedTermNode = new definedTerm();
                                bFlagDefNodesInit = true;

                            }
                            nodeType = "definedTerm";
                            iNodeId = iDefId;
                            iDefId = iDefId + 1;
                            currentItemsList = defItemList;
                            break;

                        case VALTEBEX.VELROVEX.Analyzer.Document.ErrorCategory.Numeration:
                            if (!bFlagNumNodesInit)
                            {
                                currentNumerationNode = new numeration();
                                bFlagNumNodesInit = true;

                            }
                            nodeType = "numeration";
                            iNodeId = iNumId;
                            iNumId = iNumId + 1;
                            currentItemsList = numItemList;
                            break;

                        default:
                            continue;
                    }
                    sText = dictErrorFlags[flagItem];
                    AddFlagItem(flagItem, ref currentItemsList, sText, nodeType, iNodeId, errorCategory);
                }//end of if flag null
            }//end of foreach


            // Items and ItemsElementName are parallel arrays: XmlSerializer uses the enum at each
            // position of ItemsElementName to name the object at the same position of Items. Both
            // must grow together and stay the same length.
            flagListNode.Items = new object[0];
            flagListNode.ItemsElementName = new ItemsChoiceType[0];

            List<object> FlagListItemArray = flagListNode.Items.ToList();
            List<ItemsChoiceType> FlagListItemTypesArray = flagListNode.ItemsElementName.ToList();


            // Category nodes are appended in a fixed order (defined term, numeration,
            // punctuation), whatever order the flags arrived in; a category with no flags adds
            // nothing.
            if (currentDefinedTermNode != null)
            {
                currentDefinedTermNode.item = defItemList.ToArray();
                FlagListItemArray.Add(currentDefinedTermNode);
                FlagListItemTypesArray.Add(ItemsChoiceType.definedTerm);
            }
            if (currentNumerationNode != null)
            {
                currentNumerationNode.item = numItemList.ToArray();
                FlagListItemArray.Add(currentNumerationNode);
                FlagListItemTypesArray.Add(ItemsChoiceType.numeration);
            }
            if (currentPuncNode != null)
            {
                currentPuncNode.item = puncItemList.ToArray();
                FlagListItemArray.Add(currentPuncNode);
                FlagListItemTypesArray.Add(ItemsChoiceType.punctuation);
            }           

            flagListNode.Items = FlagListItemArray.ToArray();
            flagListNode.ItemsElementName = FlagListItemTypesArray.ToArray();

               
            // Phrase-conformance results go after the three categories. This method returns
            // whatever AddPhraseConformanceFlags returns, which is true on every path shown.
            Boolean bRetAddPhrase = AddPhraseConformanceFlags(ref flagListNode);

            documentObj.flagList = flagListNode;
            
            if (bRetAddPhrase)
            {
                return true;
            }
            return false;
        }

        private bool AddPhraseConformanceFlags(ref flagList flagList)
        {
            // Asks GetMasterFlags for error strings and their master phrases. When returnExpCount
            // is positive, it writes one phraseConformance item per master phrase, listing each
            // non-conforming usage as a flagInstance. Only the first returnExpCount positions are
            // read, so both lists must be at least that long.
            List<string> errors = new List<string>();
            List<object> expressionDefObjects = new List<object>();
            int returnExpCount = 0;
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            m_dataAccess.GetMasterFlags(ref errors, ref expressionDefObjects, true, out returnExpCount);

            if (returnExpCount > 0)
            {
                phraseConformance phraseConformanceNode = new phraseConformance();

                List<item> phraseConformanceItemList = new List<item>();

                for (int i = 0; i < returnExpCount; i++)
                {
                    // Each definition object is cast to Element and then to MasterPhrase; any
                    // other type throws InvalidCastException.
                    Element de = (Element)expressionDefObjects.ElementAt(i);
                    String page = String.Empty;
                    String description = String.Empty;

                    String focusText = errors.ElementAt(i);
                    SplitConformingTitleInformation(ref focusText, ref page, ref description);


                    item phraseConformanceItemNode = new item();


                    phraseConformanceItemNode.type = "phraseConformance";
                    // Item ids are the loop position starting at "0", and the flag type is the
                    // fixed string "phrs".
                    phraseConformanceItemNode.id = i.ToString();
                    phraseConformanceItemNode.flagType = "phrs";

                    MasterPhrase masterPhrase = (MasterPhrase)de;
                    CrossReferenceList refList = new CrossReferenceList();
                    masterPhrase.GetReferencesByLocation(LocationType.NotConformingUsage, ref refList);

                    // instanceCount is the number of NotConformingUsage references, the same count
                    // that drives the flagInstance loop below.
                    int refCount = refList.Count;

                    phraseConformanceItemNode.instanceCount = new string[] { refCount.ToString() };

                    if (de != null)
                    {
                        // The description written is the master phrase's own element text, which
                        // replaces whatever the split above put into description.
                        de.GetElementText(out description);
                    }
                    else
                    {
                        description = String.Empty;
                    }
                    phraseConformanceItemNode.description = new string[] { description };


                    List<flagInstance> coll = new List<flagInstance>();
                    for (int j = 0; j < refList.Count; j++)
                    {
                        flagInstance flagItemNode = new flagInstance();
                        title title1 = new title();

                        Element tempElement = refList.ElementAt(j);
                        String titleText;
                        String tempBookmark;
                        String tempPage;
                        String tempSecText;
                        if (tempElement != null)
                        {
                            tempElement.GetElementText(out titleText);
                            tempBookmark = tempElement.Bookmark;
                            fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(tempElement.Location.Start);
                            fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(tempElement.Location.End);
                            tempPage = tempElement.Page.ToString();
                            tempSecText = tempElement.GetSectionText();
                        }
                        else
                        {
                            titleText = String.Empty;
                            tempBookmark = String.Empty;
                            tempPage = String.Empty;
                            tempSecText = String.Empty;
                        }

                        title1.Text = new string[] { titleText };
                        title1.bm1 = tempBookmark;
                        title1.bm2 = String.Empty;//master phrase
                        title1.bm1OffsetStart = fileNodeStartOffset.ToString();
                        title1.bm1OffsetEnd = fileNodeEndOffset.ToString();

                        flagItemNode.title = title1;
                        flagItemNode.page = tempPage;
                        flagItemNode.section = tempSecText;
                        coll.Add(flagItemNode);
                    }

                    flagInstanceList flagInstLstNode = new flagInstanceList();
                    flagInstLstNode.Items = coll.ToArray();
                    phraseConformanceItemNode.flagInstanceList = new flagInstanceList[] { flagInstLstNode };
                    phraseConformanceItemList.Add(phraseConformanceItemNode);
                }

                phraseConformanceNode.item = phraseConformanceItemList.ToArray();

                // These checks let the method run against a flagList whose arrays were never set.
                // When called from AddDocumentFlagsInformation, both are already non-null arrays.
                if(flagList.ItemsElementName == null)
                {
                    flagList.ItemsElementName = new ItemsChoiceType[] { };
                }
                if(flagList.Items == null)
                {
                    flagList.Items = new object[] { };
                }

                List<object> tempList = flagList.Items.ToList();
                List<ItemsChoiceType> tempItemTypes = flagList.ItemsElementName.ToList();

                // The node and its enum are appended at the same position, keeping the two
                // parallel arrays aligned.
                tempList.Add(phraseConformanceNode);
                tempItemTypes.Add(ItemsChoiceType.phraseConformance);

                flagList.Items = tempList.ToArray();
                flagList.ItemsElementName = tempItemTypes.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Peels up to two tab-separated fields off the end of the trimmed string. page is set from
        /// StringUtil.Right with the count of characters after the last tab, and the string is cut
        /// with StringUtil.Left at that tab; the same split then fills section, and the rest
        /// becomes title. For example, "Term\t3.1\t12" (length 11) has its last tab at 8, giving
        /// counts 2 and 8; the rest, "Term\t3.1", has its last tab at 4, giving 3 and 4. Trim also
        /// strips edge tabs, so an empty trailing field is lost.
        /// </summary>
        private void SplitConformingTitleInformation(ref String title, ref String page, ref String section)
        {
            String st = title.Trim();
            int nPos = st.LastIndexOf("\t");

            if (nPos > -1)
            {
                page = StringUtil.Right(st, st.Length - (nPos + 1));
                st = StringUtil.Left(st, nPos);
            }
            nPos = st.LastIndexOf("\t");
            if (nPos > -1)
            {
                section = StringUtil.Right(st, st.Length - (nPos + 1));
                st = StringUtil.Left(st, nPos);
            }
            title = st;
        }

        /// <summary>
        /// Runs one GetExpressions query and feeds its outputs to AddMainPhraseList and
        /// AddConformingPhraseList, so the main and conforming lists describe the same master
        /// phrases at the same positions.
        /// </summary>
        private bool AddDocumentPhrasesInformation(ref document doc)
        {
            string[] strExpressions = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.Element> expDefObjs = new List<VALTEBEX.VELROVEX.Analyzer.Document.Element>();
            int returnExpCount = 0;

            m_dataAccess.GetExpressions(ref strExpressions, expDefObjs, false, ref returnExpCount);

            phraseList newPhraseList = new phraseList();

            AddMainPhraseList(ref newPhraseList, strExpressions, expDefObjs);
            AddConformingPhraseList(ref newPhraseList, expDefObjs);

            // On a document without phrase lists, phraseList becomes a one-element array holding
            // the new list.
            if (doc.phraseList == null)
            {
                doc.phraseList = new phraseList[] 
                { 
                    newPhraseList 
                };
            }
            else
            {
                List<phraseList> phraseLists = doc.phraseList.ToList();
                phraseLists.Add(newPhraseList);
            }

            return true;
        }

        /// <summary>
        /// For each master phrase in order, writes one phrase per ConformingUsage reference.
        /// phrase.mp is the master phrase's position, which equals the id AddMainPhraseList gives
        /// the main-list phrase at that position. Each entry is cast to MasterPhrase; a null entry
        /// skips the reference query.
        /// </summary>
        private bool AddConformingPhraseList(ref phraseList newPhraseList, List<Element> elementList)
        {
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            conforming conformingNode = new conforming();
            List<phrase> phrasesColl = new List<phrase>();
            int iBefAppend = 0;
            int iAfterAppend = 0;
            // Both expansion counts default to 0, so by default the usage text is written as
            // found.
            GetConformingPhraseExpansionSize(out iBefAppend, out iAfterAppend);
            for (int i = 0; i < elementList.Count(); i++)
            {
                MasterPhrase mp = (MasterPhrase)elementList.ElementAt(i);
                String elemText, docElementBM;
                CrossReferenceList xrefList = new CrossReferenceList();

                if (mp != null)
                {
                    mp.GetReferencesByLocation(LocationType.ConformingUsage, ref xrefList);
                }

                foreach (Element element in xrefList)
                {
                    elemText = String.Empty;
                    docElementBM = String.Empty;
                    String page;
                    String sectionText;
                    if (element != null)
                    {
                        // With a non-zero count, the text comes from elementRange, a new Element
                        // built from the usage whose location is extended by a negative count
                        // before and a positive count after. The bookmark, offsets and page still
                        // come from the unextended element.
                        if (iBefAppend > 0 || iAfterAppend > 0)
                        {
                            element.GetElementText(out elemText);
                            Element elementRange = new Element(element);
                            elementRange.Provision.ExtendContentBearingWordsOfLocation(elementRange.Location, -1 * iBefAppend);
                            elementRange.Provision.ExtendContentBearingWordsOfLocation(elementRange.Location, iAfterAppend);
                            elementRange.GetElementText(out elemText);
                           
                        }
                        else
                        {
                            element.GetElementText(out elemText);
                        }

                        docElementBM = element.Bookmark;
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(element.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(element.Location.End);

                        page = element.Page.ToString();
                        // Uses this class's GetSectionText, so numbered provisions get a snippet
                        // and an ellipsis.
                        sectionText = GetSectionText(element);
                    }
                    else
                    {
                        elemText = String.Empty;
                        docElementBM = String.Empty;
                        page = String.Empty;
                        sectionText = String.Empty;
                    }

                    phrase phraseNode = new phrase();
                    phraseNode.mp = i.ToString();
                    phraseNode.bm1 = docElementBM;
                    phraseNode.bm2 = String.Empty;
                    phraseNode.bm1OffsetStart = fileNodeStartOffset.ToString();
                    phraseNode.bm1OffsetEnd = fileNodeEndOffset.ToString();
                    
                    phraseNode.page = page;
                    phraseNode.section = sectionText;

                    phraseNode.title = new title();
                    title phrasetitle1 = phraseNode.title;
                    phrasetitle1.Text = new string[] { elemText };
                    phrasesColl.Add(phraseNode);
                }
            }

            conformingNode.phrase = phrasesColl.ToArray();

            newPhraseList.conforming = conformingNode;

            return true;
        }

        /// <summary>
        /// Missing configuration keys give 0 for both counts.
        /// </summary>
        private void GetConformingPhraseExpansionSize(out int conformingPhraseExpansionSizeBefore, out int conformingPhraseExpansionSizeAfter)
        {
            conformingPhraseExpansionSizeBefore = AnalyzerParameter.GetValue("Element Expansion:Expanded Phrase Before", (int)0);
            conformingPhraseExpansionSizeAfter = AnalyzerParameter.GetValue("Element Expansion:Expanded Phrase After", (int)0);
        }

        /// <summary>
        /// Writes one phrase per expression string, pairing position i of phraseStringArray with
        /// position i of phrasesList; phrasesList must be at least as long, or ElementAt throws.
        /// Each phrase gets id i, type "TBD" and an empty section.
        /// </summary>
        private bool AddMainPhraseList(ref phraseList newPhraseList, string[] phraseStringArray, List<Element> phrasesList)
        {
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            main mainNode = new main();

            List<phrase> phrasesColl = new List<phrase>();

            for (int i = 0; i < phraseStringArray.Count(); i++)
            {
                Element element = phrasesList.ElementAt(i);
                String phraseString = phraseStringArray.ElementAt(i);


                String docElementBM;
                String page;
                String section = String.Empty;

                if (element != null)
                {
                    page = element.Page.ToString();
                    docElementBM = element.Bookmark;
                    fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(element.Location.Start);
                    fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(element.Location.End);
                }
                else
                {
                    page = String.Empty;
                    docElementBM = String.Empty;
                }

                phrase phraseNode = new phrase();
                phraseNode.bm1 = docElementBM;
                phraseNode.id = i.ToString();
                phraseNode.type = "TBD";
                phraseNode.bm2 = String.Empty;
                phraseNode.bm1OffsetEnd = fileNodeEndOffset.ToString();
                phraseNode.bm1OffsetStart = fileNodeStartOffset.ToString();

                title title1 = new title();
                title1.Text = new string[] { phraseString };
                phraseNode.title = title1;
                phraseNode.page = page;
                phraseNode.section = section;
                phrasesColl.Add(phraseNode);
            }

            mainNode.phrase = phrasesColl.ToArray();

            newPhraseList.main = mainNode;

            return true;
        }

        private bool AddDocumentSecondarySourcesList(ref document doc)
        {
            // Pairs each referenced secondary-source element with the string at the same position.
            // The loop is driven by the element list, so the string array must be at least that
            // long. secondarySourceList is always assigned, as an empty array when nothing is
            // found.
            string[] secondarySourcesStringArray = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.Element> refSecondarySourcesList = new List<VALTEBEX.VELROVEX.Analyzer.Document.Element>();
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            List<source> sourcesList = new List<source>();

            m_dataAccess.GetReferencedSecondarySources(ref secondarySourcesStringArray, ref refSecondarySourcesList, false, false);

            int refSecondarySourceCount = refSecondarySourcesList.Count();

            Element secondarySourceElement = null;
            if (refSecondarySourceCount > 0)
            {
                for (int j = 0; j < refSecondarySourceCount; j++)
                {
                    secondarySourceElement = refSecondarySourcesList.ElementAt(j);
                    String secondarySourceStr = secondarySourcesStringArray.ElementAt(j);
                    String page = String.Empty;
                    String bookmark = String.Empty;
                    String sectionText = String.Empty;

                    if (secondarySourceElement != null)
                    {
                        page = secondarySourceElement.Page.ToString();
                        bookmark = bookmark = secondarySourceElement.Bookmark;
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(secondarySourceElement.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(secondarySourceElement.Location.End);
                        sectionText = secondarySourceElement.GetSectionText();
                    }
                    else
                    {
                        page = String.Empty;
                        bookmark = String.Empty;
                        sectionText = String.Empty;
                    }

                    source sourceNode = new source();
                    sourceNode.bm1 = bookmark;
                    sourceNode.bm2 = String.Empty;
                    sourceNode.bm1OffsetEnd = fileNodeEndOffset.ToString();
                    sourceNode.bm1OffsetStart = fileNodeStartOffset.ToString();

                    title title1 = new title();
                    title1.Text = new string[] { secondarySourceStr };
                    sourceNode.title = title1;
                    sourceNode.page = page;
                    sourceNode.section = sectionText;
                    sourcesList.Add(sourceNode);
                }
            }
            doc.secondarySourceList = sourcesList.ToArray();

            return true;
        }

        //relies entirely on the GetBuiltTerms() function, which is renamed "CrossReferences", and namespace "CrossReference"
        private bool AddDocumentBuiltTermsList(ref document doc)
        {
            // Pairs each BuiltTerm from GetBuiltTerms with the display string at the same position
            // and writes a builtTerm node. builtTermList is assigned only when at least one term
            // exists; otherwise it stays null.
            string[] builtTermsStrings = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.BuiltTerm> builtTermObjects = new List<VALTEBEX.VELROVEX.Analyzer.Document.BuiltTerm>();
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            List<builtTerm> CrossReferenceList = new List<builtTerm>();

            m_dataAccess.GetBuiltTerms(ref builtTermsStrings, ref builtTermObjects);

            int iCount = builtTermObjects.Count();

            if (iCount > 0)
            {
                Element element;
                for (int index = 0; index < iCount; index++)
                {
                    element = builtTermObjects.ElementAt(index);
                    String xrefTitle = builtTermsStrings.ElementAt(index);
                    String page = String.Empty;
                    String bookmark = String.Empty;
                    String sectionText = String.Empty;

                    if (element != null)
                    {
                        page = element.Page.ToString();
                        bookmark = bookmark = element.Bookmark;
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(element.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(element.Location.End);
                        sectionText = element.GetSectionText();
                    }
                    else
                    {
                        page = String.Empty;
                        bookmark = String.Empty;
                        sectionText = String.Empty;
                    }

                    //THIS FUNCTIONALITY CAN BE MOVED TO THE PHYSICAL CLASS, and out of the here
                    builtTerm currentBuiltTermNode = new builtTerm();
                    object builtTermObject = currentBuiltTermNode;
                    
                    // ElementProcessor sets the bookmark and offset properties by name. The end
                    // offset is passed before the start offset, matching its parameter order.
                    ElementProcessor(ref builtTermObject, bookmark, String.Empty, fileNodeEndOffset.ToString(), fileNodeStartOffset.ToString());

                    title xrefTitle1 = new title();
                    xrefTitle1.Text = new string[] { xrefTitle };
                    currentBuiltTermNode.title = xrefTitle1;
                    currentBuiltTermNode.page = page;
                    currentBuiltTermNode.section = sectionText;
                    CrossReferenceList.Add(currentBuiltTermNode);
                }
                doc.builtTermList = CrossReferenceList.ToArray();
            }

            return true;
        }

        private bool AddDocumentOpenIssuesList(ref document doc)
        {
            // Turns each incompletion string that is not blank and carries a page after a tab into
            // an issue; strings without that tab are dropped. The element at the same position
            // supplies bookmark, instrument and text. The text is widened by the configured counts
            // (default 3 before and 3 after) before being written as the issue's item.
            String[] incompletionsArray = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.Element> incompletionsObjects = new List<VALTEBEX.VELROVEX.Analyzer.Document.Element>();
            int before = 0;
            int after = 0;
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            m_dataAccess.GetCCBIncompletions(ref incompletionsArray, ref incompletionsObjects);

            String item;
            String instrumentTitle = String.Empty;
            String instrumentId = String.Empty;
            int iCount = incompletionsArray.Count();

            List<issue> issues = new List<issue>();

            if (iCount > 0)
            {
                // The expansion counts are read once, before the loop.
                GetOpenIssueExpansionSize(out before, out after);
                Element elementNode = null; String elemText, bookMark;
                for (int i = 0; i < iCount; i++)
                {
                    // Indexed by positions of incompletionsArray, so incompletionsObjects must be
                    // at least as long.
                    elementNode = incompletionsObjects[i];
                    item = incompletionsArray.ElementAt(i);

                    if (!string.IsNullOrEmpty(item.Trim()))
                    {
                        String page = String.Empty;
                        // For example, "Insert rate\t14" has its tab at 11, so item keeps
                        // StringUtil.Left(item, 11) and page gets StringUtil.Mid from 12. Plain
                        // "Insert rate" leaves page empty, and the issue is skipped.
                        ExtractPageNumber(ref item, ref page);
                        if (page.Length > 0)
                        {
                            if (elementNode != null)
                            {
                                bookMark = elementNode.Bookmark;
                                fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(elementNode.Location.Start);
                                fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(elementNode.Location.End);
                                // The unexpanded text read here is what gets written when both
                                // counts are 0.
                                elementNode.GetElementText(out elemText);
                                instrumentTitle = elementNode.ContainingInstrumentTitle;
                                instrumentId = elementNode.ContainingInstrumBookmark;
                                if (after > 0 || before > 0)
                                {
                                    Element elementRange = new Element(elementNode);
                                    elementRange.Provision.ExtendContentBearingWordsOfLocation(elementRange.Location, -1 * before);
                                    elementRange.Provision.ExtendContentBearingWordsOfLocation(elementRange.Location, after);

                                    elementRange.GetElementText(out elemText);
                                }
                            }
                            else
                            {
                                bookMark = String.Empty;
                                elemText = String.Empty;
                            }
                            issue issueNode = new issue();
                            title title1 = new title();
                            // The title is the incompletion string minus its page field, while the
                            // item node holds the element's (possibly widened) text.
                            title1.Text = new string[] { item };
                            issueNode.title = title1;
                            issueNode.bm1 = bookMark;
                            issueNode.instrumentTitle = instrumentTitle;
                            issueNode.instrumentId = instrumentId;
                            issueNode.bm2 = String.Empty;
                            issueNode.bm1OffsetEnd = fileNodeEndOffset.ToString();
                            issueNode.bm1OffsetStart = fileNodeStartOffset.ToString();
                            issueNode.page = page;

                            VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.item itemNode = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.item();
                            itemNode.Text = new string[] { elemText };
                            issueNode.item = itemNode;
                            issues.Add(issueNode);
                        }
                    }
                }
            }
            doc.openIssueList = issues.ToArray();
            return true;
        }

        /// <summary>
        /// Splits at the first tab only when it sits past position 0; a leading tab or no tab
        /// leaves both item and page as they were.
        /// </summary>
        private void ExtractPageNumber(ref String item, ref String page)
        {
            int i = item.IndexOf('\t');
            if (i > 0)
            {
                page = StringUtil.Mid(item, i + 1);
                item = StringUtil.Left(item, i);
            }
        }

        /// <summary>
        /// Defaults of 3 apply when the configuration keys are missing.
        /// </summary>
        private void GetOpenIssueExpansionSize(out int before, out int after)
        {
            before = AnalyzerParameter.GetValue("Element Expansion:Expanded OpenIssue Before", (int)3);
            after = AnalyzerParameter.GetValue("Element Expansion:Expanded OpenIssue After", (int)3);
        }


        //case functionality -- the same as ref law
        private bool AddDocumentReferencedCaseList(ref document doc)
        {
            // Writes one case node per GetReferencedCases result whose title is not blank, pairing
            // titles and instances by position. The instance list drives the loop, so the title
            // array must be at least as long. refText comes from the instance's GetCaseRefText,
            // and refCaseList is always assigned, possibly empty.
            string[] strResult = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.BuiltTerm> instanceList = new List<VALTEBEX.VELROVEX.Analyzer.Document.BuiltTerm>();
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            m_dataAccess.GetReferencedCases(ref strResult, ref instanceList, false, false);

            List<@case> caseList = new List<@case>();
            int iCount = instanceList.Count();

            Element objInstance = null;
            if (iCount > 0)
            {
                string instrDocTitle;
                String refocID;
                for (int index = 0; index < iCount; index++)
                {
                    objInstance = instanceList.ElementAt(index);
                    instrDocTitle = strResult.ElementAt(index);
                    refocID = String.Empty;
                    String tempPage = String.Empty;
                    String tempSecText = String.Empty;
                    String tempRef = String.Empty;

                    if (objInstance != null)
                    {
                        refocID = objInstance.Bookmark;
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(objInstance.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(objInstance.Location.End);
                        tempPage = objInstance.Page.ToString();
                        tempSecText = objInstance.GetSectionText();
                        objInstance.GetCaseRefText(out tempRef);
                    }
                    else
                    {
                        refocID = String.Empty;
                        tempPage = String.Empty;
                        tempSecText = String.Empty;
                        tempRef = String.Empty;
                    }

                    @case objectCaseNode;
                    title title1;
                    if (instrDocTitle.Trim().Length >= 1)
                    {
                        objectCaseNode = new @case();
                        objectCaseNode.bm1 = refocID;
                        objectCaseNode.bm2 = String.Empty;
                        objectCaseNode.bm1OffsetEnd = fileNodeEndOffset.ToString();
                        objectCaseNode.bm1OffsetStart = fileNodeStartOffset.ToString();

                        title1 = new title();
                        title1.Text = new string[] { instrDocTitle };
                        objectCaseNode.title = title1;
                        objectCaseNode.page = tempPage;
                        objectCaseNode.section = tempSecText;
                        objectCaseNode.refText = tempRef;
                        caseList.Add(objectCaseNode);
                    }
                }
            }

            doc.refCaseList = caseList.ToArray();

            return true;
        }

        //referenced laws
        private bool AddDocumentReferencedLawList(ref document documentObj)
        {
            // Writes one law node per non-blank title from GetReffedLaws, pairing titles and
            // elements by position; refLawList is always assigned, possibly with no laws.
            string[] strResult = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.Element> objResult = new List<VALTEBEX.VELROVEX.Analyzer.Document.Element>();
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            m_dataAccess.GetReffedLaws(ref strResult, ref objResult, false, false, false);

            List<law> refLawList = new List<law>();
            int iCount = objResult.Count();

            Element objInstance = null;
            if (iCount > 0)
            {
                String instrDocTitle;
                for (int index = 0; index < iCount; index++)
                {
                    objInstance = objResult.ElementAt(index);
                    instrDocTitle = strResult.ElementAt(index);
                    String tempPage = String.Empty;
                    String tempSecText = String.Empty;

                    if (instrDocTitle.Trim().Length >= 1)
                    {
                        if (objInstance != null)
                        {
                            tempPage = objInstance.Page.ToString();
                            tempSecText = objInstance.GetSectionText();
                        }
                        else
                        {
                            tempPage = String.Empty;
                            tempSecText = String.Empty;
                        }

                        // Offsets and bookmark are taken only when an element instance exists.
                        if (objInstance != null)
                        {
                            fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(objInstance.Location.Start);
                            fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(objInstance.Location.End);
                        }

                        law refLawCurrItem = new law();
                        refLawCurrItem.bm1 = objInstance != null ? objInstance.Bookmark : String.Empty;
                        refLawCurrItem.bm2 = String.Empty;
                        refLawCurrItem.bm1OffsetEnd = fileNodeEndOffset.ToString();
                        refLawCurrItem.bm1OffsetStart = fileNodeStartOffset.ToString();
                        // refLawId is the position in the query result, not in the written list,
                        // so skipped blank titles leave gaps. Titles "Act A", "  ", "Act B" give
                        // ids "0" and "2", and ResolveRefLawIndex returns these ids for external
                        // definitions.
                        refLawCurrItem.refLawId = index.ToString();
                        title title1 = new title();
                        title1.Text = new string[] { instrDocTitle };
                        refLawCurrItem.title = title1;
                        refLawCurrItem.page = tempPage;
                        refLawCurrItem.section = tempSecText;
                        refLawList.Add(refLawCurrItem);
                    }
                }
            }
            VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.refLawList lawListNode = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.refLawList();            
            lawListNode.law = refLawList.ToArray();
            documentObj.refLawList = lawListNode;
            return true;
        }

        //Flags+CreateSectionReference
        private bool AddDocumentSectionReferenceList(ref document documentObj)
        {
            // For each reference from GetCCBSectionReferences, writes a secRef carrying the
            // reference's page and section together with the bookmark, offsets, page and section
            // of its Source. References with a Source also get a link list from
            // AddSecRefLinkSubNode. refId is the zero-based position, unlike docRef ids, which
            // start at 1.
            string[] strResult = new string[0];
            string[] instrDocTitles = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.Element> objectList = new List<VALTEBEX.VELROVEX.Analyzer.Document.Element>();
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            m_dataAccess.GetCCBSectionReferences(ref strResult, ref objectList, ref instrDocTitles);

            int iCount = objectList.Count();

            secRefList sectionReferencesNode = new secRefList();
            List<secRef> sectionReferenceList = new List<secRef>();

            Element objElement = null;
            String instrDocTitle;
            String sourceBookmark = String.Empty;
            String tempSrcPage = String.Empty;
            String tempSrcSecText = String.Empty;
            String tempPage;
            String srcInstrmDocTitle = String.Empty;
            String srcInstrumID = String.Empty;
            String tempSecText = String.Empty;
            SourceElement objSource = null;

            for (int index = 0; index < iCount; index++)
            {
                objElement = objectList.ElementAt(index);
                instrDocTitle = strResult.ElementAt(index);

                objSource = new SourceElement();
                secRef sectionReferenceItemNode = new secRef();

                if (objElement != null)
                {
                    Location refLoc = new Location();
                    objElement.Provision.GetSentenceTextLocation(objElement.Location.Start.OffsetSentence, out strResult[index], ref refLoc);
                    fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(objElement.Location.Start);
                    fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(objElement.Location.End);
                    tempPage = objElement.Page.ToString();
                    tempSecText = objElement.GetSectionText();

                    // Every non-null element here must be a CrossReference, or the cast throws
                    // InvalidCastException.
                    objSource = ((CrossReference)objElement).Source;

                    if (objSource != null)
                    {
                        sourceBookmark = objSource.Bookmark;
                        // The Source's offsets replace the reference's own, so the secRef's bm1
                        // and offsets both describe the Source.
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(objSource.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(objSource.Location.End);


                        int refIndex1 = objSource.Page;
                        tempSrcPage = refIndex1.ToString();
                        tempSrcSecText = objSource.GetSectionText();
                    }
                    srcInstrmDocTitle = objElement.ContainingInstrumentTitle;
                    srcInstrumID = objElement.ContainingInstrumBookmark;
                }
                else
                {
                    tempPage = String.Empty;
                    // A null entry writes an empty title and page.
                    instrDocTitle = String.Empty;
                }

                // refDocName is always the original document name, whichever instrument holds the
                // reference.
                sectionReferenceItemNode.refId = (index).ToString();
                sectionReferenceItemNode.refDocName = m_originalDocName;
                sectionReferenceItemNode.instrumentTitle = srcInstrmDocTitle;
                sectionReferenceItemNode.instrumentId = srcInstrumID;
                sectionReferenceItemNode.bm1 = sourceBookmark;
                sectionReferenceItemNode.bm2 = String.Empty;
                sectionReferenceItemNode.bm1OffsetEnd = fileNodeEndOffset.ToString();
                sectionReferenceItemNode.bm1OffsetStart = fileNodeStartOffset.ToString();
                sectionReferenceItemNode.srcPage = tempSrcPage;
                sectionReferenceItemNode.srcSection = tempSrcSecText;
                title title1 = new title();
                title1.Text = new string[] { instrDocTitle };
                sectionReferenceItemNode.title = title1;
                sectionReferenceItemNode.page = tempPage;
                sectionReferenceItemNode.section = tempSecText;
                if (objSource != null)
                {
                    AddSecRefLinkSubNode(ref sectionReferenceItemNode, objSource, sourceBookmark);
                }
                sectionReferenceList.Add(sectionReferenceItemNode);
            }
            sectionReferencesNode.secRef = sectionReferenceList.ToArray();
            documentObj.secRefList = sectionReferencesNode;

            return true;
        }

        private void AddSecRefLinkSubNode(ref secRef secRefNode, SourceElement sourceElement, String sSourceBM)
        {
            // Writes one link per element GetLinks returns for the Source, with bm2 set to the
            // Source's bookmark. The doc field joins the element text, a space, the page, ",
            // Section: ", a space and this class's section label. For example, text "Clause 5",
            // page 12 and label "5.1" give "Clause 5 12, Section:  5.1", with two spaces. The loop
            // runs over instDocTitles, so de must be at least as long.
            string[] instDocTitles = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.Element> de = new List<VALTEBEX.VELROVEX.Analyzer.Document.Element>();
            List<link> links = new List<link>();
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            m_dataAccess.GetLinks(sourceElement, ref instDocTitles, ref de, DataAccess.IndexType.Undefined, false);
           
            for (int index = 0; index < instDocTitles.Count(); index++)
            {
                Element element = de.ElementAt(index);
                String instrDocTitle;
                String page;
                String sectionText = String.Empty;
                String bookmark;

                if (element != null)
                {
                    element.GetElementText(out instrDocTitle);
                    page = element.Page.ToString();
                    sectionText = element.GetSectionText();
                    StringBuilder concatenatedTitle = new StringBuilder(instrDocTitle);
                    concatenatedTitle.Append(' ');
                    concatenatedTitle.Append(page);
                    concatenatedTitle.Append(", Section: ");
                    concatenatedTitle.Append(' ');
                    concatenatedTitle.Append(GetSectionText(element));
                    instrDocTitle = concatenatedTitle.ToString();

                    bookmark = element.Bookmark;
                    fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(element.Location.Start);
                    fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(element.Location.End);
                }
                else
                {
                    instrDocTitle = String.Empty;
                    page = String.Empty;
                    sectionText = String.Empty;
                    bookmark = String.Empty;
                }

                link linkNode = new link();
                linkNode.bm1 = bookmark;
                linkNode.bm2 = sSourceBM;
                linkNode.bm1OffsetEnd = fileNodeEndOffset.ToString();
                linkNode.bm1OffsetStart = fileNodeStartOffset.ToString();

                linkNode.page = new string[] { page };
                linkNode.section = new string[] { sectionText };
                linkNode.doc = new string[] { instrDocTitle };
                links.Add(linkNode);
            }
            secRefNode.link = links.ToArray();
        }



        /// <summary>
        /// Lists each cross-referenced file from GetCrossReferenceFiles as a docRef, numbered from
        /// "1" in dictionary order; "0" stays free for the main document, which internal defined
        /// terms use. A Dictionary enumerates Keys and Values in the same order, so position index
        /// pairs each title key with its element.
        /// </summary>
        private bool AddDocumentReferenceList(ref document documentNode)
        {
            List<VALTEBEX.VELROVEX.Analyzer.Document.Element> instruments = new List<VALTEBEX.VELROVEX.Analyzer.Document.Element>();
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;
            
            StringList crossRefFileTitles = new StringList();

            Dictionary<String,Element> dict_key_instruments;
            m_dataAccess.GetCrossReferenceFiles(out dict_key_instruments, false, DataAccess.IndexType.CrossRefDocs, true, true);
            instruments = dict_key_instruments.Values.Cast<Element>().ToList<Element>();
            crossRefFileTitles = new StringList(dict_key_instruments.Keys.Cast<String>().ToList<String>());

            Element element1 = null;
            string tempTitle;
            string tempPage;
            string tempBookmark = String.Empty;
            string tempSection = String.Empty;
            // externalFile is reset for each document, so only "*" titles are written as not
            // analyzed.
            bool externalFile = true;

            VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.docRefList docRefListNode = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.docRefList();
            List<docRef> docRefList = new List<docRef>();

            for (int index = 0; index < instruments.Count(); index++)
            {
                element1 = instruments.ElementAt(index);
                externalFile = true;

                // The key's leading "*" decides the analyzed flag and location, but the key itself
                // is not written. The docRef title is the referencing element's text, and that
                // text is what ResolveRefDocIndex compares nicknames against.
                String instrDocTitle = crossRefFileTitles.ElementAt(index);

                if (element1 != null)
                {
                    element1.GetElementText(out tempTitle);
                    tempSection = element1.GetSectionText();
                    int refIndex1 = element1.Page;
                    tempPage = refIndex1.ToString();
                    tempBookmark = element1.Bookmark;
                    fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(element1.Location.Start);
                    fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(element1.Location.End);
                }
                else
                {
                    tempTitle = String.Empty;
                    tempSection = String.Empty;
                    tempPage = String.Empty;
                    tempBookmark = String.Empty;
                }

                if (instrDocTitle.StartsWith("*"))
                {
                    externalFile = false;
                    instrDocTitle = instrDocTitle.Substring(1);
                }

                docRef docRefNode = new docRef();
                docRefNode.refId = (index + 1).ToString();
                if (externalFile)
                {
                    docRefNode.location = m_originalDocName;
                    docRefNode.analyzed = "Y";
                }
                else
                {
                    docRefNode.location = String.Empty;
                    docRefNode.analyzed = "N";
                }
                docRefNode.bm1 = tempBookmark;
                docRefNode.bm2 = String.Empty;
                docRefNode.bm1OffsetEnd = fileNodeEndOffset.ToString();
                docRefNode.bm1OffsetStart = fileNodeStartOffset.ToString();
                title title1 = new title();
                title1.Text = new string[] { tempTitle };
                docRefNode.title = title1;
                docRefNode.page = tempPage;
                docRefNode.section = tempSection;
                docRefList.Add(docRefNode);
            }
            
            docRefListNode.docRef = docRefList.ToArray();
            documentNode.docRefList = docRefListNode;

            return true;
        }

        /// <summary>
        /// Sorts the lawyer attributes and writes each as a lawyer node, with the element text in
        /// partyName. With no lawyers, documentProfile.lawyerList stays unset. Entries are
        /// enumerated as InstrumentAttribute, so any other type in the list throws
        /// InvalidCastException.
        /// </summary>
        private bool AddLawyerList(documentProfile documentProfile, VALTEBEX.VELROVEX.Analyzer.Document.MainElementList lawyerList)
        {
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;


            lawyerList.SortAlphabeticallyByLocation();
            int lawyersCount = lawyerList.Count;
            if (lawyersCount > 0)
            {
                VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.lawyerList lawyerListNodeRef = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.lawyerList();

                List<lawyer> lawyergListObject = new List<lawyer>();

                foreach (InstrumentAttribute node in lawyerList)
                {
                    String tempElementText;
                    String tempBookmark;
                    if (node != null)
                    {
                        node.GetElementText(out tempElementText);
                        tempBookmark = node.Bookmark;
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(node.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(node.Location.End);
                    }
                    else
                    {
                        tempElementText = String.Empty;
                        tempBookmark = String.Empty;
                    }
                    
                    lawyer lawyerNodeTemp = new lawyer();
                    lawyerNodeTemp.bm1 = tempBookmark;
                    lawyerNodeTemp.bm2 = String.Empty;
                    lawyerNodeTemp.bm1OffsetEnd = fileNodeEndOffset.ToString();
                    lawyerNodeTemp.bm1OffsetStart = fileNodeStartOffset.ToString();
                    lawyerNodeTemp.partyName = tempElementText;
                    lawyergListObject.Add(lawyerNodeTemp);
                }

                documentProfile.lawyerList = lawyergListObject.ToArray();
            }

            return true;
        }

        /// <summary>
        /// Same shape as the lawyer list: each sorted law-firm attribute becomes a firm node with
        /// its text in partyName, and an empty list leaves lawFirmList unset.
        /// </summary>
        private bool AddLawFirmList(documentProfile documentProfile, VALTEBEX.VELROVEX.Analyzer.Document.MainElementList lawFirmList)
        {
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            lawFirmList.SortAlphabeticallyByLocation();
            int lawyersCount = lawFirmList.Count;
            if (lawyersCount > 0)
            {
                VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.lawFirmList lawFirmListNodeRef = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.lawFirmList();

                List<firm> firmsListObject = new List<firm>();

                foreach (InstrumentAttribute node in lawFirmList)
                {
                    String tempElementText;
                    String tempBookmark;
                    if (node != null)
                    {
                        node.GetElementText(out tempElementText);
                        tempBookmark = node.Bookmark;
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(node.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(node.Location.End);
                    }
                    else
                    {
                        tempElementText = String.Empty;
                        tempBookmark = String.Empty;
                    }

                    firm firmNodeRef = new firm();
                    
                    firmNodeRef.bm1 = tempBookmark;
                    firmNodeRef.bm2 = String.Empty;
                    firmNodeRef.bm1OffsetStart = fileNodeStartOffset.ToString();
                    firmNodeRef.bm1OffsetEnd = fileNodeEndOffset.ToString();
                    firmNodeRef.partyName = tempElementText;
                    firmsListObject.Add(firmNodeRef);
                }

                documentProfile.lawFirmList = firmsListObject.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Governing-law elements are written with the party node type, their text in partyName; an
        /// empty list leaves governingLawList unset.
        /// </summary>
        private bool AddGoverningLawList(documentProfile documentProfile, VALTEBEX.VELROVEX.Analyzer.Document.MainElementList governingLawList)
        {
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;
            

            governingLawList.SortAlphabeticallyByLocation();
            int count = governingLawList.Count;
            MainElement element = null;
            VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.governingLawList governingLawsNodeRef = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.governingLawList();
            if (count > 0)
            {
                List<party> govLawsCollObject = new List<party>();

                foreach (MainElement node in governingLawList)
                {
                    element = node;
                    String tempElementText;
                    String tempBookmark;
                    if (element != null)
                    {
                        element.GetElementText(out tempElementText);
                        tempBookmark = element.Bookmark;
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(element.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(element.Location.End);
                    }
                    else
                    {
                        tempElementText = String.Empty;
                        tempBookmark = String.Empty;
                    }

                    party partyNodeRef = new party();
                    partyNodeRef.bm1 = tempBookmark;
                    partyNodeRef.bm2 = String.Empty;
                    partyNodeRef.bm1OffsetStart = fileNodeStartOffset.ToString();
                    partyNodeRef.bm1OffsetEnd = fileNodeEndOffset.ToString();

                    partyNodeRef.partyName = tempElementText;
                    govLawsCollObject.Add(partyNodeRef);
                }
                documentProfile.governingLawList = govLawsCollObject.ToArray();
            }
            return true;
        }//end add gov laws

        /// <summary>
        /// Sorts the party elements and writes each as a party node with its text in partyName; an
        /// empty list leaves partyList unset.
        /// </summary>
        private bool AddDocumentPartyList(ref documentProfile documentProfile, VALTEBEX.VELROVEX.Analyzer.Document.MainElementList partyList)
        {
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            partyList.SortAlphabeticallyByLocation();
            int count = partyList.Count;
            if (count > 0)
            {
                VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.partyList partyListNode = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.partyList();

                List<party> partyListObject = new List<party>();
                MainElement item = null;

                foreach (MainElement node in partyList)
                {
                    item = node;
                    String tempElementText;
                    String tempBookmark;
                    if (item != null)
                    {
                        item.GetElementText(out tempElementText);
                        tempBookmark = item.Bookmark;
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(item.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(item.Location.End);
                    }
                    else
                    {
                        tempElementText = String.Empty;
                        tempBookmark = String.Empty;
                    }

                    party partyNodeRef = new party();
                    object partyObject = partyNodeRef;

                    // The bookmark and offsets are set through ElementProcessor by reflection, and
                    // partyName is set directly afterwards.
                    ElementProcessor(ref partyObject, tempBookmark, String.Empty, fileNodeEndOffset.ToString(), fileNodeStartOffset.ToString());

                    partyNodeRef.partyName = tempElementText;
                    partyListObject.Add(partyNodeRef);
                }
                documentProfile.partyList = partyListObject.ToArray();
            }
            return true;
        }

        //date
        private bool AddDocumentDate(ref documentProfile documentProfile, VALTEBEX.VELROVEX.Analyzer.Document.DateList docDateList)
        {
            // Only the head of the sorted date list is written, so a document with several dates
            // gets a single docDate; with none, docDate stays unset.
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            // Because only Head is written, this final sort decides which date appears.
            docDateList.SortAlphabeticallyByLocation();
            int count = docDateList.Count;
            if (count > 0)
            {
                docDate docDateListNode = new docDate();

                Date item = docDateList.Head;
                String tempElementText;
                String tempBookmark;
                if (item != null)
                {
                    item.GetElementText(out tempElementText);
                    tempBookmark = item.Bookmark;
                    fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(item.Location.Start);
                    fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(item.Location.End);
                }
                else
                {
                    tempElementText = String.Empty;
                    tempBookmark = String.Empty;
                }

                docDateListNode.Text = new string[] { tempElementText };
                docDateListNode.bm1 = tempBookmark;
                docDateListNode.bm2 = String.Empty;
                docDateListNode.bm1OffsetEnd = fileNodeEndOffset.ToString();
                docDateListNode.bm1OffsetStart = fileNodeStartOffset.ToString();
                documentProfile.docDate = docDateListNode;
            }

            return true;
        }
               

        //actual toc working
        private bool AddDocumentTOC(ref document documentObj)
        {
            // Writes a flat toc array with one item per outline entry, and each item with an
            // element gets its links from AddLinkSubNode. toc stays unset when the query returns
            // nothing.
            string[] strResult = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.SourceElement> objResult = new List<VALTEBEX.VELROVEX.Analyzer.Document.SourceElement>();
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            m_dataAccess.GetTOCDetailedNoPage(ref strResult, ref objResult, false);


            int iCount = objResult.Count();
            Element objInstance = null;

            if (iCount > 0)
            {
                toc tocNode = new toc();
                List<item> outlineColl = new List<item>();

                for (int index = 0; index < iCount; index++)
                {
                    objInstance = objResult.ElementAt(index);
                    String instrDocTitle2 = strResult.ElementAt(index);

                    String tempPage;
                    String tempBookmark;

                    if (objInstance != null)
                    {
                        tempPage = objInstance.Page.ToString();
                        tempBookmark = objInstance.Bookmark;
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(objInstance.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(objInstance.Location.End);
                    }
                    else
                    {
                        tempPage = String.Empty;
                        tempBookmark = String.Empty;
                    }

                    // The level is the leading-space count divided by 10 with integer division: a
                    // title indented by 20 spaces gets level 2, and one indented by 9 gets 0.
                    int tocLevel = GetTOCLevel(instrDocTitle2) / 10;

                    item itemNode = new item();
                    object itemObject = itemNode;

                    ElementProcessor(ref itemObject, tempBookmark, String.Empty, fileNodeEndOffset.ToString(), fileNodeStartOffset.ToString());

                    itemNode.level = tocLevel.ToString();
                    title title1 = new title();
                    title1.Text = new string[] { instrDocTitle2 };
                    itemNode.title = new title[1] { title1 };
                    itemNode.page = new string[] { tempPage };
                    if (objInstance != null)
                    {
                        AddLinkSubNode(ref itemNode, ref objInstance);
                    }
                    outlineColl.Add(itemNode);
                }
                documentObj.toc = outlineColl.ToArray();

            }
            return true;
        }

        private bool AddDocumentOutline(ref document documentObj)
        {
            // Uses the same query as the table of contents but nests the result. Level-0 items
            // become top-level entries, and AddOutlineItemToResults places each deeper item under
            // the latest item at the level above.
            string[] outlineStrings = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.SourceElement> outlineElements = new List<VALTEBEX.VELROVEX.Analyzer.Document.SourceElement>();
            List<item> tempOutlineColl1 = new List<item>();
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            outline newOutlineItem = new outline();            

            m_dataAccess.GetTOCDetailedNoPage(ref outlineStrings, ref outlineElements, false);
            
            int iCount = outlineElements.Count();

            Element outlineElement = null;           

            if (iCount > 0)
            {
                for (int index = 0; index < iCount; index++)
                {
                    outlineElement = outlineElements.ElementAt(index);
                    String outlineTitle = outlineStrings.ElementAt(index);

                    String tempPage;
                    String tempBookmark;

                    //page
                    if (outlineElement != null)
                    {
                        tempPage = outlineElement.Page.ToString();
                        tempBookmark = outlineElement.Bookmark;
                        fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(outlineElement.Location.Start);
                        fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(outlineElement.Location.End);
                    }
                    else
                    {
                        tempPage = String.Empty;
                        tempBookmark = String.Empty;
                    }

                    int tocLevel = GetTOCLevel(outlineTitle) / 10;

                    item outlineItemNode = new item();
                    object outlineItemObject = outlineItemNode;

                    ElementProcessor(ref outlineItemObject, tempBookmark, String.Empty, fileNodeEndOffset.ToString(), fileNodeStartOffset.ToString());

                    outlineItemNode.level = tocLevel.ToString();

                    page pageNode = new page();
                    pageNode.Text = new string[] { tempPage.Trim() };
                    outlineItemNode.page = new string[] { tempPage };

                    outlineItemNode.title = new title[1] { new title() };                    
                    title titleNode = outlineItemNode.title[0];
                    // The title is trimmed for output, while the level was computed from the
                    // untrimmed string's leading spaces.
                    titleNode.Text = new string[] { outlineTitle.Trim() };
                    
                    if (outlineElement != null)
                    {
                        AddLinkSubNode(ref outlineItemNode, ref outlineElement);
                    }

                    // Level-0 items are added here. AddOutlineItemToResults returns at once for
                    // level 0, so each top-level item lands in the list exactly once.
                    if (outlineItemNode.level == "0")
                    {
                        tempOutlineColl1.Add(outlineItemNode);
                    }
                    if (newOutlineItem.item != null)
                    {
                        List<item> newOutlineItem1 = newOutlineItem.item.ToList();
                        newOutlineItem1.Add(outlineItemNode);
                        newOutlineItem.item = newOutlineItem1.ToArray();
                    }
                    else
                    {
                        newOutlineItem.item = new item[1] { outlineItemNode };
                    }
                    AddOutlineItemToResults(ref tempOutlineColl1, outlineItemNode, tocLevel);
                }

                //overall outline, contains change marks..
                documentObj.outline = tempOutlineColl1.ToArray();
            }

            return true;
        }

        /// <summary>
        /// Places outlineItemNode in the nested outline by its level. While the list's first entry
        /// is not level 0 (items that arrived before any top-level entry), non-zero items are
        /// appended flat. Otherwise the walk starts at the last top-level entry and descends
        /// through the last item of each first itemList toward the level above the new item. If the
        /// path ends early, a new itemList is created where it stops.
        /// </summary>
        private void AddOutlineItemToResults(ref List<item> outline, item outlineItemNode, int outlineLevel)
        {
            item currentItemSet = new item();
            int currentOutlineItemLevel = -1;
            Boolean insertAtCurrentLevel = false;

            //insert into outline just based on level
            if (outline.Count > 0)
            {
                //can only switch back and forth if the incoming item is at the outer level(0).
                //this is because we're gathering indiscrimenate items until we see
                // 1st 0 item. then we put all items after the 1st 0.
                //so it ok to mix all processed items, *IF* there is no 0'ing out..
                //however, the issue is that we can't put items after a 0 has been encountered, ... i think.
                item firstItem = outline.ElementAt(0);
                if (firstItem.level != "0" && String.Compare(outlineItemNode.level, "0", true) != 0) //String.Compare returns 0 if true
                {
                    outline.Add(outlineItemNode);
                    return;
                }
            }

            //level is used to check for going down the outline, leaving the new item alone, or going switching back up. when outline[0].level != '0'
            
            if (outlineItemNode != null && outlineItemNode.level != null)
            {
                // A null level keeps -1, and an unparseable one becomes 0 because int.TryParse
                // writes 0 on failure; both return below without inserting.
                int.TryParse(outlineItemNode.level, out currentOutlineItemLevel);
            }

            if(currentOutlineItemLevel <= 0)
            {
                return;
            }

            //if collection is empty, just add
            if (outline.Count == 0)
            {
                // Reached only for a positive level with an empty list; the item becomes the first
                // top-level entry.
                outline.Add(outlineItemNode);
                return;
            }

            //get the last element in outline as whatever level it is at
            item thisLevelItem = outline.Last();
            //we are going to add this item as a subitem of the last element for the appropriate level..
            int thisLevelItemInt = 0;
            // For example, with top-level A (level 0) and a new level-1 item, the test 0 < 0 fails
            // at once; A has no itemList, so a list at level "1" holding the item is attached to
            // A. A later level-2 item runs the loop once (0 < 1), moves to the last item in A's
            // first itemList, and attaches itself there the same way.
            int.TryParse(thisLevelItem.level, out thisLevelItemInt);
            
            //we will end stop iterating with the current level iterating once. 
            //that way we will have the base for the new item to insert at the current level
            for (; thisLevelItemInt < outlineLevel - 1; thisLevelItemInt++)
            {
                if (thisLevelItem.itemList != null && thisLevelItem.itemList.Count() > 0)
                {
                    thisLevelItem = thisLevelItem.itemList.ElementAt(0).item.Last();
                }
                else
                {
                    itemList newList = new itemList();
                    newList.level = outlineLevel.ToString();

                    newList.item = new item[] { outlineItemNode };
                    thisLevelItem.itemList = new itemList[] { newList };
                    // When the path runs out above the target level, the item is attached here at
                    // that shallower depth. A level-3 item under a childless A ends up directly
                    // under A in a list marked "3". insertAtCurrentLevel keeps the code below from
                    // adding it a second time.
                    insertAtCurrentLevel = true;
                    break;
                }                
            }
            currentItemSet = thisLevelItem;
            // itemList can only still be null here when the loop did not create one.
            if(currentItemSet.itemList == null)
            {
                itemList newList = new itemList();                
                newList.level = outlineLevel.ToString();
                newList.item = new item[] { outlineItemNode };
                currentItemSet.itemList = new itemList[] { newList };
                return;
            }

            List<itemList> currentItemSetColl = currentItemSet.itemList.ToList();
            // A null first list gets a new list appended after it; a first list without an item
            // array receives the new item as its only entry; otherwise the item is appended after
            // the existing ones.
            if(currentItemSetColl.ElementAt(0) == null)
            {
                itemList tempItemList1 = new itemList();
                tempItemList1.level = outlineLevel.ToString();
                tempItemList1.item = new item[] { outlineItemNode };
                currentItemSetColl.Add(tempItemList1);
            }
            else if (currentItemSetColl.ElementAt(0).item == null)
            {
                itemList tempItemList2 = currentItemSetColl.ElementAt(0);
                tempItemList2.item = new item[] { outlineItemNode };
            }
            else
            {
                List<item> currentItemsSetItems = currentItemSetColl.ElementAt(0).item.ToList();
                if (!insertAtCurrentLevel)
                {                
                    currentItemsSetItems.Add(outlineItemNode);
                }
                currentItemSetColl.ElementAt(0).item = currentItemsSetItems.ToArray();
            }
            currentItemSet.itemList = currentItemSetColl.ToArray();
        }

        /// <summary>
        /// Writes one link per element GetLinks returns for the outline element. doc holds the
        /// linked element's text, page its page and section its own section text, and
        /// ElementProcessor sets the bookmark fields. The loop runs over strResult1, so objResult1
        /// must be at least as long.
        /// </summary>
        private void AddLinkSubNode(ref item itemNode, ref VALTEBEX.VELROVEX.Analyzer.Document.Element outlineItem)
        {
            string[] strResult1 = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Document.Element> objResult1 = new List<VALTEBEX.VELROVEX.Analyzer.Document.Element>();

            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;

            List<link> links = new List<link>();

            m_dataAccess.GetLinks(outlineItem, ref strResult1, ref objResult1, DataAccess.IndexType.Undefined, false);
           
            String instrDocTitle;
            String page;
            String sectionText = String.Empty;
            String bookmark;

            for (int index = 0; index < strResult1.Count(); index++)
            {
                Element element = objResult1.ElementAt(index);

                if (element != null)
                {
                    element.GetElementText(out instrDocTitle);
                    page = element.Page.ToString();
                    sectionText = element.GetSectionText();
                    bookmark = element.Bookmark;
                    fileNodeStartOffset = GetAbsoluteCharOffsetToPoint(element.Location.Start);
                    fileNodeEndOffset = GetAbsoluteCharOffsetToPoint(element.Location.End);
                }
                else
                {
                    instrDocTitle = String.Empty;
                    page = String.Empty;
                    sectionText = String.Empty;
                    bookmark = String.Empty;
                }

                link linkNode = new link();
                object linkObject = linkNode;
                ElementProcessor(ref linkObject, bookmark, String.Empty, fileNodeEndOffset.ToString(), fileNodeStartOffset.ToString());

                linkNode.page = new string[] { page };
                linkNode.section = new string[] { sectionText };
                linkNode.doc = new string[] { instrDocTitle };
                links.Add(linkNode);
            }
            itemNode.link = links.ToArray();
        }

        /// <summary>
        /// Counts leading space characters only, so a tab stops the count. An empty string gives 0,
        /// and an all-space string gives its length. Callers divide the result by 10.
        /// </summary>
        private int GetTOCLevel(string tocItem)
        {
            int i = 0;
            for (; i < tocItem.Length; i++)
            {
                char c = tocItem.ElementAt(i);
                if (' ' != c)
                {
                    break;
                }
            }
            return i;
        }

        /// <summary>
        /// For every instrument that is not a cover-page remnant, copies its dates into docDateList
        /// and collects its InstrumentAttribute elements. Each attribute is routed by Type into the
        /// governing-law, party, lawyer or law-firm list, and attributes of any other type are not
        /// kept. The lists come in by reference from AddDocumentLevelInformation, which passes them
        /// to the profile steps afterwards.
        /// </summary>
        private void ProcessDocumentAttributes(ref VALTEBEX.VELROVEX.Analyzer.Document.DateList docDateList, ref VALTEBEX.VELROVEX.Analyzer.Document.MainElementList governingLawList, ref VALTEBEX.VELROVEX.Analyzer.Document.MainElementList partyList, ref VALTEBEX.VELROVEX.Analyzer.Document.MainElementList lawFirmList, ref VALTEBEX.VELROVEX.Analyzer.Document.MainElementList lawyerList)
        {
            for (VALTEBEX.VELROVEX.Analyzer.Document.Instrument instrument = (VALTEBEX.VELROVEX.Analyzer.Document.Instrument)m_workingDocument.GetChild(0); instrument != null; instrument = (VALTEBEX.VELROVEX.Analyzer.Document.Instrument)instrument.Next)
            {
                if ((instrument != null) && !instrument.IsCoverPageRemnant())
                {
                    docDateList.CopyFrom(instrument.InstrumentDates);
                    docDateList.SortByLocation();
                    VALTEBEX.VELROVEX.Analyzer.Document.MainElementList elementList = new VALTEBEX.VELROVEX.Analyzer.Document.MainElementList();
                    // Entries of elementList are enumerated as InstrumentAttribute, so any other
                    // type here throws InvalidCastException.
                    instrument.AddToList(elementList, SourceElementType.InstrumentAttribute, LocationType.MasterPhraseDefinitionUsage, true);
                    elementList.SortByLocation();
                    foreach (InstrumentAttribute item in elementList)
                    {
                        if (item != null)
                        {
                            if (item.Type == AttributeType.GoverningLaw)
                            {
                                governingLawList.Add(item);
                            }
                            else if (item.Type == AttributeType.Party)
                            {
                                partyList.Add(item);
                            }
                            else if (item.Type == AttributeType.Lawyer)
                            {
                                lawyerList.Add(item);
                            }
                            else if (item.Type == AttributeType.LawFirm)
                            {
                                lawFirmList.Add(item);
                            }
                        }
                    }
                }
            }
        }

        //title
        private bool AddDocumentTitle(ref document documentObj)
        {
            // Uses the first instrument that is not a cover-page remnant. Because mainInstrument
            // is assigned before the test, the last instrument is used when every instrument is a
            // remnant. No instruments, or an instrument without a Title element, gives an empty
            // title.
            String tempTitle;

            VALTEBEX.VELROVEX.Analyzer.Document.Instrument mainInstrument = null;
            for (VALTEBEX.VELROVEX.Analyzer.Document.Instrument instrument = (VALTEBEX.VELROVEX.Analyzer.Document.Instrument)m_workingDocument.GetChild(0); instrument != null; instrument = (VALTEBEX.VELROVEX.Analyzer.Document.Instrument)instrument.Next)
            {
                mainInstrument = instrument;
                if ((instrument != null) && !instrument.IsCoverPageRemnant())
                {
                    break;
                }
            }

            if (mainInstrument != null)
            {
                VALTEBEX.VELROVEX.Analyzer.Document.MainElement mainInstrumTitle = mainInstrument.Title;
                if (mainInstrumTitle != null)
                {
                    // Title precedence: Format for regular-report instruments, then a non-empty
                    // cover-page title, then the title element's own text.
                    if (mainInstrument.IsRegularReportInstrument)
                    {
                        mainInstrument.Format(out tempTitle);
                    }
                    else if (!string.IsNullOrEmpty(mainInstrument.CoverPageTitleText))
                    {
                        tempTitle = mainInstrument.CoverPageTitleText;
                    }
                    else
                    {
                        mainInstrumTitle.GetElementText(out tempTitle);
                    }
                }
                else
                {
                    tempTitle = String.Empty;
                }
            }
            else
            {
                tempTitle = String.Empty;
            }
            
            title newTitle = new title();
            title tempTitle1 = newTitle;
            tempTitle1.Text = new string[] { tempTitle };
            documentObj.title = newTitle;

            return true;
        }


        private void ElementProcessor(ref object objToFill, String bm1, String bm2, string bm1OffsetEnd, string bm1OffsetStart)
        {
            // Sets the properties named exactly bm1, bm2, bm1OffsetEnd and bm1OffsetStart on any
            // object through reflection and ignores all others, so an object without them is left
            // as is. A property with one of these names that is read-only or not a string makes
            // SetValue throw. objToFill refers to the caller's node, so the caller's typed
            // variable sees the values.
            PropertyInfo[] properties = objToFill.GetType().GetProperties();

            foreach(PropertyInfo info in properties)
            {
                if (info.Name.Equals("bm1"))
                {
                    info.SetValue(objToFill, bm1, null);
                }
                else if (info.Name.Equals("bm2"))
                {
                    info.SetValue(objToFill, bm2, null);
                }
                else if (info.Name.Equals("bm1OffsetEnd"))
                {
                    info.SetValue(objToFill, bm1OffsetEnd, null);
                }
                else if (info.Name.Equals("bm1OffsetStart"))
                {
                    info.SetValue(objToFill, bm1OffsetStart, null);
                }
            }
        }

        private Boolean AddFlagItem(Flag flagItem, ref List<item> currentItemsList, string text, string nodeType, int iNodeId, ErrorCategory errorCategory)
        {
            // Builds one item node for a flag. type and id come from the caller, flagType from
            // GetErrorAttribute on the description text, then the instance count and description
            // are added, plus one flagInstance per instance from GetFlagInstances.
            long fileNodeStartOffset = 0;
            long fileNodeEndOffset = 0;
            int instanceCount = 0;
            string errorAttribute = flagItem.GetErrorAttribute(text);

            StringList de = new StringList();
            ElementList instanceList = new ElementList();

            // instanceCount is written as GetFlagInstances reports it and is not recomputed from
            // instanceList.
            m_dataAccess.GetFlagInstances(flagItem, ref de, ref instanceList, ref instanceCount);

            // An empty list or a null head both mean no instances: the method returns false and
            // the caller's list is unchanged.
            if (instanceList.IsEmpty || instanceList.Head == null)
            {
                return false;
            }



            Element ele = (Element)instanceList.Head;
            String tempTitle = de.Head; //doesn't matter, because it doesn't write the def title when writing multiple instance

            
            item flagNode = new item();

            flagNode.type = nodeType;
            flagNode.id = iNodeId.ToString();
            flagNode.flagType = errorAttribute;
            flagNode.instanceCount = new string[] { instanceCount.ToString() };
            flagNode.description = new string[] { text };



            List<flagInstance> nodeColl = new List<flagInstance>();
            flagInstanceList flagInstList = new flagInstanceList();
            

            foreach (Element element in instanceList)
            {
                flagInstance flagInstanceNode = new flagInstance();                
                title title1 = new title();

                String elementText;
                String bookmark;
                String page;
                String sectionText;

                element.GetElementText(out elementText);
                
                // For a defined-term error on an embedded provision in a definition section that
                // has no text of its own, the provision's label text becomes the instance title.
                if (string.IsNullOrEmpty(elementText))
                {
                    if (flagItem.ErrorType == VALTEBEX.VELROVEX.Analyzer.Document.ErrorType.DefinedTerm && element is Provision)
                    {
                        Provision p = (Provision)element;
                        if (p.IsEmbedded && p.IsInDefinitionSection && p.Label != null)
                        { 
                            p.Label.GetElementText(out elementText);
                        }
                    }
                }
                

                sectionText = element.GetSectionText();
                page = element.Page.ToString();

                // Bookmarks are blanked for defined-term-usage and numeration instances when the
                // matching setting is off; other categories always keep theirs.
                if ((errorCategory == ErrorCategory.DefinedTermUsage && !m_hyperlinkFlagDefinedTerm)
                    || (errorCategory == ErrorCategory.Numeration && !m_hyperlinkFlagNumeration))
                {
                    bookmark = String.Empty;
                }
                else
                {
                    bookmark = element.Bookmark;
                }

                title1.Text = new string[] { elementText };

                title1.bm1 = bookmark;
                title1.bm2 = String.Empty;
                title1.bm1OffsetEnd = fileNodeEndOffset.ToString();
                title1.bm1OffsetStart = fileNodeStartOffset.ToString();

                flagInstanceNode.title = title1;
                flagInstanceNode.page = page;
                flagInstanceNode.section = sectionText;
                nodeColl.Add(flagInstanceNode);
            }

            flagInstList.Items = nodeColl.ToArray();
            flagNode.flagInstanceList = new flagInstanceList[] { flagInstList };

            // The node goes into the list the caller picked for this flag's category.
            currentItemsList.Add(flagNode);
            return true;
        }

                        

        /// <summary>
        /// Both settings default to true when their configuration keys are missing.
        /// </summary>
        private void InitConfigurableVars()
        {
            m_hyperlinkFlagDefinedTerm = AnalyzerParameter.GetValue("Insert Flags:1", (bool)true);
            m_hyperlinkFlagNumeration = AnalyzerParameter.GetValue("Insert Flags:2", (bool)true);
        }
    }
}
