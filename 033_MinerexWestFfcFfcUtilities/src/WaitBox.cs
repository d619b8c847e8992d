/*
 * Writes progress reports to the console as lines of the form "action: status (count from max)".
 * The one- and two-argument Show overloads print and record status and count only while enabled,
 * so later calls can repeat them.
 */
using System;

namespace Minerex.West.Ffc.FfcUtilities
{
	public class WaitBox : IDisposable
	{
		private int myCount;
		private string myAction;
		private bool myEnabled;

		public WaitBox(string theTitle) : this (theTitle, true)
		{
		}

		private int myCountMax = 100;
		public int CountMax
		{
			get { return myCountMax; }
			set { myCountMax = value;}
		}

		public WaitBox(string theTitle, bool theEnabled)
		{
			myTitle = theTitle;
			myEnabled = theEnabled;
		}

		private string myTitle = "";

		private string myStatus = "";
		public bool Enabled
		{
			get { return myEnabled; }
			set { myEnabled = value;}
		}

		public string Action
		{
			get { return myAction;}
			set{myAction = value;}
		}

		public void Show(string theStatus, int theCount)
		{
			if (myEnabled)
			{
				Console.WriteLine(myAction + ": " + theStatus + " (" + theCount + " from " + myCountMax + ")");
				myStatus = theStatus;
				myCount = theCount;
			}
		}

		/// <summary>
		/// Reuses the count recorded by the last two-argument call, or zero if none was made.
		/// </summary>
		public void Show(string theStatus)
		{
			if (myEnabled)
			{
				Console.WriteLine(myAction + ": " + theStatus + " (" + myCount + " from " + myCountMax + ")");
				myStatus = theStatus;
			}
		}

		/// <summary>
		/// Prints even when disabled, repeating the last recorded status and count.
		/// </summary>
		public void Show()
		{
			Console.WriteLine(myAction + ": " + myStatus + " (" + myCount + " from " + myCountMax + ")");
		}


		public void Dispose()
		{
		}

		public void Validate()
		{
		}
	}
}
