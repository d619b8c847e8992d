using System;
using System.Collections;
using System.IO;

namespace Minerex.West.Ffc.FfcUtilities {
	/// <summary>
	/// Standard extension of .NET System.Exception class.
	/// Adds the following capabilities
	/// 1) Storing inner exception
	/// 2) Dumping exception on console
	/// 3) Full stacktrace: all messages + stacktrace of this
	/// exception  + all chained exceptions
	/// 
	/// <seealso cref="System.Exception"/>
	/// </summary>
	public class ChainedException : Exception {
		/// <summary>
		/// This constructor takes all the arguments of the base Exception class,
		/// so that it can be used to create all Exceptions throughout the
		/// server components.
		/// </summary>
		/// <param name="message">User provided message.</param>
		/// <param name="inner">Inner exception that occurred while executing this
		/// one.</param>
		/// <see cref="System.Exception.Exception(string)"/>
		/// <see cref="System.Exception.Exception(string, System.Exception)"/>
		public ChainedException(string message, Exception inner)
			: base(message)
		{
			// Kept in a separate field, not passed to base, so Exception.InnerException stays
			// null.
			m_eInner = inner;
		}

		/// <summary>
		/// Inner exception
		/// </summary>
		public virtual Exception Inner
		{
			get { return m_eInner; }
		}

		/// <summary>
		/// get chain of messages, from top to deepest exception
		/// </summary>
		public virtual string[] MessageChain {
			// Same order as MessageList: this message first, the deepest last.
			get {
				return (string[])MessageList.ToArray(typeof(string));
			}
		}

		/// <summary>
		/// get a list of messages, from top to deepest exception
		/// not including empty messages
		/// </summary>
		public virtual ArrayList MessageList {
			get {
				ArrayList strs = new ArrayList(10);
				// This exception's own message is always added, even if empty; only messages of
				// non-chained inner exceptions are filtered.
				strs.Add(Message);
				if ( m_eInner != null ) {
					ChainedException ce = m_eInner as ChainedException;
					if ( ce != null ) {
						// Recursion follows the chain while inner exceptions are ChainedException;
						// a plain inner exception ends it.
						strs.AddRange(ce.MessageList);
					} else {
						string szMsg = m_eInner.Message;
						if ( szMsg != null && !szMsg.Equals("") ) {
							strs.Add(szMsg);
						}
					}
				}
				return strs;
			}
		}

		/// <summary>
		/// Prints stack trace of this exception to <code>Console.Error</code>.
		/// Prints full stack trace for exception chain.
		/// </summary>
		public void PrintStackTrace()
		{
			// The writer is never disposed; AutoFlush pushes output out at once.
			StreamWriter errStr = new StreamWriter(Console.OpenStandardError(), Console.Error.Encoding);
			errStr.AutoFlush = true;
			PrintStackTrace(errStr);
		}

		/// <summary>
		/// Full stack trace for this exception and all chained exceptions
		/// </summary>
		public string StackTraceDeep 
		{
			get 
			{
				StringWriter sw = new StringWriter();
				PrintStackTrace(sw);
				return sw.ToString();
			}
		}

		/// <summary>
		/// This exception to string
		/// </summary>
		/// <returns>the string</returns>
		public override string ToString()
		{
			// Combined with PrintStackTrace, which only writes when an inner exception exists:
			// with none, this string holds just the type and message.
			return GetType().FullName +": "+ Message + System.Environment.NewLine + StackTraceDeep;
		}

		/// <summary>
		/// Prints stack trace of this exception to the target writer.
		/// Prints full stack trace for exception chain.
		/// </summary>
		/// <param name="wr">the target writer</param>
		public void PrintStackTrace(TextWriter wr)
		{
			// Locking the writer keeps output from concurrent callers sharing the same writer from
			// interleaving.
			lock (wr) {
				if ( m_eInner != null ) {
					wr.WriteLine(StackTrace);
					ChainedException ce = m_eInner as ChainedException;
					wr.WriteLine("-------------------");
					wr.WriteLine("Chained exceptions:");
					wr.WriteLine("-------------------");
					if ( ce != null ) {
						ce.PrintStackTrace(wr);
					} else {
						// The text uses '\n' regardless of Environment.NewLine.
						wr.Write("{0}: {1}\n{2}",m_eInner.GetType().FullName, m_eInner.Message, m_eInner.StackTrace);
					}
				}
			}
		}
		/// <summary>
		/// Reference to a chained exception
		/// </summary>
		protected internal Exception m_eInner;
	}
}
