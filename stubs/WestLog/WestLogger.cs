// Stand-in for the maker's WestLog.WestLogger (a log4net-style file logger, not to be had):
// writes the log file itself; only the members 006 Logger calls.
using System;
using System.IO;
using System.Threading;

namespace WestLog
{
	public sealed class WestLogger
	{
		static readonly string[] Levels = { "ALL", "DEBUG", "INFO", "WARN", "ERROR", "FATAL", "OFF" };
		static readonly object sync = new object();
		static string _file = "AnalyzerTrace.log";
		static int _level;

		public static readonly WestLogger Logger = new WestLogger();

		public bool IsDebugEnabled => _level <= 1;
		public bool IsInfoEnabled => _level <= 2;
		public bool IsWarnEnabled => _level <= 3;
		public bool IsErrorEnabled => _level <= 4;
		public bool IsFatalEnabled => _level <= 5;

		public static void SetLogFileName(string fileName) { lock (sync) _file = fileName; }

		public static void SetLogLevel(string level)
		{
			int i = Array.IndexOf(Levels, (level ?? "").ToUpperInvariant());
			if (i >= 0) _level = i;
		}

		public static void Debug(object msg, Exception ex = null) => Write("DEBUG", msg, ex);
		public static void Info(object msg, Exception ex = null) => Write("INFO", msg, ex);
		public static void Warn(object msg, Exception ex = null) => Write("WARN", msg, ex);
		public static void Error(object msg, Exception ex = null) => Write("ERROR", msg, ex);
		public static void Fatal(object msg, Exception ex = null) => Write("FATAL", msg, ex);
		public static void DebugFormat(string format, params object[] args) => Write("DEBUG", string.Format(format, args), null);
		public static void InfoFormat(string format, params object[] args) => Write("INFO", string.Format(format, args), null);
		public static void WarnFormat(string format, params object[] args) => Write("WARN", string.Format(format, args), null);
		public static void ErrorFormat(string format, params object[] args) => Write("ERROR", string.Format(format, args), null);
		public static void FatalFormat(string format, params object[] args) => Write("FATAL", string.Format(format, args), null);

		static void Write(string level, object msg, Exception ex)
		{
			string line = string.Format("{0:yyyy-MM-dd HH:mm:ss,fff} [{1}] {2} - {3}{4}{5}", DateTime.Now,
				Thread.CurrentThread.ManagedThreadId, level, msg, ex == null ? "" : Environment.NewLine + ex, Environment.NewLine);
			lock (sync) File.AppendAllText(_file, line);
		}
	}
}
