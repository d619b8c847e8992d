/*
 * Holds process-wide logging settings (log level, tracing switch, log file name) in one shared
 * instance, created once when the type initializes and reached through Instance. It starts with
 * level 0, tracing off and no file name. Because it derives from MarshalByRefObject, callers in
 * another application domain use the same instance by reference.
 */
using System;

namespace Minerex.West.Ffc.FfcUtilities
{
	/// <summary>
	/// Holds logging and tracing configuration parameters.
	/// </summary>  
	[System.Runtime.InteropServices.ComVisible(true)]
	public sealed class FfcConfigParams : MarshalByRefObject
	{
		public static FfcConfigParams	Instance 
		{
			get 
			{			
				return _instance;
			}
		}


		#region Constructors and Destructors
		private FfcConfigParams()
		{
			_iFfcLogLevel = 0;
			_isTracingEnabled = false;
		}
		#endregion

		#region Properties
		public int FfcLogLevel 
		{
			set
			{
				_iFfcLogLevel = value;
			}
			get 
			{
				return _iFfcLogLevel;
			}
		}

		public bool TracingEnabled
		{
			set 
			{
				_isTracingEnabled = value;
			}
			get 
			{
				return _isTracingEnabled;
			}
		}

		public string LogFileName
		{
			get 
			{
				return _logFileName;
			}
			set
			{
				_logFileName = value;
			}
		}		
		#endregion

		#region Private Fields
		private int _iFfcLogLevel;
		private bool _isTracingEnabled;
		private string _logFileName;
		private	static readonly FfcConfigParams _instance = new FfcConfigParams();
		#endregion
	}
}
