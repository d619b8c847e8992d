/*
 * Appends timestamped, caller-tagged lines to a single log file named in app settings, and rolls
 * it over once per day. The first write reads the path and on/off flag from configuration, and
 * these static fields hold them for the rest of the process. Each write ensures the folder exists
 * and renames a log left from an earlier day. It then opens the shared append-mode writer if
 * needed and formats the line. RenameLog closes that writer, so the next write reopens a fresh
 * file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Text;
using System.Diagnostics;

namespace Minerex.West.Litigation.Logging
{
	public class TraceLog
	{
		#region private members
		
		private static string _sLogFileFullPath = string.Empty;
		private static string _sLogFileName = string.Empty;
		private static string _sLogFolder = string.Empty;
		private static bool _bLoggingOn = false;
		/// <summary>
		/// Opened lazily by Write and closed by RenameLog; null means no file is currently held
		/// open.
		/// </summary>
		private static StreamWriter _writer = null;
		#endregion

		#region public methods

		public static void Write(string msg)
		{
			Write("", msg, false);
		}

		public static void Write(string msgPrefix, string msg)
		{
			Write(msgPrefix, msg, false);
		}

		/// <summary>
		/// Writes even when logging is switched off in configuration.
		/// </summary>
		public static void ForceWrite(string msg)
		{
			Write("", msg, true);
		}

        public static void RenameLog(string sNewLogFileName)
        {
            FileInfo fiCurrFile = new FileInfo(_sLogFolder + "\\" + _sLogFileName);
            FileInfo fiNewFile = new FileInfo(_sLogFolder + "\\" + sNewLogFileName);

            //if log file is open, close it and flush its output stream to file:
            if (_writer != null)
            {
                // Closing releases the file handle so the move below can succeed; Write reopens
                // the writer on its next call.
                _writer.Dispose();
                _writer = null;
            }

            //If the new file already exists, delete it. Overwrite not allowed unless the
            //file is deleted prior to the move operation.
            if (fiNewFile.Exists)
                fiNewFile.Delete();

            // MoveTo throws if the destination exists, which is why any existing file is deleted
            // first.
            fiCurrFile.MoveTo(_sLogFolder + "\\" + sNewLogFileName);
        }

		#endregion

		#region private methods

		private static void Write(string msgPrefix, string msg, bool bForceWrite)
		{
			// Configuration is read only on the first call; later calls reuse the cached path and
			// flag.
			if (_sLogFileFullPath == string.Empty)
			{
				_sLogFileFullPath = ConfigurationManager.AppSettings.Get("litEngineLogPath");
                // The name keeps its leading backslash, because the substring starts at that
                // separator.
                _sLogFileName = _sLogFileFullPath.Substring(_sLogFileFullPath.LastIndexOf('\\'));
                _sLogFolder = _sLogFileFullPath.Substring(0, _sLogFileFullPath.LastIndexOf("\\"));


				string sLoggingOn = ConfigurationManager.AppSettings.Get("litEngineLoggingOn");
				if (!string.IsNullOrEmpty(sLoggingOn))
				{
					// Only the first character counts, so "yes", "True" and "t" enable logging;
					// anything else leaves it off.
					if ((sLoggingOn[0] == 'y') || (sLoggingOn[0] == 'Y') || (sLoggingOn[0] == 't') || (sLoggingOn[0] == 'T'))
						_bLoggingOn = true;
				}
			}
			if (_bLoggingOn|| bForceWrite)
			{
				VerifyLogFolderExists();
                // This must run before the writer is opened, since a rollover closes the writer
                // and moves the file away.
                CheckToBackupLogFile();

                if (_writer == null)
                {
                    _writer = new StreamWriter(_sLogFileFullPath, true);
                    // Each line is flushed to disk as soon as it is written.
                    _writer.AutoFlush = true;
                }
				WriteToLog(msgPrefix, msg);



			}
		}

		private static void WriteToLog(string callersPrefix, string msg)
		{
			StringBuilder msgToLog = new StringBuilder(64);
			string methodName, className;
            lock (_sLogFileFullPath)
            {
                StackTrace oST = new StackTrace();
                // Frame 0 is WriteToLog, 1 the private Write, and 2 the public Write or
                // ForceWrite, so frame 3 is the code that asked to log.
                StackFrame callingStackFrame = oST.GetFrame(3);
                System.Reflection.MethodBase callingMethod = callingStackFrame.GetMethod();
                methodName = callingMethod.Name;
                className = callingMethod.DeclaringType.Name;

                msgToLog.Append(DateTime.Now);
                msgToLog.Append(" ");
                msgToLog.Append(className);
                msgToLog.Append(".");
                msgToLog.Append(methodName);

                // The timestamp and Class.Method part is truncated or padded to exactly 64
                // characters, so every message starts in the same column.
                if (msgToLog.Length > 64)
                    msgToLog.Length = 64;
                else
                {
                    // pad out the method name for orderly formatting
                    for (int x = msgToLog.Length; x < 64; x++)
                        msgToLog.Append(" ");
                }

                msgToLog.Append(", ");
                msgToLog.Append(callersPrefix);
                msgToLog.Append(": ");
                msgToLog.Append(msg);

                _writer.WriteLine(msgToLog);
            }
		}

		private static void VerifyLogFolderExists()
		{
			DirectoryInfo logFolder = new DirectoryInfo(_sLogFolder);
			if (!logFolder.Exists)
			{
				//must recursively re-build folder path until match is found

				StringBuilder sb = new StringBuilder();
				string[] folders = _sLogFileFullPath.Split('\\');
				sb.Append(folders[0]);
				// Skips the last segment, the file name; for C:\a\b\x.log it checks and creates
				// C:\a, then C:\a\b.
				for (int x = 1; x < folders.Length - 1; x++)
				{
					sb.Append("\\");
					sb.Append(folders[x]);
					logFolder = new DirectoryInfo(sb.ToString());
					if (!logFolder.Exists)
						logFolder.Create();
				}

			}
		}

		private static void CheckToBackupLogFile()
		{
			FileInfo fi = new FileInfo(_sLogFileFullPath);

			if (fi.Exists)
			{

				DateTime lastWriteDate = fi.LastWriteTime.Date, 
					     todayDate = DateTime.Now.Date;

				// A file last written on an earlier day is renamed to name_month_day_year plus its
				// extension, and today's writes go to a new file.
				if (lastWriteDate.Date.CompareTo(todayDate.Date) != 0)
				{
					
					string newLogFile = _sLogFileName.Substring(0, _sLogFileName.LastIndexOf('.')) +
						                "_" + lastWriteDate.Month + "_" + lastWriteDate.Day +
						                "_" + lastWriteDate.Year + _sLogFileName.Substring(_sLogFileName.LastIndexOf('.'));
					RenameLog(newLogFile);

				}

			}
		}
		#endregion

	}
}
