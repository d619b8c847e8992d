/*
 * Builds the cross-reference, attach-template, lawyer, law-firm and governing-law sections of a
 * DealProof XSD document from analyzed document elements. The two reference methods fetch their
 * source lists from m_dataAccess and turn each element into a numbered entry with bookmark,
 * character offsets, paragraph, page, section and title text. The three profile methods take lists
 * from the caller, sort them by location and write one entry per element into a documentProfile.
 * They all handle elements the same way: read the text and bookmark, convert the start and end
 * locations with GetAbsoluteCharOffsetToPoint, and write the results as strings with bm2 left
 * empty. Every method returns true.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Shared;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Logger;
using XsdDealProof = VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public partial class DealProofWriter :  IAnalysisFileWriter
    {
        /// <summary>
        /// Adds Document reference list to the document.
        /// </summary>
        /// <param name="documentNode"></param>
        private bool AddDocumentReferenceList(ref XsdDealProof.document documentNode)
        {
            // Each cross-reference document becomes one docRef entry, numbered from 1 in list
            // order. The finished array replaces the docRefList of the document node passed by
            // ref.
            List<Element> docRefList = new List<Element>();
            long absStringStartOffset = 0;
            long absStringEndOffset = 0;
            StringList refListstr = new StringList();
            Dictionary<string, Element> documentRefList;
            // The result is a dictionary whose keys carry the bookmark text, with an optional
            // leading "*" marker, and whose values are the referenced elements.
            m_dataAccess.GetCrossReferenceFiles(out documentRefList, false, DataAccess.IndexType.CrossRefDocs, true, true);

            // Keys and Values of one unmodified Dictionary enumerate in matching order, so index i
            // in docRefList and refListstr refers to the same key/value pair.
            docRefList = new List<Element>(
                documentRefList.Values.Cast<Element>().ToList());
            refListstr = new StringList(documentRefList.Keys.Cast<string>().ToList());

            Element selectedDocRef = null;
            string elementText = string.Empty, sectionText = string.Empty, pageText,
                bookmark;
            // Set to true for each entry; see the "*" check inside the loop for how it flips.
            bool firstBookMarkAnalyzed = true;
            XsdDealProof.docRefList documentRefListNode = new XsdDealProof.docRefList();
            List<XsdDealProof.docRef> xsddocRefList = new List<XsdDealProof.docRef>();

            // The loop goes by index rather than foreach because i is needed both to pair each
            // element with its key and to build refId.
            for (int i = 0; i < docRefList.Count(); i++)
            {
                selectedDocRef = docRefList.ElementAt(i);
                var bookMarkText = refListstr.ElementAt(i);

                // A null value still produces an entry, but its text, section, page and bookmark
                // fields are empty strings.
                if (selectedDocRef != null)
                {
                    selectedDocRef.GetElementText(out elementText);
                    sectionText = selectedDocRef.GetSectionText();
                    pageText = selectedDocRef.Page.ToString();
                    bookmark = selectedDocRef.Bookmark;
                    // The start and end of the element's location become absolute character
                    // offsets, which are written to bm1OffsetStart and bm1OffsetEnd below.
                    absStringStartOffset = GetAbsoluteCharOffsetToPoint(selectedDocRef.Location.Start);
                    absStringEndOffset = GetAbsoluteCharOffsetToPoint(selectedDocRef.Location.End);
                }
                else
                {
                    elementText = string.Empty;
                    sectionText = string.Empty;
                    pageText = string.Empty;
                    bookmark = string.Empty;
                }

                // A key starting with "*" turns firstBookMarkAnalyzed off for this entry only; it
                // is set back to true for each entry. Unstarred entries get analyzed "Y" with the
                // original document as location; starred ones get "N" with an empty location.
                firstBookMarkAnalyzed = true;
                if (bookMarkText.StartsWith("*", StringComparison.Ordinal))
                {
                    firstBookMarkAnalyzed = false;
                    bookMarkText = bookMarkText.Substring(1);

                }
                XsdDealProof.docRef xsdDocRef = new XsdDealProof.docRef();

                // refId is 1-based, so the entry at i = 2 gets "3".
                xsdDocRef.refId = (i + 1).ToString();
                if (firstBookMarkAnalyzed)
                {
                    xsdDocRef.location = m_originalDocName;
                    xsdDocRef.analyzed = "Y";
                }
                else
                {
                    xsdDocRef.location = string.Empty;
                    xsdDocRef.analyzed = "N";
                }

                xsdDocRef.bm1 = bookmark;
                xsdDocRef.bm2 = string.Empty;
                xsdDocRef.bm1OffsetEnd = absStringEndOffset.ToString();
                xsdDocRef.bm1OffsetStart = absStringStartOffset.ToString();
                // This default names the original document. It is overwritten below when the
                // element comes from an included template.
                xsdDocRef.refDocName = m_originalDocName;
                // ParaNum is the paragraph offset of the element's start point, or an empty string
                // when there is no element.
                xsdDocRef.ParaNum = selectedDocRef != null ? selectedDocRef.Location.Start.OffsetParagraph.ToString() : string.Empty;
                // Any negative result, including -1, is written as "0". A non-negative index is
                // written unchanged.
                int textInstanceCount = FindHighlightingTextInstanceIndex(selectedDocRef, false);
                xsdDocRef.TextInstanceCount = textInstanceCount > -1 ? textInstanceCount.ToString() : "0";

                // For an included-template provision, the entry names the template instead. The
                // first IncludedTemplateDetailList item with a matching IncludedTemplateId is
                // used, and refDocName becomes an empty string when none matches.
                if (selectedDocRef != null && selectedDocRef.Provision != null && selectedDocRef.Provision.isIncludeTemplateProvision)
                {
                    IncludedTemplateDetails includedTemplateDetails = IncludedTemplateDetailList.Where(details => details.IncludedTemplateId == selectedDocRef.Provision.IncludedTemplateId).FirstOrDefault();
                    xsdDocRef.refDocName = includedTemplateDetails != null ? includedTemplateDetails.IncludedTemplateName : string.Empty;
                }

                // The title holds the element text as a single-item array.
                XsdDealProof.title title = new XsdDealProof.title();
                title.Text = new[] { elementText };
                xsdDocRef.title = title;
                xsdDocRef.page = pageText;
                xsdDocRef.section = sectionText;
                xsddocRefList.Add(xsdDocRef);
            }

            // The new list node is assigned even when no entries were produced, so an empty
            // cross-reference result gives an empty docRef array.
            documentRefListNode.docRef = xsddocRefList.ToArray();
            documentNode.docRefList = documentRefListNode;
            return true;
        }

        /// <summary>
        /// Adds attach template reference list to the document.
        /// </summary>
        /// <param name="documentNode"></param>
        private bool AddAttachTemplateReferenceList(ref XsdDealProof.document documentNode)
        {
            // Builds one attachTemplateRef per attach-template markup element, using the same
            // field mapping as AddDocumentReferenceList. The list comes from m_dataAccess instead
            // of a keyed dictionary.
            long absStringStartOffset = 0;
            long absStringEndOffset = 0;
            string[] ExistingmarkupValues = new string[0];
            List<MainElement> attachTemplateMarkupList = new List<MainElement>();
            // Both lists are passed by ref and filled by the data-access call. Only
            // attachTemplateMarkupList is read afterward.
            m_dataAccess.GetAttachTemplateMarkup(ref ExistingmarkupValues, ref attachTemplateMarkupList);

            Element selectedDocRef = null;
            string attachMarkup, elementText = string.Empty, sectionText = string.Empty, pageText, bookmark;
            bool firstBookMarkAnalyzed = false;
            XsdDealProof.attachTemplateRefList attachTempRefListNode = new XsdDealProof.attachTemplateRefList();
            List<XsdDealProof.attachTemplateRef> xsdAttachTempRefList = new List<XsdDealProof.attachTemplateRef>();

            for (int i = 0; i < attachTemplateMarkupList.Count(); i++)
            {
                selectedDocRef = attachTemplateMarkupList.ElementAt(i);
                // Here the "*" marker is looked for in the element's ToString() text rather than
                // in a dictionary key. A null element yields an empty string, which never matches.
                attachMarkup = selectedDocRef != null ? selectedDocRef.ToString() : string.Empty;

                if (selectedDocRef != null)
                {
                    selectedDocRef.GetElementText(out elementText);
                    sectionText = selectedDocRef.GetSectionText();
                    pageText = selectedDocRef.Page.ToString();
                    bookmark = selectedDocRef.Bookmark;
                    absStringStartOffset = GetAbsoluteCharOffsetToPoint(selectedDocRef.Location.Start);
                    absStringEndOffset = GetAbsoluteCharOffsetToPoint(selectedDocRef.Location.End);
                }
                else
                {
                    elementText = string.Empty;
                    sectionText = string.Empty;
                    pageText = string.Empty;
                    bookmark = string.Empty;
                }

                // A leading "*" sets the flag to false and is stripped from the markup text.
                if (attachMarkup.StartsWith("*", StringComparison.Ordinal))
                {
                    firstBookMarkAnalyzed = false;
                    attachMarkup = attachMarkup.Substring(1);

                }
                XsdDealProof.attachTemplateRef xsdAttachTempRef = new XsdDealProof.attachTemplateRef();

                // As with document references, numbering is 1-based by list position.
                xsdAttachTempRef.refId = (i + 1).ToString();
                if (firstBookMarkAnalyzed)
                {
                    xsdAttachTempRef.location = m_originalDocName;
                    xsdAttachTempRef.analyzed = "Y";
                }
                else
                {
                    xsdAttachTempRef.location = string.Empty;
                    xsdAttachTempRef.analyzed = "N";
                }

                xsdAttachTempRef.bm1 = bookmark;
                xsdAttachTempRef.bm2 = string.Empty;
                xsdAttachTempRef.bm1OffsetEnd = absStringEndOffset.ToString();
                xsdAttachTempRef.bm1OffsetStart = absStringStartOffset.ToString();
                xsdAttachTempRef.refDocName = m_originalDocName;
                xsdAttachTempRef.ParaNum = selectedDocRef != null ? selectedDocRef.Location.Start.OffsetParagraph.ToString() : string.Empty;
                // A negative index from the highlighting lookup becomes "0" here as well.
                int textInstanceCount = FindHighlightingTextInstanceIndex(selectedDocRef, false);
                xsdAttachTempRef.TextInstanceCount = textInstanceCount > -1 ? textInstanceCount.ToString() : "0";

                // An element from an included template reports that template's name, or an empty
                // string if no IncludedTemplateDetails entry has the same id.
                if (selectedDocRef != null && selectedDocRef.Provision != null && selectedDocRef.Provision.isIncludeTemplateProvision)
                {
                    IncludedTemplateDetails includedTemplateDetails = IncludedTemplateDetailList.Where(details => details.IncludedTemplateId == selectedDocRef.Provision.IncludedTemplateId).FirstOrDefault();
                    xsdAttachTempRef.refDocName = includedTemplateDetails != null ? includedTemplateDetails.IncludedTemplateName : string.Empty;
                }

                XsdDealProof.title title = new XsdDealProof.title();
                title.Text = new[] { elementText };
                xsdAttachTempRef.title = title;
                xsdAttachTempRef.page = pageText;
                xsdAttachTempRef.section = sectionText;
                xsdAttachTempRefList.Add(xsdAttachTempRef);
            }

            // The attach-template list node on the document is replaced with the entries built
            // here.
            attachTempRefListNode.attachTemplate = xsdAttachTempRefList.ToArray();
            documentNode.attachTemplateRefList = attachTempRefListNode;
            return true;
        }

        /// <summary>
        /// Adds Lawyer attribute list to the document.
        /// </summary>
        /// <param name="documentProfile"></param>
        /// <param name="lawyerList"></param>
        private bool AddLawyerList(XsdDealProof.documentProfile documentProfile, MainElementList lawyerList )
        {
            // Writes one lawyer entry per element into the given documentProfile, in location
            // order.
            long absStringStartOffset = 0;
            long absStringEndOffset = 0;

            // The caller's list is sorted in place, so the caller sees the new order after this
            // call returns.
            lawyerList.SortAlphabeticallyByLocation();

            // An empty list leaves documentProfile.lawyerList as it was instead of assigning an
            // empty array.
            if (lawyerList.Count > 0)
            {
                List<XsdDealProof.lawyer> xsdLawyerList = new List<XsdDealProof.lawyer>();
                // The foreach variable type makes each element an explicit cast to
                // InstrumentAttribute. An element of another type throws InvalidCastException.
                foreach (InstrumentAttribute instrumentAttribute in lawyerList)
                {
                    string elementText, bookmark;

                    if (instrumentAttribute != null)
                    {
                        instrumentAttribute.GetElementText(out elementText);
                        bookmark = instrumentAttribute.Bookmark;
                        // Offsets come from the same location-to-absolute-offset conversion used
                        // for references.
                        absStringStartOffset = GetAbsoluteCharOffsetToPoint(instrumentAttribute.Location.Start);
                        absStringEndOffset = GetAbsoluteCharOffsetToPoint(instrumentAttribute.Location.End);
                    }
                    else
                    {
                        elementText = string.Empty;
                        bookmark = string.Empty;
                    }
                    XsdDealProof.lawyer xsdLawyer = new XsdDealProof.lawyer();
                    xsdLawyer.bm1 = bookmark;
                    xsdLawyer.bm2 = string.Empty;
                    xsdLawyer.bm1OffsetEnd = absStringEndOffset.ToString();
                    xsdLawyer.bm1OffsetStart = absStringStartOffset.ToString();
                    // The lawyer's element text goes into partyName. The lawyer entry has no
                    // separate name field.
                    xsdLawyer.partyName = elementText;
                    xsdLawyerList.Add(xsdLawyer);
                }
                // The array is assigned only when the list had entries, in the sorted order.
                documentProfile.lawyerList = xsdLawyerList.ToArray();
            }

            return true;
        }

        /// <summary>
        /// Adds LawFirm attribute list to the document.
        /// </summary>
        /// <param name="documentProfile"></param>
        /// <param name="lawFirmList"></param>
        private bool AddLawFirmList(XsdDealProof.documentProfile documentProfile, MainElementList lawFirmList)
        {
            // Mirrors AddLawyerList but produces firm entries stored in
            // documentProfile.lawFirmList.
            long absStringStartOffset = 0;
            long absStringEndOffset = 0;

            // Sorting here also reorders the caller's lawFirmList in place.
            lawFirmList.SortAlphabeticallyByLocation();

            if (lawFirmList.Count > 0)
            {
                List<XsdDealProof.firm> xsdFirmList = new List<XsdDealProof.firm>();
                // Each element is cast to InstrumentAttribute by the foreach, with the same
                // exception on a mismatched type.
                foreach (InstrumentAttribute instrumentAttribute in lawFirmList)
                {
                    string elementText, bookmark;

                    if (instrumentAttribute != null)
                    {
                        instrumentAttribute.GetElementText(out elementText);
                        bookmark = instrumentAttribute.Bookmark;
                        absStringStartOffset = GetAbsoluteCharOffsetToPoint(instrumentAttribute.Location.Start);
                        absStringEndOffset = GetAbsoluteCharOffsetToPoint(instrumentAttribute.Location.End);
                    }
                    else
                    {
                        elementText = string.Empty;
                        bookmark = string.Empty;
                    }
                    XsdDealProof.firm xsdFirm = new XsdDealProof.firm();
                    xsdFirm.bm1 = bookmark;
                    xsdFirm.bm2 = string.Empty;
                    xsdFirm.bm1OffsetStart = absStringStartOffset.ToString();
                    xsdFirm.bm1OffsetEnd = absStringEndOffset.ToString();
                    // As with lawyers, the firm's element text is stored as partyName.
                    xsdFirm.partyName = elementText;
                    xsdFirmList.Add(xsdFirm);
                }
                // When lawFirmList is empty, documentProfile.lawFirmList is not assigned.
                documentProfile.lawFirmList = xsdFirmList.ToArray();
            }
            return true;
        }

        /// <summary>
        /// Adds GoverningLaw attribute list to the document.
        /// </summary>
        /// <param name="documentProfile"></param>
        /// <param name="governingLawList"></param>
        private bool AddGoverningLawList(XsdDealProof.documentProfile documentProfile, MainElementList governingLawList)
        {
            // Writes governing-law elements into documentProfile.governingLawList as party
            // entries, in location order.
            long absStringStartOffset = 0;
            long absStringEndOffset = 0;

            governingLawList.SortAlphabeticallyByLocation();
            // The count is captured after sorting and used only to skip empty lists.
            int govListCount = governingLawList.Count;

            MainElement instrumentAttribute = null;
            if (govListCount > 0)
            {
                List<XsdDealProof.party> xsdPartyList = new List<XsdDealProof.party>();
                foreach (Element element in governingLawList)
                {
                    // This method casts each element to MainElement instead of
                    // InstrumentAttribute, so it accepts any MainElement. A different element type
                    // throws InvalidCastException.
                    instrumentAttribute = (MainElement)element;
                    string elementText, bookmark;

                    if (instrumentAttribute != null)
                    {
                        instrumentAttribute.GetElementText(out elementText);
                        bookmark = instrumentAttribute.Bookmark;
                        absStringStartOffset = GetAbsoluteCharOffsetToPoint(instrumentAttribute.Location.Start);
                        absStringEndOffset = GetAbsoluteCharOffsetToPoint(instrumentAttribute.Location.End);
                    }
                    else
                    {
                        elementText = string.Empty;
                        bookmark = string.Empty;
                    }
                    // Governing-law entries reuse the party type, with the element text in
                    // partyName.
                    XsdDealProof.party xsdParty = new XsdDealProof.party();
                    xsdParty.bm1 = bookmark;
                    xsdParty.bm2 = string.Empty;
                    xsdParty.bm1OffsetStart = absStringStartOffset.ToString();
                    xsdParty.bm1OffsetEnd = absStringEndOffset.ToString();
                    xsdParty.partyName = elementText;
                    xsdPartyList.Add(xsdParty);
                }
                // The array is assigned only when the list had at least one element, so an empty
                // list leaves governingLawList as it was.
                documentProfile.governingLawList = xsdPartyList.ToArray();
            }
            return true;
        }
    }
}
