/*
 * Tracks paragraph and heading numbering to produce the text of automatic numbering fields. A
 * caller reports each paragraph through NewPar. The first Format call after that advances one
 * counter for the paragraph, and later calls in the same paragraph reuse that number. Heading
 * paragraphs (level above zero) reset deeper counters, and body paragraphs count one level below
 * the last heading.
 */
using System;
using System.Text;

using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.FfcWom2003
{
	internal class AUTONUM
	{		
		/// <summary>
		/// Starts at -1, so before any NewPar call the class treats the text as a body paragraph.
		/// </summary>
		private int	myParLvl = -1;
		private bool myParBegin = true;
		/// <summary>
		/// Holds one counter per level, 0 to 9, so every level used as an index here must stay in
		/// that range.
		/// </summary>
		private int[] myNum = new int[10];
		private int myCurLevel = 0;
		private int myLastHeadLevel = 0;
		
		public override string ToString() {
			return string.Format( "Par level: {0}, Par begin? {1}, Cur Lev: {2}, Last Head Lev: {3}, Num: {4}",
				myParLvl, myParBegin, myCurLevel, myLastHeadLevel, Formats.ToString( myNum ) );
		}

		/// <summary>
		/// Only records the level and marks a new paragraph; the counters change later, on the
		/// first read of Counters.
		/// </summary>
		internal void NewPar( PAPX thePapx ) {
			myParLvl = thePapx.lvl;
			myParBegin = true;
			Logger.Write( LogLevel.eExtremeDebug, "AUTONUM: New Paragraph level: {0}, Header? {1}, Last Hdr Level: {2}",
				thePapx.lvl, IsInHeader, myLastHeadLevel ); 
		}

		private bool IsInHeader { get {	return myParLvl > 0; } }
		internal int Level { get { return myCurLevel; } }

		/// <summary>
		/// Advances the numbering once per paragraph. Example: with last heading 3, a new heading
		/// at level 2 clears levels 3 to 9, sets both levels to 2 and adds one to counter 2; a
		/// following body paragraph then counts at level 3.
		/// </summary>
		private int[] Counters {
			get {
				if ( myParBegin ) {
					if ( myParLvl > 0 ) {
						int nullify = Math.Min( myLastHeadLevel, myParLvl ) + 1;
						Logger.Write( LogLevel.eExtremeDebug, "Nullify from {0}", nullify );
						for ( int i = nullify; i < 10; i++ ) myNum[ i ] = 0;
						myCurLevel = myLastHeadLevel = myParLvl;
					} else if ( myLastHeadLevel > 0)
						myCurLevel = Math.Min( myLastHeadLevel + 1, myNum.Length - 1 );
					else
						myCurLevel = 0;
					myNum[ myCurLevel ]++;
					Logger.Write( LogLevel.eExtremeDebug, "Last Head lev: {0}, Cur level: {1}, counter: {2}",
						myLastHeadLevel, myCurLevel, myNum[ myCurLevel ] );
					myParBegin = false;
				}
				return myNum;
			}
		}

		/// <summary>
		/// Counters is read before Level in each call, so Level already holds the level that
		/// Counters chose. Other field types return an empty string without advancing any counter.
		/// </summary>
		internal string Format( Word.WdFieldType theType ) {
			Logger.Write( LogLevel.eExtremeDebug, "Format\n{0}\n-- for type {1}", this, theType );
			StringBuilder result = new StringBuilder();
			switch ( theType ) {
				case Word.WdFieldType.wdFieldAutoNum:
					AppendAutoNum( result, Counters, Level );
					break;
				case Word.WdFieldType.wdFieldAutoNumLegal:
					AppendAutoNumLgl( result, Counters, Level );
					break;
				case Word.WdFieldType.wdFieldAutoNumOutline:
					AppendAutoNumOut( result, Counters, Level );
					break;
			}
			return result.ToString();
		}

		private void AppendAutoNum( StringBuilder theStr, int[] theCounters, int theLevel ) {
			theStr.Append( theCounters[ theLevel ] );
			theStr.Append( '.' );
		}

		/// <summary>
		/// Example: counters 0,2,1,4 at level 3 give 2.1.4., while level 0 gives the bare number
		/// with no dot.
		/// </summary>
		private void AppendAutoNumLgl( StringBuilder theStr, int[] theCounters, int theLevel ) {
			if ( theLevel == 0 ) {
				theStr.Append( theCounters[ theLevel ] );
				return;
			}
			for ( int i = 1; i <= theLevel; i++ ) {
				theStr.Append( theCounters[ i ] );
				theStr.Append( '.' );
			}
		}

		private void AppendAutoNumOut( StringBuilder theStr, int[] theCounters, int theLevel ) {
			if ( IsInHeader ) {
				AppendOutlined( theStr, theLevel, theCounters[ theLevel ] );
				return;
			}
			AppendAutoNum( theStr, theCounters, theLevel );
		}

		/// <summary>
		/// The level indexes a prefix, a suffix and a number format, with '*' meaning no character.
		/// Level 1 with number 3 gives III., level 4 with 1 gives a), and level 5 with 2 gives (2).
		/// </summary>
		private void AppendOutlined( StringBuilder theStr, int theLvl, int theNo ) {
			string[] pref = new string[] { "*****(((((", "*...))))))" };
			ENfc[] fmts = new ENfc[] { ENfc.eArabic, ENfc.eRomanUpper, ENfc.eLetterUpper, 
										 ENfc.eArabic, ENfc.eLetterLower, ENfc.eArabic, ENfc.eLetterLower,
										 ENfc.eRomanLower, ENfc.eLetterLower, ENfc.eRomanLower };
			char p = pref[ 0 ][ theLvl ];
			char s = pref[ 1 ][ theLvl ];
			if ( p != '*' )
				theStr.Append( p );
			Auton.WriteNumb( theStr, theNo, fmts[ theLvl ] );
			if ( s != '*' )
				theStr.Append( s );
		}
		
	}
}
