/*
 * Static front for the logger. Every call goes through Logger, which creates a DefaultLogger in
 * the temp folder on first use unless one was assigned.
 */
using System;
using System.IO;

namespace Minerex.West.DraftingAssistant.ConfigurationManager.Logging
{
    public static class Log
    {
        private static readonly string defaultFilename = Path.GetTempPath() + "DraftingAssistantConfigurationManagerLog";

        private static ILogger logger;
        public static string Filename { get; set; }

        public static ILogger Logger
        {
            get
            {
                if (logger == null)
                {
                    logger = new DefaultLogger(defaultFilename);
                    // Filename is only set here, when the default logger is created; assigning
                    // Logger leaves it unchanged.
                    Filename = defaultFilename;
                }
                return logger;
            }
            set { logger = value; }
        }

        public static void Error(string message)
        {
            Logger.Error(message);
        }

        public static void Error(Exception exception)
        {
            // Walks the InnerException chain, writing the message and stack trace at each level,
            // outermost first.
            do
            {
                Logger.Error(exception.Message);
                Logger.Error(exception.StackTrace);
                exception = exception.InnerException;
            } while (exception != null);
        }

        public static void Info(string message)
        {
            Logger.Info(message);
        }
    }
}
