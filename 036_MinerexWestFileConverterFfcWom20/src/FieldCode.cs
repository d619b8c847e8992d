/*
 * Splits a field code string into plain arguments and backslash switches. The constructor first
 * breaks the text into words. ParseWords then gives each switch the following non-switch word as
 * its value and puts every other word into Args in order.
 */
using System.Collections;

using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.FfcWom2003
{
	// ---- FieldCode --------
	internal class FieldCode
	{
		internal ArrayList Args = new ArrayList();
		internal Hashtable Keys = new Hashtable();

		/// <summary>
		/// Double quotes group text, spaces included, and are dropped. Outside quotes, a backslash
		/// starts a new word even with no space before it, and text just before an opening quote
		/// joins the quoted word. Example: SEQ "My list" \* ARABIC gives SEQ, My list, \*, ARABIC.
		/// </summary>
		internal FieldCode( string theStr ) {
			ArrayList allW = new ArrayList();
			int len = theStr.Length;
			char ch;
			bool inA = false;
			System.Text.StringBuilder word = new System.Text.StringBuilder();
			for ( int i = 0; i < len; i++ ) {
				ch = theStr[ i ];
				// A closing quote adds the word and clears the buffer, so text after it starts a
				// new word.
				if ( inA && ch == '"' ) {
					inA = false; AddWord( allW, word ); word.Length = 0;
				} else if ( !inA && ch == '"' ) {
					inA = true; continue;
				} else if ( !inA && ch == ' ' ) {
					if ( word.Length > 0 ) { AddWord( allW, word ); word.Length = 0; }
				} else if ( !inA && ch == '\\' && word.Length > 0 ) {
					AddWord( allW, word); word.Length = 0; word.Append( ch );
				} else word.Append( ch );
			}
			AddWord( allW, word );
			Logger.Write( LogLevel.eExtremeDebug, "Raw words: {0}", allW );
			ParseWords( allW );
		}

		/// <summary>
		/// For the example above, Args holds SEQ and My list, and Keys maps * to ARABIC. A switch
		/// at the end or before another switch maps to an empty string, and a repeated switch keeps
		/// its last value.
		/// </summary>
		private void ParseWords( ArrayList theWords ) {
			int len = theWords.Count;
			bool nextSkip = false;
			string word = null, next = null;
			for ( int i = 0; i < len; i++ ) {
				if ( nextSkip ) { nextSkip = false; continue; }
				word = ( string ) theWords[ i ];
				next = ( i == len - 1 ? "" : ( string ) theWords[ i + 1 ] );
				if ( IsKey( word ) ) {
					if ( i == len - 1 || IsKey( next ) )
						Keys[ GetKeyName( word ) ] = "";
					else {
						Keys[ GetKeyName( word ) ] = next;
						nextSkip = true;
					}
				} else Args.Add( theWords[ i ] );
			}
			Logger.Write( LogLevel.eDebug, "Parsed field code: {0}", this );
		}

		/// <summary>
		/// Empty words, such as those from an empty quoted pair, are dropped.
		/// </summary>
		private static void AddWord( ArrayList theWords, System.Text.StringBuilder theWord ) {
			if ( theWord.Length == 0 ) return; theWords.Add( theWord.ToString() );
		}

		private static bool IsKey( string theWord ) {
			return !Str.IsEmpty( theWord ) && theWord[ 0 ] == '\\';
		}

		private static string GetKeyName( string theWord ) {
			return theWord.Substring( 1 );
		}

		public override string ToString() {
			return "Args:\n" + Formats.ToString(Args) + "\nKeys:\n" + Formats.ToString(Keys); }
	}

}
