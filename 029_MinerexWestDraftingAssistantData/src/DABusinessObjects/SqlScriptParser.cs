/*
 * Turns a schema script into a list pairing each LatestID number with the SQL that follows its
 * marker, up to the next marker or the end.
 */
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace Minerex.West.DraftingAssistant.DataAccess.DABusinessObjects
{
    /// <summary>
    /// Splits a schema script into its sections: each starts at a line "-- LatestID: n".
    /// </summary>
    internal class SqlScriptParser
    {
        internal class ScriptSection
        {
            public int LatestID { get; set; }
            public string Script { get; set; }
        }

        private readonly string _script;

        internal SqlScriptParser(string script) { _script = script; }

        internal List<ScriptSection> ScriptSections
        {
            get
            {
                var sections = new List<ScriptSection>();
                // Multiline makes ^ and $ match at each line, so a marker counts only when it
                // stands alone on its line.
                MatchCollection marks = Regex.Matches(_script, @"^--\s*LatestID:\s*(\d+)\s*$", RegexOptions.Multiline);
                for (int i = 0; i < marks.Count; i++)
                {
                    int start = marks[i].Index + marks[i].Length;
                    int end = i + 1 < marks.Count ? marks[i + 1].Index : _script.Length;
                    // For "-- LatestID: 1\nA\n-- LatestID: 2\nB" this yields (1, "\nA\n") and (2,
                    // "\nB"); text before the first marker is dropped, and a script with no marker
                    // gives an empty list.
                    sections.Add(new ScriptSection { LatestID = int.Parse(marks[i].Groups[1].Value), Script = _script.Substring(start, end - start) });
                }
                return sections;
            }
        }
    }
}
