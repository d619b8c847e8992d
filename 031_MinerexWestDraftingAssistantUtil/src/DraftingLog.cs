/*
 * Appends timestamped, level-tagged lines to a single log file through one shared instance.
 */
using System;
using System.IO;

namespace Minerex.West.DraftingAssistant.Utilities
{
    // The Drafting Assistant's log: one text file in the temp folder.
    public class DraftingLog
    {
        public static readonly DraftingLog Instance = new DraftingLog();
        private readonly string _path = Path.Combine(Path.GetTempPath(), "DraftingAssistant.log");

        public void LogError(string message, Exception ex = null) { Write("ERROR", ex == null ? message : message + " " + ex); }
        public void LogInformation(string message) { Write("INFO", message); }
        public void LogEntry(string message) { Write("ENTER", message); }
        public void LogExit(string message) { Write("EXIT", message); }

        private void Write(string level, string message)
        {
            // Locking on the instance serialises writes from threads that share it, so their lines
            // do not interleave.
            lock (this)
            {
                // Each line holds the local time in sortable format, the level and the message; an
                // IOException, such as the file being held open elsewhere, drops that line instead
                // of reaching the caller.
                try { File.AppendAllText(_path, string.Format("{0:s} {1} {2}{3}", DateTime.Now, level, message, Environment.NewLine)); }
                catch (IOException) { }
            }
        }
    }
}
