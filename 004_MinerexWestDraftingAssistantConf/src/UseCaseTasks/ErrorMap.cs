/*
 * Map type that adds no members of its own to ConfigurationMap.
 */
using Minerex.West.DraftingAssistant.ConfigurationManager.Configuration;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.UseCaseTasks
{
    public class ErrorMap : ConfigurationMap
    {
    }
}
