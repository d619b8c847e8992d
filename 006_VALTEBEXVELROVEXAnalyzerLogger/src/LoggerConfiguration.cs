using VALTEBEX.VELROVEX.Analyzer.Shared;
using System.Collections.Generic;

namespace VALTEBEX.VELROVEX.Analyzer.Logger
{
	public class LoggerConfiguration : ILoggerConfiguration
	{
		/// <summary>
		/// Only the instance is per-thread; the Logger settings it wraps are static and shared by
		/// all threads.
		/// </summary>
		[System.ThreadStatic] // ensure that each thread has its own logging configuration
		private static LoggerConfiguration _instance;

		/// <summary>
		/// The first access on each thread builds a new instance, and its constructor calls
		/// Logger.Init, resetting the log file name for everyone.
		/// </summary>
		public static LoggerConfiguration Instance => _instance ?? (_instance = new LoggerConfiguration());

		private LoggerConfiguration() 
		{
			Logger.Init();
		}

		/// <summary>
		/// Indicates whether Diagnostic Logging is enabled. Default value - false
		/// </summary>
		public bool LoggingEnabled
		{
			get { return Logger.bLogEnable; }
			set {Logger.bLogEnable = value; }
		}

		/// <summary>
		/// Indicates whether Stage Logging is enabled. Default value - false
		/// </summary>
		public bool StageLoggingEnabled
		{
			// True means stage-only output: the normal leveled messages are suppressed, not extra
			// stage logging turned on.
			get { return Logger.bStageOnly; }
			set { Logger.bStageOnly = value; }
		}

		/// <summary>
		/// Indicates whether tracing the method calls in Diagnostic Logging is enabled. Default value - false
		/// </summary>
		public bool MethodCallsLoggingEnabled
		{
			get { return Logger.bTraceMethod; }
			set { Logger.bTraceMethod = value; }
		}

		/// <summary>
		/// Specifies the LogLevel to be used for Diagnostic Logging.
		/// </summary>
		public LogLevel LoggingLevel
		{
			get { return Logger.GetLogLevel(); }
			// Ignored while LoggingEnabled is false, so enable logging before setting the level.
			set { Logger.SetLogLevel(value); }
		}

		/// <summary>
		/// A Dictionary containing all the stages which are enabled for logging
		/// </summary>
		public Dictionary<LogStage, string> Registry => Logger.GetRegistry();

		/// <summary>
		/// Method to enable logging for a LogStage.
		/// </summary>
		public void RegisterStage(LogStage stage)
		{
			Logger.Register(stage);
		}

		/// <summary>
		/// Method to enable logging for a LogStage. 
		/// </summary>
		/// <param name="stage">The stage enable logging for.</param>
		/// <param name="fileName">Use this file to write the log information</param>
		public void RegisterStage(LogStage stage, string fileName)
		{
			Logger.Register(stage, fileName);
		}

		/// <summary>
		/// Method to disable logging for a stage for which logging has been enabled.
		/// </summary>
		/// <param name="stage">The logstage to disable logging for.</param>
		public void DeregisterStage(LogStage stage)
		{
			Logger.Deregister(stage);
		}

		/// <summary>
		/// Method to clear all LogStages which have been enabled for logging.
		/// </summary>
		public void ClearRegistry()
		{
			Logger.ResetRegistry();
		}

		/// <summary>
		/// Method to determine if a LogStage has been enabled for logging already.
		/// </summary>
		public bool IsStageLogged(LogStage stage)
		{
			return Logger.IsStageLogged(stage);
		}
	}
}
