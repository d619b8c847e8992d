/*
 * Declares a contract that returns the text read from a given file path.
 */
namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects.Interfaces
{
	public interface IFileAccessor
    {
        string ReadTextFromFile(string pathFileName);
    }
}
