/*
 * Writes timestamped INFO and ERROR lines to the console and keeps every error line in Errors.
 * Both methods produce a line of the form level, local time and message joined by colons.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Logging
{
    [DebuggerNonUserCode]
    public class ConsoleLogger : ILogger
    {
        private readonly string _messageFormat;
        private const string ERROR = "ERROR";
        private const string INFO = "INFO";

        public ConsoleLogger()
        {
            _messageFormat = "{0}: {1}: {2}";
            LogTarget = "Console";
            Errors = new List<string>();
        }

        /// <summary>
        /// Errors are recorded as well as printed, so callers can inspect them afterwards.
        /// </summary>
        public void Error(string message)
        {
            string error = string.Format(_messageFormat, ERROR, DateTime.Now, message);
            Errors.Add(error);
            Console.WriteLine(error);
        }

        /// <summary>
        /// Info lines are printed but not stored.
        /// </summary>
        public void Info(string message)
        {
            string info = string.Format(_messageFormat, INFO, DateTime.Now, message);

            Console.WriteLine(info);
        }

        public List<string> Errors { get; private set; }

        public string LogTarget { get; set; }
    }
}
