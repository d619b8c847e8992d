/*
 * Abstract base for a document handle that keeps a string-keyed option table and leaves conversion
 * to SGM, bookmark insertion and removal, map data and progress events to derived classes.
 * SetTraceOptions reads the TraceFile and TraceLevel options and writes them into the shared
 * FfcConfigParams instance before resetting Logger, so options must be set before it is called.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.IO;
using Minerex.West.Common.Events;

namespace Minerex.West.Ffc.FfcUtilities
{
    public abstract class DocumentHandle : IDisposable
    {
        /// <summary>
        /// Only stored and returned by AnalysisCancelled; nothing in this class reads it.
        /// </summary>
        bool _bAnalysisCancelled;

        public abstract bool SetWordDocSaved
        {
            set;
        }

        public abstract MemoryStream MapData
        {
            get;
            set;
        }

        public bool AnalysisCancelled
        {
            get { return _bAnalysisCancelled; }
            set { _bAnalysisCancelled = value; }
        }

        public string FolderPathTmp
        {
            get;
            set;
        }

        public delegate void ProgressUpdateHandler(object wordHandle, EventArgsProgressUpdate args);

        public abstract event ProgressUpdateHandler OnProgressUpdate;

        #region IDisposable
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        #endregion

        public void SetOption(string sOptKey, Object sOptVal)
        {
            // Overwrites an existing key or adds a new one; a null key throws.
            m_tabOptions[sOptKey] = sOptVal;
        }

        public Object GetOption(string sOptKey)
        {
            // The Hashtable indexer yields null for an unset key, which SetTraceOptions and
            // GetOutputFormat treat as "use the default".
            return m_tabOptions[sOptKey];
        }

        public void SetTraceOptions()
        {
            string sLogFile;
            LogLevel eLevel;
            FfcConfigParams oCfg;

            sLogFile = (string)GetOption("TraceFile");
            // An unset TraceLevel falls back to LogLevel.Always; a stored value that is not a
            // LogLevel fails the cast.
            eLevel = GetOption("TraceLevel") == null ? LogLevel.Always : (LogLevel)GetOption("TraceLevel");
            oCfg = FfcConfigParams.Instance;

            // An empty trace file turns tracing off and clears the log name; any other value turns
            // it on with that file.
            if (Str.IsEmpty(sLogFile))
            {
                oCfg.LogFileName = null;
                oCfg.TracingEnabled = false;
            }
            else
            {
                oCfg.TracingEnabled = true;
                oCfg.LogFileName = sLogFile;
            }

            oCfg.FfcLogLevel = (int)eLevel;
            Logger.Reset();
        }
        // This virtual method is called by Dispose() but NOT by the Finalizer
        // Derived classes should override this method to define their release code,
        // and should call the base implementation at the end of that method.
        protected virtual void Dispose(bool disposing)
        {
        }

        #region Abstract Methods
        public abstract void ConvertToSgm(string theSgmFileName);
        public abstract void InsertBookmarks(string theSgmFileName, string theBkmFileName, string fullPathResultsXml, ref int numBookmarks);
        public abstract void RemoveBookmarks(string folderPathTmp);
        #endregion

        #region Other Methods

        protected OutputFormatType GetOutputFormat()
        {
            Object of;

            of = GetOption("OutputFormat");
            // With no OutputFormat option set, legacy SGML is assumed.
            if (of == null) return OutputFormatType.eLegacySGML;
            return (OutputFormatType)of;
        }

        protected static int CountLines(string theFileName)
        {
            int iRetVal = 0;
            // Counts ReadLine results, so "a\nb" and "a\nb\n" both give 2 and an empty file gives
            // 0.
            TextReader trSGML = new StreamReader(theFileName);
            using (trSGML)
            {
                while (trSGML.ReadLine() != null)
                {
                    iRetVal++;
                }
            }
            return iRetVal;
        }
        #endregion

        #region Other Objects And Variables
        /// <summary>
        /// Option store behind SetOption and GetOption; string keys match case-sensitively.
        /// </summary>
        private Hashtable m_tabOptions = new Hashtable();
        #endregion
    }
}
