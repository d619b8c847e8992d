/*
 * Reads and writes a value named by key under a registry path.
 */
namespace Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions
{
    public interface IRegistryWrapper
    {
        object GetValue(string path, string key);
        void SetValue(string path, string key, object value);
    }
}
