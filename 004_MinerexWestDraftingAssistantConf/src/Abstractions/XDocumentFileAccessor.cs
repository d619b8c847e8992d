/*
 * Wraps one loaded XDocument together with the file path it was read from, and offers element and
 * attribute lookups over it. Attribute access first finds the first element in document order
 * whose filter attribute equals a given value, then reads the named attribute from that element.
 * SetAttributeValue changes the in-memory document and saves the whole document back to FilePath
 * straight away. CreateAccessor loads another file into a new, independent accessor.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using Minerex.West.DraftingAssistant.ConfigurationManager.Exceptions;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions
{
    public class XDocumentFileAccessor : IXmlFileAccessor
    {
        public XDocumentFileAccessor(XDocument xDocument, string filename)
        {
            XDocument = xDocument;
            FilePath = filename;
        }

        public string FilePath { get; private set; }

        public XDocument XDocument { get; set; }

        public IXmlFileAccessor CreateAccessor(string xmlFilePath)
        {
            return new XDocumentFileAccessor(createXDocument(xmlFilePath), xmlFilePath);
        }

        [DebuggerNonUserCode]
        protected virtual XDocument createXDocument(string filepath)
        {
            return XDocument.Load(filepath);
        }

        /// <summary>
        /// Throws AttributeNotFoundException when no element matches, but returns null when the
        /// element exists without the requested attribute.
        /// </summary>
        public XAttribute GetAttribute(string nodeAttributeFilter, string nodeAttributeFilterValue, string attribute)
        {
            XElement node = getNode(nodeAttributeFilter, nodeAttributeFilterValue);

            if (node == null)
            {
                throw new AttributeNotFoundException(string.Format("Couldn't find element matching {0}={1}", nodeAttributeFilter, nodeAttributeFilterValue));
            }

            return getAttribute(attribute, node);
        }

        public string GetAttributeValue(string nodeAttributeFilter, string nodeAttributeFilterValue, string attribute)
        {
            XAttribute element = GetAttribute(nodeAttributeFilter, nodeAttributeFilterValue, attribute);

            // Turns a missing attribute into AttributeNotFoundException so callers never receive a
            // null value.
            if (element == null)
            {
                throw new AttributeNotFoundException(string.Format("Couldn't find attribute {0} within element {1}={2}.",attribute, nodeAttributeFilter, nodeAttributeFilterValue));
            }

            return element.Value;
        }

        private static XAttribute getAttribute(string attribute, XElement node)
        {
            return node.Attribute(attribute);
        }

        private XElement getNode(string nodeAttributeFilter, string nodeAttributeFilterValue)
        {
            IEnumerable<XElement> elements = XDocument.Descendants();

            // Compares attribute values with ordinal, case-sensitive string equality and takes
            // only the first match.
            var node = elements.FirstOrDefault(e => e.Attribute(nodeAttributeFilter) != null && e.Attribute(nodeAttributeFilter).Value == nodeAttributeFilterValue);

            return node;
        }

        /// <summary>
        /// With a root only its direct children are searched; otherwise the document root and all
        /// its descendants are searched, returning null when nothing matches.
        /// </summary>
        public XElement GetElement(string elementName, XElement root = null)
        {
            if (root != null)
            {
                return root.Element(elementName);
            }
            XElement xElement = XDocument.Root;
            return xElement.DescendantsAndSelf(elementName).FirstOrDefault();
        }

        public void SetAttributeValue(string nodeAttributeFilter, string nodeAttributeFilterValue, string attribute, object value)
        {
            {
                XAttribute element = GetAttribute(nodeAttributeFilter, nodeAttributeFilterValue, attribute);

                element.SetValue(value);

                // Each call writes the complete document to disk.
                XDocument.Save(FilePath);
            }
        }
    }
}
