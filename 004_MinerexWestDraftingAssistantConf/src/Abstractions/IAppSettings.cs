/*
 * Resolves a placeholder string to the value the settings hold for it.
 */
namespace Minerex.West.DraftingAssistant.ConfigurationManager.Abstractions
{
    public interface IAppSettings
    {
        string ValueOfPlaceholder(string placeholder);
    }
}
