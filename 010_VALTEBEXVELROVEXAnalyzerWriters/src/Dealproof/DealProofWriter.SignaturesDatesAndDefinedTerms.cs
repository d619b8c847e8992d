/*
 * Builds the signature-block, include-template and defined-term sections of a DealProof document
 * object from the elements that m_dataAccess returns. Each Add method turns every chosen element
 * into an Xsd.DealProof record. The record gets the element's page, bookmark and absolute
 * character offsets from GetAbsoluteCharOffsetToPoint, plus its section text, outline path and a
 * title whose instance count comes from FindHighlightingTextInstanceIndex. Each record passes
 * through ElementProcessor, and the finished array is assigned to a property of the document
 * passed by ref. Signature blocks hand their party entries to FindPartiesInsideSignature, which
 * writes back into the caller's offset variables. Defined terms depend on configuration and on
 * cross-reference mode to decide which terms are written and which reference fields they carry.
 */
using VALTEBEX.VELROVEX.Analyzer.Common;
using VALTEBEX.VELROVEX.Analyzer.Configuration;
using VALTEBEX.VELROVEX.Analyzer.Document;
using VALTEBEX.VELROVEX.Analyzer.Jargon;
using VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace VALTEBEX.VELROVEX.Analyzer.Writers.Dealproof
{
    public partial class DealProofWriter
        : VALTEBEX.VELROVEX.Analyzer.Shared.IAnalysisFileWriter
    {
        /// <summary>
        /// Reads pairs of (signature term list, party list) and builds one SignatureBlockReference
        /// for each pair whose key list has a first element. The result is stored in
        /// documentObj.SignatureBlockList, and the method returns true in every case. The list's
        /// instrumentId and instrumentTitle are taken from each processed term in turn, so the last
        /// processed pair decides them. With no pairs, documentObj still gets a container whose
        /// SignatureBlock is an empty array, and this method leaves its instrument fields
        /// unassigned.
        /// </summary>
        private bool AddDocumentSignatureBlockList(ref VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.document documentObj)
        {
            string[] columnList = new string[0];
            List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockList> signatureBlockList = new List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockList>();
            // The single container that ends up on documentObj; the records themselves are
            // gathered in SignatureBlockList below.
            VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockList signatureBlockList1 = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockList();
            long absoluteCharOffsetStart = 0;
            long absoluteCharOffsetEnd = 0;

            // Collects the block records in pair order; this name differs only in case from
            // signatureBlockList above.
            List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockReference> SignatureBlockList = new List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockReference>();
            List<KeyValuePair<VALTEBEX.VELROVEX.Analyzer.Document.ElementList, VALTEBEX.VELROVEX.Analyzer.Document.ElementList>> SignatureBlockTerms = new List<KeyValuePair<VALTEBEX.VELROVEX.Analyzer.Document.ElementList, VALTEBEX.VELROVEX.Analyzer.Document.ElementList>>();
            // Filled by ref: each pair's Key holds the signature term as its first element, and
            // its Value holds the party elements found inside that signature.
            m_dataAccess.GetSignatureBlockTerms(ref SignatureBlockTerms);
            string elementText;
            string elementPage;
            string sectionText = String.Empty;
            string elementBookmark;
            string elementPath = string.Empty;
            Int32 iTemp = 0;

            foreach (KeyValuePair<VALTEBEX.VELROVEX.Analyzer.Document.ElementList, VALTEBEX.VELROVEX.Analyzer.Document.ElementList> SignatureBlockTermListPair in SignatureBlockTerms)
            {
                VALTEBEX.VELROVEX.Analyzer.Document.ElementList SignatureTermTextList = SignatureBlockTermListPair.Key;
                VALTEBEX.VELROVEX.Analyzer.Document.ElementList SignatureTermPartiesList = SignatureBlockTermListPair.Value;
                // An empty key list gives null here, so that pair produces no record, though iTemp
                // still advances for it.
                VALTEBEX.VELROVEX.Analyzer.Document.Element SignatureTerm = SignatureTermTextList.FirstOrDefault();
                if (SignatureTerm != null)
                {
                    elementText = SignatureTerm.GetElementText().ToString();

                    elementPage = String.Empty;
                    sectionText = String.Empty;
                    elementBookmark = string.Empty;

                    if (SignatureTerm != null)
                    {
                        elementPage = SignatureTerm.Page.ToString();
                        elementBookmark = SignatureTerm.Bookmark;
                        // These offsets feed both ElementProcessor and the title below.
                        // FindPartiesInsideSignature overwrites them later, after the title has
                        // already stored them as strings.
                        absoluteCharOffsetStart = GetAbsoluteCharOffsetToPoint(SignatureTerm.Location.Start);
                        absoluteCharOffsetEnd = GetAbsoluteCharOffsetToPoint(SignatureTerm.Location.End);
                        sectionText = SignatureTerm.GetSectionText();
                        elementPath = GetElementOutlinePath(SignatureTerm);
                    }
                    else
                    {
                        elementPage = String.Empty;
                        elementBookmark = String.Empty;
                        sectionText = String.Empty;
                    }

                    Xsd.DealProof.SignatureBlockReference currSignatureBlockReference = new Xsd.DealProof.SignatureBlockReference();

                    currSignatureBlockReference.instrumentTitle = SignatureTerm.ContainingInstrumentTitle;
                    currSignatureBlockReference.analyzed = "n";
                    currSignatureBlockReference.instrumentId = SignatureTerm.ContainingInstrumBookmark;
                    currSignatureBlockReference.refDocName = m_originalDocName;
                    // refId is one-based and counts every pair, skipped ones included. If the
                    // second pair has an empty key list, the third pair's block gets refId "3".
                    currSignatureBlockReference.refId = (iTemp + 1).ToString();
                    currSignatureBlockReference.location = String.Empty;

                    object SignatureTermReference = currSignatureBlockReference;
                    // The record is passed as object by ref. The end offset string is passed
                    // before the start offset string, the same order used at every
                    // ElementProcessor call in this file.
                    ElementProcessor(ref SignatureTermReference, elementBookmark, String.Empty, absoluteCharOffsetEnd.ToString(), absoluteCharOffsetStart.ToString());

                    Xsd.DealProof.title currTitle = new Xsd.DealProof.title();
                    currTitle.Text = new string[] { elementText };
                    currTitle.bm1 = elementBookmark;
                    currTitle.bm2 = String.Empty;
                    currTitle.bm1OffsetEnd = absoluteCharOffsetEnd.ToString();
                    currTitle.bm1OffsetStart = absoluteCharOffsetStart.ToString();
                    currTitle.ParaNum = SignatureTerm.Location.Start.OffsetParagraph.ToString();
                    // Any index below zero is written as "0"; for example, -1 gives "0" and 2
                    // gives "2".
                    int iInstanceIndex = FindHighlightingTextInstanceIndex(SignatureTerm, false);
                    currTitle.TextInstanceCount = iInstanceIndex > -1 ? iInstanceIndex.ToString() : "0";
                    currSignatureBlockReference.title = currTitle;
                    currSignatureBlockReference.page = elementPage;
                    currSignatureBlockReference.section = sectionText;
                    currSignatureBlockReference.path = elementPath;
                    // This takes a snapshot of the blocks added so far, which excludes the current
                    // one. The assignment after the loop replaces it with the full array.
                    signatureBlockList1.SignatureBlock = SignatureBlockList.ToArray();
                    signatureBlockList1.instrumentId = SignatureTerm.ContainingInstrumBookmark;
                    signatureBlockList1.instrumentTitle = SignatureTerm.ContainingInstrumentTitle;

                    //// Find Termes defining the parties inside the signatures and assign it to currSignatureBlockReference.SignaturePartyList
                    if (SignatureTermPartiesList != null)
                    {
                        // Offsets go by ref, so afterwards they hold the last party's span. That
                        // does not change the current block, whose title already copied its
                        // offsets as strings.
                        FindPartiesInsideSignature(SignatureTermPartiesList, currSignatureBlockReference, ref absoluteCharOffsetStart,ref absoluteCharOffsetEnd);
                    }

                    // The block is added only after its party list has been attached.
                    SignatureBlockList.Add(currSignatureBlockReference);
                }
                iTemp++;
            }

            // This final assignment includes every block, so the per-iteration snapshots above do
            // not survive.
            signatureBlockList1.SignatureBlock = SignatureBlockList.ToArray();
            documentObj.SignatureBlockList = signatureBlockList1;

            return true;
        }
        
        /// <summary>
        /// Builds a SignaturePartyReference for each element in partiesInSignature and stores them
        /// as an array on SignatureBlockTerm.SignaturePartyList. Each party's start and end offsets
        /// are written into the caller's variables through the ref parameters, so after the call
        /// they describe the last party. Party records get page, path, bookmark and title but no
        /// section text.
        /// </summary>
        private void FindPartiesInsideSignature(VALTEBEX.VELROVEX.Analyzer.Document.ElementList partiesInSignature, VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockReference SignatureBlockTerm, ref long absoluteCharOffsetStart, ref long absoluteCharOffsetEnd)
        {
            string[] columnList = null;
            List<Xsd.DealProof.SignaturePartyReference> SignaturePartyList = new List<Xsd.DealProof.SignaturePartyReference>();

            string elementPage;
            string elementBookmark;
            string elementPath = string.Empty;
            String namedEntityDefinition = string.Empty;
            String mouseOverMessage ="";
            foreach (VALTEBEX.VELROVEX.Analyzer.Document.Element currListBoxItem in partiesInSignature)
            {

                if (partiesInSignature.Count > 0)
                {
                    // The party's own text becomes the title text; it is not kept in
                    // instrumentTitle.
                    string elementText = currListBoxItem.GetElementText().ToString();
                    if (currListBoxItem != null)
                    {
                        elementPage = currListBoxItem.Page.ToString();
                        elementBookmark = currListBoxItem.Bookmark;
                        // These overwrite the caller's offsets through the ref parameters. Each
                        // party's title copies them as strings right after this.
                        absoluteCharOffsetStart = GetAbsoluteCharOffsetToPoint(currListBoxItem.Location.Start);
                        absoluteCharOffsetEnd = GetAbsoluteCharOffsetToPoint(currListBoxItem.Location.End);
                        String sectionText = currListBoxItem.GetSectionText();
                        elementPath = GetElementOutlinePath(currListBoxItem);
                        
                    }
                    else
                    {
                        elementPage = String.Empty;
                        elementBookmark = String.Empty;
                        String sectionText = String.Empty;
                    }

                    Xsd.DealProof.SignaturePartyReference currSignaturePartyReference = new Xsd.DealProof.SignaturePartyReference();

                    currSignaturePartyReference.instrumentTitle = elementText;

                    // This assignment wins over the one above, so instrumentTitle ends as the
                    // containing instrument's title.
                    currSignaturePartyReference.instrumentTitle =currListBoxItem.ContainingInstrumentTitle ;
                    currSignaturePartyReference.instrumentId = currListBoxItem.ContainingInstrumBookmark;
                    currSignaturePartyReference.refDocName = m_originalDocName;
                    currSignaturePartyReference.location = String.Empty;
                    // The bookmark is set on the record itself as well as on its title below.
                    currSignaturePartyReference.bm1 = currListBoxItem.Bookmark;

                    object SinaturePartyReference = currSignaturePartyReference; 
                    ElementProcessor(ref SinaturePartyReference, elementBookmark, String.Empty, absoluteCharOffsetEnd.ToString(), absoluteCharOffsetStart.ToString());

                    Xsd.DealProof.title currTitle = new Xsd.DealProof.title();
                    currTitle.Text = new string[] { elementText };
                    currTitle.bm1 = elementBookmark;
                    currTitle.bm2 = String.Empty;
                    currTitle.bm1OffsetEnd = absoluteCharOffsetEnd.ToString();
                    currTitle.bm1OffsetStart = absoluteCharOffsetStart.ToString();
                    currTitle.ParaNum = currListBoxItem.Location.Start.OffsetParagraph.ToString();
                    int iInstanceIndex =FindHighlightingTextInstanceIndex(currListBoxItem, false);
                    currTitle.TextInstanceCount = iInstanceIndex > -1 ? iInstanceIndex.ToString() : "0";
                    currSignaturePartyReference.title = currTitle;

                    currSignaturePartyReference.page = elementPage;
                    currSignaturePartyReference.path = elementPath;


                    SignaturePartyList.Add(currSignaturePartyReference);
                }
                // The array is rebuilt after every element, so once the loop ends it holds all
                // parties in list order.
                SignatureBlockTerm.SignaturePartyList = SignaturePartyList.ToArray();
            }
            // When the party list is empty the loop never runs, and this still sets an empty array
            // instead of leaving the property unassigned. A value that is already set is left
            // alone.
            if (SignatureBlockTerm.SignaturePartyList == null)
            {
                SignatureBlockTerm.SignaturePartyList = SignaturePartyList.ToArray();

            }
        }
        /// <summary>
        /// Builds SignatureBlockReference records from GetSignatureBlockTerms with the same steps
        /// and field values as AddDocumentSignatureBlockList. It also assigns
        /// documentObj.SignatureBlockList, so if both methods run on one document, the later call's
        /// container replaces the earlier one. It returns true in every case.
        /// </summary>
        private bool AddDocumentSignatureReferencesList(ref VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.document documentObj)
        {
            string[] columnList = new string[0];

            List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockList> signatureBlockList = new List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockList>();
            VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockList signatureBlockList1 = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockList();
            long absoluteCharOffsetStart = 0;
            long absoluteCharOffsetEnd = 0;

            List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockReference> SignatureBlockList = new List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockReference>();
            List<KeyValuePair<VALTEBEX.VELROVEX.Analyzer.Document.ElementList, VALTEBEX.VELROVEX.Analyzer.Document.ElementList>> SignatureBlockTerms = new List<KeyValuePair<VALTEBEX.VELROVEX.Analyzer.Document.ElementList, VALTEBEX.VELROVEX.Analyzer.Document.ElementList>>();
            m_dataAccess.GetSignatureBlockTerms(ref SignatureBlockTerms);
            string elementText;
            string elementPage;
            string sectionText = String.Empty;
            string elementBookmark;
            string elementPath = string.Empty;

            Int32 iTemp = 0;

            foreach (KeyValuePair<VALTEBEX.VELROVEX.Analyzer.Document.ElementList, VALTEBEX.VELROVEX.Analyzer.Document.ElementList> SignatureBlockTermListPair in SignatureBlockTerms)
            {
                VALTEBEX.VELROVEX.Analyzer.Document.ElementList SignatureTermTextList = SignatureBlockTermListPair.Key;
                VALTEBEX.VELROVEX.Analyzer.Document.ElementList SignatureTermPartiesList = SignatureBlockTermListPair.Value;

                // An empty key list yields null; no record is made for it, but iTemp still
                // advances at the loop end.
                VALTEBEX.VELROVEX.Analyzer.Document.Element SignatureTerm = SignatureTermTextList.FirstOrDefault();
                if (SignatureTerm != null)
                {
                    elementText = SignatureTerm.GetElementText().ToString();

                    elementPage = String.Empty;
                    sectionText = String.Empty;
                    elementBookmark = String.Empty;

                    if (SignatureTerm != null)
                    {
                        elementPage = SignatureTerm.Page.ToString();
                        elementBookmark = SignatureTerm.Bookmark;

                        absoluteCharOffsetStart = GetAbsoluteCharOffsetToPoint(SignatureTerm.Location.Start);
                        absoluteCharOffsetEnd = GetAbsoluteCharOffsetToPoint(SignatureTerm.Location.End);
                        sectionText = SignatureTerm.GetSectionText();
                        elementPath = GetElementOutlinePath(SignatureTerm);
                    }
                    else
                    {
                        elementPage = String.Empty;
                        elementBookmark = String.Empty;
                        sectionText = String.Empty;
                    }

                    VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockReference currSignatureBlockReference = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.SignatureBlockReference();

                    currSignatureBlockReference.instrumentTitle = SignatureTerm.ContainingInstrumentTitle;
                    currSignatureBlockReference.analyzed = "n";
                    currSignatureBlockReference.instrumentId = SignatureTerm.ContainingInstrumBookmark;
                    currSignatureBlockReference.refDocName = m_originalDocName;
                    // One-based position among all pairs, so skipped pairs leave gaps in the refId
                    // sequence.
                    currSignatureBlockReference.refId = (iTemp + 1).ToString();
                    currSignatureBlockReference.location = String.Empty;

                    object SignatureTermReference = currSignatureBlockReference;
                    ElementProcessor(ref SignatureTermReference, elementBookmark, String.Empty, absoluteCharOffsetEnd.ToString(), absoluteCharOffsetStart.ToString());

                    Xsd.DealProof.title currTitle = new Xsd.DealProof.title();
                    currTitle.Text = new string[] { elementText };
                    currTitle.bm1 = elementBookmark;
                    currTitle.bm2 = String.Empty;
                    currTitle.bm1OffsetEnd = absoluteCharOffsetEnd.ToString();
                    currTitle.bm1OffsetStart = absoluteCharOffsetStart.ToString();
                    currTitle.ParaNum = SignatureTerm.Location.Start.OffsetParagraph.ToString();
                    int iInstanceIndex = FindHighlightingTextInstanceIndex(SignatureTerm, false);
                    currTitle.TextInstanceCount = iInstanceIndex > -1 ? iInstanceIndex.ToString() : "0";
                    currSignatureBlockReference.title = currTitle;
                    currSignatureBlockReference.page = elementPage;
                    currSignatureBlockReference.section = sectionText;
                    currSignatureBlockReference.path = elementPath;
                    // This is an interim array without the current block; the assignment after the
                    // loop replaces it.
                    signatureBlockList1.SignatureBlock = SignatureBlockList.ToArray();
                    signatureBlockList1.instrumentId = SignatureTerm.ContainingInstrumBookmark;
                    signatureBlockList1.instrumentTitle = SignatureTerm.ContainingInstrumentTitle;

                    //Find Termes defining the parties inside the signatures and assign it to currSignatureBlockReference.SignaturePartyList
                    if (SignatureTermPartiesList != null)
                    {
                        // Writes the parties' offsets back into the local offset variables; the
                        // block's title has already stored its own offsets as strings.
                        FindPartiesInsideSignature(SignatureTermPartiesList, currSignatureBlockReference, ref absoluteCharOffsetStart, ref absoluteCharOffsetEnd);

                    }

                    SignatureBlockList.Add(currSignatureBlockReference);
                }
                iTemp++;
            }

            signatureBlockList1.SignatureBlock = SignatureBlockList.ToArray();
            documentObj.SignatureBlockList = signatureBlockList1;



            return true;
        }

        /// <summary>
        /// OrderBy creates a new list, so the caller's variable must be reassigned, which is why
        /// the parameter is ref. OrderBy is a stable sort, so dates with equal RealDate keep their
        /// previous relative order.
        /// </summary>
        private void SortChronologicaly(ref List<VALTEBEX.VELROVEX.Analyzer.Document.Date> DateReferencesList)
        {
            DateReferencesList = DateReferencesList.OrderBy(a => a.RealDate).ToList();
        }

        private void SortByLocation(ref List<VALTEBEX.VELROVEX.Analyzer.Document.Date> DateReferencesList)
        {
            // Uses the default comparer for the Location type and keeps the original order for
            // equal locations. Like the chronological sort, it hands the caller a new list through
            // ref.
            DateReferencesList = DateReferencesList.OrderBy(a => a.Location).ToList();
        }

        /// <summary>
        /// Compares with string equality, which is ordinal and case-sensitive, and returns the
        /// first match's position through index. When nothing matches, index is -1 and the method
        /// returns false.
        /// </summary>
        private bool CheckIfDateIsAlreadyPresent(List<string> tempUniqueDatesList, string selectedDateReference, out int index)
        {
            index = tempUniqueDatesList.FindIndex(a => a == selectedDateReference);
            if (index > -1)
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Fetches include-template elements and writes one IncludeTemplate record for each element
        /// whose Provision is not flagged isIncludeTemplateProvision.
        /// documentObj.IncludeTemplateList is assigned only when the fetched list is non-empty;
        /// otherwise the method leaves it untouched. It returns true in every case.
        /// </summary>
        private bool AddDocumentIncludeTemplateList(ref VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.document documentObj)
        {
            string[] columnList = new string[0];

            List<VALTEBEX.VELROVEX.Analyzer.Document.MainElement> IncludeTemplateList = new List<VALTEBEX.VELROVEX.Analyzer.Document.MainElement>();
            VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.IncludeTemplateList includeTemplateList = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.IncludeTemplateList();

            long absoluteCharOffsetStart = 0;
            long absoluteCharOffsetEnd = 0;


            List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.IncludeTemplate> itemsList = new List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.IncludeTemplate>();


            m_dataAccess.GetIncludeTemplateTerms(ref columnList, ref IncludeTemplateList);

            // Count() is taken once, so the loop bound is fixed at the fetched size.
            int iValidRecordsCount = IncludeTemplateList.Count();
            string elementText;
            string elementPage;
            string sectionText = string.Empty;
            string elementBookmark;
            string elementPath = string.Empty;

            if (iValidRecordsCount > 0)
            {
                
                for (int i = 0; i < iValidRecordsCount; i++)
                {
                    VALTEBEX.VELROVEX.Analyzer.Document.Element SelectedIncludeTemplate = IncludeTemplateList.ElementAt(i);
                    // Elements flagged as include-template provisions are passed over, but refId
                    // below still uses their position, so it can skip numbers.
                    if (SelectedIncludeTemplate == null || !SelectedIncludeTemplate.Provision.isIncludeTemplateProvision)
                    {
                        // The title text here comes from the element's ToString, not from
                        // GetElementText as in the other sections.
                        elementText = IncludeTemplateList.ElementAt(i).ToString();

                        elementPage = string.Empty;
                        elementBookmark = string.Empty;
                        sectionText = string.Empty;

                        if (SelectedIncludeTemplate != null)
                        {
                            elementPage = SelectedIncludeTemplate.Page.ToString();
                            elementBookmark = SelectedIncludeTemplate.Bookmark;
                            absoluteCharOffsetStart = GetAbsoluteCharOffsetToPoint(SelectedIncludeTemplate.Location.Start);
                            absoluteCharOffsetEnd = GetAbsoluteCharOffsetToPoint(SelectedIncludeTemplate.Location.End);
                            sectionText = SelectedIncludeTemplate.GetSectionText();
                            elementPath = GetElementOutlinePath(SelectedIncludeTemplate);
                        }
                        else
                        {
                            elementPage = string.Empty;
                            elementBookmark = string.Empty;
                            sectionText = string.Empty;
                        }

                        Xsd.DealProof.IncludeTemplate currIncludeTemplate = new Xsd.DealProof.IncludeTemplate();

                        currIncludeTemplate.instrumentTitle = SelectedIncludeTemplate.ContainingInstrumentTitle;
                        currIncludeTemplate.analyzed = "n";
                        currIncludeTemplate.instrumentId = SelectedIncludeTemplate.ContainingInstrumBookmark;
                        currIncludeTemplate.refDocName = m_originalDocName;
                        // One-based position in the full fetched list, for example the fourth
                        // element gets "4" even if earlier ones were passed over.
                        currIncludeTemplate.refId = (i + 1).ToString();
                        currIncludeTemplate.location = String.Empty;
                        // Unlike signature blocks, ParaNum and TextInstanceCount are set on the
                        // record itself rather than on its title.
                        currIncludeTemplate.ParaNum = SelectedIncludeTemplate.Location.Start.OffsetParagraph.ToString();
                        int iInstanceIndex = FindHighlightingTextInstanceIndex(SelectedIncludeTemplate, false);
                        // A negative instance index is written as "0".
                        currIncludeTemplate.TextInstanceCount = iInstanceIndex > -1 ? iInstanceIndex.ToString() : "0";

                        object IncludeTemplateReference = currIncludeTemplate;
                        ElementProcessor(ref IncludeTemplateReference, elementBookmark, String.Empty, absoluteCharOffsetEnd.ToString(), absoluteCharOffsetStart.ToString());

                        Xsd.DealProof.title currTitle = new Xsd.DealProof.title();
                        currTitle.Text = new string[] { elementText };
                        currTitle.bm1 = elementBookmark;
                        currTitle.bm2 = String.Empty;
                        currTitle.bm1OffsetEnd = absoluteCharOffsetEnd.ToString();
                        currTitle.bm1OffsetStart = absoluteCharOffsetStart.ToString();
                        currIncludeTemplate.title = currTitle;
                        currIncludeTemplate.page = elementPage;
                        currIncludeTemplate.section = sectionText;
                        currIncludeTemplate.path = elementPath;

                        itemsList.Add(currIncludeTemplate);
                    }
                    
                }

                // The property name InlcudeTemplate is used as the XSD type declares it.
                includeTemplateList.InlcudeTemplate = itemsList.ToArray();
                documentObj.IncludeTemplateList = includeTemplateList;
            }
            return true;
        }
        /// <summary>
        /// Fetches every definition together with three parallel string lists, then writes a
        /// definedTerm record for each term that survives the filters. The lists are columnList
        /// (display text), columnList1 (instrument title) and columnList2 (instrument id). The
        /// configuration flag IdentifyDefinedTermsOutsideOfDefinitionSection changes both how
        /// isDefSec is decided and whether terms outside a definition section are written at all.
        /// It returns true in every case.
        /// </summary>
        private bool AddDocumentDefinedTermList(ref VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.document documentObj)
        {
            long absoluteCharOffsetStart = 0;
            long absoluteCharOffsetEnd = 0;

            List<string> columnList = new List<string>();
            List<string> columnList1 = new List<string>();
            List<string> columnList2 = new List<string>();

            List<VALTEBEX.VELROVEX.Analyzer.Document.Element> DefinedTermsList = new List<VALTEBEX.VELROVEX.Analyzer.Document.Element>();

            MainElementList definitionSection2 = new MainElementList();

            // The loop below indexes columnList, columnList1 and columnList2 by the same i as
            // DefinedTermsList, so they must line up with it entry for entry.
            m_dataAccess.GetCCBDefinitions(ref columnList, ref DefinedTermsList, ref columnList1, ref columnList2, "All", false);
            VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.definedTermList definedTermList = new VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.definedTermList();
            List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.definedTerm> itemsList = new List<VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.definedTerm>();
            string refDocName = String.Empty;

            // With the flag off, text found both inside and outside the definition section is
            // promoted. For example, if "Borrower" is defined in the section and also outside it,
            // the first outside entry is marked as in the section. Then definitionSection2 is
            // built for the isDefSec checks further down.
            if (!VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection)
            {
                List<Element> inSectionList = DefinedTermsList.FindAll(x => x.Provision.IsInDefinitionSection);
                List<Element> notInSectionList = DefinedTermsList.FindAll(x => x.Provision.IsInDefinitionSection == false);
                // Intersect yields each shared text once and compares it with case-sensitive
                // string equality.
                List<string> intersetList = inSectionList.Select(a => a.GetElementText()).Intersect(notInSectionList.Select(b => b.GetElementText())).ToList();
                for (int i = 0; i < intersetList.Count(); i++)
                {
                    string intersectedElement = intersetList[i].ToString();
                    // FindIndex returns only the first match, so further outside entries with the
                    // same text keep IsInDefinitionSection false.
                    int index = DefinedTermsList.FindIndex(a => a.GetElementText() == intersectedElement && a.Provision.IsInDefinitionSection == false);
                    if (index != -1)
                    {
                        // This changes the element's Provision object itself, so any other code
                        // holding these elements sees the updated flag.
                        DefinedTermsList.ElementAt(index).Provision.IsInDefinitionSection = true;
                    }

                }

                m_dataAccess.BuildADefinitionSection(ref definitionSection2);
            }

            for (int i = 0; i < DefinedTermsList.Count(); i++)
            {
                bool bCrossCompare = false;
                VALTEBEX.VELROVEX.Analyzer.Document.Element selectedDTL = DefinedTermsList.ElementAt(i);
                // The display text comes from the parallel columnList, not from the element, and
                // is trimmed before comparison.
                string elementText = columnList.ElementAt(i);
                elementText = elementText.Trim();


                String elementBookmark, sectionText;
                if (selectedDTL != null)
                {
                    // A leading '*' plus a length that differs from the element's own text marks a
                    // term from another document. For example, the element text "Lender" against
                    // the column text "*Lender" (6 vs 7 characters) sets bCrossCompare and strips
                    // the star. The referenced document's nickname is then read into refDocName
                    // through CrossReference.
                    if (selectedDTL.GetElementText().Length != elementText.Length
                        && StringUtil.StartsWith(elementText, '*'))
                    {
                        bCrossCompare = true;
                        elementText = elementText.Substring(1);
                        ((VALTEBEX.VELROVEX.Analyzer.Document.CrossReference)selectedDTL).GetDocNickname(ref refDocName);
                    }
                    elementBookmark = selectedDTL.Bookmark;
                    sectionText = selectedDTL.GetSectionText();

                    absoluteCharOffsetStart = GetAbsoluteCharOffsetToPoint(selectedDTL.Location.Start);
                    absoluteCharOffsetEnd = GetAbsoluteCharOffsetToPoint(selectedDTL.Location.End);
                }
                else
                {
                    elementBookmark = string.Empty;
                    sectionText = string.Empty;
                }

                bool bIsDocument = true;
                bool bIsLaw = false;
                int refIndex = -1;
                // Outside cross-reference mode, a cross-document term is first looked up among
                // referenced documents, then among laws. If both lookups return -1, the term is
                // skipped entirely. If the document lookup returns 2, refIndex stays 2 and
                // bIsDocument stays true.
                if (!m_crossReferenceMode && bCrossCompare)
                {
                    refIndex = ResolveRefDocIndex(refDocName, documentObj);
                    if (refIndex == -1)
                    {
                        bIsDocument = false;
                        bIsLaw = true;
                        refIndex = ResolveRefLawIndex(refDocName, documentObj);
                        if (refIndex == -1)
                        {
                            bIsLaw = false;
                            continue;
                        }
                    }
                }

                Xsd.DealProof.definedTerm currDT = new Xsd.DealProof.definedTerm();

                // The as cast gives null for elements that are not Definitions; such terms get no
                // body text and no definition references below.
                Definition definition = selectedDTL as Definition;

                // With the flag on, only the Definition's own IsInDefinitionSection decides
                // isDefSec, and non-Definition elements always get "n".
                if (VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection)
                {
                    if (definition != null)
                    {
                        currDT.isDefSec = (definition.IsInDefinitionSection) ? "y" : "n";
                    }
                    else
                    {
                        currDT.isDefSec = "n";
                    }
                }
                else
                {
                    try
                    {
                        // With the flag off, a case-insensitive text match in definitionSection2
                        // or in tempDefinedTerms gives "y". Otherwise the Provision flag set above
                        // decides.
                        if (definitionSection2.Find(x => x.GetElementText().ToLower() == selectedDTL.GetElementText().ToLower()) != null ||
                            (m_dataAccess.tempDefinedTerms.Find(x => x.ToLower() == selectedDTL.GetElementText().ToLower()) != null))
                        {
                            currDT.isDefSec = "y";
                        }
                        else
                        {
                            currDT.isDefSec = (selectedDTL.Provision.IsInDefinitionSection) ? "y" : "n";
                        }

                        // A term still marked "n" is promoted to "y" when any of its definition's
                        // references lies in a definition section.
                        if ((definition != null) && (currDT.isDefSec == "n") && (definition.References).Count > 0)
                        {
                            if ((definition.References).FindAll(x => x.Provision.IsInDefinitionSection).Count > 0)
                            {
                                currDT.isDefSec = "y";
                            }
                        }
                    }
                    catch (Exception ex)
                    {

                        throw ex;
                    }
                }

                // With the flag off, only terms whose isDefSec is "y" are written; "n" terms
                // produce no record.
                if (VALTEBEX.VELROVEX.Analyzer.Configuration.Configuration.Instance.IdentifyDefinedTermsOutsideOfDefinitionSection ||
                    currDT.isDefSec != "n")
                {
                    string instrumentTitle;
                    string instrumentId;
                    VALTEBEX.VELROVEX.Analyzer.Writers.Xsd.DealProof.title currTitle;

                    // There are three cases. A local term gets refId "0" and analyzed "y". A
                    // cross-document term found while not in cross-reference mode gets a document
                    // or law index and analyzed "n". In cross-reference mode, every term uses the
                    // absolute cross-document index.
                    if (!m_crossReferenceMode && !bCrossCompare)
                    {
                        currDT.refId = "0";
                        currDT.refDocName = m_originalDocName;
                        currDT.analyzed = "y";
                        currDT.refLawId = string.Empty;
                        currDT.refLawName = string.Empty;
                        // Local terms take their instrument title and id from the parallel lists
                        // at the same position.
                        instrumentTitle = columnList1[i];
                        instrumentId = columnList2[i];
                    }
                    else if (!m_crossReferenceMode && bCrossCompare)
                    {

                        if (bIsDocument)
                        {
                            currDT.refId = refIndex.ToString();
                            currDT.refLawId = string.Empty;
                            currDT.refLawName = string.Empty;
                        }
                        else
                        {
                            currDT.refId = string.Empty;
                            if (bIsLaw)
                            {
                                currDT.refLawId = refIndex.ToString();
                                currDT.refLawName = refDocName;
                            }
                        }

                        currDT.refDocName = string.Empty;
                        currDT.analyzed = "n";
                        // For cross-document terms, the referenced document's nickname stands in
                        // as the instrument title, and the instrument id stays empty.
                        instrumentTitle = refDocName;
                        instrumentId = string.Empty;
                    }
                    else
                    {
                        // Math.Abs makes the index non-negative, so a CrossDocumentIndex of -3 is
                        // written as "3".
                        currDT.refId = Math.Abs(m_workflow.CrossDocumentIndex).ToString();
                        currDT.refDocName = m_originalDocName;
                        currDT.analyzed = "y";
                        currDT.refLawId = string.Empty;
                        currDT.refLawName = string.Empty;
                        instrumentTitle = columnList1[i];
                        instrumentId = columnList2[i];
                    }
                    VALTEBEX.VELROVEX.Analyzer.Shared.IncludedTemplateDetails includedTemplateDetails;
                    // For include-template provisions, refDocName is replaced by the matching
                    // template's name, or by an empty string when IncludedTemplateDetailList has
                    // no entry with that id.
                    if ((selectedDTL != null) && (selectedDTL.Provision != null) && selectedDTL.Provision.isIncludeTemplateProvision)
                    {
                        includedTemplateDetails = IncludedTemplateDetailList.Where(a => a.IncludedTemplateId == selectedDTL.Provision.IncludedTemplateId).FirstOrDefault();
                        currDT.refDocName =  includedTemplateDetails != null ? includedTemplateDetails.IncludedTemplateName:String.Empty;
                        currDT.isIncludeTemplate = "y";
                    }
                    else
                    {
                        currDT.isIncludeTemplate = "n";
                    }


                    currDT.instrumentTitle = instrumentTitle;
                    currDT.instrumentId = instrumentId;
                    // The title must be built here, before the body lookup below overwrites the
                    // offset variables with the body's span.
                    currTitle = new Xsd.DealProof.title() { Text = new string[] { elementText }, bm1 = elementBookmark, bm2 = String.Empty, bm1OffsetEnd = absoluteCharOffsetEnd.ToString(), bm1OffsetStart = absoluteCharOffsetStart.ToString() };
                    currDT.title = new Xsd.DealProof.title[] { currTitle };

                    currDT.section = new string[] { sectionText };

                    MainElement bodyText = null;

                    if (definition != null)
                    {
                        bodyText = definition.DefinitionText;
                    }
                    string bodyTextString;
                    string strBookmark;

                    if (bodyText != null)
                    {
                        bodyText.GetElementText(out bodyTextString);
                        strBookmark = bodyText.Bookmark;
                        // From here the offsets describe the definition body. When there is no
                        // body they keep the term's own span, and the body record reuses that
                        // span.
                        absoluteCharOffsetStart = GetAbsoluteCharOffsetToPoint(bodyText.Location.Start);
                        absoluteCharOffsetEnd = GetAbsoluteCharOffsetToPoint(bodyText.Location.End);
                    }
                    else
                    {
                        strBookmark = String.Empty;
                        bodyTextString = String.Empty;
                    }

                    // The body is written only when m_bWriteBody is set; body text and offsets are
                    // still computed when it is not.
                    if (m_bWriteBody)
                    {
                        Xsd.DealProof.body currBody = new Xsd.DealProof.body() { bm1 = strBookmark, bm2 = String.Empty, bm1OffsetStart = absoluteCharOffsetStart.ToString(), bm1OffsetEnd = absoluteCharOffsetEnd.ToString(), Text = new string[] { bodyTextString } };
                        currDT.body = new Xsd.DealProof.body[] { currBody };
                    }

                    // A null element can reach this point and would fail on the dereferences
                    // below, so it raises the exception explicitly here.
                    if (selectedDTL == null)
                        throw new NullReferenceException();
                    currDT.ParaNum = selectedDTL.Location.Start.OffsetParagraph.ToString();
                    int iInstanceIndex = FindHighlightingTextInstanceIndex(selectedDTL, false);
                    currDT.TextInstanceCount = iInstanceIndex > -1 ? iInstanceIndex.ToString() : "0";

                    string pageString = selectedDTL.Page.ToString();
                    // The page is wrapped in a one-item array, as are the title and section above.
                    currDT.page = new string[] { pageString };
                    itemsList.Add(currDT);
                    // The instance list is added only when the term has primary or secondary
                    // definition text, and never in cross-reference mode.
                    if (bodyText != null || (definition != null && definition.SecondaryDefinitionText != null))
                    {
                        if (!m_crossReferenceMode)
                        {
                            AddDefTermInstanceList(ref currDT, selectedDTL, instrumentTitle);
                        }
                    }
                }
            }

            // Assigned even when no term survived, so documentObj always gets a definedTermList,
            // possibly with an empty array.
            definedTermList.definedTerm = itemsList.ToArray();
            documentObj.definedTermList = definedTermList;

            return true;
        }



    }
}
