/*
 * Defines region codes, some of which are aliases sharing the numeric value of a main entry, and a
 * static helper that writes entries to the Windows event log on the local machine. The static
 * constructor sets the log name and default source before any write. Each overload funnels into
 * the four-argument writeLogEntry, which opens an EventLog, writes one entry and closes it.
 */
using System.Diagnostics;

namespace VALTEBEX.VELROVEX.Analyzer.Shared
{
    public enum AnalyzerRegion
    {
        AUS = 0,
        CA = 1,
        NZ = 2,
        UK = 3,
        US = 4,
        EU = 5,
        /// <summary>
        /// Aliases share values, so AU, AUSTRALIA and AUS compare equal, and ToString on such a
        /// value may return any name that shares it.
        /// </summary>
        AU = AUS,
        AUSTRALIA = AUS,
        CAN = CA,
        NZL = NZ,
        GBR = UK
    };
}

namespace VALTEBEX.VELROVEX.Analyzer
{
    public class EventViewer
    {
        static string s_sLogName = string.Empty;
        static string s_sEventSource = string.Empty;
        public static void writeLogEntry(EventLogEntryType iSeverity, string sMessage, int iEventNum, string sEventSource)
        {
            EventLog objEventLog = null;
            try
            {
                // An empty source string falls back to the default source set in the static
                // constructor.
                if (sEventSource.Length > 0)
                    objEventLog = new EventLog(s_sLogName, ".", sEventSource);
                else
                    objEventLog = new EventLog(s_sLogName, ".", s_sEventSource);

                objEventLog.WriteEntry(sMessage, iSeverity, iEventNum);

            }
            finally
            {
                // These run even when WriteEntry throws, releasing the log handle before the
                // exception propagates.
                objEventLog.Close();
                objEventLog.Dispose();
            }
        }

        public static void writeLogEntry(EventLogEntryType iSeverity, string sMessage, int iEventNum)
        {
            writeLogEntry(iSeverity, sMessage, iEventNum, s_sEventSource);
        }

        public static void writeLogEntry(EventLogEntryType iSeverity, string sMessage)
        {
            // Event ID defaults to 0.
            writeLogEntry(iSeverity, sMessage, 0, s_sEventSource);
        }
        static EventViewer()
        {
            s_sLogName = "Contoso Legal";
            s_sEventSource = "DocumentAnalysis";
            if (s_sLogName == null || s_sLogName == string.Empty)
                s_sLogName = "Contoso-Systems";
            if (s_sEventSource == null || s_sEventSource == string.Empty)
                s_sEventSource = "Contoso-Systems Unknown";
        }
    }
}
