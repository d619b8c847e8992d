using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using System.Xml;
using VALTEBEX.VELROVEX.Analyzer.Common;
using System.Reflection;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Gsi;

namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
    public class GSIWriter : IAnalysisFileWriter
    {
        private const string NameSpace = "VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Gsi";
        private IDocumentWorkflow m_workflow;
        private EWordProcessor m_documenttype;
        private int AgreeRank = 0;
        private static bool NonAgreementTitle = false;

        public GSIWriter(IDocumentWorkflow workFlow, EWordProcessor DocumentType)
        {
            m_workflow = workFlow;
            m_documenttype = DocumentType;
        }

        public void WriteResults(IDocument document, string resultsFile)
        {
            if (document != null)
            {
                m_workflow.SendEvent(new ProcessStageEventArgs(ProcessingStage.ExecStageWriter, 0));
                Document.Document doc = (Document.Document)document;
                bool IsWriteBody = true;

                file outputFile = BuildGSIOutputXML(doc, IsWriteBody);

                var ser = new System.Xml.Serialization.XmlSerializer(outputFile.GetType());
                using (var stream = new FileStream(resultsFile, FileMode.Create))
                {
                    ser.Serialize(stream, outputFile);
                }

                if (m_documenttype == EWordProcessor.WordPDF)
                {
                    GSIPdfXmlWriter gsiPdf = new GSIPdfXmlWriter();
                    string pdfresultFile = Path.Combine(Path.GetDirectoryName(resultsFile), Path.GetFileNameWithoutExtension(resultsFile) + ".bm.xml");
                    gsiPdf.BuildGSIPdfXmlOutput(doc, pdfresultFile);
                }
            }
        }
        public static object ElementToXML(Type parentInsertionPoint, string tagName, Element element, string titleText, bool isStorageSourceElement)
        {
            var isWriteTitlesfromSource = titleText == "Introduction" || titleText == "Recitals" || titleText == "Main Text";
            bool isTableProvisionEndLocation = false, isTableEndLocation = false;
            bool IsAttributeFromInstrumentPage = false;
            string bookmarkValue = string.Empty, endBookmarkValue = string.Empty;
            Assembly listAssembly = Assembly.GetExecutingAssembly();
            object typeInstance = Activator.CreateInstance(Type.GetType("VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.Gsi." + tagName));
            PropertyInfo bmPropertyInfo = typeInstance.GetType().GetProperty("bm");
            PropertyInfo bmStartProperty = typeInstance.GetType().GetProperty("bm1");
            PropertyInfo bmEndProperty = typeInstance.GetType().GetProperty("bm2");
            PropertyInfo lengthPropertyInfo = typeInstance.GetType().GetProperty("length");
            PropertyInfo textPropertInfo = typeInstance.GetType().GetProperty("Text");


            if (isStorageSourceElement)
            {
                if (((StorageSourceElement)element).SourceElementType == SourceElementType.Instrument)
                {
                    if (((Instrument)element).UseFirstPageHeaderTitle)
                        IsAttributeFromInstrumentPage = true;
                }
                Element attributeElement = ((StorageSourceElement)element).Title;
                if (attributeElement != null && !IsAttributeFromInstrumentPage)
                {
                    if (attributeElement.Location.Type == LocationType.Provision)
                    {
                        Provision attributeProvision;

                        if (!NonAgreementTitle)
                            attributeProvision = (Provision)((Provision)attributeElement).GetLastSibling();
                        else
                        {
                            attributeProvision = (Provision)attributeElement;
                            NonAgreementTitle = false;
                        }

                        var lastProvision = attributeProvision.LastProvisionWord;
                        var lastProvWordWhenAttachedTitle = attributeProvision.LastProvWordWhenAttachedTitle;

                        if (lastProvision != null)
                        {
                            isTableProvisionEndLocation = true;
                            attributeElement = lastProvision;
                            if (lastProvWordWhenAttachedTitle != null)
                                attributeElement = lastProvWordWhenAttachedTitle;
                        }
                    }
                    else if (attributeElement.Location.Type == LocationType.Table)
                    {
                        isTableEndLocation = true;
                    }
                    endBookmarkValue = attributeElement.Bookmark;
                }
            }

            if (element == null)
            {
                return null;
            }

            if (titleText.Length == 0)
                element.GetElementText(out titleText);

            bookmarkValue = element.Bookmark;

            if (((endBookmarkValue.Length > 0) && (bookmarkValue.Length > 0)) && isTableProvisionEndLocation)
            {
                if (bmStartProperty != null)
                    bmStartProperty.SetValue(typeInstance, bookmarkValue, null);
                if (bmEndProperty != null)
                    bmEndProperty.SetValue(typeInstance, endBookmarkValue, null);
            }
            else if (((endBookmarkValue.Length > 0) && (bookmarkValue.Length > 0)) && isTableEndLocation)
            {
                if (bmPropertyInfo != null)
                    bmPropertyInfo.SetValue(typeInstance, endBookmarkValue, null);
            }
            else if ((bookmarkValue.Length > 0) && (bmPropertyInfo != null))
                bmPropertyInfo.SetValue(typeInstance, bookmarkValue, null);

            if (((tagName == "title" && ((parentInsertionPoint.Name == "subDocument") || (StringUtil.IsSame(parentInsertionPoint.Name, "clause") && isWriteTitlesfromSource))) || IsAttributeFromInstrumentPage)
                && lengthPropertyInfo != null)
            {
                lengthPropertyInfo.SetValue(typeInstance, "0", null);
            }

            string[] textOutput = new string[] { titleText };
            if (textPropertInfo != null && titleText != null)
                textPropertInfo.SetValue(typeInstance, textOutput, null);

            return typeInstance;

        }
        private file BuildGSIOutputXML(Document.Document doc, bool isWriteBody)
        {
            file fileobj = new file();
            List<document> documentNodeList = new List<document>();
            DataAccess db = new DataAccess();
            int lineWidth = AnalyzerParameter.GetValue("Body Formatting:LineWidth", 80);

            var crossreferenceDictionary = new Dictionary<string, Element>();
            var externalreferences = new List<string>();
            var crossreferences = new List<Element>();
            var Agreementranking = new Dictionary<document, int>();

            GetCrossReferences(out crossreferenceDictionary);

            externalreferences = crossreferenceDictionary.Keys.Cast<string>().ToList();
            crossreferences = crossreferenceDictionary.Values.Cast<Element>().ToList();

            for (Instrument instrument = (Instrument)doc.GetChild(0); instrument != null; instrument = (Instrument)instrument.Next)
            {
                if (!instrument.IsCoverPageRemnant() && !instrument.IsAttachmentLabelEmptyInstrument())
                {
                    if (Configuration.Configuration.Instance.ExcludeAgreementbyDocumentTitle && InstrumentConatinsDocTitleExcludingJargon(instrument))
                    {
                        continue;
                    }
                    
                        int totalPageCount = instrument.GetTotalPageCount();
                        document docNode = new document();
                        docNode.page = instrument.Location.Start.OffsetPage.ToString();
                        docNode.para = instrument.Location.Start.OffsetParagraph.ToString();
                        docNode.pageCount = totalPageCount.ToString();

                        string titleText = db.FormatStorselSection(instrument);
                        if (titleText.Trim() == string.Empty)
                        {
                            CheckForNonAgreementTitle(instrument, titleText, docNode);
                        }
                        if (docNode.title == null)
                        {
                            docNode.title =
                                    (title)GSIWriter.ElementToXML(
                                    new title().GetType(),
                                    "title",
                                    instrument,
                                    titleText, true);
                        }
                        var defList = new MainElementList();
                        var definedTermInstanceList = new MainElementList();
                        var instrumentAttributeList = new MainElementList();
                        var partyList = new MainElementList();
                        var lawFirmList = new MainElementList();
                        var dateList = new DateList();


                        ((StorageSourceElement)instrument).AddToList(instrumentAttributeList, SourceElementType.Provision, LocationType.InstrumentAttribute, true);
                        ((StorageSourceElement)instrument).AddToList(dateList, SourceElementType.Provision, LocationType.Date, true);
                        instrumentAttributeList.SortByLocation();

                        #region Attribute
                        var haveFoundLaw = false;
                        var tempDocDateList = new List<docDate>();
                        var tempGoverningLawList = new List<governingLaw>();

                        AddDocumentDates(instrument, dateList, ref tempDocDateList);
                        if (tempDocDateList.Count > 0)
                        {
                            docNode.docDate = tempDocDateList.ToArray();
                        }

                        foreach (InstrumentAttribute attribute in instrumentAttributeList)
                        {
                            switch (attribute.Type)
                            {
                                case AttributeType.GoverningLaw:
                                    {
                                        if (!haveFoundLaw)
                                        {
                                            tempGoverningLawList.Add((governingLaw)
                                                GSIWriter.ElementToXML(
                                                              new governingLaw().GetType(),
                                                              "governingLaw",
                                                              attribute,
                                                              string.Empty, false));

                                            haveFoundLaw = true;
                                        }
                                        break;
                                    }
                                case AttributeType.PartyAlias:
                                    partyList.Add(attribute);
                                    break;
                                case AttributeType.LawFirm:
                                    lawFirmList.Add(attribute);
                                    break;
                            }
                        }
                        docNode.governingLaw = tempGoverningLawList.ToArray();

                        if (partyList.Count > 0)
                        {
                            var tempPartyList = AddPartyList(instrumentAttributeList, partyList);
                            docNode.partyList = tempPartyList.ToArray();
                        }
                        if (lawFirmList.Count > 0)
                        {
                            AddLawFirmList(lawFirmList, out Xsd.Gsi.lawFirmList tempFirmList, out List<lawFirm> firmList);
                            tempFirmList.lawFirm = firmList.ToArray();
                            docNode.lawFirmList = tempFirmList;
                        }
                        #endregion Attribute

                        var tempDocRefList = new List<docRef>();
                        AddDocReference(externalreferences, crossreferences, instrument, tempDocRefList);
                        if (tempDocRefList.Count > 0)
                        {
                            docNode.docRefList = tempDocRefList.ToArray();
                        }

                        var tempSubDocList = new List<subDocument>();
                        for (SubInstrument subInstrument = (SubInstrument)instrument.GetChild(0);
                                subInstrument != null;
                                subInstrument = (SubInstrument)subInstrument.Next)
                        {
                            if (subInstrument.IsHeaderorSubDocument()) //To Add Bookmark for Attachment label
                            {
                                docNode.bm1 = instrument.Bookmark;
                                if (subInstrument.Next == null)
                                {
                                    if (!string.IsNullOrEmpty(instrument.LastTableProvisionBookmark))
                                    {
                                        docNode.bm2 = instrument.LastTableProvisionBookmark;
                                    }
                                    else if (!string.IsNullOrEmpty(instrument.TitleEndBookmark))
                                    {
                                        docNode.bm2 = instrument.TitleEndBookmark;
                                    }
                                }
                            }
                            else
                            {
                                subDocument tempSubDoc = new subDocument();
                                string titleText_subInstrument = db.FormatStorselSection(subInstrument);

                                tempSubDoc.title = new title[] { (title)GSIWriter.ElementToXML(tempSubDoc.GetType(), "title", subInstrument, titleText_subInstrument, true) };
                                var tempClauseList = new List<clause>();

                                if (subInstrument.SubInstrumentType == SubInstrumentType.Subinstrument && subInstrument.Next != null &&
                                    ((SubInstrument)subInstrument.Next).SubInstrumentType == SubInstrumentType.ExhibitHeader)
                                {
                                    var exHeader = (SubInstrument)subInstrument.Next;
                                    var subTempClause = new clause();
                                    subTempClause.title = new title[] { (title)GSIWriter.ElementToXML(subTempClause.GetType(), "title", subInstrument, titleText_subInstrument, true) };
                                    var subTempBody = new body();

                                    StringBuilder Text = new StringBuilder();
                                    string bookmark_start = subInstrument.Bookmark;
                                    string text_start = string.Empty;
                                    string text_end = string.Empty;

                                    subInstrument.GetSubInstrumentText(out text_start, out text_end);
                                    Text.Append(text_start);

                                    string bookmark_end = string.Empty;
                                    string text_outHeaderEnd = string.Empty;

                                    exHeader.GetSubInstrumentText(out bookmark_end, out text_outHeaderEnd);
                                    Text.Append(bookmark_end);

                                    text_start = Text.ToString();

                                    if (text_outHeaderEnd.Length > 0 && bookmark_start.Length > 0)
                                    {
                                        subTempClause.bm1 = bookmark_start;
                                        subTempClause.bm2 = text_outHeaderEnd;
                                        subTempBody.bm1 = bookmark_start;
                                        subTempBody.bm2 = text_outHeaderEnd;
                                    }
                                    else if (bookmark_start.Length > 0)
                                    {
                                        subTempClause.bm = bookmark_start;
                                        subTempClause.length = "0";
                                        subTempBody.bm = bookmark_start;
                                    }
                                    if (isWriteBody)
                                    {
                                        subTempBody.Text = new string[] { text_start };
                                    }
                                    subTempClause.body = new body[] { subTempBody };
                                    subInstrument.AddToList(defList, SourceElementType.Provision, LocationType.JargonPhrase);
                                    exHeader.AddToList(defList, SourceElementType.Provision, LocationType.JargonPhrase);
                                    var tempDefList = AddDefinedTerm(isWriteBody, lineWidth, defList);
                                    if (tempDefList.Count > 0)
                                    {
                                        subTempClause.definedTermList = tempDefList.ToArray();
                                    }
                                    var tempDtInstanceList = new List<dt_instance>();
                                    subInstrument.AddToList(definedTermInstanceList, SourceElementType.Provision, LocationType.DefinedTerm);
                                    exHeader.AddToList(defList, SourceElementType.Provision, LocationType.JargonPhrase);
                                    definedTermInstanceList.SortByLocationAndRemoveDuplicates();
                                    AddDefinedTermInstanceList(defList, definedTermInstanceList, tempDtInstanceList);
                                    defList = new MainElementList();
                                    definedTermInstanceList = new MainElementList();

                                    if (tempDtInstanceList.Count > 0)
                                    {
                                        subTempClause.dt_instanceList = tempDtInstanceList.ToArray();
                                    }
                                    if (subTempClause.bm1 != null)
                                    {
                                        tempClauseList.Add(subTempClause);
                                    }

                                    subInstrument = exHeader;
                                }
                                else
                                if (subInstrument.SubInstrumentType == SubInstrumentType.Subinstrument || 
                                    subInstrument.SubInstrumentType == SubInstrumentType.Exhibit || subInstrument.SubInstrumentType == SubInstrumentType.ExhibitHeader || 
                                    (subInstrument.SubInstrumentType == SubInstrumentType.BehindTheCoverPage && subInstrument.IsOneClause()))
                                {
                                    clause subTempClause = new clause();
                                    subTempClause.title = new title[] { (title)GSIWriter.ElementToXML(subTempClause.GetType(), "title", subInstrument, titleText_subInstrument, true) };
                                    var subTempBody = new body();

                                    string bookmark_subDocument = subInstrument.Bookmark;
                                    string text_subDocument = string.Empty;
                                    string text_subDocumentEnd = string.Empty;

                                    subInstrument.GetSubInstrumentText(out text_subDocument, out text_subDocumentEnd);

                                    if (text_subDocumentEnd.Length > 0 && bookmark_subDocument.Length > 0)
                                    {
                                        subTempClause.bm1 = bookmark_subDocument;
                                        subTempClause.bm2 = text_subDocumentEnd;
                                        subTempBody.bm1 = bookmark_subDocument;
                                        subTempBody.bm2 = text_subDocumentEnd;
                                    }
                                    else if (bookmark_subDocument.Length > 0)
                                    {
                                        subTempClause.bm = bookmark_subDocument;
                                        subTempClause.length = "0";
                                        subTempBody.bm = bookmark_subDocument;
                                    }

                                    if (isWriteBody)
                                    {
                                        subTempBody.Text = new string[] { text_subDocument };
                                    }

                                    subTempClause.body = new body[] { subTempBody };
                                    subInstrument.AddToList(defList, SourceElementType.Provision, LocationType.JargonPhrase);

                                    var tempDefList = new List<definedTerm>();
                                    foreach (Definition definition in defList)
                                    {
                                        definedTerm tempDef = new definedTerm();
                                        tempDef.title = new title[] { (title)GSIWriter.ElementToXML(tempDef.GetType(), "title", definition, string.Empty, false) };

                                        string text_definedTermDef = string.Empty;
                                        string bookmark_definedTerm = string.Empty;
                                        var definedTermDef = definition.DefinitionText;
                                        string bookmark_definedTermDef = string.Empty;

                                        bookmark_definedTerm = definition.Bookmark;
                                        if (definedTermDef != null)
                                        {
                                            definedTermDef.GetElementText(out text_definedTermDef);
                                            bookmark_definedTermDef = definedTermDef.Bookmark;

                                            if ((bookmark_definedTerm.Length > 0) && (bookmark_definedTermDef.Length > 0))
                                            {
                                                if (definition.Location.End <= definedTermDef.Location.Start)
                                                {
                                                    tempDef.bm1 = bookmark_definedTerm;
                                                    tempDef.bm2 = bookmark_definedTermDef;
                                                }
                                                else
                                                {
                                                    tempDef.bm1 = bookmark_definedTermDef;
                                                    tempDef.bm2 = bookmark_definedTerm;
                                                }
                                            }
                                        }
                                        else if (!bookmark_definedTerm.Equals(string.Empty))
                                        {
                                            tempDef.bm = bookmark_definedTerm;
                                        }

                                        var definedTermBody = new body();
                                        if (definedTermDef != null)
                                        {
                                            if (bookmark_definedTermDef.Length > 0)
                                                definedTermBody.bm = bookmark_definedTermDef;
                                            if (isWriteBody)
                                            {
                                                if (text_definedTermDef.Length > lineWidth)
                                                {
                                                    StringUtil.WrapDefinitionText(ref text_definedTermDef, lineWidth);
                                                }
                                                definedTermBody.Text = new string[] { text_definedTermDef };
                                            }
                                        }
                                        else
                                        {
                                            definedTermBody.bm = bookmark_definedTerm;
                                            definedTermBody.length = "0";
                                        }
                                        tempDef.body = new body[] { definedTermBody };

                                        tempDefList.Add(tempDef);

                                    }
                                    if (tempDefList.Count > 0)
                                    {
                                        subTempClause.definedTermList = tempDefList.ToArray();
                                    }
                                    var tempDtInstanceList = new List<dt_instance>();

                                    subInstrument.AddToList(definedTermInstanceList, SourceElementType.Provision, LocationType.DefinedTerm);
                                    definedTermInstanceList.SortByLocationAndRemoveDuplicates();

                                    DefinedTerm currentEvalTerm = null;
                                    int index = 0;
                                    foreach (DefinedTerm term in definedTermInstanceList)
                                    {
                                        if (term.Source != null && currentEvalTerm != term)
                                        {
                                            if (currentEvalTerm == null || term == null || currentEvalTerm.Location != term.Location)
                                            {
                                                if (term.Provision.ProvisionType != ProvisionType.SubInstrumentHeader)
                                                {
                                                    if (defList.FindExactLocation(term.Location, out index) == null)
                                                    {
                                                        tempDtInstanceList.Add((dt_instance)GSIWriter.ElementToXML(
                                                                                    new dt_instance().GetType(),
                                                                                    "dt_instance",
                                                                                    term,
                                                                                    string.Empty, false));
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    defList = new MainElementList();
                                    definedTermInstanceList = new MainElementList();

                                    if (tempDtInstanceList.Count > 0)
                                    {
                                        subTempClause.dt_instanceList = tempDtInstanceList.ToArray();
                                    }
                                    if (subTempClause.bm1 != null)
                                    {
                                        tempClauseList.Add(subTempClause);
                                    }
                                }
                                else
                                {
                                    foreach (Provision clausePro in subInstrument.ProvisionList)
                                    {
                                        ClauseFinder clauseFinder = new ClauseFinder(clausePro);

                                        var parentElement = (StorageSourceElement)clausePro.Parent;
                                        IMatchClause headerProcessing = new MatchFindClause();
                                        if (parentElement.SourceElementType == SourceElementType.SubInstrument)
                                        {
                                            if (clausePro.IsNumbered && clausePro.SubTitle != null && !clauseFinder.ConcatToNext(clausePro) || clauseFinder.ConcatToPrev(clausePro))
                                            {
                                                titleText_subInstrument = db.FormatStorselSection(clausePro);
                                                var treeNode = (TreeNode)clausePro;
                                                var tempList1 = new List<clause>();
                                                MatchEmbeddedClauses(headerProcessing,
                                                                                treeNode,
                                                                                ref tempList1, isWriteBody, false);

                                                Predicate<clause> emptyCriteria = new Predicate<clause>(GSIWriter.IsEmptyClause);
                                                tempList1.RemoveAll(emptyCriteria);
                                                tempClauseList.AddRange(tempList1);
                                                tempList1.Clear();
                                                continue;
                                            }
                                        }
                                        if (parentElement.SourceElementType == SourceElementType.SubInstrument && clauseFinder.AddSubClausesToPrev(clausePro))
                                        {
                                            var tempList1 = new List<clause>();
                                            TreeNode parentTreeNode = (TreeNode)clausePro;
                                            MatchEmbeddedClauses(
                                                                headerProcessing,
                                                                parentTreeNode,
                                                                ref tempList1, isWriteBody, false);

                                            Predicate<clause> emptyCriteria = new Predicate<clause>(GSIWriter.IsEmptyClause);
                                            tempList1.RemoveAll(emptyCriteria);

                                            CopyClauseListFrom(tempList1, ref tempClauseList);
                                            tempList1.Clear();
                                        }
                                    }
                                }

                                Predicate<clause> emptyCriteria1 = new Predicate<clause>(GSIWriter.IsEmptyClause);
                                tempClauseList.RemoveAll(emptyCriteria1);

                                if (tempClauseList.Count > 0)
                                {
                                    tempSubDoc.clauseList = tempClauseList.ToArray();
                                }

                                if (subInstrument.Next == null)
                                {
                                    string lastTableProvisionBookmark = instrument.GetInstrumentEndBookmark();
                                    if (lastTableProvisionBookmark.Length > 0)
                                    {
                                        docNode.bm1 = instrument.Bookmark;
                                        docNode.bm2 = lastTableProvisionBookmark;
                                    }
                                    else
                                    {
                                        docNode.bm = instrument.Bookmark;
                                        docNode.length = "0";
                                    }
                                }

                                tempSubDocList.Add(tempSubDoc);
                            }
                        }
                        if (tempSubDocList.Count > 0)
                        {
                            docNode.subDocumentList = tempSubDocList.ToArray();
                        }
                        if (docNode.subDocumentList != null && docNode.subDocumentList.Length != 0)
                        {
                            documentNodeList.Add(docNode);
                        }
                        
                        if(Configuration.Configuration.Instance.AgreementRankingEnabled)
                        {
                            if (docNode.subDocumentList != null && docNode.subDocumentList.Length != 0)
                            {
                                int totalscore = GetAgreementRankingscore(docNode);
                                Agreementranking.Add(docNode, totalscore); // To get the rank for the agreements (ranking)
                            }
                        }   
                    }// IsCoverPageRemnant - while debunking Agreeements, cover page eremnants are to be ignored

                }// for each instrument
            if(Configuration.Configuration.Instance.AgreementRankingEnabled)
            {
                SetAgreementrank(Agreementranking); // setting the agreement rank to appropriate agreements after extraction
            }
            
            
            fileobj.Items = documentNodeList.ToArray();
            return fileobj;
        }

        private void CheckForNonAgreementTitle(Instrument instrument, string titleText, document docNode)
        {
            JargonList jargon;
            var provision = instrument.Provision;
            int loopcount = 10;
            int loopItr = 0;
            while (provision != null && loopItr <= loopcount)
            {
                jargon = provision.JargonList;
                if (jargon.ContainsAnyJargonType(JargonType.NonAgreementInstrumentTitleJargon))
                {
                    if (provision.IsHeaderSubTitle || provision.Attributes.Caps == ElementCapsType.AllCaps || provision.Attributes.Caps == ElementCapsType.FirstCap)
                    {
                        if (provision.PageFromDocStart <= 3)
                        {
                            titleText = provision.GetElementText();
                            GSIWriter.NonAgreementTitle = true;
                            provision.Title = provision;
                            docNode.title =
                                    (title)GSIWriter.ElementToXML(
                                    new title().GetType(),
                                    "title",
                                    provision,
                                    titleText, true);
                            break;
                        }
                    }
                    if (jargon.ContainsJargonType(JargonTypes.NonAgreementDate) && provision.Dates.Count > 0)
                    {
                        if (provision.PageFromDocStart <= 3)
                        {
                            titleText = provision.GetElementText();
                            GSIWriter.NonAgreementTitle = true;
                            provision.Title = provision;
                            docNode.title =
                                    (title)GSIWriter.ElementToXML(
                                    new title().GetType(),
                                    "title",
                                    provision,
                                    titleText, true);
                            break;
                        }
                    }
                }
                provision = (Provision)provision.Next;
                loopItr++;
            }
        }
        private bool InstrumentConatinsDocTitleExcludingJargon(Instrument instrument)
        {
            if(!instrument.Provision.IsAttachmentLabel)
            {
                for(Provision provision = instrument.Provision; provision != null; provision = (Provision)provision.Next)
                {
                    if(provision.JargonList.ContainsJargonType(JargonTypes.NonAgreementInstrumentTitleJargon|JargonTypes.NonAgreementInstrumentTitleOnFirstPageJargon))
                    {
                        return true;
                    }
                }
            }
            else if(instrument.Provision.Next != null)
            {
                for(Provision provision = (Provision)instrument.Provision.Next; provision != null; provision = (Provision)provision.Next)
                {
                    if(provision.JargonList.ContainsJargonType(JargonTypes.NonAgreementInstrumentTitleJargon|JargonTypes.NonAgreementInstrumentTitleOnFirstPageJargon))
                    {
                        return true;
                    }
                }
            }
            else
            {
                var firstprov = ((SubInstrument)instrument.GetChild(0)).FirstProvision;
                if(firstprov != null && firstprov.JargonList.ContainsJargonType(JargonTypes.NonAgreementInstrumentTitleJargon|JargonTypes.NonAgreementInstrumentTitleOnFirstPageJargon))
                {
                    return true;
                }
            }
            return false;
        }

        private void SetAgreementrank(Dictionary<document, int> Agreementranking)
        {
            Agreementranking = Agreementranking.OrderByDescending(x => x.Value).ToDictionary(x => x.Key, x => x.Value);

            foreach (var item in Agreementranking.Keys.ToList())
            {
                item.rank = (++AgreeRank).ToString();
                item.score = Agreementranking[item].ToString();
            }
        }

        private int GetAgreementRankingscore(document docNode)
        {
            int totalscore =0;

            string titleValue = docNode.title.Text != null ? string.Join(string.Empty, docNode.title.Text) : string.Empty;
            if (docNode.title.length != "0" && !(titleValue == "Introduction" || titleValue == "Recitals" || titleValue == "Main Text"))
            {
                totalscore += Configuration.Configuration.Instance.DocumentTitleScore;
            }
            if (docNode.docDate != null && docNode.docDate.Length != 0)
            {
                totalscore += Configuration.Configuration.Instance.docDateScore;
            }
            if (docNode.governingLaw != null && docNode.governingLaw.Length != 0)
            {
                totalscore += Configuration.Configuration.Instance.governingLawScore;
            }
            if (docNode.partyList != null && docNode.partyList.Length != 0)
            {
                totalscore += Configuration.Configuration.Instance.partyListScore;
            }
            if (docNode.lawFirmList != null && docNode.lawFirmList.lawFirm.Length != 0)
            {
                totalscore += Configuration.Configuration.Instance.lawFirmListScore;
            }
            return totalscore;
        }
        private void AddDefinedTermInstanceList(MainElementList defList,
                                                MainElementList definedTermInstanceList,
                                                List<dt_instance> tempDtInstanceList)
        {
            DefinedTerm currentEvalTerm = null;
            int index = 0;
            foreach (DefinedTerm instTerm in definedTermInstanceList)
            {
                if (instTerm.Source != null && currentEvalTerm != instTerm)
                {
                    if (currentEvalTerm == null || instTerm == null || currentEvalTerm.Location != instTerm.Location)
                    {
                        if (defList.FindExactLocation(instTerm.Location, out index) == null)
                        {
                            tempDtInstanceList.Add((dt_instance)GSIWriter.ElementToXML(
                                                                        new dt_instance().GetType(),
                                                                        "dt_instance",
                                                                        instTerm,
                                                                        string.Empty, false));
                        }
                    }
                }
            }
        }
        private List<definedTerm> AddDefinedTerm(bool isWriteBody, int lineWidth, MainElementList defList)
        {
            List<definedTerm> definedTermList = new List<definedTerm>();
            for (int i = 0; i < defList.Count; i++)
            {

                definedTerm definedTerm = new definedTerm();
                Definition def = (Definition)((LazyLoadList<Element>)defList).ElementAt(i);


                definedTerm.title = new title[] { (title)GSIWriter.ElementToXML(definedTerm.GetType(), "title", def, string.Empty, false) };
                string text_definedTermDef = string.Empty;
                string bookmark_definedTerm = string.Empty;
                var definedTermDef = def.DefinitionText;
                string bookmark_definedTermDef = string.Empty;

                bookmark_definedTerm = def.Bookmark;
                if (definedTermDef != null)
                {
                    definedTermDef.GetElementText(out text_definedTermDef);
                    bookmark_definedTermDef = definedTermDef.Bookmark;

                    if ((bookmark_definedTerm.Length > 0) && (bookmark_definedTermDef.Length > 0))
                    {
                        if (def.Location.End <= definedTermDef.Location.Start)
                        {
                            definedTerm.bm1 = bookmark_definedTerm;
                            definedTerm.bm2 = bookmark_definedTermDef;
                        }
                        else
                        {
                            definedTerm.bm1 = bookmark_definedTermDef;
                            definedTerm.bm2 = bookmark_definedTerm;
                        }
                    }
                }
                else if (bookmark_definedTerm.Length > 0)
                {
                    definedTerm.bm = bookmark_definedTerm;
                }
                var definedTermBody = new body();
                if (definedTermDef != null)
                {
                    if (bookmark_definedTermDef.Length > 0)
                        definedTermBody.bm = bookmark_definedTermDef;
                    if (isWriteBody)
                    {
                        if (text_definedTermDef.Length > lineWidth)
                        {
                            StringUtil.WrapDefinitionText(ref text_definedTermDef, lineWidth);
                        }
                        definedTermBody.Text = new string[] { text_definedTermDef };
                    }
                }
                else
                {
                    definedTermBody.bm = bookmark_definedTerm;
                    definedTermBody.length = "0";
                }
                definedTerm.body = new body[] { definedTermBody };

                definedTermList.Add(definedTerm);
            }

            return definedTermList;
        }

        private void AddDocReference(List<string> docString, List<Element> docObj, Instrument instrument, List<docRef> tempDocRefList)
        {
            for (int i = 0; i < docObj.Count; i++)
            {
                var dr = docObj.ElementAt(i);
                if (instrument == dr.Provision.GetAncestor(SourceElementType.Instrument))
                {
                    var docRefElement = docString.ElementAt(i);
                    tempDocRefList.Add((docRef)GSIWriter.ElementToXML(
                                                                new docRef().GetType(),
                                                                "docRef",
                                                                dr,
                                                                docRefElement,
                                                                false));
                }
            }
        }

        private List<party> AddPartyList(MainElementList instrumentAttributeList, MainElementList partyList)
        {
            var tempPartyList = new List<party>();

            foreach (Element element in partyList)
            {
                if (element.Provision.ProvisionType != ProvisionType.SubInstrumentHeader)
                {
                    var attributeElement = element as Party;
                    if (attributeElement != null)
                    {
                        party tempParty = new party();
                        tempParty.partyName = new partyName[] { (partyName)GSIWriter.ElementToXML(
                                                                            new party().GetType(),
                                                                            "partyName",
                                                                            attributeElement,
                                                                            string.Empty, false) };

                        var tempJurisdiction = attributeElement.PartyJurisdiction;
                        if (tempJurisdiction != null && attributeElement.GetContentBearingWordDistance(tempJurisdiction) <= 6)
                        {
                            tempParty.partyJurisdiction = new partyJurisdiction[] { (partyJurisdiction)GSIWriter.ElementToXML(tempParty.GetType(), "partyJurisdiction", tempJurisdiction, string.Empty, false) };
                        }

                        tempPartyList.Add(tempParty);
                    }
                }
            }

            return tempPartyList;
        }

        private void AddLawFirmList(MainElementList lawFirmList, out lawFirmList firmList, out List<lawFirm> tempLawFirmList)
        {
            firmList = new Xsd.Gsi.lawFirmList();
            tempLawFirmList = new List<lawFirm>();

            foreach (InstrumentAttribute attribute in lawFirmList)
            {
                if (attribute != null && attribute.Type == AttributeType.LawFirm)
                {
                    string tempFirmName = attribute.GetElementText();

                    lawFirm tempFirm = new lawFirm();

                    var nameObj = new name();
                    nameObj.Text = new string[] { tempFirmName };
                    if (!string.IsNullOrEmpty(attribute.Bookmark))
                    {
                        nameObj.bm = attribute.Bookmark;
                    }
                    tempFirm.name = new name[] { nameObj };

                    var tempLawyerList = new List<name>();
                    foreach (InstrumentAttribute attr1 in ((LawFirm)attribute).Lawyers)
                    {
                        tempLawyerList.Add((name)GSIWriter.ElementToXML(
                                                    tempFirm.GetType(),
                                                    "name",
                                                    attr1,
                                                    string.Empty, false));
                    }
                    if (tempLawyerList.Count > 0)
                    {
                        tempFirm.lawyerList = tempLawyerList.ToArray();
                    }
                    tempLawFirmList.Add(tempFirm);
                }
            }
        }

        private static bool IsEmptyClause(clause clauseObj)
        {
            if (clauseObj.bm1 == null)
            {
                return true;
            }
            else
                return false;
        }
        private bool GetCrossReferences(out Dictionary<string, Element> crossReferences)
        {
            crossReferences = new Dictionary<string, Element>();
            if (DocumentRoot.Document == null)
                return false;

            var referencedFiles = DocumentRoot.Document.ReferencedFiles;
            var allCrossReferences = DocumentRoot.Document.ExternalReferences;

            referencedFiles.SortAlphabeticallyByLocation();
            foreach (CrossReferencedFile refFile in referencedFiles)
            {
                string refFileName = refFile.DocumentName;
                CrossReference firstRefMatch = null;

                foreach (CrossReference cr in allCrossReferences)
                {
                    bool IsCrossDocument = cr.IsCrossDocument && !string.IsNullOrEmpty(cr.Bookmark);
                    cr.GetElementText(out string tempText);
                    if (IsCrossDocument && tempText == refFileName)
                    {
                        if (firstRefMatch == null)
                        {
                            firstRefMatch = cr;
                            continue;
                        }
                        if (((Element)cr).Location < firstRefMatch.Location)
                        {
                            firstRefMatch = cr;
                            continue;
                        }
                    }

                }
                if (firstRefMatch != null)
                {
                    var key = refFileName;
                    crossReferences.Add(key, firstRefMatch);
                }
            }

            return (crossReferences.Count() > 0) ? true : false;
        }

        private bool MatchEmbeddedClauses
                    (IMatchClause matchClause,
                    TreeNode tree,
                    ref List<clause> parentNode,
                    bool isWriteBody,
                    bool shouldVisitRootSiblings)
        {
            bool retVal = false;

            Predicate<clause> emptyCriteria = new Predicate<clause>(GSIWriter.IsEmptyClause);

            if (matchClause == null)
                return retVal;

            clause tempClause = new clause();

            if (!matchClause.Match(tree, ref tempClause, isWriteBody))
                return false;

            var tempNodeList = new List<clause>();
            if (tempClause.clauseList != null)
            {
                tempNodeList = tempClause.clauseList.Cast<clause>().ToList();
            }

            if (tree.Children != null)
            {
                foreach (TreeNode child in tree.Children)
                {
                    if (tempClause.clauseList != null && !MatchEmbeddedClauses(matchClause, child, ref tempNodeList, isWriteBody, true))
                    {
                        if (tempNodeList.Count == 0)
                        {
                            tempNodeList = null;
                            return false;
                        }
                        else
                        {
                            tempNodeList.RemoveAll(emptyCriteria);
                            if (tempNodeList.Count > 0)
                            {
                                foreach (var item in tempNodeList)
                                {
                                    tempClause.clauseList.Add(item);
                                }
                            }
                        }
                    }
                }
            }

            var parentSubInst = (StorageSourceElement)tree.Parent;
            if (((Element)tree).Location.Type == LocationType.Provision && tempClause != null && tempClause.title != null)
            {
                if (new ClauseFinder((Provision)tree).AddSubClausesToPrev((Provision)tree) && parentSubInst != null && parentSubInst.SourceElementType != SourceElementType.SubInstrument)
                {
                    if (parentNode != null)
                    {
                        CopySubClauseListFrom(tempNodeList, ref parentNode);
                    }
                    tempClause = null;
                }
                else
                {
                    if (parentNode != null && tempClause != null)
                    {
                        if (tempClause.clauseList != null && tempNodeList.Count > 0)
                        {
                            foreach (var item in tempNodeList)
                            {
                                tempClause.clauseList.Add(item);
                            }
                        }

                        if (tempClause.clauseList != null && tempClause.clauseList.Count < 1)
                        {
                            tempClause.clauseList = null;
                        }

                        parentNode.Add(tempClause);
                    }
                }
            }

            if (shouldVisitRootSiblings && tree.Next != null)
            {
                var nextTree = tree.Next;
                return MatchEmbeddedClauses(matchClause, nextTree, ref parentNode, isWriteBody, true);
            }

            return true;
        }
        private bool CopyClauseListFrom(List<clause> sourceList, ref List<clause> targetList)
        {
            if (targetList.Count == 0 || sourceList.Count == 0)
                return false;

            var targetClause = targetList[targetList.Count - 1];
            var sourceClause = sourceList[0];
            if (sourceClause == null || sourceClause.clauseList == null)
                return false;

            if (targetClause.clauseList == null)
            {
                targetClause.clauseList = new List<clause>();
            }

            foreach (var item in sourceClause.clauseList)
            {
                targetClause.clauseList.Add(item);
            }
            return true;
        }

        private bool CopySubClauseListFrom(List<clause> sourceList, ref List<clause> targetList)
        {
            if (targetList.Count == 0 || sourceList.Count == 0)
                return false;

            var targetClause = targetList[targetList.Count - 1];
            targetClause.clauseList = sourceList;
            return true;
        }

        private void AddDocumentDates(Instrument instrument, DateList dateList, ref List<docDate> tempDateList)
        {
            if (instrument.TitleDate != null)
            {
                var date = instrument.TitleDate;
                tempDateList.Add((docDate)GSIWriter.ElementToXML(date.GetType(), "docDate", date, string.Empty, false));
            }

            int index = 0;
            foreach (Date date in instrument.InstrumentDates)
            {
                var tempDate = (Date)dateList.FindExactLocation(date.Location, out index);
                docDate tempDate1;
                if (tempDate != null)
                {
                    tempDate1 = ((docDate)GSIWriter.ElementToXML(tempDate.GetType(), "docDate", tempDate, string.Empty, false));
                }
                else
                {
                    tempDate1 = ((docDate)GSIWriter.ElementToXML(date.GetType(), "docDate", date, string.Empty, false));
                }
                if (tempDate1.Text != null)
                {
                    tempDateList.Add(tempDate1);
                }
            }

        }

    }
}
