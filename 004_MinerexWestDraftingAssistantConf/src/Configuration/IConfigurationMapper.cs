/*
 * Looks up the configuration map that belongs to an INI key.
 */
namespace Minerex.West.DraftingAssistant.ConfigurationManager.Configuration
{
    public interface IConfigurationMapper
    {
        ConfigurationMap GetMap(string key);
    }
}
