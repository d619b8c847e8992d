using VALTEBEX.VELROVEX.Analyzer.Shared;
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using WestLog;
using System.Diagnostics;
using System.Collections.Generic;
using System.Globalization;

namespace VALTEBEX.VELROVEX.Analyzer.Logger
{
	
	/// <summary>
	/// Static facade over WestLogger; all switches and the stage registry are process-wide, so
	/// settings made on one thread affect every thread.
	/// </summary>
	public static class Logger
	{
		/// <summary>
		/// Guards only adds to and clearing of the metric list; lookups and value updates in the
		/// metric methods run without it.
		/// </summary>
		static object lockobject = new object();

		private class PerformanceMetricColumn
		{
			public string Name { get; set; }
			public object Value { get; set; }
		}

		private static readonly List<PerformanceMetricColumn> _performanceMetrics = new List<PerformanceMetricColumn>();

		
		#region Private Variables

		private static LogLevel _logLevel;
		private const string DefaultFileName = "AnalyzerTrace.log";
		private static bool _bLogEnable = false;
		/// <summary>
		/// When true, the leveled methods log nothing; only stage messages get through, because
		/// LogStage lifts this flag for its own call.
		/// </summary>
		public static bool bStageOnly = false;
		public static bool bTraceMethod = false;
		private static readonly Dictionary<LogStage,string> _registry=new Dictionary<LogStage, string>();

		#endregion

		#region Public Properties

		public static bool bLogEnable
		{
			get { return _bLogEnable; } set { _bLogEnable = value; }
		}
		#endregion

		#region Public Static Methods

		public static Dictionary<LogStage,string> GetRegistry()
		{
			return _registry;
		}

		/// <summary>
		/// Logs a Debug message 
		/// </summary>
		/// <param name="msg">Log Message</param>
		/// <returns>True if message is logged else false</returns>
		public static bool Debug(object msg)
		{
			// All three conditions must hold; with logging disabled or stage-only mode on, the
			// call returns false even if WestLogger would accept Debug.
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsDebugEnabled)
			{
				WestLogger.Debug(msg);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs a Debug message 
		/// </summary>
		/// <param name="format">Format String</param>
		/// <param name="parameters">Parameters to format</param>
		/// <returns>True if message is logged else false</returns>		
		public static bool DebugFormat(string format, params object[] parameters)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsDebugEnabled)
			{
				WestLogger.DebugFormat(format, parameters);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs the Info Message
		/// </summary>
		/// <param name="msg">Log Message</param>
		/// <returns>True if message is logged else false</returns>
		public static bool Info(object msg)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsInfoEnabled)
			{
				WestLogger.Info(msg);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs a Info message 
		/// </summary>
		/// <param name="format">Format String</param>
		/// <param name="parameters">Parameters to format</param>
		/// <returns>True if message is logged else false</returns>		
		public static bool InfoFormat(string format, params object[] parameters)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsInfoEnabled)
			{
				WestLogger.InfoFormat(format, parameters);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs the Error Message
		/// </summary>
		/// <param name="msg">Log Message</param>
		/// <returns>True if message is logged else false</returns>
		public static bool Error(object msg)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsErrorEnabled)
			{
				WestLogger.Error(msg);
				return true;
			}
			return false;
		}


        /// <summary>
        /// Logs the Error Message & Exception
        /// </summary>
        /// <param name="msg">Log Message</param>
        /// <returns>True if message is logged else false</returns>
        public static bool Error(object msg, Exception ex)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsErrorEnabled)
			{
				WestLogger.Error(msg, (ex));
				return true;
			}
			return false;
		}


		/// <summary>
		/// Logs an Error message 
		/// </summary>
		/// <param name="format">Format String</param>
		/// <param name="parameters">Parameters to format</param>
		/// <returns>True if message is logged else false</returns>		
		public static bool ErrorFormat(string format, params object[] parameters)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsErrorEnabled)
			{
				WestLogger.ErrorFormat(format, parameters);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs the Fatal Error Message
		/// </summary>
		/// <param name="msg">Log Message</param>
		/// <returns>True if message is logged else false</returns>
		public static bool Fatal(object msg)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsFatalEnabled)
			{
				WestLogger.Fatal(msg);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs the Fatal Error Message & Exception
		/// </summary>
		/// <param name="msg">Log Message</param>
		/// <returns>True if message is logged else false</returns>
		public static bool Fatal(object msg, Exception ex)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsFatalEnabled)
			{
				WestLogger.Fatal(msg, ex);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs a Fatal Error message 
		/// </summary>
		/// <param name="format">Format String</param>
		/// <param name="parameters">Parameters to format</param>
		/// <returns>True if message is logged else false</returns>		
		public static bool FatalFormat(string format, params object[] parameters)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsFatalEnabled)
			{
				WestLogger.FatalFormat(format, parameters);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs the Warning Message
		/// </summary>
		/// <param name="msg">Log Message</param>
		/// <returns>True if message is logged else false</returns>
		public static bool Warn(object msg)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsWarnEnabled)
			{
				WestLogger.Warn(msg);
				return true;
			}
			return false;
		}


		/// <summary>
		/// Logs the Warning Message & Exception
		/// </summary>
		/// <param name="msg">Log Message</param>
		/// <returns>True if message is logged else false</returns>
		public static bool Warn(object msg, Exception ex)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsWarnEnabled)
			{
				WestLogger.Warn(msg, (ex));
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs a Warning message 
		/// </summary>
		/// <param name="format">Format String</param>
		/// <param name="parameters">Parameters to format</param>
		/// <returns>True if message is logged else false</returns>		
		public static bool WarnFormat(string format, params object[] parameters)
		{
			if (_bLogEnable && !bStageOnly && WestLogger.Logger.IsWarnEnabled)
			{
				WestLogger.WarnFormat(format, parameters);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs an entering method call message 
		/// </summary>
		/// <param name="methodName">Method Name</param>
		/// <returns>True if message is logged else false</returns>
		public static bool LogEntry(string methodName)
		{
			// Method tracing goes through Info, so it also needs the Info level enabled, yet this
			// returns true even when Info drops the message.
			if (_bLogEnable && !bStageOnly && bTraceMethod)
			{
				Info("Entering >> " + methodName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs an exiting method call message 
		/// </summary>
		/// <param name="methodName">Method Name</param>
		/// <returns>True if message is logged else false</returns>
		public static bool LogExit(string methodName)
		{
			if (_bLogEnable && !bStageOnly && bTraceMethod)
			{
				Info("Exiting <<" + methodName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs an entering method call message 
		/// </summary>
		/// <returns>True if message is logged else false</returns>
		public static bool LogEntry()
		{
			if (_bLogEnable && !bStageOnly && bTraceMethod)
			{
				// Frame 1 is the direct caller of LogEntry; if the caller is inlined, the name
				// reported is that of the next method up.
				var frame = new StackTrace().GetFrame(1);
				string methodName = frame.GetMethod().Name;

				Info("Entering >> " + methodName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs an exiting method call message 
		/// </summary>
		/// <returns>True if message is logged else false</returns>
		public static bool LogExit()
		{
			if (_bLogEnable && !bStageOnly && bTraceMethod)
			{
				var frame = new StackTrace().GetFrame(1);
				string methodName = frame.GetMethod().Name;

				Info("Exiting <<" + methodName);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Logs message based on the stage. Message is appended with Stage name. 
		/// This method is intended for logging normal stage flow execution message
		/// </summary>
		/// <param name="stage">LogStage value</param>
		/// <param name="msg">Message (can be of any valid CLR type)</param>
		/// <returns>true if message is logged, otherwise false</returns>
		public static bool LogStage(LogStage stage, object msg)
		{
			// IsRegistered may switch the WestLogger output file to the stage's file as a side
			// effect, so the message below is written there.
			if (IsRegistered(stage))
			{
				msg = StageMessage(stage.ToString(), msg?.ToString());
				// Stage messages must pass the bStageOnly check in Debug, so the flag is lifted
				// for this one call and restored afterwards.
				bool changedstageonly = false;
				if (bStageOnly)
				{
					bStageOnly = false;
					changedstageonly = true;
				}
				// Still subject to bLogEnable and the Debug level: a registered stage returns true
				// even when nothing is written.
				Debug(msg);
				if (changedstageonly)
				{
					bStageOnly = true;
				}
				// Points output back to the default file after the stage write, undoing any switch
				// made in IsRegistered.
				WestLogger.SetLogFileName(DefaultFileName);
				return true;
			}
			return false;
		}
		/// <summary>
		/// Logs message based on the stage. Message is appended with Stage name. 
		/// This method is intended for logging normal stage flow execution message
		/// </summary>
		/// <param name="stage">LogStage value</param>
		/// <param name="format">Log message with stage name appended in front of it.</param>
		/// <param name="parameter">parameter to log</param>
		/// <returns>true if message is logged, otherwise false</returns>
		public static bool LogStageFormat(LogStage stage, string format, params object[] parameter)
		{
			
				// Same flow as LogStage; only the format string gets the stage prefix, the
				// parameters are passed unchanged.
				if (IsRegistered(stage))
				{
					format = StageMessage(stage.ToString(), format);
					bool changedstageonly = false;
					if (bStageOnly)
					{
						bStageOnly = false;
						changedstageonly = true;
					}
					DebugFormat(format, parameter);
					if (changedstageonly)
					{
						bStageOnly = true;
					}
					WestLogger.SetLogFileName(DefaultFileName);
					return true;
				}
				return false;
		}
		/// <summary>
		/// Sets the logging level. 
		/// </summary>
		/// <param name="eLevel">LogLevel</param>
		public static void SetLogLevel(LogLevel eLevel)
		{
			// The level changes only while logging is enabled; set bLogEnable first, or the call
			// is ignored and GetLogLevel keeps its old value.
			if (_bLogEnable)
			{
				// Setting OFF before the requested level resets the logger so the new level
				// applies from a known state.
				WestLogger.SetLogLevel("OFF");
				WestLogger.SetLogLevel(eLevel.ToString());
				_logLevel = eLevel;
			}
		}

		/// <summary>
		/// Gets the logging level.
		/// </summary>
		/// <returns>LogLevel structure</returns>
		public static LogLevel GetLogLevel()
		{
			return _logLevel;
		}

		/// <summary>
		/// This method registers an array of log stages 
		/// in a dictionary which is then used to decide 
		/// which stage to log.
		/// </summary>
		/// <param name="lStage">Log Stages</param>

		public static void RegisterStages(LogStage[] lStage)
		{
			foreach (LogStage t in lStage)
			{
				// Bulk registration gives no file name, so these stages log to the current file.
				Register(t, null);
			}
		}
		/// <summary>
		/// Register a LogStage in a dictionary which is then used 
		/// to decide which stage to log
		/// </summary>
		/// <param name="lStage">Log Stages</param>

		public static void Register(LogStage lStage)
		{
			if (!IsRegistered(lStage))
			{
				_registry.Add(lStage, null);
			}
		}

		/// <summary>
		/// Register a LogStage in a dictionary which is then used 
		/// to decide which stage to log
		/// </summary>
		/// <param name="lStage">Log Stages</param>
		/// <param name="fileName">Log file name</param>

		public static void Register(LogStage lStage, string fileName)
		{
			// An already registered stage keeps its first file name; Deregister it first to change
			// the file.
			if (!IsRegistered(lStage))
			{
				_registry.Add(lStage, fileName);
			}
		}

		/// <summary>
		/// Remove a LogStage from the registry
		/// </summary>
		/// <param name="lStage">Log Stages</param>

		public static void Deregister(LogStage lStage)
		{
			_registry.Remove(lStage);
		}

		/// <summary>
		/// This method checks if a given stage is 
		/// defined in the registry
		/// </summary>
		/// <param name="stage">Log Stage</param>
		/// <returns>True if the stage is present, False otherwise</returns>
		public static bool IsStageLogged(LogStage stage)
		{
			return _registry.ContainsKey(stage);
		}

		/// <summary>
		/// This method resets the registry values
		/// </summary>
		public static void ResetRegistry()
		{
			_registry.Clear();
		}

		/// <summary>
		/// This method initializes the Logging Context.
		/// </summary>
		public static void Init()
		{
			WestLogger.SetLogFileName(DefaultFileName);
		}

		public static void PerformanceMetric(string columnName, double metric)
		{
			var column = GetPerformanceMetricColumn(columnName);
			// Numeric metrics add up until the next write: calls with 1.5 and 2.0 store 3.5.
			// Mixing in a string label on the same column makes the next cast fail.
			column.Value = column.Value != null ? ((double)column.Value + metric) : metric;
		}
		public static void PerformanceMetric(string columnName, string label)
		{
			var column = GetPerformanceMetricColumn(columnName);
			column.Value = label;
		}

		private static PerformanceMetricColumn GetPerformanceMetricColumn(string columnName)
		{
			// Names are matched ignoring case, but against the cleaned name stored below, so a raw
			// name with commas or double spaces never matches and adds a new column each call.
			var column = _performanceMetrics.FirstOrDefault(item => string.Compare(item.Name, columnName, StringComparison.OrdinalIgnoreCase) == 0);
			if (column == null)
			{
				// Commas are replaced because the name becomes a CSV header; "Load, Time" is
				// stored as "Load- Time".
				column = new PerformanceMetricColumn { Name = columnName.Trim().Replace("  ", " ").Replace(',', '-') };
				lock(lockobject)
					_performanceMetrics.Add(column);
			}
			return column;
		}
		/// <summary>
		/// Rewrites the whole file: earlier rows are kept, one new row is added with the current
		/// metrics, and the metrics are then cleared.
		/// </summary>
		public static void WritePerformanceMetrics(string filespec)
		{
			var headers = new List<string>();
			var existingLines = new string[] { };
			if (File.Exists(filespec))
				existingLines = File.ReadAllLines(filespec);
			if (existingLines.Length > 0)
			{
				headers.AddRange(existingLines[0].Split(','));
				// A file whose first header is not TIMESTAMP is treated as foreign and its
				// contents are dropped, not merged.
				if (headers.Count > 0 && headers[0] != "TIMESTAMP")
				{
					existingLines = new string[] {};
					headers.Clear();
				}
			}
			foreach (var metricColumn in _performanceMetrics)
				if (headers.FirstOrDefault(item => string.Compare(item, metricColumn.Name, StringComparison.OrdinalIgnoreCase) == 0) == null)
					headers.Add(metricColumn.Name);
			// TIMESTAMP is always column 0; newrow[0] below relies on it.
			if (headers.Count == 0 || headers[0] != "TIMESTAMP")
				headers.Insert(0, "TIMESTAMP");

			var dataTable = new DataTable();
			foreach (var header in headers)
				dataTable.Columns.Add(header);


			// Line 0 is the header, so data starts at 1. Fields go in by position; a line with
			// more fields than headers throws.
			for (int i = 1; i < existingLines.Length; i++)
			{
				var line = existingLines[i];
				if (string.IsNullOrEmpty(line))
					continue;
				var split = line.Split(',');
				var row = dataTable.NewRow();
				dataTable.Rows.Add(row);
				for (int j = 0; j < split.Length; j++)
					row[j] = split[j];
			}
			var newrow = dataTable.NewRow();
			dataTable.Rows.Add(newrow);
			foreach (var metricColumn in _performanceMetrics)
			{
				var colindex = dataTable.Columns.IndexOf(metricColumn.Name);
				// A metric column created but never given a value is null here, and ToString then
				// throws.
				newrow[colindex] = (metricColumn.Value is double d ? d.ToString(CultureInfo.InvariantCulture) : metricColumn.Value.ToString()).Replace(',', '-');
			}
			// Set after the metrics so the timestamp column cannot be overwritten by a metric
			// named TIMESTAMP.
			newrow[0] = DateTime.Now.ToString();
			var stringBuilder = new StringBuilder();
			for (int i = 0; i < dataTable.Columns.Count; i++)
				stringBuilder.AppendFormat(i > 0 ? ",{0}" : "{0}", dataTable.Columns[i].ColumnName);
			stringBuilder.AppendLine();
			foreach (DataRow row in dataTable.Rows)
			{
				for (int i = 0; i < dataTable.Columns.Count; i++)
					stringBuilder.AppendFormat(i > 0 ? ",{0}" : "{0}", row[i]);
				stringBuilder.AppendLine();
			}
			File.WriteAllText(filespec, stringBuilder.ToString());

			lock (lockobject)
			{
				_performanceMetrics.Clear();
			}
		}
		#endregion

		#region Private Static Methods

		private static string StageMessage(string stage, string msg)
		{
			return "[" + stage + "]" + msg;
		}

		private static bool IsRegistered(LogStage stage)
		{
			// A null or empty file name, or the default name, leaves the current output file as it
			// is.
			if (_registry.TryGetValue(stage, out var fileName))
			{
				if (!string.IsNullOrEmpty(fileName))
				{
					if (string.CompareOrdinal(fileName, DefaultFileName) != 0)
						WestLogger.SetLogFileName(fileName);
				}
				return true;
			}
			return false;
		}
		#endregion
	}
}
