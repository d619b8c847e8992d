/*
 * Reads and writes attributes on XML nodes picked by an attribute filter, and exposes the loaded
 * document, its file path, element lookup and creation of accessors for other files.
 */
using System.Xml.Linq;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions
{
    public interface IXmlFileAccessor
    {
        string GetAttributeValue(string nodeAttributeFilter, string nodeAttributeFilterValue, string attribute);
        void SetAttributeValue(string nodeAttributeFilter, string nodeAttributeFilterValue, string attribute, object value);
        XDocument XDocument { get; }
        string FilePath { get; }
        XElement GetElement(string elementName, XElement root = null);
        IXmlFileAccessor CreateAccessor(string xmlFilePath);
    }
}
