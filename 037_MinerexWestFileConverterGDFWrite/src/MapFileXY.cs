using System;
using System.IO;

namespace Minerex.West.FileConverter.GDFWriters
{
	/// <summary>
	/// The XY map file of GDFSGMv2Writer: created (emptied) on open, closed on Dispose.
	/// </summary>
	public class MapFileXY : IDisposable
	{
		private readonly TextWriter myMapW;

		public MapFileXY(string theFileName, bool theWritable)
		{
			if (theWritable)
				myMapW = new StreamWriter(theFileName);
		}

		public void Dispose()
		{
			if (myMapW != null)
				myMapW.Close();
		}
	}
}
