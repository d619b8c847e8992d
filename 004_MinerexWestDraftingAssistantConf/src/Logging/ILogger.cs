/*
 * Logging contract with error and info writes, the collected error lines and the log target.
 */
using System.Collections.Generic;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Logging
{
    public interface ILogger
    {
        List<string> Errors { get; }
        string LogTarget { get; set; }
        void Error(string message);
        void Info(string message);
    }
}
