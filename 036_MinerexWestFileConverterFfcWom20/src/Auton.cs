/*
 * Formats counter values as Arabic, Roman or letter numerals into a StringBuilder. WriteNumb
 * dispatches on the format. Roman output is built tier by tier: each tier writes one decimal digit
 * and passes the remainder down to the next.
 */
using System.Text;

using Minerex.West.Ffc.FfcUtilities;

namespace Minerex.West.FileConverter.FfcWom2003
{
	/// <summary>
	/// Converts the counter value (type int) to a string according to the specified number 
	/// format (enumerated type ENfc).
	/// </summary>
	internal class Auton
	{
		/// <summary>
		/// Codes above 5 fall back to Arabic; other codes, including negative ones, are cast
		/// unchanged.
		/// </summary>
		internal static ENfc GetNfc( short theCode ) {
			return theCode > 5 ? ENfc.eArabic : ( ENfc ) theCode;
		}

		/// <summary>
		/// Formats not listed in the switch append nothing.
		/// </summary>
		internal static void WriteNumb( StringBuilder theStr, int theNo, ENfc theNfc ) {
			switch ( theNfc ) {
				case ENfc.eArabic:		WriteArabic( theStr, theNo ); break;
				case ENfc.eRomanUpper:	WriteRoman( theStr, theNo, true ); break;
				case ENfc.eRomanLower:	WriteRoman( theStr, theNo, false ); break;
				case ENfc.eLetterUpper:	WriteLetter( theStr, theNo, true ); break;
				case ENfc.eLetterLower:	WriteLetter( theStr, theNo, false ); break;
			}
		}

		private static void WriteArabic( StringBuilder theStr, int theNo ) {
			theStr.Append( theNo.ToString() );
		}

		/// <summary>
		/// Numbers 1 to 26 give a to z, and after that the letter repeats: 28 gives bb (index 27
		/// mod 26, written 27/26+1 times). Zero gives a, values above 780 give 30 copies of z, and
		/// negatives get a leading minus.
		/// </summary>
		private static void WriteLetter( StringBuilder theStr, int theNo, bool theUpperCase ) {
			if ( theNo < 0 ) {
				theStr.Append( "-" ); theNo = -theNo;
			}
			short cnt = ( short ) ( theNo < 1 ? 0 : theNo > 780 ? 779 : theNo - 1 );
			short times = ( short ) ( cnt / 26 + 1 );
			char c = ( char ) ( ( theUpperCase ? 'A' : 'a' ) + cnt % 26 );
			for ( short i = 0; i < times; i++ )
				theStr.Append( c );
		}

		/// <summary>
		/// Zero and negatives fall back to Arabic, and values are capped at 2000000. Each tier runs
		/// only while a remainder is left, so 1994 writes M, CM, XC, IV.
		/// </summary>
		private static void WriteRoman( StringBuilder theStr, int theNo, bool theUpperCase ) {
			if ( theNo <= 0 ) { WriteArabic( theStr, theNo ); return; }
			int current	= ( theNo > 2000000 ? 2000000 : ( theNo < 1 ? 1 : theNo ) );
			if ( current > 0 ) current = ( theUpperCase ? 
				WriteRomanDigit( theStr, current, 10000, 'W', 'Y', '\0' ) :
				WriteRomanDigit( theStr, current, 10000, 'w', 'y', '\0' ) );
			if ( current > 0 ) current = ( theUpperCase ? 
				WriteRomanDigit( theStr, current, 1000, 'M', 'Q', 'W' ) :
				WriteRomanDigit( theStr, current, 1000, 'm', 'q', 'w' ) );
			if ( current > 0 ) current = ( theUpperCase ? 
				WriteRomanDigit( theStr, current, 100, 'C', 'D', 'M' ) :
				WriteRomanDigit( theStr, current, 100, 'c', 'd', 'm' ) );
			if ( current > 0 ) current = ( theUpperCase ? 
				WriteRomanDigit( theStr, current, 10, 'X', 'L', 'C' ) :
				WriteRomanDigit( theStr, current, 10, 'x', 'l', 'c' ) );
			if ( current > 0 ) current = ( theUpperCase ? 
				WriteRomanDigit( theStr, current, 1, 'I', 'V', 'X' ) :
				WriteRomanDigit( theStr, current, 1, 'i', 'v', 'x' ) );
		}

		/// <summary>
		/// Writes the digit theNo / theBase using the base, five and ten characters, then returns
		/// theNo % theBase. Digits 1 to 3 repeat the base, 4 and 9 use subtractive pairs, and 5 to
		/// 8 write the five character and then bases. With no ten character, a digit of 9 or more
		/// writes one five character per five, so 200 ten-thousands become 40 five characters.
		/// </summary>
		private static int WriteRomanDigit( StringBuilder theStr, int theNo, short theBase, char chBase, char chMidl, char chHigh ) {
			short digit = ( short ) ( theNo / theBase );
			if ( digit > 0 )
				if ( ( digit < 4 ) || ( digit < 9 && chMidl == '\0' ) || ( digit >= 9 && chHigh == '\0' && chMidl == '\0' ) )
					for ( short i = 0; i < digit; i++ )
						theStr.Append( chBase );
				else if ( digit == 4 ) {
					theStr.Append( chBase );
					theStr.Append( chMidl );
				} else if ( ( digit >= 5 && digit < 9 ) || (digit >= 9 && chHigh == '\0' )) {
					while ( digit >= 5 ) {
						theStr.Append( chMidl );
						digit -= 5;
					}
					for ( short i = 0; i < digit; i++ )
						theStr.Append( chBase );
				} else if ( digit == 9 ) {
					theStr.Append( chBase );
					theStr.Append( chHigh );
				}
			return theNo % theBase;
		}

	}
}
