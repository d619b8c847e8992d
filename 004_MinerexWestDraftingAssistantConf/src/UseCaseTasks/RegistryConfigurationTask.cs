/*
 * Writes one registry value, named TargetKey, at KeyPath through the registry wrapper.
 */
using Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions;
using Minerex.West.DraftingAssistant.ConfigurationManager.Configuration;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.UseCaseTasks
{
    public class RegistryConfigurationTask : ConfigurationTask
    {
        private readonly IRegistryWrapper _registry;

        public RegistryConfigurationTask(RegistryMap map, IRegistryWrapper registryWrapper) : base(map)
        {
            _registry = registryWrapper;
            KeyPath = map.Path;
            TargetKey = map.TargetKey;
        }

        public string KeyPath { get; set; }

        public string TargetKey { get; set; }

        public override void Execute(object value)
        {
            // Values outside the allowed list are skipped without logging, so the registry is left
            // as it was.
            if (Validate(value))
                _registry.SetValue(KeyPath, TargetKey, value);
        }
    }
}
