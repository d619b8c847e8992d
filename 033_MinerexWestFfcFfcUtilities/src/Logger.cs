using System;
using System.IO;

namespace Minerex.West.Ffc.FfcUtilities
{
    /// <summary>
    /// Trace log of the file converter, set up from FfcConfigParams: a message is written when
    /// tracing is on, a log file is named and its level is not above FfcLogLevel.
    /// </summary>
    public static class Logger
    {
        private static readonly object ourLock = new object();
        private static StreamWriter ourWriter;

        public static void Write(LogLevel theLevel, string theFormat, params object[] theArgs)
        {
            FfcConfigParams cfg = FfcConfigParams.Instance;
            if (!cfg.TracingEnabled || Str.IsEmpty(cfg.LogFileName) || (int)theLevel > cfg.FfcLogLevel)
                return;
            lock (ourLock)
            {
                if (ourWriter == null)
                    ourWriter = new StreamWriter(cfg.LogFileName, true);
                ourWriter.WriteLine("{0:HH:mm:ss.fff} {1}: {2}", DateTime.Now, theLevel,
                    theArgs == null || theArgs.Length == 0 ? theFormat : string.Format(theFormat, theArgs));
            }
        }

        /// <summary>Closes the log and starts the configured file afresh.</summary>
        public static void Reset()
        {
            lock (ourLock)
            {
                Terminate();
                FfcConfigParams cfg = FfcConfigParams.Instance;
                if (cfg.TracingEnabled && !Str.IsEmpty(cfg.LogFileName))
                    ourWriter = new StreamWriter(cfg.LogFileName, false);
            }
        }

        public static void Terminate()
        {
            lock (ourLock)
            {
                if (ourWriter != null)
                    ourWriter.Close();
                ourWriter = null;
            }
        }
    }
}
