/*
 * Mapping data for an XML feature task: the attribute to set, plus the document and its file path.
 */
using System.Xml.Linq;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Configuration
{
    public class FeatureXmlMap : ConfigurationMap
    {
        public string Attribute { get; set; }
        public XDocument XDocument { get; set; }
        public string Filepath { get; set; }
    }
}
