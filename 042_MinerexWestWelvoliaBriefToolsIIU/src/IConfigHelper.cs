/*
 * Puts asking for a password behind one method that returns a string.
 */
namespace Minerex.West.Welvolia.BriefToolsII.Utilities.Common
{
    public interface IConfigHelper
    {
        string PromptForPassword();

    }
}
