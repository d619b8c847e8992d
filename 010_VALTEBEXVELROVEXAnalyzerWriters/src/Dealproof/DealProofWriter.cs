/*
 * Turns an analyzed document into the deal-proof results file. WriteResults either hands the work
 * to EnhancedOutlineWriter or runs WriteDealProofResults, which fills a serializable file object
 * and writes it as XML, plus camel-cased JSON when the workflow asks for it. WriteDealProofResults
 * first sets the shared state that AddDocumentLevelInformation and its helpers read: the working
 * document, data access, cross-reference list and outline tree. AddDocumentLevelInformation then
 * calls the section builders in a fixed order and stops at the first one that returns false. The
 * date builder collects every date reference, marks superscript text, links repeated date texts to
 * a unique list, and fills the key dates report, which the governing law step then extends.
 */
#define FULL_FEATURE_GAMUT

using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Xml;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using System.Collections.Generic;
using System.Linq;
using Date = VALTEBEX.VELROVEX.Analyzer.Document.Date;
using VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof;
using VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof.Domain;

using instrumentId = System.String;
using sectionId = System.String;
using bookmarkName = System.String;
using elementLocation = System.String;
using documentOffset = System.String;
using charOffset = System.String;
using jargonTypeIndex = System.String;

using elementPath = System.String;
using sectionTitle = System.String;

using propertyName = System.String;
using elementID = System.String;
using elementType = System.String;
using elementName = System.String;
using elementText = System.String;

using docFormat = System.String;
using docType = System.String;
using docId = System.String;
using docTitle = System.String;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public partial class DealProofWriter : IAnalysisFileWriter
    {
        #region Private Members

        /// <summary>
        /// Source of the original file name, the output data format and the stage event sent by
        /// WriteResults.
        /// </summary>
        private IDocumentWorkflow m_workflow;
        private Document.Document m_workingDocument = null;
        private DataAccess m_dataAccess;
        private OutlineNode m_outlineTree = null;
        /// <summary>
        /// Set to true by AddDocumentLevelInformation when the configured mode is XReference. While
        /// it is true, the profile, reference, issue, phrase, flag and instrument sections are
        /// skipped.
        /// </summary>
        private bool m_crossReferenceMode = false;
        /// <summary>
        /// Replaced by a new empty list on each WriteDealProofResults call.
        /// </summary>
        List<Element> plainTextCrossRefList;
        /// <summary>
        /// Taken from the workflow at construction. Every date reference uses it as refDocName
        /// unless the date sits in an included template provision.
        /// </summary>
        private string m_originalDocName = string.Empty;
        private bool m_bWriteBody = true;
        private bool m_hyperlinkFlagNumeration = true;
        private bool m_hyperlinkFlagDefinedTerm = true;
        private string secRefPrecedingText = "";
        #endregion

        #region Public IncludedTemplateDetailList
        /// <summary>
        /// Read from the Configuration singleton on every access and not cached here.
        /// AddDocumentDateReferencesList looks up an IncludedTemplateId in it to name the template
        /// a date came from.
        /// </summary>
        public List<IncludedTemplateDetails> IncludedTemplateDetailList
        {
            get { return Configuration.Configuration.Instance.IncludedTemplateDetailsList; }
        }
        #endregion

        #region Public Constructor
        /// <summary>
        /// The workflow must not be null: its OriginalDocumentFile is read at once, so a null
        /// argument throws NullReferenceException. InitConfigurableVars runs last, after both
        /// fields are set.
        /// </summary>
        public DealProofWriter(IDocumentWorkflow workFlow)
        {
            m_workflow = workFlow;
            m_originalDocName = workFlow.OriginalDocumentFile;
            this.InitConfigurableVars();
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// A null document writes nothing and sends no event. Otherwise the Finishing stage event,
        /// with progress 0, goes out before any file is written.
        /// </summary>
        public void WriteResults(IDocument document, elementPath resultsFile)
        {
            if (document == null)
            {
                return;
            }

            // Declare an analysis complete event.
            m_workflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.Finishing, 0));

            IAnalysisFileWriter writer;
            if (Configuration.Configuration.Instance.EnhancedOutline)
            {
                writer = new EnhancedOutlineWriter();
                writer.WriteResults(document, resultsFile);
            }
            else
            {
                WriteDealProofResults(document, resultsFile);
            }
            // The address file is written after either branch when the "Find Addresses" parameter
            // is on; false is passed as its fallback. For resultsFile "results\deal.xml" the
            // address file is "results\deal_addr.xml", in the same folder.
            if (AnalyzerParameter.GetValue("Document Analysis:Find Addresses", false))
            {
                const string XML_POST_FIX = "_addr.xml";
                string xmlFile = Path.Combine(Path.GetDirectoryName(resultsFile), Path.GetFileNameWithoutExtension(resultsFile)) + XML_POST_FIX;
                GenerateAddressXml(xmlFile);
            }
        }

        /// <summary>
        /// Builds a heading label. When the element's provision is numbered and has no subtitle,
        /// the label is the section text, a space, a snippet of the provision body and "...".
        /// Otherwise it is the section text alone. The snippet length comes from the "Heading
        /// Snippet Length" parameter, with 25 passed as its fallback.
        /// </summary>
        public string GetSectionText(Element element)
        {
            string numberText;
            StringBuilder sectionText = new StringBuilder();
            string provisionText;
            int snippetLength = AnalyzerParameter.GetValue("Document Analysis:Heading Snippet Length", 25);

            if (element.Provision.SubTitle == null && element.Provision.IsNumbered)
            {
                ((Element)element.Provision).GetElementText(out numberText);
                element.Provision.GetEntireProvisionText(out provisionText);
                // The provision's own number text is cut from the front of its entire text only
                // when the entire text is at least that long, so Substring cannot throw on a short
                // text. Example: with number "4.1" (3 characters), "4.1  Payment of fees by the
                // Buyer" becomes "Payment of fees by the Buyer" after TrimStart.
                int numberLength = numberText.Length;
                if (provisionText.Length >= numberLength)
                {
                    provisionText = provisionText.Substring(numberLength);
                }
                provisionText = provisionText.TrimStart();
                sectionText.Append(element.GetSectionText()).Append(" ");
                // The snippet is added only when the remaining text is longer than snippetLength.
                // With 25, "Payment of fees by the Buyer" (28 characters) goes to StringUtil.Left
                // with 25. The "..." is appended either way.
                if (snippetLength < provisionText.Length)
                {
                    sectionText.Append(StringUtil.Left(provisionText, snippetLength));
                }
                sectionText.Append("...");
            }
            else
            {
                sectionText.Append(element.GetSectionText());
            }
            return sectionText.ToString();
        }

        /// <summary>
        /// The cast to Document.Document throws InvalidCastException for any other IDocument. The
        /// four fields set next are read by the section builders, so they must be assigned before
        /// AddDocumentLevelInformation. Each call replaces them, so state from an earlier document
        /// is not carried over.
        /// </summary>
        private void WriteDealProofResults(IDocument document, elementPath resultsFile)
        {
            Document.Document doc = (Document.Document)document;

            m_workingDocument = doc;
            m_dataAccess = new DataAccess();
            plainTextCrossRefList = new List<Element>();
            m_outlineTree = BuildOutlineTree();

            file fileObj = new file();

            // Output is written whatever this returns; when a builder stops early,
            // fileObj.document stays unassigned.
            AddDocumentLevelInformation(ref fileObj);

            #region StreamResults
            // In JSON mode, AnalysisResultsBuilder builds results from the same file object and
            // writes them as unindented camel-case JSON next to the results file, with the same
            // base name and ".json". For example, "deal.xml" gives "deal.json". The XML below is
            // still written.
            if (m_workflow.DataFormat == AnalysisDataFormat.Json)
            {
                var serializeJson = new JsonSerializer()
                {
                    ContractResolver = new CamelCasePropertyNamesContractResolver(),
                    Formatting = Newtonsoft.Json.Formatting.None
                };

                AnalysisResultsBuilder builder = new AnalysisResultsBuilder(fileObj);
                AnalysisResponseContainer results = builder.BuildAnalysisResults();
                using (StreamWriter file = new StreamWriter(Path.Combine(Path.GetDirectoryName(resultsFile), Path.GetFileNameWithoutExtension(resultsFile) + ".json")))
                using (JsonWriter writer = new JsonTextWriter(file))
                {
                    serializeJson.Serialize(writer, results);
                }
            }

            // The XML always goes to resultsFile itself, and FileMode.Create overwrites any
            // existing file.
            XmlSerializer serializer = new XmlSerializer(fileObj.GetType());

            using (FileStream fs = new FileStream(resultsFile, FileMode.Create))
            {
                serializer.Serialize(fs, fileObj);
            }
            #endregion
        }

        #region Section Analysis
        /// <summary>
        /// fileObject.document is assigned only at the end, so any step returning false leaves the
        /// caller's file object without a document. The document type is "ref" in XReference mode
        /// and "main" otherwise.
        /// </summary>
        private bool AddDocumentLevelInformation(ref file fileObject)
        {
            bool retVal = true;
            string stringValueForType = "main";

            document documentObj = new document();

            #region Document Type & Document Title
            if (Configuration.Configuration.Instance.Mode == AnalyzerMode.XReference)
            {
                m_crossReferenceMode = true;
                stringValueForType = "ref";


            }
            else
            {
                stringValueForType = "main";
            }

            documentObj.type = stringValueForType;

            retVal = AddDocumentTitle(ref documentObj);
            if (retVal == false)
            {
                return retVal;
            }
            #endregion

            #region Construction of required lists
            // ProcessDocumentAttributes fills these seven lists only outside cross-reference mode.
            // In that mode they stay empty and are never used, because every consumer below sits
            // inside the same mode check.
            DateList uniqueDatesList = new DateList();
            MainElementList governingLawList = new MainElementList();
            MainElementList documentPartyNameList = new MainElementList();
            MainElementList lawyerPartyNameList = new MainElementList();
            MainElementList lawFirmPartyNameList = new MainElementList();
            MainElementList documentAddressList = new MainElementList();
            MainElementList documentMonetaryValueList = new MainElementList();

            if (!m_crossReferenceMode)
            {
                ProcessDocumentAttributes(ref uniqueDatesList, ref governingLawList, ref documentPartyNameList, ref lawyerPartyNameList, ref lawFirmPartyNameList, ref documentAddressList, ref documentMonetaryValueList);
            }

            #endregion

            #region Analysis Outline

            // The outline and table of contents are added in both modes, before the profile.
            retVal = AddDocumentOutline(ref documentObj);

            if (retVal == false)
            {
                return retVal;
            }
            #endregion

            retVal = AddDocumentTOC(ref documentObj);
            if (retVal == false)
            {
                return retVal;
            }
            // docProfile is attached to documentObj only after the date, parties, governing law,
            // law firm and lawyer steps all succeed.
            if (!m_crossReferenceMode)
            {       documentProfile docProfile   = new documentProfile();

                #region Document Date & Document party Name, GoverningLaw & Address

                retVal = AddDocumentDate(ref docProfile, uniqueDatesList);
                if (retVal == false)
                {
                    return retVal;
                }
                retVal = AddDocumentPartyList(ref docProfile, documentPartyNameList);
                if (retVal == false)
                {
                    return retVal;
                }
                retVal = AddGoverningLawList(docProfile, governingLawList);
                if (retVal == false)
                {
                    return retVal;
                }
                retVal = AddLawFirmList(docProfile, lawFirmPartyNameList);
                if (retVal == false)
                {
                    return retVal;
                }
                retVal = AddLawyerList(docProfile, lawyerPartyNameList);
                if (retVal == false)
                {
                    return retVal;
                }
                documentObj.documentProfile = docProfile;
                #endregion

                #region Document Address...
                retVal = AddAddressList(ref documentObj, documentAddressList);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Document Referenced Documents...
                retVal = AddDocumentReferenceList(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Document Referenced Sections...
                retVal = AddDocumentSectionReferenceList(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Document Referenced Law Documents...
                retVal = AddDocumentReferencedLawList(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Document Referenced Case Documents...
                retVal = AddDocumentReferencedCaseList(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Document Monetary Values...
                retVal = AddDocumentMonetaryValuesList(ref documentObj, documentMonetaryValueList);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Open Issues...
                // Open issues are added only when the working document's m_flagIncompletionsCopy
                // flag is set.
                if (m_workingDocument.m_flagIncompletionsCopy)
                {
                    retVal = AddDocumentOpenIssuesList(ref documentObj);
                    if (retVal == false)
                    {
                        return retVal;
                    }
                }
                #endregion

                #region Document Built Terms...
                retVal = AddDocumentBuiltTermsList(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Document Secondary Sources...
                retVal = AddDocumentSecondarySourcesList(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Document Phrases...
                retVal = AddDocumentPhrasesInformation(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Document Flags...
                retVal = AddDocumentFlagsInformation(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Document Instrument Information
                retVal = AddDocumentInstrumentInformation(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion
            }
            // The template lists depend on IsAEContractExpressDocument alone, so they are added in
            // cross-reference mode too.
            if (Configuration.Configuration.Instance.IsAEContractExpressDocument)
            {
                #region IncludedTemplate...
                retVal = AddDocumentIncludeTemplateList(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion

                #region Add AttachTemplate Reference...
                retVal = AddAttachTemplateReferenceList(ref documentObj);
                if (retVal == false)
                {
                    return retVal;
                }
                #endregion
            }


            #region Document Defined Terms...
            // The remaining sections run in both modes. Dates come before the key terms step:
            // AddDocumentDateReferencesList fills contractKeyTerms.contractKeyDates, and
            // AddRemainingDocumentKeyTermsForReport adds contractGoverningLaw to the same object.
            // Each creates contractKeyTerms only if it is still null.
            retVal = AddDocumentDefinedTermList(ref documentObj);
            if (retVal == false)
            {
                return retVal;
            }
            #endregion

            #region Document Local Phrase...
            retVal = AddDocumentLocalPhraseList(ref documentObj);
            if (retVal == false)
            {
                return retVal;
            }
            #endregion

            #region Document Local Dont Catch...
            retVal = AddDocumentLocalDontCatchList(ref documentObj);
            if (retVal == false)
            {
                return retVal;
            }
            #endregion

            #region Document All Dates...
            retVal = AddDocumentDateReferencesList(ref documentObj);
            if (retVal == false)
            {
                return retVal;
            }
            #endregion

            #region Add Key Terms to a List for ESquare....
            retVal = AddRemainingDocumentKeyTermsForReport(ref documentObj);
            if (retVal == false)
            {
                return retVal;
            }
            #endregion

            fileObject.document = documentObj;
            return retVal;
        }

        /// <summary>
        /// Uses the static GoverningLawProvision and falls back to AncillaryGoverningLawProvision.
        /// With neither, no governing law entry is made. Always returns true.
        /// </summary>
        bool AddRemainingDocumentKeyTermsForReport(ref document documentObj)
        {
            Provision provision = Document.Document.GoverningLawProvision;

            if (provision == null)
            {
                provision = Document.Document.AncillaryGoverningLawProvision;
            }
            contractGoverningLaw governingLaw = new contractGoverningLaw();
            if (provision != null)
            {
                string elementText = ((SourceElement)provision).GetElementText().Trim();

                // For numbered provisions, the text up to the first space is dropped as the
                // number. If the text has no space, it is kept whole.
                if (provision.IsNumbered && !string.IsNullOrEmpty(elementText) && elementText.IndexOf(' ') > -1)
                    elementText = elementText.Substring(elementText.IndexOf(' ')).Trim();
                // "Governing Law." is 14 characters, so Substring(14) removes exactly that
                // heading. Example: "12.3 Governing Law. This Agreement is governed by the laws of
                // the State." becomes "Governing Law. This Agreement..." and then "This Agreement
                // is governed by the laws of the State."
                if (!string.IsNullOrEmpty(elementText) && elementText.StartsWith("Governing Law."))
                    elementText = elementText.Substring(14).Trim();

                governingLaw.Governinglaw = elementText;
                governingLaw.page = provision.Page.ToString();
                governingLaw.section = provision.GetSectionText();
                if (documentObj.contractKeyTerms == null)
                    documentObj.contractKeyTerms = new contractKeyTerms();
                documentObj.contractKeyTerms.contractGoverningLaw = governingLaw;
            }
            // Both provisions are static and would otherwise keep this document's clause for the
            // next call, so they are cleared even when no entry was made.
            Document.Document.GoverningLawProvision = null;
            Document.Document.AncillaryGoverningLawProvision = null;

            return true;
        }
        /// <summary>
        /// Fetches dates from m_dataAccess, sorts them with SortChronologicaly and builds two
        /// lists: every reference, and the first reference of each distinct date text. Always
        /// returns true. With no dates, DatesList and the key dates report are left untouched.
        /// </summary>
        bool AddDocumentDateReferencesList(ref document documentObj)
        {
            bool retVal = true;
            string[] inputForAddDate = new string[] { };
            List<Date> dateCollection = new List<Date>();
            Xsd.DealProof.DateReferencesList allDatesList = new Xsd.DealProof.DateReferencesList();
            Xsd.DealProof.uniqueDates uniqueDatesList = new Xsd.DealProof.uniqueDates();
            long absOffsetStart = 0;
            long absOffsetEnd = 0;
            bool addToUnique = false;
            List<Xsd.DealProof.DateReference> dateReferencesList = new List<Xsd.DealProof.DateReference>();
            List<Xsd.DealProof.DateReference> uniqueDates = new List<Xsd.DealProof.DateReference>();
            List<string> dateList = new List<string>();
            m_dataAccess.GetDateReferences(ref inputForAddDate, ref dateCollection);
            int elCountInDates = dateCollection.Count();
            int dateUniqueId = -1;
            string docPage;
            string docBookMark = string.Empty;

            #region GetVariableDate
            string docSecText = string.Empty;
            string docPath = string.Empty;
            string dateType = string.Empty;


            SortChronologicaly(ref dateCollection);
            #endregion
            if (elCountInDates > 0)
            {

                for (int i = 0; i < elCountInDates; i++)
                {
                    addToUnique = false;
                    Element element = dateCollection.ElementAt(i);

                    string date1 = dateCollection.ElementAt(i).GetElementText().ToString();

                    #region Added Super Script Text to Element
                    // The date's SuperScriptText is located through JargonForAllDates jargon,
                    // searching from the date's start. If the first hit is a numbered list
                    // sequence whose text differs from the superscript, the search resumes from
                    // that jargon's end. Tags are inserted only when the jargon lies within the
                    // date.
                    if (!String.IsNullOrEmpty((element as Date).SuperScriptText))
                    {
                        string superscriptText = (element as Date).SuperScriptText;
                        Date refDate = element as Date;
                        Document.Jargon currentJargon = refDate.Provision.JargonList.FindJargonTypeFrom(JargonTypes.JargonForAllDates, refDate.Location.Start);
                        if (currentJargon != null && currentJargon.HasType(JargonTypes.NumberedListSequence) && ((Element)currentJargon).GetElementText() != superscriptText)
                            currentJargon = refDate.Provision.JargonList.FindJargonTypeFrom(JargonTypes.JargonForAllDates, ((Element)currentJargon).Location.End);
                        if (currentJargon != null && ((Element)currentJargon).Location.ContainedIn(refDate.Location))
                        {
                            int offset = refDate.Location.Start.OffsetCharacter;
                            // The index is relative to the date's start. "<sup>" is 5 characters,
                            // so inserting "</sup>" at index + 7 closes the tag after two
                            // characters of text. Example: "1st May" with the jargon at offset 1
                            // gives "1<sup>st May" and then "1<sup>st</sup> May".
                            int index = ((Element)currentJargon).Location.Start.OffsetCharacter - offset;
                            date1 = date1.Insert(index, "<sup>");
                            date1 = date1.Insert(index + 7, "</sup>");
                        }
                    }
                    #endregion

                    #region Checkif Date is already considered
                    // Uniqueness is judged on date1, including any sup tags. A new text is
                    // appended and its id is its position in dateList, so the first distinct texts
                    // get 0, 1, 2 and so on. A repeated text takes the id from
                    // CheckIfDateIsAlreadyPresent and is not added to uniqueDates.
                    if (dateList.Count > 0)
                    {
                        if (!CheckIfDateIsAlreadyPresent(dateList, date1, out dateUniqueId))
                        {
                            dateList.Add(date1);
                            addToUnique = true;
                            dateUniqueId = dateList.IndexOf(date1);
                        }
                    }
                    else
                    {
                        dateList.Add(date1);
                        addToUnique = true;
                        dateUniqueId = dateList.IndexOf(date1);
                    }
                    #endregion
                    docPage = string.Empty;
                    docSecText = string.Empty;
                    docBookMark = string.Empty;

                    if (element != null)
                    {
                        docPage = element.Page.ToString();
                        docBookMark = element.Bookmark;
                        // These absolute character offsets feed both ElementProcessor and the
                        // title's bm1 offsets.
                        absOffsetStart = GetAbsoluteCharOffsetToPoint(element.Location.Start);
                        absOffsetEnd = GetAbsoluteCharOffsetToPoint(element.Location.End);
                        docSecText = element.GetSectionText();
                        docPath = GetElementOutlinePath(element);
                        if ((element as Date) != null)
                        {
                            dateType = (element as Date).DatesType.ToString();
                        }
                    }

                    else
                    {
                        docPage = string.Empty;
                        docBookMark = string.Empty;
                        docSecText = string.Empty;
                    }

                    // refId is the 1-based position in the sorted collection, so the third date
                    // gets "3".
                    Xsd.DealProof.DateReference curDate = new Xsd.DealProof.DateReference()
                    {
                        instrumentTitle = element.ContainingInstrumentTitle,
                        analyzed = "n",
                        instrumentId = element.ContainingInstrumBookmark,
                        refDocName = m_originalDocName,
                        refId = (i + 1).ToString(),
                        location = string.Empty,
                    };
                    // curDate goes to ElementProcessor by ref as an object, together with its
                    // bookmark and offsets, before its title, page, section and path are set.
                    object inputForElementProcessorForDates = curDate;
                    ElementProcessor(ref inputForElementProcessorForDates, docBookMark, string.Empty, absOffsetEnd.ToString(), absOffsetStart.ToString());

                    Xsd.DealProof.title title = new Xsd.DealProof.title()
                    {
                        Text = new string[] { date1 },
                        bm1 = docBookMark,
                        bm2 = string.Empty,
                        bm1OffsetEnd = absOffsetEnd.ToString(),
                        bm1OffsetStart = absOffsetStart.ToString(),
                        Type = dateType,
                        ParaNum = element.Location.Start.OffsetParagraph.ToString(),
                    };
                    // A -1 from FindHighlightingTextInstanceIndex is written as "0".
                    int instanceIndex = FindHighlightingTextInstanceIndex(element, false);
                    title.TextInstanceCount = (instanceIndex > -1) ? instanceIndex.ToString() : "0";
                    curDate.title = title;
                    curDate.page = docPage;
                    curDate.section = docSecText;
                    curDate.path = docPath;
                    curDate.dateUniqueId = dateUniqueId.ToString();


                    // A date in a provision from an included template reports that template's name
                    // as refDocName. If the id is not in IncludedTemplateDetailList, refDocName is
                    // an empty string.
                    if (element != null && element.Provision != null && element.Provision.isIncludeTemplateProvision)
                    {
                        IncludedTemplateDetails includeTemplateDetails = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == element.Provision.IncludedTemplateId).FirstOrDefault();
                        curDate.refDocName = includeTemplateDetails != null ? includeTemplateDetails.IncludedTemplateName : string.Empty;
                    }

                    dateReferencesList.Add(curDate);
                    if (addToUnique)
                    {

                        uniqueDates.Add(curDate);
                        addToUnique = false;
                    }

                }
                // The same dateCollection is passed on after the loop, so any reordering done
                // there happens after every refId has been assigned.
                ProcessDatesListForReport(dateCollection, ref documentObj);


                allDatesList.DateReference = dateReferencesList.ToArray();
                uniqueDatesList.dates = uniqueDates.ToArray();
                if (documentObj.DatesList == null)
                {
                    documentObj.DatesList = new Xsd.DealProof.DatesList();
                }
                documentObj.DatesList.dateReferencesList = allDatesList;
                documentObj.DatesList.uniqueDatesList = uniqueDatesList;
            }
            return retVal;
        }

        /// <summary>
        /// Builds the key dates report: first one entry per DateLabel, then entries from the
        /// signature blocks of the first instrument. The whole body is inside a catch-all, so any
        /// exception leaves contractKeyDates unassigned and raises no error.
        /// </summary>
        private void ProcessDatesListForReport(List<Date> DateReferencesList, ref document documentObj)
        {
            int wordIndex = 0;
            try
            {
                SortByLocation(ref DateReferencesList);
                // Dates are grouped by label after SortByLocation. Each group yields one
                // KeyDatesList whose reportDate holds every date with that label, each as text,
                // section and page.
                var dateListWithLabel = DateReferencesList.Where(d => d.DateLabel != null)
                          .GroupBy(d => d.DateLabel);
                ContractKeyDates keyDatesList = new ContractKeyDates();
                List<KeyDatesList> list = new List<KeyDatesList>();
                foreach (var data in dateListWithLabel)
                {
                    var realDate = data.ToList().First().RealDate;
                    var Label = data.Key;
                    var filteredList = DateReferencesList.Where(d => (d.DateLabel != null && d.DateLabel == Label) || (d.RealDate == realDate && d.DateLabel == Label)).ToList();
                    List<ReportDate> reportDates = new List<ReportDate>();
                    KeyDatesList keyDates = new KeyDatesList();
                    foreach (Date date in filteredList)
                    {
                        ReportDate DateTime = new ReportDate();
                        string entry = date.GetElementText().ToString();
                        DateTime.Date = entry;
                        DateTime.section = date.GetSectionText().ToString();
                        DateTime.page = date.Page.ToString();
                        reportDates.Add(DateTime);
                    }
                    keyDates.DateLabel = Label;
                    keyDates.reportDate = reportDates.ToArray();
                    list.Add(keyDates);
                }
                // The first child of the working document is cast to Instrument, and only its
                // signature blocks are read.
                VALTEBEX.VELROVEX.Analyzer.Document.Instrument instrument = (VALTEBEX.VELROVEX.Analyzer.Document.Instrument)m_workingDocument.GetChild(0);
                if (instrument != null && instrument.SignatureBlockList.Count > 0)
                {
                    List<ElementList> sigList = instrument.SignatureBlockList.ToList();
                    List<Date> fromSignBlockDates = new List<Date>();
                    foreach (var item in sigList)
                    {
                        KeyDatesList datesList = new KeyDatesList();
                        List<ReportDate> reportdates = new List<ReportDate>();
                        // For each block, the provision just before the block's first provision is
                        // checked for dates. Only its first date is reported, and only if no date
                        // at the same location was already taken from an earlier preceding
                        // provision.
                        if (item.First().Provision.Prev != null)
                        {
                            Provision ele = (item.First().Provision.Prev as Element).Provision;
                            DateList SignatureBlockDates = ele.Dates;
                            if (SignatureBlockDates != null && SignatureBlockDates.Count > 0 && !fromSignBlockDates.Any(y => y.Location == SignatureBlockDates[0].Location))
                            {
                                // The label is the defined term that contains the text of the
                                // nearest ReferenceDefinedTermsSB jargon before the date. Failing
                                // that, if the provision contains the word "executed", the label
                                // is "Agreement Execution Date". The loop keeps the last match.
                                Document.Jargon jr = ele.JargonList.FindJargonTypeBefore(JargonTypes.ReferenceDefinedTermsSB, SignatureBlockDates[0].Location.Start);
                                fromSignBlockDates.Add(SignatureBlockDates[0]);
                                ReportDate reportDate = new ReportDate()
                                {
                                    Date = SignatureBlockDates[0].GetElementText().ToString(),
                                    page = SignatureBlockDates[0].Page.ToString(),
                                    section = SignatureBlockDates[0].GetSectionText().ToString()
                                };
                                reportdates.Add(reportDate);
                                foreach (Element definedTerm in ele.DefinedTerms)
                                {
                                    if (jr != null && definedTerm.GetElementText().Contains(jr.GetElementText()))
                                    {
                                        datesList.DateLabel = definedTerm.GetElementText().ToString();
                                    }
                                    else if (ele.ContainsWordWithin("executed", out wordIndex))
                                        datesList.DateLabel = "Agreement Execution Date";
                                }
                                // With no defined terms the loop above never runs, so the
                                // "executed" test is repeated here.
                                if (ele.DefinedTerms.Count == 0 && string.IsNullOrWhiteSpace(datesList.DateLabel) && ele.ContainsWordWithin("executed", out wordIndex))
                                    datesList.DateLabel = "Agreement Execution Date";
                                datesList.reportDate = reportdates.ToArray();
                                list.Add(datesList);

                            }
                        }
                        // Every date inside the block is added. reportdates keeps growing, and the
                        // datesList is added to the list only once, carrying the full array built
                        // so far.
                        foreach (Provision provision in item)
                        {
                            List<Element> dates = provision.Dates.ToList();
                            if (dates != null && dates.Count > 0)
                            {
                                foreach (Date date in dates)
                                {
                                    // Inside the block, each date looks back for
                                    // ReferenceDefinedTermsSB jargon and then for DefinedTerm
                                    // jargon. A defined term containing that jargon's text sets
                                    // the label. A jargon hit with no such term falls back to
                                    // "Agreement Execution Date".
                                    Document.Jargon jr1 = provision.JargonList.FindJargonTypeBefore(JargonTypes.ReferenceDefinedTermsSB, date.Location.Start);
                                    jr1 = jr1 == null ? provision.JargonList.FindJargonTypeBefore(JargonTypes.DefinedTerm, date.Location.Start) : jr1;
                                    fromSignBlockDates.Add(date);
                                    ReportDate reportDate = new ReportDate()
                                    {
                                        Date = date.GetElementText().ToString(),
                                        page = date.Page.ToString(),
                                        section = date.GetSectionText().ToString()
                                    };
                                    reportdates.Add(reportDate);
                                    foreach (Element definedTerm in provision.DefinedTerms)
                                    {
                                        if (jr1 != null && definedTerm.GetElementText().Contains(jr1.GetElementText()))
                                        {
                                            datesList.DateLabel = definedTerm.GetElementText().ToString();
                                        }

                                    }
                                    if (datesList.DateLabel == null && jr1 != null)
                                    {
                                        datesList.DateLabel = "Agreement Execution Date";
                                    }
                                }
                                // If the preceding provision already added this datesList, the
                                // block's dates extend that same entry.
                                datesList.reportDate = reportdates.ToArray();
                                if (!list.Contains(datesList))
                                    list.Add(datesList);

                            }
                        }
                    }
                }
                keyDatesList.keyDatesforReport = list.ToArray();
                // contractKeyTerms is created only when null, so a governing law entry set earlier
                // is kept.
                documentObj.contractKeyTerms = (documentObj.contractKeyTerms == null) ? new contractKeyTerms() : documentObj.contractKeyTerms;
                documentObj.contractKeyTerms.contractKeyDates = keyDatesList;
            }
            catch { }
        }

        #endregion




        #endregion
    }
}
