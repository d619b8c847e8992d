/*
 * Mapping data for a registry task: the key path, the target value name and the wrapper used to
 * write it.
 */
using Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Configuration
{
    public class RegistryMap : ConfigurationMap
    {
        public string Path { get; set; }
        public IRegistryWrapper RegistryWrapper { get; set; }
        public string TargetKey { get; set; }
    }
}
