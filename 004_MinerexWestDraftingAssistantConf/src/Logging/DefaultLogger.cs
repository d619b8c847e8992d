/*
 * Writes timestamped log lines to a file and keeps error lines in memory for the summary Program
 * prints. Each line is the level, the current time and the message, and each write reopens the
 * file in append mode.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Logging
{
    public class DefaultLogger : ILogger
    {
        private const string ERROR = "ERROR";
        private const string INFO = "INFO";
        private readonly string _filename;
        private readonly string _messageFormat;
        private List<string> _errorMessges;

        public DefaultLogger(string filename)
        {
            _filename = string.Format(CultureInfo.InvariantCulture, "{0}_{1}.log", filename, DateTime.Now.ToFileTimeUtc());
            _messageFormat = "{0}: {1}: {2}";
            _errorMessges = new List<string>();
            LogTarget = _filename;
        }

        public List<string> Errors
        {
            get { return _errorMessges; }
        }

        public string LogTarget { get; set; }

        public void Error(string message)
        {
            string messages = string.Format(_messageFormat, ERROR, DateTime.Now, message);
            // Only errors are added to the list that Errors returns; Info lines go to the file
            // alone.
            _errorMessges.Add(messages);
            writeToFile(messages);
        }

        public void Info(string message)
        {
            string messages = string.Format(_messageFormat, INFO, DateTime.Now, message);
            writeToFile(messages);
        }

        protected virtual void writeToFile(string message)
        {
            using (var file = new StreamWriter(_filename, true))
            {
                file.WriteLine(message);
                file.Close();
            }
        }
    }
}
