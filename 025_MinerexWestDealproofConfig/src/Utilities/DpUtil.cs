// Minerex.West.Dealproof.Utilities: named by no part of its own; its callers are 025 and 026 (026 references 025), so it
// is built here.
using System;
using System.IO;
using Minerex.West.Common.Utilities;

namespace Minerex.West.Dealproof.Utilities
{
    public static class DpUtil
    {
        public static void LogException(Exception ex)
        {
            Utility.LogException(ex, "Dealproof");
        }

        // The folder `levels` steps above `path` (null when there is none).
        public static string GetParent(string path, int levels)
        {
            for (; levels > 0 && !string.IsNullOrEmpty(path); levels--)
                path = Path.GetDirectoryName(path);
            return path;
        }
    }

    public interface IWordDocument
    {
        string FullPathDoc { get; }
        string FullPathResultsXml { get; }
        bool ResultsExist();
    }

    public interface IWordDocuments
    {
    }
}
