/*
 * Turns an INI key into the task that will apply its value.
 */
namespace Minerex.West.DraftingAssistant.ConfigurationManager.Configuration
{
    public interface IConfigurationTaskFactory
    {
        ConfigurationTask GetConfigurationTask(string key);
    }
}
