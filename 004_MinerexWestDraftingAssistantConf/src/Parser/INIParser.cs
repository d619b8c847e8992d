/*
 * Reads key=value pairs from the [Configuration] section of an INI stream. Parse first skips lines
 * up to that header, then collects pairs until the next section header or the end of the stream.
 * Both steps advance the same reader, so one parser yields one parse.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Minerex.West.DraftingAssistant.ConfigurationManager.Logging;
using Minerex.West.DraftingAssistant.ConfigurationManager.ResultModels;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Parser
{
    public class INIParser : IConfigurationParser
    {
        private const string Comment = ";";
        /// <summary>
        /// Matched after trimming and case-sensitively, so "[configuration]" does not count as the
        /// header.
        /// </summary>
        private const string SectionText = "[Configuration]";
        private const string SectionStart = "[";
        private const string SectionEnd = "]";
        private const string KeyValueSplitter = "=";

        private readonly StreamReader _fileStream;

        public INIParser(StreamReader fileStream)
        {
            _fileStream = fileStream;
        }

        #region IConfigurationParser Members

        public ParseResult Parse()
        {
            var results = new ParseResult
            {
                ConfigurationSectionFound = ReadUntilSection()
            };

            if (results.ConfigurationSectionFound)
                results.Data = ParseSection();

            return results;
        }

        private IDictionary<string, string> ParseSection()
        {
            var options = new Dictionary<string, string>();
            string line;
            while ((line = _fileStream.ReadLine()) != null)
            {
                // Trimmed first, so indented headers and comments are recognised; any bracketed
                // line such as "[Other]" ends the section.
                line = line.Trim();
                // We are finished when we are beginning a section.
                if (line.StartsWith(SectionStart) && line.EndsWith(SectionEnd))
                    break;

                if (string.IsNullOrEmpty(line) || line.StartsWith(Comment)) continue;

                // Splits on every '=', and neither key nor value is trimmed: "a = b=c" gives key
                // "a " and value " b".
                string[] keyValue = line.Split(KeyValueSplitter.ToCharArray());
                if (keyValue.Length <= 0) continue;

                string key = keyValue[0];
                // A line with no '=' gets an empty value.
                string value = keyValue.Length > 1 ? keyValue[1] : String.Empty;

                // The first occurrence of a key wins; later ones are logged and skipped.
                if (options.ContainsKey(key))
                {
                    Log.Error("Duplicate key found " + key + ", only the first key will be used");
                    continue;
                }
                options.Add(key, value);
            }
            return options;
        }

        #endregion

        private bool ReadUntilSection()
        {
            string line;
            while ((line = _fileStream.ReadLine()) != null)
            {
                if (lineIsSectionMarker(line))
                    return true;
            }
            return false;
        }

        private bool lineIsSectionMarker(string fileLine)
        {
            if (string.IsNullOrEmpty(fileLine)) return false;
            string line = fileLine.Trim();
            return line.Equals(SectionText);
        }
    }
}
