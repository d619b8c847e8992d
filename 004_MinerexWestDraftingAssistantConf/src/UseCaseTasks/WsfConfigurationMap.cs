/*
 * Mapping data naming the machine-config property that a task sets.
 */
using Minerex.West.DraftingAssistant.ConfigurationManager.Configuration;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.UseCaseTasks
{
    public class WsfConfigurationMap : ConfigurationMap
    {
        public string TargetKey { get; set; }
    }
}
