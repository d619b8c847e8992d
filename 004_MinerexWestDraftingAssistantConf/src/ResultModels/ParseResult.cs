/*
 * Holds the parse outcome and defaults to "no section found" with an empty dictionary, so Data is
 * empty rather than null when no section is read.
 */
using System.Collections.Generic;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.ResultModels
{
    public class ParseResult
    {
        public ParseResult()
        {
            ConfigurationSectionFound = false;
            Data = new Dictionary<string, string>();
        }
        public bool ConfigurationSectionFound { get; set; }
        public IDictionary<string, string> Data { get; set; }
    }
}
