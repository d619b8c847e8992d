/*
 * Formats list numbers as digits, Roman numerals, letters or bullet glyphs, appending the text to
 * a caller's StringBuilder. GetNfc turns a raw numeric format code into an ENfc, and WriteNumb
 * dispatches on that ENfc to one private writer per style. WriteRoman writes one place value at a
 * time through WriteRomanDigit, passing each call's remainder to the next, smaller place.
 */
using System.Text;
using Minerex.West.Common.Events;

namespace Minerex.West.Ffc.FfcUtilities {
	/// <summary>
	/// Contains utilities to deal with auto-numbers from Word doc
	/// </summary>
    public class Auton
    {
		public static ENfc GetNfc(short theCode)
		{
            // Codes above 4 fall back to Arabic; any other code, negative ones included, is cast
            // unchanged.
            return theCode > 4 ? ENfc.eArabic : (ENfc)theCode; 
		}

		public static void WriteNumb(StringBuilder theStr, int theNo, ENfc theNfc) 
		{
			// An ENfc value with no case here appends nothing.
			switch ( theNfc ) {
				case ENfc.eArabic:
					WriteArabic(theStr, theNo);
					break;
				case ENfc.eRomanUpper:
					WriteRoman(theStr, theNo, true);
					break;
				case ENfc.eRomanLower:
					WriteRoman(theStr, theNo, false);
					break;
				case ENfc.eLetterUpper:
					WriteLetter(theStr, theNo, true);
					break;
				case ENfc.eLetterLower:
					WriteLetter(theStr, theNo, false);
					break;
				case ENfc.eLetterUpperCompactHtml:
					WriteLetterCompact(theStr, theNo, true, '@');
					break;
				case ENfc.eLetterLowerCompactHtml:
					WriteLetterCompact(theStr, theNo, false, '@');
					break;
				case ENfc.eBulletDisk:
					theStr.Append('\u0095');
					break;
				case ENfc.eBulletCircle:
					theStr.Append('\u25E6');
					break;
				case ENfc.eBulletSquare:
					theStr.Append('\u25AA');
					break;
			}
		}

		private static void WriteLetterCompact(StringBuilder theStr, int theNo, bool theUpperCase, char cLetterForZero)
		{
			int keptNo = theNo;
			int iChNo = 0;
			char[] ch = new char[10];
			char chBase = theUpperCase ? 'A' : 'a';
			
			if ( theNo < 0  ) {
				theStr.Append('-');
				theNo = -theNo;
			}
			if ( theNo == 0 ) {
				theStr.Append(cLetterForZero);
			} else {
				// Bijective base 26, where A is 1 and Z is 26: 28 becomes 27, giving 'B' with 1
				// left, then 0 gives 'A', and reversing yields "AB".
				do {
					// shift no so numbering begins from 0
					theNo--;
					ch[iChNo++] = (char)( theNo % 26 + chBase );
					theNo /= 26;
				} while (theNo > 0);
				
				for ( int i = iChNo-1; i >= 0; i-- ) {
					theStr.Append(ch[i]);
				}
			}

			Logger.Write(LogLevel.Verbose, "WriteLetterCompact: {0} -> {1}", keptNo, theStr);
		}

		private static void WriteArabic(StringBuilder theStr, int theNo) 
		{
			theStr.Append(theNo.ToString());
		}

		private static void WriteLetter(StringBuilder theStr, int theNo, bool theUpperCase) 
		{
			if ( theNo < 0  ) {
				theStr.Append("-");
				theNo = -theNo;
			}
			// The letter repeats once per pass through the alphabet, so 27 gives "AA" and 28 gives
			// "BB"; values of 0 or less give "A", and values above 780 are capped at thirty 'Z's.
			short chNo    = (short)( theNo < 1 ? 0 : theNo > 780 ? 779 : theNo-1 );
			short count   = (short)( chNo / 26 + 1);
			char ch       = (char)((theUpperCase ? 65 : 97) + chNo % 26);
			
			for ( short iCh = 0; iCh < count; iCh++) {
				theStr.Append(ch);
			}
		}

		private static void WriteRoman(StringBuilder theStr, int theNo, bool theUpperCase) 
		{
			if ( theNo <= 0 ) {
				WriteArabic(theStr, theNo);
				return;
			}
			// Values above 2,000,000 are capped there, and the places run from ten-thousands down
			// to ones; 1994 gives "M", "CM", "XC", "IV", which is MCMXCIV.
			int iThe = theNo > 2000000 ? 2000000 : theNo < 1 ? 1 : theNo;
			if ( iThe > 0 ) {
				iThe = theUpperCase
					? WriteRomanDigit(theStr, iThe, 10000, 'W', 'Y', '\0')
					: WriteRomanDigit(theStr, iThe, 10000, 'w', 'y', '\0');
			}
			if ( iThe > 0 ) {
				iThe = theUpperCase
					? WriteRomanDigit(theStr, iThe, 1000, 'M', 'Q', 'W')
					: WriteRomanDigit(theStr, iThe, 1000, 'm', 'q', 'w');
			}
			if ( iThe > 0 ) {
				iThe = theUpperCase
					? WriteRomanDigit(theStr, iThe, 100, 'C', 'D', 'M')
					: WriteRomanDigit(theStr, iThe, 100, 'c', 'd', 'm');
			}
			if ( iThe > 0 ) {
				iThe = theUpperCase
					? WriteRomanDigit(theStr, iThe, 10, 'X', 'L', 'C')
					: WriteRomanDigit(theStr, iThe, 10, 'x', 'l', 'c');
			}
			if ( iThe > 0 ) {
				iThe = theUpperCase
					? WriteRomanDigit(theStr, iThe, 1, 'I', 'V', 'X')
					: WriteRomanDigit(theStr, iThe, 1, 'i', 'v', 'x');
			}
		}

		private static int WriteRomanDigit(StringBuilder theStr, int theNo, short theBase, char chBase, char chMidl, char chHigh) {
			short digit = (short)(theNo / theBase);
			if (digit > 0) {
				// When there is no higher symbol, 9 or more units are written as repeated
				// five-symbols followed by base symbols, so 27 ten-thousands gives "YYYYYWW".
				if ( digit < 4 ||
					( digit < 9 && chMidl == 0 ) ||
					( digit >= 9 && chHigh == 0 && chMidl == 0 ) ) {
					for (short iDig = 0; iDig < digit; iDig++) {
						theStr.Append(chBase);
					}
				} else if ( digit == 4 ) {
					theStr.Append(chBase); 
					theStr.Append(chMidl);
				} else if ( digit >= 5 && digit < 9 ||  digit >= 9 && chHigh == 0 ) {
					while ( digit >= 5 ) {
						theStr.Append(chMidl); 
						digit -= 5;
					}
					for (short iDig = 0; iDig < digit; iDig++) {
						theStr.Append(chBase);
					}
				} else if ( digit == 9 ) {
					theStr.Append(chBase); 
					theStr.Append(chHigh);
				}
			}
			return theNo % theBase;
		}
    }
}
