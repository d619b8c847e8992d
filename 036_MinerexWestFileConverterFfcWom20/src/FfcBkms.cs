using System;
using System.Collections;
using System.IO;

using Minerex.West.Ffc.FfcUtilities;
using Minerex.West.Welvolia.Configuration;

namespace Minerex.West.FileConverter.FfcWom2003
{
	using Minerex.West.Common.Utilities;

	/// <summary>
	/// Represents the description of FFC bookmark.
	/// </summary>
	public class FfcBkm
	{
        private IPreferenceKey _userPrefsKey;

		/// <summary>
		/// Creates the information about FFC bookmarks based on a line read from
		///  the ffcsearch.bkm file. This line for example looks like:
		///  g3OS	2	3
		/// where:
		///  name+type of location: g3O meaning (generally) Open bookmark for grid,
		///  column #3
		///  # of paragraph(s) from the beginning of text to this bookmark
		///  # of characters from the beginning of paragraph to this bookmark
		/// The name of the bookmark is a concatenation of loc type and column no.: g3O
		/// </summary>
		public FfcBkm( string theBkmFileLine ) {
            // Every bookmark line re-opens the user preferences, which costs one store lookup per
            // line.
            OldPreferencesXmlStore prefsStore = ( OldPreferencesXmlStore ) ServiceLocator.Create().LocateService( "OldXmlPreferences", null );
            IPreferenceKey productKey = prefsStore.OpenProductKey( PreferenceCategory.CurrentUser, "dealproof" );
            _userPrefsKey = prefsStore.OpenKey( productKey, "userPrefs" );
			// A line needs at least three words. Fewer throws IndexOutOfRange, and non-numeric
			// shifts throw from int.Parse.
			string[] words = Str.GetWords( theBkmFileLine, ourDelim );
			if ( words[ 0 ].EndsWith( "O" ) ) {
				myName = words[ 0 ].Substring( 0, words[ 0 ].Length - 1 );
				myForOpenBkm = true;
			} else if ( words[ 0 ].EndsWith( "C" ) ) {
				myName = words[ 0 ].Substring( 0, words[ 0 ].Length - 1 );
				myForOpenBkm = false;
			} else {
				throw new Exception( string.Format( "Invalid bookmark name {0} in bookmark file", words[ 0 ] ) );
			}
			myShiftPar = int.Parse( words[ 1 ] );
			myShiftChar = int.Parse( words[ 2 ] );

			// use location type to get the color
			_myBmType = Colors.GetBmLocationType( words[ 0 ].Substring( 2, 1 )[ 0 ] );
			string bmColor = Colors.GetBmColorAsString( _myBmType, _userPrefsKey );
			_myColor = ( Word.WdColor ) Colors.GetBmColor( bmColor );
		}

		/// <summary>
		/// # of paragraph(s) from the beginning to which this bookmark is shifted
		/// </summary>
		public int ShiftPar { get { return myShiftPar; } }

		/// <summary>
		/// # of characters from the beginning of paragraph to which this bookmark is shifted
		/// </summary>
		public int ShiftChar { get { return myShiftChar; } }

		/// <summary>
		/// Start of the bookmark in the document text
		/// </summary>
		public int Start { get { return myStart; } set { myStart = value; } }

		/// <summary>
		/// End of the bookmark in the document text
		/// </summary>
		public int End { get {return myEnd;} set { myEnd = value; } }

		/// <summary>
		/// Color to use when highlighting
		/// </summary>
		private Word.WdColor _myColor;
		public Word.WdColor Color { get { return _myColor; } }

		/// <summary>
		/// True if the bookmark is for opening area, False if for closing
		/// </summary>
		public bool IsOpen { get { return myForOpenBkm; } }

		/// <summary>
		/// Only column # of the bookmark name
		/// </summary>
		public string Name { get { return myName; } }

		public override string ToString() {
			return string.Format( "Name: {0}, {1}, Shift: {2}:{3}, Range: {4}:{5} Color: {6}",
				myName, myForOpenBkm ? "open bm" : "close bm", myShiftPar, myShiftChar,
				myStart, myEnd, _myColor ); }

		private string myName;
		private bool myForOpenBkm;
		private int myShiftPar, myShiftChar;
		private int myStart, myEnd;
		private EnumLocationType _myBmType;
		private char[] ourDelim = new char[] { '\t', ' ' };
	}

	/// <summary>
	/// A bookmark enumerator, to enumerate bookmarks from a text reader.
	/// This class provides IEnumerable, so it can be used in foreach loop
	/// </summary>
	public class FfcBkms : IEnumerable
	{
		/// <summary>
		/// Initialized collection of bookmarks to be return by GetEnumerator call
		/// </summary>
		public FfcBkms( TextReader theReader ) { myReader = theReader; }

		/// <summary>
		/// Return an enumerator to iterate over bookmarks
		/// </summary>
		public IEnumerator GetEnumerator() { return new Enumerator( myReader ); }

		private TextReader myReader;

		/// <summary>
		/// Bookmark enumerator, to enumerate bookmarks from a TextReader. This class provides
		/// IEnumerator interface for, hmm, enumerating bookmarks
		/// </summary>
		public class Enumerator : IEnumerator {
			/// <summary>
			/// Initializes the reader to be used to read bookmarks
			/// </summary>
			public Enumerator( TextReader theReader ) {
				myReader = theReader;
			}

			/// <summary>
			/// Resets data -- does nothing since they are readed while enumerartion is in progress
			/// </summary>
			public void Reset() {}

			/// <summary>
			/// Reads a line from the reader, and if the line is not null, constructs the
			/// FfcBkm object based on the reader and returns true if the object is constructed,
			/// false if the line was null. The current line read is available through the Current
			/// property. Since all data are read on the go the correct behavior should be guaranteed.
			/// </summary>
			public bool MoveNext() {
				string inStr = myReader.ReadLine();
				if ( inStr == null ) return false;
				// A line that fails to parse throws out of MoveNext and ends the enumeration.
				myCurrent = new FfcBkm( inStr );
				return true;
			}

			public object Current { get { return myCurrent; } }
			private TextReader myReader;
			private FfcBkm myCurrent;
		}

	}

	//--------------

}
