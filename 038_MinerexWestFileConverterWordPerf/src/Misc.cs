using System;
using System.Text;
using System.Globalization;

namespace Minerex.West.FileConverter.WordPerfectConverter
{
	/// <summary>
	/// Class to return String for Numbering
	/// </summary>
	public class DocAutonumber
	{
		static readonly string[] suffixOrd = 
			{"th", "st", "nd", "rd", "th", "th", "th", "th", "th","th"};
		static readonly string[] unitsOrd = 
			{"zeroth", "first", "second", "third", "fourth", 
			 "fifth", "sixth", "seventh", "eighth", "ninth", 
			 "tenth", "eleventh", "twelfth", "thirteenth", "fourteenth",
			 "fifteenth", "sixteenth", "seventeenth", "eighteenth", "nineteenth" };
		static readonly string[] degreeName = 
			{ "ten", "hundred", "thousand", "million", "milliard" };
		static readonly string[] units = 
			{"zero", "one", "two", "three", "four", "five", "six", "seven", "eight", "nine", "ten", 
			 "eleven", "twelve", "thirteen", "fourteen", "fifteen", "sixteen", "seventeen", "eighteen", "nineteen"};
		static readonly string[] tens = 
			{"zero", "ten", "twenty", "thirty", "forty", "fifty", "sixty", "seventy", "eighty", "ninety"};
		static readonly string[] tensOrd = 
			{"zeroth", "tenth", "twentieth", "thirtieth", "fortieth", "fiftieth", "sixtieth", 
			 "seventieth", "eightieth", "ninetieth"};
		static long [] degree = {10, 100, 1000, 1000000, 1000000000};

		/// <summary>
		/// Called from outside. Writes out a Number in proper Wordperfect style.
		/// </summary>
		public static void WriteNumb(StringBuilder theStr, int theNo, NumberFormatCode theNfc)
		{
			switch (theNfc)
			{
				case NumberFormatCode.ARABIC :  //Arabic
					WriteArabic(theStr, theNo);
					break;
				case NumberFormatCode.ARABIC_WITH_0 :  //Arabic with leading zero if any single digit
					WriteArabic(theStr, theNo, true);
					break;
				case NumberFormatCode.ROMAN_UPPER :  //Uppercase Roman
					WriteRoman(theStr, theNo, true);
					break;
				case NumberFormatCode.ROMAN_LOWER :  //lowercase Roman
					WriteRoman(theStr, theNo, false);
					break;
				case NumberFormatCode.LETTER_UPPER :  //Uppercase Letter
					WriteLetter(theStr, theNo, true);
					break;
				case NumberFormatCode.LETTER_LOWER :  //Lowercase Letter
					WriteLetter(theStr, theNo, false);
					break;
				case NumberFormatCode.ORDINAL_SHORT :  //Short ordinal
					WriteOrdShort(theStr, theNo);
					break;
				case NumberFormatCode.ORDINAL_LONG :  //Long ordinal
					WriteOrdLong(theStr, theNo);
					break;
				case NumberFormatCode.ONE_TWO_THREE :  //CAPITALIZED ONE-TWO-THREE
					WriteOneTwoThree(theStr, theNo);
					break;
				case NumberFormatCode.LETTER_COMPACT_WP_UPPER :  //(AA)
					WriteLetterCompact(theStr, theNo, true);
					break;
				case NumberFormatCode.LETTER_COMPACT_WP_LOWER :  //(aa)
					WriteLetterCompact(theStr, theNo, false);
					break;
				case NumberFormatCode.LETTER_COMPACT_HTML_UPPER :  //(@@)
					WriteLetterCompact(theStr, theNo, true, '@');
					break;
				case NumberFormatCode.LETTER_COMPACT_HTML_LOWER :  //(@@)
					WriteLetterCompact(theStr, theNo, false, '@');
					break;
			}
			return;
		}

		static void WriteArabic(StringBuilder theStr, int theNo)
		{
			WriteArabic(theStr, theNo, false);
		}

		/// <summary>
		/// Write Arabic -- converts int into its string representation
		/// </summary>
		static void WriteArabic(StringBuilder theStr, int theNo, bool bWith0)
		{
			if (theNo < 0)
			{
				theStr.Append("-");
				theNo = -theNo;
			}
			// After negation, only 0 to 9 get the leading zero, e.g. -5 with bWith0 becomes "-05".
			if (theNo < 10)
			{
				if (bWith0)
					theStr.Append("0");
			}
			theStr.Append(theNo.ToString());
		}

		/// <summary>
		/// Write Roman numerals -- converts int into its string representation
		/// </summary>
		static void WriteRoman(StringBuilder theStr, int theNo,  bool theUpperCase)
		{
			// Zero and negatives have no Roman form, so they fall back to Arabic digits.
			if (theNo <= 0)
			{ 
				WriteArabic(theStr, theNo);
				return; //negative numbers are written in Arabic
			}
			// Values above 2,000,000 are clamped to 2,000,000. Each WriteRomanDigit call returns
			// the remainder, which feeds the next smaller base, so the calls must run from the
			// largest base down.
			int k = theNo > 2000000 ? 2000000 : theNo < 1 ? 1 : theNo;	 //Wordperfect could only format numbers from 1 to 99999
			if (k > 0)									 //2000000 is chosen here only for no reason
				k = theUpperCase ? WriteRomanDigit(theStr, k, 10000, 'W', 'Y', (char)0) :
					WriteRomanDigit(theStr, k, 10000, 'w', 'y', (char)0); //check 10000s
			if (k > 0)
				k = theUpperCase ? WriteRomanDigit(theStr, k, 1000, 'M', 'Q', 'W') :
					WriteRomanDigit(theStr, k, 1000, 'm', 'q', 'w'); //check 1000s
			if (k > 0)
				k = theUpperCase ? WriteRomanDigit(theStr, k, 100, 'C', 'D', 'M') :
					WriteRomanDigit(theStr, k, 100, 'c', 'd', 'm');//check 100s
			if (k > 0)
				k = theUpperCase ? WriteRomanDigit(theStr, k, 10, 'X', 'L', 'C') :
					WriteRomanDigit(theStr, k, 10, 'x', 'l', 'c');	 //check 10s
			if (k > 0)
				k = theUpperCase ? WriteRomanDigit(theStr, k, 1, 'I', 'V', 'X') :
					WriteRomanDigit(theStr, k, 1, 'i', 'v', 'x');	//check 1s
		}

		/// <summary>
		/// Writes a single digit of Roman number
		/// </summary>
		static int WriteRomanDigit(StringBuilder theStr, int theNo, short theBase, char chBase, char chMidl, char chHigh)
		{
			/* there're some conversion rules for roman numbers:
				1)   none can appear 3 times in a row
				2) if any is followed by a greater one the smaller is subtracted from a greater : IV = one less than 5 etc
			*/
			short k = (short) (theNo/theBase);
			if (k > 0)
			{
				// Plain repetition applies for counts 1 to 3. It also applies to counts up to 8
				// when there is no "middle" symbol, and to any larger count when there is neither
				// a middle nor a higher symbol.
				if (k < 4 || k < 9 && chMidl == '\0'  || k >= 9 && chHigh == '\0' && chMidl == '\0' )
				{   //for base < 4 or base = 4 for some of 0 -- IV = 4 I don't use, but otherwise I don't get here; also 9 is only 0 and 5, 5 is also absent for those 2 cases
					for (short i = 0; i < k; i++)
						theStr.Append(chBase);
				}
				else if (k == 4)  //4 is written as a larger one minus one
				{
					theStr.Append(chBase);
					theStr.Append(chMidl);
				}
				//5 and 9 are special
				else if (k >= 5 && k < 9 || k >= 9 && chHigh == '\0')
				{	//5 as "middle" plus base of the next type
					while (k >= 5)
					{
						theStr.Append(chMidl);
						k -= 5;
					}
					for (short i = 0; i < k; i++)
						theStr.Append(chBase);
				}
				else if (k == 9)
				{	//9 is written as the highest minus one
					theStr.Append(chBase);
					theStr.Append(chHigh);
				}
			}
			// The remainder goes to the caller for the next lower base, e.g. 1994 at base 1000
			// writes 'M' and returns 994. Done in full, 1994 gives "MCMXCIV".
			return theNo%theBase;
		}
		
		/// <summary>
		/// Good old Letter and Roman were in WordPerfect back in a DOS, so they stay the same
		/// </summary>
		static void WriteLetter(StringBuilder theStr, int theNo,  bool theUpperCase)
		{
			if (theNo < 0)
			{
				theStr.Append("-");
				theNo = - theNo;
			}
			// Values below 1 map to the first letter, and values above 780 are capped at 779,
			// which is 30 repeats of 'Z'. For example, 28 gives k=27, l=2 and 'B', so the output
			// is "BB".
			short k = (short)(theNo < 1 ? 0 : theNo > 780 ? 779 : theNo-1);  //can be any int or long, but why bother?
				short l = (short) (k/26+1);	 // 26 is the amount of letters in a single pass of Letter format
				char ch = (char)((theUpperCase ? 65 : 97) + k%26);
				for (short i = 0; i < l; i++)
					theStr.Append(ch);
		}

		/// <summary>
		/// short ordinal numbers are like 1st, 2nd, 3rd etc
		/// </summary>
		static void WriteOrdShort(StringBuilder theStr, int theNo)
		{
			WriteArabic(theStr, theNo);
			if (theNo < 0)
				theNo = - theNo;
			short res = (short)(theNo%100);
			short i;
			// 11, 12 and 13, and anything ending in them such as 112, take "th". Otherwise the
			// last digit picks the suffix, so 23 gives "23rd".
			if (res >= 11 && res <= 13) //the numbers ending in 11 - 13 are all "th"
				i = 0;
			else
				i = (short)(res%10);
			theStr.Append(suffixOrd[i]);
		}
		
		/// <summary>
		/// long ordinal numbers are written out like  one hundred and twenty one
		/// </summary>
		static void WriteOrdLong(StringBuilder theStr, long theNo)
		{
			if (theNo == 0)
			{
				theStr.Append(CapitalizeResult(unitsOrd[0]));
				return;
			}
			int start = theStr.Length;
			if (theNo < 0)
			{
				theStr.Append("minus ");
				theNo = - theNo;
			}
			// degree is in ascending order, so the walk goes from the largest unit down and stops
			// once nothing is left.
			for (short i = (short)(degree.Length - 1); i >= 0 && theNo != 0; i--)
				if (theNo >= degree[i])
				{
					long res = theNo/degree[i];
					theNo %= degree[i];
					// For hundreds and above, the multiplier is written recursively before the
					// unit name. "th" is added only when nothing remains, e.g. 300 gives "three",
					// "hundred" and then "th".
					if (i > 0)
					{
						WriteOneTwoThree(theStr, res);
						theStr.Append(" ");
						theStr.Append(degreeName[i]);
						if (theNo == 0)
							theStr.Append(suffixOrd[0]);
						else
							theStr.Append(" ");
					}
					else if (res > 1)
					{   //special case if any number between  20 and 30, for instance
						if (theNo != 0)
						{
							theStr.Append(tens[(short)res]);
							theStr.Append("-");
						}
						else
							theStr.Append(tensOrd[(short)res]);
					}
					else
					{
						theStr.Append(unitsOrd[(short)(10+theNo)]);
						theNo = 0;
					}
				}
			// Only a single units digit 0 to 9 can remain here, so the cast to short is exact.
			if ((short)theNo != 0)
				theStr.Append(unitsOrd[(short)theNo]);

			//this is where we decide to capitalize the result the way WordPerfect does
			string capOrd = CapitalizeResult(theStr.ToString(start, theStr.Length - start));
			theStr.Remove(start, theStr.Length - start).Append(capOrd);
		}
		
		/// <summary>
		/// long one two three numbers are written out like  one hundred and twenty one
		/// </summary>
		static void WriteOneTwoThree(StringBuilder theStr, long theNo)
		{
			if (theNo == 0)
			{
				theStr.Append(CapitalizeResult(units[0]));
				return;
			}
			int start = theStr.Length;
			if (theNo < 0)
			{
				theStr.Append("minus ");
				theNo = - theNo;
			}
			for (short i = (short)(degree.Length - 1); i >= 0 && theNo != 0; i--)
				if (theNo >= degree[i])
				{
					long res = theNo/degree[i];
					theNo %= degree[i];
					if (i > 0)
					{
						WriteOneTwoThree(theStr, res);
						theStr.Append(" ");
						theStr.Append(degreeName[i]);
						if (theNo != 0)
							theStr.Append(" ");
					}
					else if (res > 1)
					{
						theStr.Append(tens[(short)res]);
						if (theNo != 0)
							theStr.Append("-");
					}
					else
					{
						theStr.Append(units[(short)(10+theNo)]);
						theNo = 0;
					}
				}
			if ((short)theNo != 0)
				theStr.Append(units[(short)theNo]);
			//this is where we decide to capitalize the result the way WordPerfect does
			string capStr = CapitalizeResult(theStr.ToString(start, theStr.Length - start));
			theStr.Remove(start, theStr.Length - start).Append(capStr);
		}

		/// <summary>
		/// Compact letters for sequences like (a), (aa), (@@)
		/// </summary>
		static void WriteLetterCompact(StringBuilder theStr, int theNo, bool theUpperCase)
		{
			WriteLetterCompact(theStr, theNo, theUpperCase, 'A');
		}

		/// <summary>
		/// Compact letters for sequences like (a), (aa), (@@)
		/// </summary>
		static void WriteLetterCompact(StringBuilder theStr, int theNo, bool theUpperCase, char cLetterForZero)
		{
			int j = 0;
			// A positive int needs at most 7 letters, because 26^7 exceeds int.MaxValue, so 10
			// slots are enough.
			char[] ch = new char[10];
			char chBase = theUpperCase ? 'A' : 'a';
			if (theNo < 0)
			{
				theStr.Append('-');
				theNo = - theNo;
			}
			// Only zero uses cLetterForZero, e.g. '@' for the HTML styles.
			if (theNo == 0)
			{
				theStr.Append(cLetterForZero);
				return;
			}
			// This is bijective base 26, so there is no zero digit: 1 is 'A', 26 is 'Z', 27 is
			// "AA" and 28 is "AB". Digits are collected least significant first and then written
			// in reverse.
			do
			{
				theNo--;
				ch[j++] = (char)(theNo%26+chBase);
				theNo /= 26;
			} 
			while (theNo > 0);
			for (int i = j - 1; i >= 0; i--)
				theStr.Append(ch[i]);
		}

		private static string CapitalizeResult(string myString)
		{
			// false means the user's overridden culture settings are not used. ToTitleCase
			// uppercases the first letter of each word but leaves words that are already all
			// uppercase.
			CultureInfo cultInfo = new CultureInfo("en-US",false); //no need to check every letter against the dictionary
			TextInfo txtInfo;
			txtInfo = cultInfo.TextInfo;			
			return (txtInfo.ToTitleCase(myString));
		}
	}//END class DocAutonumber

	//----------------------------------------------------------------------------
		#region class CHP (character properties -- bold, italic and font size)
		/// <summary>
		/// Part of ParagProp class but separate for Italic and Size
		/// </summary>
		public class CHP
		{
			public bool fBold;
			public bool fItalic;
			public short m_Attr;
			public ushort hps;  //half points = font size

			/// <summary>
			/// 24 half points is 12 points.
			/// </summary>
			public CHP() { Init(); hps = 24;}  //12 pts default

			/// <summary>
			/// Initialization and clearing
			/// </summary>
			public void Init()
			{
				m_Attr = 0;
			}

			/// <summary>
			/// Sets Italic and Bold properties into ParagProp class
			/// </summary>
			public void SetBoldItalic(bool Bold, bool Italic)
			{
				fBold = Bold;
				fItalic = Italic;
			}

			/// <summary>
			/// Sets Font Size property into ParagProp class
			/// converts to half points for RTF (rtf's native)
			/// </summary>
			public void SetFontSize(ushort Size)
			{
				// Divides the stored size by 25 with a multiplier of 1. With the local MulDiv's
				// arithmetic, 600 would give 24.
				hps = (ushort)Util.MulDiv(Size, 1, 25);
			}

			//convert from Wordperfect step size (1/25 of 1PT) to two-half-point of RTF
			int MulDiv(ushort a, int b, int c)
			{
				// Splitting into quotient and remainder parts gives floor(a*b/c) without forming
				// a*b, which keeps the intermediate value small.
				int i = a/c*b;
				int j = a%c*b/c;
				return i+j;
			}
		} // END CHP class
		#endregion

	#region Class - Fix Functions
	/// <summary>
	/// Class FIX_FNC is a class for all fix-length functions in WP file
	/// and corresponds to Fix Function structure in WP specifications
	/// </summary>
	public class FIX_FNC
	{
		/// <summary>
		/// Len holds the record length as read from the file.
		/// </summary>
		public byte Code;  //should be one of Fix_Fnc_Codes
		public ushort Len; 

		public FIX_FNC()
		{
			Code = 0;
			Len = 0;
		}

		public FIX_FNC(byte cd, ushort ln)
		{
			Code = cd;
			Len = ln;
		}
	} // class FIX_FNC
	#endregion
}
