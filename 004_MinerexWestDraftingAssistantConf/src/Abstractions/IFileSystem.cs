/*
 * Abstracts the file-existence check that DAConfigurationManager uses before a run starts.
 */
namespace Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions
{
    public interface IFileSystem
    {
        bool Exists(string filePath);
    }
}
