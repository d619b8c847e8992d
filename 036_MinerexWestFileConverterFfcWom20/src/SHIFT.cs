namespace Minerex.West.FileConverter.FfcWom2003
{
	using System;
	using Minerex.West.Ffc.FfcUtilities;

	/// <summary>
	/// The SHIFT class represents a shift within the text. 
	/// Both paragraph index and character index may be shifted.
	/// If there is no shift of paragraph, character shifts too. Otherwise the character shift is replaced.
	/// </summary>
	struct SHIFT : IComparable
	{
		internal int Par; // paragraph index shift
		internal int Char; // character index shift

		internal SHIFT(int thePar, int theChar)
		{
			Par = thePar;
			Char = theChar;
		}

		public int CompareTo(object theObj)
		{
			SHIFT other = (SHIFT)theObj;
			// Ordering compares the paragraph shift first and uses the character shift only to
			// break a tie.
			if (this.Par < other.Par)
			{
				return -1;
			}
			else if (this.Par > other.Par)
			{
				return 1;
			}
			else
			{
				return this.Char - other.Char;
			}
		}

		internal void Add(int thePar, int theChar)
		{
			Logger.Write(LogLevel.OwnDocumentStructureWriter, "Shift was: {0}. Added {1}/{2}", 
				this, thePar, theChar);
			Par += thePar;
			// A paragraph shift replaces the character offset instead of adding to it. For
			// example, (0,3) plus (0,2) gives (0,5), while (0,3) plus (1,2) gives (1,2).
			Char = (thePar == 0) ? (Char + theChar) : theChar;
			Logger.Write(LogLevel.OwnDocumentStructureWriter, "Shift becomes: {0}", this);
		}

		public override string ToString()
		{
			return string.Format("D-Par: {0}, D-char: {1}", Par, Char);
		}
	}
}
