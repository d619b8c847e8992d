/*
 * Parses a configuration source into a result holding key/value data.
 */
using Minerex.West.DraftingAssistant.ConfigurationManager.ResultModels;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Parser
{
    public interface IConfigurationParser
    {
        ParseResult Parse();
    }
}
