/*
 * Merges one cross-reference XML document into a main merge XML file and saves the result back
 * over the main file. Merge marks the indexed docRef as analyzed and records its location, tags
 * the cross-reference document element with the index, and imports a copy of that element under
 * the main file's root. Each main-document defined term tied to that index is then matched by
 * title against defined terms in a ref document. A match replaces the main term with a copy of the
 * ref term carrying a new dt_instance entry; an unmatched term is removed and logged as a new flag
 * item. The private helpers build the attributes, child elements and XPath strings these steps
 * use.
 */
using System;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml;

namespace VALTEBEX.VELROVEX.Analyzer.Utility.MergeXml
{
    public class Merger : IMerge
    {
        /// <summary>
        /// Container that receives the flag items created for defined terms with no match.
        /// </summary>
        internal const string flagNodeQuery = @"/file/document/flagList/definedTerm";
        /// <summary>
        /// Selects the last existing flag item, whose id is the base for numbering a new item.
        /// </summary>
        internal const string definedTermFlagListLastNodeQuery = @"/file/document/flagList/definedTerm/item[last()]";
        internal const string ColonString = ":";
        internal const string TitleString = "title";
        internal const string PageString = "page";
        internal const string Bookmark1 = "bm1";
        internal const string Bookmark2 = "bm2";
        internal const string FlagInstanceListString = "flagInstanceList";
        internal const string SectionString = "section";
        internal const string DtInstanceListString = "dt_instanceList";
        internal const string DotString = ".";
        internal const string AnalyzedString = "analyzed";


        /// <summary>
        /// Merges the mainXmlFile with the cross-reference file
        /// </summary>
        /// <param name="mainXmlFile">Path to Main XML file</param>
        /// <param name="crossReferenceXmlFile">Path to Cross Reference XML</param>
        /// <param name="crossReferenceDocumentFilePath">Path of the Cross Reference Document</param>
        /// <param name="crossReferrenceIndex">The cross reference node index</param>
        /// <returns>True if Merge is successful, False otherwise</returns>
        public bool Merge(string mainXmlFile, string crossReferenceXmlFile, string crossReferenceDocumentFilePath, int crossReferrenceIndex)
        {
            XmlNodeType nodeTypeElement = XmlNodeType.Element;

            XmlDocument doc = new XmlDocument();
            XmlDocument crossReferrenceDoc = new XmlDocument();
            // With no resolver, loading does not fetch external DTDs or entities named by either
            // file.
            doc.XmlResolver = null;
            crossReferrenceDoc.XmlResolver = null;
            XmlNode mergeParent;
            bool returnValue = false;
            // Both streams are opened before the try, so a missing file throws here and nothing is
            // disposed by the finally.
            FileStream mainFile = new FileStream(mainXmlFile, FileMode.Open, FileAccess.Read);
            FileStream crossReferrenceFile = new FileStream(crossReferenceXmlFile, FileMode.Open, FileAccess.Read);
            
            try
            {
                doc.Load(mainXmlFile);

                // Builds a positional XPath, e.g. index 3 gives
                // "/file/document/docRefList/docRef[3]", which picks the third docRef rather than
                // one by refId.
                StringBuilder sb = this.BuildXPathQuery(@"/file/document/docRefList/docRef[", @"]", crossReferrenceIndex, true);

                XmlNode refNode = doc.SelectSingleNode(sb.ToString());
                // SetNamedItem replaces an existing attribute of the same name, so merging again
                // overwrites analyzed and location instead of duplicating them.
                XmlAttribute docAttr = doc.CreateAttribute("analyzed");
                docAttr.Value = "y";
                refNode.Attributes.SetNamedItem(docAttr);

                docAttr = doc.CreateAttribute("location");

                string refPath = crossReferenceDocumentFilePath;
                docAttr.Value = refPath;
                refNode.Attributes.SetNamedItem(docAttr);

                crossReferrenceDoc.Load(crossReferrenceFile);
                sb = new StringBuilder(@"/file/document");

                refNode = crossReferrenceDoc.SelectSingleNode(sb.ToString());
                // The xref tag is set before cloning so the imported copy carries the index.
                docAttr = crossReferrenceDoc.CreateAttribute("xref");
                docAttr.Value = crossReferrenceIndex.ToString();
                refNode.Attributes.SetNamedItem(docAttr);

                XmlNode refClone = refNode.CloneNode(true);

                refNode = doc.SelectSingleNode("/file");
                // ImportNode is required because a node owned by the cross-reference document
                // cannot be appended to the main document directly.
                XmlNode importNode = refNode.OwnerDocument.ImportNode(refClone, true);
                refNode.AppendChild(importNode);

                // Here the index matches the refId attribute, e.g. 3 gives
                // "...docRef[@refId='3']/title"; the title text becomes the doc value of every new
                // dt_instance.
                sb = this.BuildXPathQuery(@"/file/document[@type='main']/docRefList/docRef[@refId='", @"']/title", crossReferrenceIndex, true);
                refNode = doc.SelectSingleNode(sb.ToString());
                string refTitle = refNode.InnerText;

                // Only defined terms in the main-type document that carry this refId are
                // processed.
                sb = this.BuildXPathQuery(@"/file/document[@type='main']/definedTermList/definedTerm[@refId='", @"']", crossReferrenceIndex, true);
                XmlNodeList nodes = doc.SelectNodes(sb.ToString());
                XmlNode tempNode;

                for (int index = 0; index < nodes.Count; index++)
                {
                    tempNode = nodes.Item(index);
                    // Any of these four lookups returning null throws, ending the merge before
                    // anything is saved.
                    string title = tempNode.SelectSingleNode(TitleString).InnerText;
                    string bm1 = tempNode.SelectSingleNode("title/@bm1").Value;
                    string page = tempNode.SelectSingleNode(PageString).InnerText;
                    string section = tempNode.SelectSingleNode(SectionString).InnerText;

                    // Gives "...definedTerm[@refId='3'][title = " and the quoted title is appended
                    // next, so the ref term must share both refId and exact title.
                    sb = this.BuildXPathQuery(@"/file/document[@type='ref']/definedTermList/definedTerm[@refId='",
                        @"'][title = ", crossReferrenceIndex, true);

                    // Quoting goes through ToXPathLiteral so a title containing quotes still forms
                    // a valid expression.
                    sb.Append(this.ToXPathLiteral(title));
                    sb.Append("]");

                    refNode = doc.SelectSingleNode(sb.ToString());

                    // The dt_refId attribute is always written empty.
                    XmlNode instanceNode = doc.CreateNode(nodeTypeElement, "dt_instance", string.Empty);
                    this.CreateAttribute(doc, ref instanceNode, Bookmark1, bm1);
                    this.CreateAttribute(doc, ref instanceNode, "dt_refId", string.Empty);
                    this.CreateNode(doc, ref instanceNode, nodeTypeElement, "doc", refTitle);
                    this.CreateNode(doc, ref instanceNode, nodeTypeElement, PageString, page);
                    this.CreateNode(doc, ref instanceNode, nodeTypeElement, SectionString, section);
                    // An existing instance list is cloned so it can move onto the replacement node
                    // while the main term is discarded.
                    XmlNode mainNode = tempNode.SelectSingleNode(DtInstanceListString);

                    if (mainNode != null)
                    {
                        mainNode = mainNode.CloneNode(true);
                    }
                    else
                    {
                        mainNode = doc.CreateNode(nodeTypeElement, DtInstanceListString, string.Empty);
                    }

                    mainNode.AppendChild(instanceNode);

                    // Matched: the main term's place is taken by a copy of the ref term plus the
                    // instance list, so the ref term itself stays where it was.
                    if (refNode != null)
                    {
                        refClone = refNode.CloneNode(true);
                        refClone.AppendChild(mainNode);
                        tempNode.ParentNode.ReplaceChild(refClone, tempNode);
                    }
                    else
                    {
                        // Unmatched: the term is reported as a new flag item under the
                        // defined-term flag list.
                        mergeParent = doc.SelectSingleNode(flagNodeQuery);
                        XmlNode sibling = doc.SelectSingleNode(definedTermFlagListLastNodeQuery);
                        XmlNode idNode = sibling.Attributes.GetNamedItem("id");
                        string idValue = idNode.Value;
                        int idIntValue;
                        // The next id is the last item's id plus one, e.g. "12" gives 13; an id
                        // that does not parse gives 0 and so 1.
                        int.TryParse(idValue, out idIntValue);
                        idIntValue++;

                        XmlNode newItem = doc.CreateElement("item");
                        if (newItem != null)
                        {
                            XmlNode addedItem = mergeParent.AppendChild(newItem);
                            this.CreateAttribute(doc, ref addedItem, "type", "definedTerm");
                            this.CreateAttribute(doc, ref addedItem, "id", idIntValue.ToString());
                            this.CreateAttribute(doc, ref addedItem, "flagType", "unrd");
                            this.CreateNode(doc, ref addedItem, nodeTypeElement, "instanceCount", "1");
                            // The description is this fixed prefix followed by the term title.
                            string description = "UNDEFINED IN REFERENCED DOCUMENT: ";
                            description += title;
                            this.CreateNode(doc, ref addedItem, nodeTypeElement, "description", description);
                            newItem = doc.CreateElement(FlagInstanceListString);
                            XmlNode tempAdd = addedItem.AppendChild(newItem);
                            newItem = doc.CreateElement("flagInstance");
                            XmlNode tempAdd2 = tempAdd.AppendChild(newItem);
                            newItem = doc.CreateElement(TitleString);
                            XmlNode tempAdd3 = tempAdd2.AppendChild(newItem);
                            tempAdd3.InnerText = title;
                            this.CreateAttribute(doc, ref tempAdd3, Bookmark1, bm1);
                            this.CreateAttribute(doc, ref tempAdd3, Bookmark2, string.Empty);
                            newItem = doc.CreateElement(PageString);
                            XmlNode tempAdd4 = tempAdd2.AppendChild(newItem);
                            tempAdd4.InnerText = page;
                            newItem = doc.CreateElement(SectionString);
                            XmlNode tempAdd5 = tempAdd2.AppendChild(newItem);
                            tempAdd5.InnerText = section;
                        }

                        // The unmatched term is dropped from the main document once its flag item
                        // exists.
                        tempNode.ParentNode.RemoveChild(tempNode);
                    }
                }
                
                // The streams are closed before saving because they still hold the files open for
                // reading, which would block writing the main file.
                mainFile.Close();
                crossReferrenceFile.Close();
                doc.Save(mainXmlFile);

                returnValue = true;
            }
            catch (Exception)
            {
                // The exception is rethrown, so a failure reaches the caller as an exception and
                // false is not returned.
                returnValue = false;
                throw;
            }
            finally
            {
                // Disposing again after the Close calls above has no further effect; this path
                // matters when an exception skipped them.
                mainFile.Dispose();
                crossReferrenceFile.Dispose();
            }

            return returnValue;
        }
        
        /// <summary>
        /// Utility method to create an attribute
        /// </summary>
        private void CreateAttribute(XmlDocument document, ref XmlNode nodeToAddAttribute, string attributeName, string attibuteValue)

        {
            // The value is set before attaching, and an existing attribute with the same name is
            // replaced.
            XmlAttribute attribute = document.CreateAttribute(attributeName);
            attribute.Value = attibuteValue;
            nodeToAddAttribute.Attributes.SetNamedItem(attribute);
        }


        /// <summary>
        /// The node is created with an empty namespace and appended last among the parent's
        /// children; the ref modifier is not needed for this.
        /// </summary>
        private XmlNode CreateNode(XmlDocument document, ref XmlNode parentNode, XmlNodeType nodeType, string nodeName, string nodeInnerText)
        {
            XmlNode node = document.CreateNode(nodeType, nodeName, string.Empty);
            node.InnerText = nodeInnerText;
            parentNode.AppendChild(node);
            return node;
        }

        /// <summary>
        /// When requireIndex is false the index is ignored and the result is just prefix plus
        /// suffix.
        /// </summary>
        private StringBuilder BuildXPathQuery(string prefix, string suffix, int index, bool requireIndex)
        {
            StringBuilder stringBuilder = new StringBuilder(prefix);

            if (requireIndex)
            {
                stringBuilder.Append(index.ToString());
            }

            stringBuilder.Append(suffix);

            return stringBuilder;
        }

        /// <summary>
        /// Produces an XPath string literal for any text: single quotes when it has none, e.g. abc
        /// gives 'abc'.
        /// </summary>
        private string ToXPathLiteral(string value)
        {
            if (!value.Contains("'"))
            {
                return "'" + value + "'";
            }

            // A value with a single quote but no double quote is wrapped in double quotes, e.g.
            // it's gives "it's".
            if (!value.Contains("\""))
            {
                return "\"" + value + "\"";
            }

            // With both quote kinds, each single quote becomes a separate double-quoted piece,
            // e.g. a'b"c gives concat('a', "'", 'b"c').
            return "concat('" + value.Replace("'", "', \"'\", '") + "')";
        }
    }
}
