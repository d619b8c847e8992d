/*
 * Writes an XML bookmark tree for the GSI to PDF conversion and saves it to a file. The root `doc`
 * element holds one element per instrument; each one groups its dates, attributes, referenced
 * documents and defined terms, then its subdocuments. Element names come from bookmarks, with
 * `nobm` used when there is none, and each element's text is its label. Clause outlines are built
 * during a traversal callback that shares state with the caller through fields, so the TOC arrays
 * must be filled before any subinstrument is traversed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using VALTEBEX.VELROVEX.Analyzer.Document;

namespace VALTEBEX.VELROVEX.Analyzer.Writers
{
    /// <summary>
    /// Not thread-safe: one build run uses the fields below across every traversal, and none of
    /// them is reset between instruments.
    /// </summary>
    internal sealed class GSIPdfXmlWriter
    {
        /// <summary>
        /// Indentation passed to GetTOC; the TOC text is trimmed again before use as element text.
        /// </summary>
        private const int indentSpaces = 10;

        /// <summary>
        /// Distinct formatted texts of the section and provision nodes visited by FillXmlNode.
        /// </summary>
        private List<string> sectionArray = new List<string>();

        private System.Xml.XmlDocument xmlDoc;

        /// <summary>
        /// The `Clauses` group of the subinstrument being traversed. FillXmlNode replaces it each
        /// time it reaches a Clause node.
        /// </summary>
        private System.Xml.XmlNode clauseNode;
        /// <summary>
        /// The XML entry of the last provision that became a top-level clause entry. Its direct
        /// children nest under it.
        /// </summary>
        private System.Xml.XmlNode parentClauseNode;
        /// <summary>
        /// The tree node that matches parentClauseNode, compared against each provision's Parent.
        /// </summary>
        private VALTEBEX.VELROVEX.Analyzer.Document.TreeNode parentTreeNode;
        /// <summary>
        /// Parallel to tocArray: the entry at index i is the TOC line for tocArray[i].
        /// </summary>
        private string[] tocTextArray = new string[0];
        private List<SourceElement> tocArray = new List<SourceElement>();


        // Builds the XML with section text and bookmarks for the GSI->PDF conversion and saves it to bmXmlFile
        public void BuildGSIPdfXmlOutput(Document.Document documentObj, string bmXmlFile)
        {
            xmlDoc = new System.Xml.XmlDocument();
            XmlNode docNode = xmlDoc.CreateElement("doc");

            XmlNode nodoc = xmlDoc.CreateElement("nobm");
            nodoc.InnerText = "Documents";


            DataAccess docLib = new DataAccess();
            // Fills tocTextArray and tocArray, which FillXmlNode later matches by index.
            docLib.GetTOC(ref tocTextArray, ref tocArray, SourceElementType.Provision, true, false, indentSpaces, false);

            Instrument instrument = (Document.Instrument)documentObj.GetChild(0);
            while (instrument != null)
            {
                // Cover-page remnants and attachment-label-only instruments get no entry at all.
                if(instrument.IsCoverPageRemnant() || instrument.IsAttachmentLabelEmptyInstrument())
                {
                    instrument = (Instrument)instrument.Next;
                    continue;
                }


                // CreateElement throws if a bookmark is not a valid XML name.
                XmlNode docSectionNode = xmlDoc.CreateElement(string.IsNullOrEmpty(instrument.Bookmark) ? "nobm" : instrument.Bookmark);
                docSectionNode.InnerText = docLib.FormatStorselSection(instrument);

                AddInstrumentElements(instrument, xmlDoc, docSectionNode);

                XmlNode subdocumentsNode = xmlDoc.CreateElement("nobm");
                subdocumentsNode.InnerText = "Subdocuments";

                SubInstrument subInstrument = (SubInstrument)instrument.GetChild(0);
                while (subInstrument != null)
                {
                    XmlNode subdocSectionNode = xmlDoc.CreateElement(string.IsNullOrEmpty(subInstrument.Bookmark) ? "nobm" : subInstrument.Bookmark);
                    subdocSectionNode.InnerText = docLib.FormatStorselSection(subInstrument);

                    // Exhibits, appendices, schedules and single-clause annexes are listed without
                    // a clause outline.
                    if (subInstrument.SubInstrumentType == SubInstrumentType.Exhibit || subInstrument.SubInstrumentType == SubInstrumentType.Appendix
                        || subInstrument.SubInstrumentType == SubInstrumentType.Schedule
                        || (subInstrument.SubInstrumentType == SubInstrumentType.Annex && subInstrument.IsOneClause()))
                    {
                        subdocumentsNode.AppendChild(subdocSectionNode);
                    }
                    else
                    {

                        // FillXmlNode is called for each node and sets clauseNode when it reaches
                        // a Clause node.
                        subInstrument.Traverse(FillXmlNode, true);
                        // The `Clauses` text node is the first child, so a count above 1 means at
                        // least one clause entry was added.
                        if (clauseNode.ChildNodes.Count > 1)
                        {
                            subdocSectionNode.AppendChild(clauseNode);
                        }
                        subdocumentsNode.AppendChild(subdocSectionNode);

                    }



                    subInstrument = (SubInstrument)subInstrument.Next;
                }

                // add Subdocs
                docSectionNode.AppendChild(subdocumentsNode);

                nodoc.AppendChild(docSectionNode);

                instrument = (Instrument)instrument.Next;
            }


            // Add Document
            docNode.AppendChild(nodoc);
            xmlDoc.AppendChild(docNode);

            xmlDoc.Save(bmXmlFile);
        }

        /// <summary>
        /// Adds the groups in a fixed order: dates, governing laws, law firms, parties, referenced
        /// documents, defined terms.
        /// </summary>
        private void AddInstrumentElements(Instrument instrument, XmlDocument xmlDoc, XmlNode instrumentNode)
        {
            AddDocumentDates(instrument, xmlDoc, instrumentNode);
            AddGovLawParty(instrument, xmlDoc, instrumentNode);
            AddCrossRefDocuments(instrument, xmlDoc, instrumentNode);
            AddSectionReferences(instrument, xmlDoc, instrumentNode);
        }


        private void AddDocumentDates(Instrument instrument, XmlDocument xmlDoc, XmlNode instrumentNode)
        {
            XmlNode docDatesNode = null;

            DateList dateLinkList = new DateList();

            // Collects the content-by-date elements of this instrument, so an original date can be
            // replaced by the linked date at the same location.
            instrument.AddToList(dateLinkList, SourceElementType.Provision, LocationType.ContentByDate);

            docDatesNode = xmlDoc.CreateElement("nobm");
            docDatesNode.InnerText = "Document Dates";

            // The title date, when present, comes before the other instrument dates.
            if (instrument.TitleDate != null)
            {
                Date titleDate = instrument.TitleDate;
                ElementToPdfXML(xmlDoc, docDatesNode, (Element)titleDate, string.Empty);
            }

            int dateIndex;
            foreach (Date instrumentOriginalDate in instrument.InstrumentDates)
            {
                // Uses an exact location match only. When nothing is found, the original date is
                // written instead.
                Date linkedDate = dateLinkList.FindExactLocation(instrumentOriginalDate.Location, out dateIndex) as Date;
                if (linkedDate != null)
                {
                    ElementToPdfXML(xmlDoc, docDatesNode, (Element)linkedDate, string.Empty);
                }
                else
                {
                    ElementToPdfXML(xmlDoc, docDatesNode, (Element)instrumentOriginalDate, string.Empty);
                }
            }

            // Setting InnerText created one text child, so the group is attached only when at
            // least one date element follows it.
            if (docDatesNode.ChildNodes.Count > 1)
            {
                instrumentNode.AppendChild(docDatesNode);
            }
        }

        private void AddGovLawParty(Instrument instrument, XmlDocument xmldoc, XmlNode instrumentNode)
        {
            MainElementList attList = new MainElementList();

            // Gathers this instrument's attributes and sorts them by location, so each group lists
            // its entries in document order.
            instrument.AddToList(attList, SourceElementType.Provision, LocationType.InstrumentAttribute, true);
            attList.SortByLocation();

            XmlNode govLawNode = xmldoc.CreateElement("nobm");
            govLawNode.InnerText = "Governing Laws";

            XmlNode lawFirmNode = xmldoc.CreateElement("nobm");
            lawFirmNode.InnerText = "Law Firms";

            XmlNode partyNode = xmldoc.CreateElement("nobm");
            partyNode.InnerText = "Parties";

            foreach (InstrumentAttribute instrumentAttribute in attList)
            {
                // Attribute types other than these three are ignored.
                switch (instrumentAttribute.Type)
                {
                    case AttributeType.Governing_Law:
                        ElementToPdfXML(xmldoc, govLawNode, instrumentAttribute, string.Empty);
                        break;
                    case AttributeType.Law_Firm:
                        ElementToPdfXML(xmldoc, lawFirmNode, instrumentAttribute, string.Empty);
                        break;
                    case AttributeType.Party:
                        ElementToPdfXML(xmldoc, partyNode, instrumentAttribute, string.Empty);
                        break;
                }
            }

            // Each group is attached only if it got an entry beyond its label text. Empty groups
            // are dropped independently of one another.
            if (govLawNode.ChildNodes.Count > 1)
            {
                instrumentNode.AppendChild(govLawNode);
            }

            if (lawFirmNode.ChildNodes.Count > 1)
            {
                instrumentNode.AppendChild(lawFirmNode);
            }

            if (partyNode.ChildNodes.Count > 1)
            {
                instrumentNode.AppendChild(partyNode);
            }
        }

        private void AddCrossRefDocuments(Instrument instrument, XmlDocument xmlDoc, XmlNode instrumentNode)
        {
            Dictionary<string, Element> crossRefFilesDictionary = new Dictionary<string, Element>();
            DataAccess docLib = new DataAccess();
            // Fetches cross-reference files for the whole document on every call. The loop below
            // keeps only those belonging to this instrument.
            docLib.GetCrossReferenceFiles(out crossRefFilesDictionary, false, DataAccess.IndexType.CrossRefDocs, true, false);

            List<string> documentKeys = new List<string>();
            List<Element> documentsList = new List<Element>();

            // Dictionary Keys and Values enumerate in the same order, so index i pairs a file name
            // with its element.
            documentKeys = crossRefFilesDictionary.Keys.Cast<string>().ToList();
            documentsList = crossRefFilesDictionary.Values.Cast<Element>().ToList();


            XmlNode referencedDocNode = xmlDoc.CreateElement("nobm");
            referencedDocNode.InnerText = "Referenced Documents";

            for (int i = 0; i < documentsList.Count; i++)
            {
                Element element = documentsList.ElementAt(i);
                // Keeps elements whose provision's Document ancestor is this very instrument. Null
                // elements are skipped.
                if (element != null && instrument == element.Provision.GetAncestor(SourceElementType.Document))
                {
                    string docName = documentKeys.ElementAt(i);
                    // The first character is dropped whenever an asterisk appears anywhere in the
                    // key, for example `*Lease` becomes `Lease`.
                    if (docName.Contains("*"))
                    {
                        docName = docName.Substring(1);
                    }
                    // The file name, not the element text, labels this entry.
                    ElementToPdfXML(xmlDoc, referencedDocNode, element, docName);
                }
            }

            if (referencedDocNode.ChildNodes.Count > 1)
            {
                instrumentNode.AppendChild(referencedDocNode);
            }
        }

        private void AddSectionReferences(Instrument instrument, XmlDocument xmlDoc, XmlNode instrumentNode)
        {
            DataAccess docLib = new DataAccess();
            DefinitionList definitionList = new DefinitionList();
            instrument.AddToList(definitionList, SourceElementType.Provision, LocationType.Definition);

            XmlNode sectionRefNode = xmlDoc.CreateElement("nobm");
            sectionRefNode.InnerText = "Defined Terms";

            foreach (SourceElement definition in definitionList)
            {
                XmlNode definitionNode = xmlDoc.CreateElement(string.IsNullOrEmpty(definition.Bookmark) ? "nobm" : definition.Bookmark);
                definitionNode.InnerText = definition.GetElementText();

                // References are sorted by location so the section entries appear in document
                // order.
                CrossReferenceList sortedReferences = definition.References;
                sortedReferences.SortByLocation();

                foreach (CrossReference reference in sortedReferences)
                {
                    XmlNode referenceNode = xmlDoc.CreateElement(string.IsNullOrEmpty(reference.Bookmark) ? "nobm" : reference.Bookmark);
                    // Text is `sec:` followed by the formatted section of the reference.
                    referenceNode.InnerText = "sec:" + docLib.FormatElementSection(reference);
                    definitionNode.AppendChild(referenceNode);
                }

                // A definition is listed only if it gained a reference element beyond its text, so
                // unreferenced terms are omitted.
                if (definitionNode.ChildNodes.Count > 1)
                {
                    sectionRefNode.AppendChild(definitionNode);
                }
            }
            if (sectionRefNode.ChildNodes.Count > 1)
            {
                instrumentNode.AppendChild(sectionRefNode);
            }
        }

        /// <summary>
        /// Appends a child named by the element's bookmark. Its text is Text when non-empty,
        /// otherwise the element's own text.
        /// </summary>
        private void ElementToPdfXML(XmlDocument xmldoc, XmlNode ParentNode, Element element, string Text)
        {
            XmlNode ElementXmlNode = xmldoc.CreateElement(string.IsNullOrEmpty(element.Bookmark) ? "nobm" : element.Bookmark);
            ElementXmlNode.InnerText = string.IsNullOrEmpty(Text) ? element.GetElementText() : Text;
            ParentNode.AppendChild(ElementXmlNode);
        }


        /// <summary>
        /// Traversal callback that returns true on every path. It builds clauseNode as a two-level
        /// outline from provisions that are in the TOC, numbered and subtitled.
        /// </summary>
        private bool FillXmlNode(Document.TreeNode currentNode)
        {
            Document.StorageSourceElement currentSsel = currentNode as Document.StorageSourceElement;
            // The `as` casts assume every visited node is a StorageSourceElement, and every
            // Section or Provision node is a Provision.
            if (currentSsel.SourceElementType == Document.SourceElementType.Section || currentSsel.SourceElementType == Document.SourceElementType.Provision)
            {
                string sectionText = (currentNode as Document.Provision).Format(false, false);
                if (!sectionArray.Contains(sectionText))
                {
                    sectionArray.Add(sectionText);
                }
            }

            // Relies on enum order: any type ordered before Clause only records section text.
            if (currentSsel.SourceElementType < Document.SourceElementType.Clause)
                return true;


            int index = tocArray.IndexOf((SourceElement)currentNode);
            // Nodes missing from the TOC are skipped, except Clause nodes, which start a new
            // group.
            if (index == -1 && currentSsel.SourceElementType != SourceElementType.Clause)
            {
                return true;
            }

            if (currentSsel.SourceElementType == SourceElementType.Clause)
            {
                // Replaces any earlier group. The caller reads this field after the traversal.
                clauseNode = xmlDoc.CreateElement("nobm");
                clauseNode.InnerText = "Clauses";
                return true;
            }

            Document.Provision provision = currentSsel as Document.Provision;

            // Unnumbered provisions and provisions without a subtitle get no entry.
            if (provision.IsNumbered == false || provision.SubTitle == null)
            {
                return true;
            }

            if (index != -1)
            {
                // Example: clause C holds P1, which holds P1a. P1.Parent is C, not parentTreeNode,
                // so P1 becomes a top-level entry and the new parentTreeNode. P1a.Parent is P1, so
                // it nests under P1. A child of P1a would differ again and become top-level.
                if (currentNode.Parent != parentTreeNode)
                {
                    XmlNode tmpClauseNode = xmlDoc.CreateElement(string.IsNullOrEmpty(currentSsel.Bookmark) ? "nobm" : currentSsel.Bookmark);
                    tmpClauseNode.InnerText = tocTextArray[index].Trim();

                    parentClauseNode = tmpClauseNode;
                    parentTreeNode = currentNode;

                    clauseNode.AppendChild(parentClauseNode);
                }
                else
                {
                    XmlNode tmpClauseNode = xmlDoc.CreateElement(string.IsNullOrEmpty(currentSsel.Bookmark) ? "nobm" : currentSsel.Bookmark);
                    tmpClauseNode.InnerText = tocTextArray[index].Trim();

                    // In this branch Parent already equals parentTreeNode. This check only sends
                    // nodes to the top level when both are null.
                    if (parentTreeNode != null && parentClauseNode != null && currentNode.Parent == parentTreeNode)
                    {
                        parentClauseNode.AppendChild(tmpClauseNode);
                    }
                    else
                    {
                        clauseNode.AppendChild(tmpClauseNode);
                    }

                }
            }

            return true;
        }
    }
}
