/*
 * Adds the preference key name and store path for preference settings.
 */
namespace Minerex.West.DraftingAssistant.ConfigurationManager.Configuration
{
    public class PreferencesMap : ConfigurationMap
    {
        public string TargetKey { get; set; }
        public string Path { get; set; }
    }
}
